using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The TIDA tab window of a standard component (detail pane of the standard component view): its data (SPEC, the "spec"
/// flags' fields), the component types it serves (CLASSIFICATIONS) and the components based on it (OCCURRENCES) under the heading "Standard component: name". (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbStandardComponentTabWindow : TdbTabWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbStandardComponentTabWindow(params __Usual[] a) : base(a)
    {
        oTabControl.AppendTab(new __Symbol("SPEC"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SPESIFICATION"), new __Usual(new TdbStandardComponentDataWindow(this, new __Usual(oProject))), 0);
        oTabControl.AppendTab(new __Symbol("CLASSIFICATIONS"), Torvoza.Galtenix.Language.Language.GetLang("LANG_COMPONENT_TYPE"), new __Usual(new TdbStandardComponentClassificationListWindow(this, new __Usual(oProject))), 0);
        oTabControl.AppendTab(new __Symbol("OCCURRENCES"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCES"), new __Usual(new TdbStandardComponentOccurrenceListWindow(this, new __Usual(oProject))), 0);
    }

    public override void LoadHeading(DBItem oItem)
    {
        TdbStandardComponent oStdComp = oItem as TdbStandardComponent;
        oHeading.TextValue = oStdComp == null ? "" : Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_COMPONENT") + ": " + oStdComp.Name;
    }

    /// <summary>A standard component was just made (the list's Add): it is shown here, read again from the database.</summary>
    public virtual void NewStandardComponentAdded(DBItem oItem)
    {
        Load(new __Usual(oItem), true);
    }
}
