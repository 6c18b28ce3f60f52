using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Chooses suppliers from a query's rows (tender group relations, tenders sent): with check
/// boxes, a row starts ticked when its CheckBoxValueField (e.g. "checked") is true.
/// GetSelectedValues(#SUPPLIER_ID) gives the chosen suppliers. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SelectSupplierDialog : SearchableListSelectorDialog
{
    protected Project oProject;
    protected string cCheckBoxValueField = "";

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public SelectSupplierDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER") })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
    }

    public SelectSupplierDialog(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    /// <summary>The query field whose true value ticks a row when the list is filled.</summary>
    public virtual string CheckBoxValueField
    {
        get { return cCheckBoxValueField; }
        set { cCheckBoxValueField = value ?? ""; }
    }

    public override bool FillListView(Torvoza.Galtenix.Library.cSQLSelect oQuery)
    {
        bool lFilled = base.FillListView(oQuery);
        if (lFilled && CheckBoxes && cCheckBoxValueField != "")
        {
            __Symbol symField = new __Symbol(cCheckBoxValueField);
            for (int i = 1; i <= oListView.ItemCount; i++)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                if (oLVI == null)
                    continue;
                __Usual uValue = oLVI.GetValue(symField);
                oLVI.Checked = global::Library.Functions.FromDBToLogic(uValue);
                oListView.SetItemAttributes(oLVI);
            }
        }
        return lFilled;
    }
}
