using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>Choosing TIDA components of the project (copy spec to / move IFC instances to a component). (oOwner, oProject)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseComponentDialog : TdbAbstractChooseComponentOrSystemDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbChooseComponentDialog(params __Usual[] a) : base(a)
    {
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_COMPONENT");
    }

    /// <summary>The components whose number or name matches the search.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] a)
    {
        return _SearchOfClass("TDBCOMPONENT");
    }
}
