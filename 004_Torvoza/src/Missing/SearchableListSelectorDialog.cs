using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A list selector whose chosen rows are read back by a field of the query (the supplier
/// selectors): GetSelectedValues(#FIELD) gives that field's value of each chosen row (checked
/// rows with check boxes, else the selected ones) as text. (oOwner, cCaption)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchableListSelectorDialog : ListSelectorDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "cCaption" })]
    public SearchableListSelectorDialog(params __Usual[] a) : base(a)
    {
    }

    /// <summary>The values of the field symField of the chosen rows, as texts; none unless the dialog ended with OK.</summary>
    public virtual __Array GetSelectedValues(__Symbol symField)
    {
        __Array aValues = new __Array();
        foreach (ListViewItem oLVI in _ChosenRows())
            Functions.AAdd(aValues, Functions.AsString(oLVI.GetValue(symField)));
        return aValues;
    }
}
