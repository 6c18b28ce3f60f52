using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>The lost constructor of SupplierTenderGroupTreeDialog: the tender group tree of TenderGroupTreeDialog. (oOwner, oProject)</summary>
public partial class SupplierTenderGroupTreeDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public SupplierTenderGroupTreeDialog(params __Usual[] a) : base(a)
    {
    }
}

/// <summary>
/// The add of a supplier's tender group list (the supplier module's TENDERGROUPS page; its menu's 1296): a tender
/// group chosen in SupplierTenderGroupTreeDialog (type 2 only) is related to the supplier the page shows, saved and listed,
/// unless the supplier has it already.
/// </summary>
public partial class SupplierTenderGroupRelationListWndow
{
    [ClipperCallingConvention(new string[] { })]
    public override void AddMenuCommand(params __Usual[] a)
    {
        SupplierDetailTabWindow oPage = __Usual.ToObject(this.Owner) as SupplierDetailTabWindow;
        Supplier oSupplier = oPage == null ? null : oPage.Supplier;
        if (oSupplier == null || oSupplier.IsNew)
            return;
        SupplierTenderGroupTreeDialog oDialog = new SupplierTenderGroupTreeDialog(this, new __Usual(this.Project));
        oDialog.Show(3);
        if (oDialog.Result != 1 || oDialog.TenderGroup == null)
            return;
        // A group the supplier already has is not related again (as the group's side offers only suppliers not yet related).
        SQLQuery oQuery = new SQLQuery(this.Project.Connection, "SELECT 1 FROM supplier_tendergroup_map WHERE supplier_id=? AND tender_group_id=?", new __Array(new __Usual[] { oSupplier.ID, oDialog.TenderGroup.ID }), false);
        bool lRelated = oQuery.Success && !oQuery.EOF;
        oQuery.Close();
        if (lRelated)
            return;
        TenderGroupSupplierRelation oRelation = new TenderGroupSupplierRelation(oDialog.TenderGroup, oSupplier);
        if (Functions.ALen(oSupplier.Contacts) != 0)
            this.SetContactPerson(oRelation);
        if (oRelation.Save())
            this.Add(oRelation);
    }
}
