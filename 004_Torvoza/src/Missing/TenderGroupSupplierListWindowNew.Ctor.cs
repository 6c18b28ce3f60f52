using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderGroupSupplierListWindowNew (the purchase tab window's supplier page
/// of a tender group): a row per supplier of the group (TenderGroup.Suppliers, its
/// TenderGroupSupplierRelation) with the supplier and its contact person, as the supplier module
/// lists the same relation from the supplier's side (SupplierDetailTabWindow). (oOwner, oProject)
/// </summary>
public partial class TenderGroupSupplierListWindowNew
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderGroupSupplierListWindowNew(params __Usual[] a) : base(a)
    {
        AddAccessColumn(Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIER"), new __Symbol("NAME"), 30, "C", 1);
        AddAccessColumn(Language.GetLang("LANG_CONTACT_PERSON"), new __Symbol("CONTACT"), new __Symbol("NAME"), 25, "C", 1);
        // The list view's columns are made here without BuildListView's refresh: this list's
        // RefreshListView reads the tender group, which only Load gives it.
        oListView.DeleteAllColumns();
        foreach (__Usual uColumn in aColumns)
        {
            DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(uColumn);
            oListView.AddColumn(new Vulcan.VO.ListViewColumn(new __Usual[] { oColumn.Width, new Vulcan.VO.HyperLabel(new __Usual[] { oColumn.NameSym, oColumn.Name }) }));
        }
    }
}
