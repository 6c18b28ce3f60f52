using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// Choosing the component types (tdb_component_classification) a standard component is classified under: a search of the
/// types (several may be chosen); a standard component has no system, so there are no suggestions. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseComponentTypeForStdComponentDialog : Torvoza.Galtenix.Tida.TdbAbstractChooseTypeAndStandardCompDialog
{
    public TdbChooseComponentTypeForStdComponentDialog(Vulcan.VO.Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject), __Usual._NIL)
    {
        UseMultipleSelect = true;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] a)
    {
        return _SearchComponentTypes();
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoShowSuggestions(params __Usual[] a)
    {
        return _GetSuggestionsFromSystem();
    }
}
