using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The consignment of an order per offered article (the article list of the consignment windows;
/// sibling of OrderAOWin): the order's accumulated consignation occurrences (Order.
/// ConsignationOccurrences) with the quantity ordered and received and the common status. Order
/// is the order listed (ConsignationOccurrenceTopWindow edits all its equipment).
/// (oOwner, oProject, oListType)
/// </summary>
public class ConsignationArticleWindow : PurchaseArticleOccurrenceWindow
{
    public ConsignationArticleWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
    {
        aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName" }),
            new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Name" }),
            "OrderedQuantity", "Quantity", "CommonStatus" });
        aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ARTICLE_NO") + ":",
            Language.GetLang("LANG_NAME") + ":",
            Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
            Language.GetLang("LANG_ORDERED_QUANTITY") + ":",
            Language.GetLang("LANG_QUANTITY_RECEIVED") + ":",
            Language.GetLang("LANG_STATUS") + ":" });
        aListViewColumWidth = new __Array(new __Usual[] { 12, 20, 15, 9, 9, 12 });
        aListViewColumType = new __Array(new __Usual[] { "", "", "", "I", "I", "" });
        BuildListView();
    }

    /// <summary>The order listed (null before Load).</summary>
    public virtual Order Order
    {
        get { return oItem as Order; }
    }

    /// <summary>The order's accumulated consignation occurrences (none for another item or a failed query).</summary>
    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        Order oOrder = oItem as Order;
        return oOrder == null ? new __Array() : (oOrder.ConsignationOccurrences ?? new __Array());
    }
}
