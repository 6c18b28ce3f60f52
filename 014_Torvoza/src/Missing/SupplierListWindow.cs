using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The list pane of the supplier module (SupplierViewWindow): the suppliers (table supplier) whose
/// name holds the text of the view's quick search (all while it is empty), by name, with their
/// name, e-mail and organization number. Choosing a row shows that supplier in the view's
/// detail pane (SupplierViewWindow.Load). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierListWindow : DBRecordListWindow
{
    protected SupplierViewWindow oViewWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public SupplierListWindow(params __Usual[] a) : base(a)
    {
        oViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as SupplierViewWindow : null;
        AddSimpleColumnCON(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 30);
        AddSimpleColumnCON(Language.GetLang("LANG_EMAIL"), new __Symbol("EMAIL"), 25);
        AddSimpleColumnCON(Language.GetLang("LANG_ORGANIZATIONNO"), new __Symbol("ORGNO"), 15);
        BuildListView();
    }

    /// <summary>Reads the suppliers again (name containing the view's quick search text, any case) and lists them.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void RefreshListView(params __Usual[] a)
    {
        __Array aSuppliers = new __Array();
        if (oProject != null)
        {
            string cSearch = oViewWindow == null || oViewWindow.oSLE == null ? "" : Functions.AllTrim(oViewWindow.oSLE.TextValue);
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM supplier WHERE coalesce(name,'') ILIKE ? ORDER BY name", new __Array(new __Usual[] { "%" + cSearch + "%" }), false);
            while (oQuery.Success && !oQuery.EOF)
            {
                Functions.AAdd(aSuppliers, new Supplier(new __Usual(oProject), __Usual._NIL, new __Usual(oQuery)));
                oQuery.Skip(1);
            }
            oQuery.Close();
        }
        aItems = aSuppliers;
        base.RefreshListView(a);
    }

    /// <summary>Add (1296, the list's menu): a new supplier on the view's detail page (SupplierViewWindow.Add).</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void AddMenuCommand(params __Usual[] a)
    {
        if (oViewWindow != null)
            oViewWindow.Add();
    }

    /// <summary>The chosen supplier goes to the view's detail pane.</summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        Supplier oSupplier = GetSelectedDBRecord() as Supplier;
        if (oSupplier != null && oViewWindow != null)
            oViewWindow.Load(oSupplier);
        return __Usual._NIL;
    }
}
