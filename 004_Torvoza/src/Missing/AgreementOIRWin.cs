using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The occurrences in rooms of an offered article in an agreement (the sibling of
/// TenderOIRWin and OrderOIRWin): one row per room the agreed article occurs in, with the
/// quantity and option agreed. AgreementArticleSplitWindow sets the Agreement before it loads,
/// AgreementChooseOIRWin lists the occurrences still to include instead.
/// (oOwner, oProject, oListType)
/// </summary>
public class AgreementOIRWin : PurchaseOccurrenceInRoomWindow
{
    protected Agreement oAgreement;

    public AgreementOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "RoomFunctionNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "Name" }),
            "Quantity", "QuantityOption", "Owner" });
        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ROOM_FUNC_NO") + ":",
            Language.GetLang("LANG_ROOM") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_QUANTITY_OPTION") + ":",
            Language.GetLang("LANG_OWNER") + ":" });
        this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 9, 9, 10 });
        this.aListViewColumType = new __Array(new __Usual[] { "", "", "I", "I", "" });
        this.BuildListView();
    }

    /// <summary>The agreement whose occurrences are listed (set before Load).</summary>
    public virtual Agreement Agreement
    {
        set { oAgreement = value; }
    }

    /// <summary>The agreed occurrences of an offered article in the agreement; none for any other item or without an agreement.</summary>
    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        if (oAgreement != null && oItem is OfferedArticle)
        {
            return ((OfferedArticle)oItem).AgreementOccurrences(oAgreement.ID);
        }
        return new __Array(new __Usual[0]);
    }
}
