using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The TIDA tab window of a system (the detail pane of TdbViewWindow while a system is selected): its details (DETAIL, the
/// component's detail page), its specification (SPEC, TdbSystemDataWindow), the dynamic pages of
/// the system placements of the TIDA window cache and its maintenance routines (TdbTabWindow.AppendMaintenanceTab), headed
/// "System: number - name". (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSystemTabWindow : TdbTabWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbSystemTabWindow(params __Usual[] a) : base(a)
    {
        oTabControl.AppendTab(new __Symbol("DETAIL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DETAILS"), new __Usual(new TdbComponentDetailWindow(this, new __Usual(oProject))), 0);
        oTabControl.AppendTab(new __Symbol("SPEC"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SPESIFICATION"), new __Usual(new TdbSystemDataWindow(this, new __Usual(oProject))), 0);
        AppendDynamicTabs("system", 2);
        AppendDynamicTabs("comp_and_sys", 2);
        AppendMaintenanceTab();
    }

    public override void LoadHeading(DBItem oItem)
    {
        TdbSystem oSystem = oItem as TdbSystem;
        oHeading.TextValue = oSystem == null ? "" : Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM") + ": " + oSystem.Number + " - " + oSystem.Name;
    }
}
