using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The TIDA tab window of a system (the detail pane of TdbViewWindow while a system is selected): the dynamic pages of
/// the system placements of the TIDA window cache and its maintenance routines (TdbTabWindow.AppendMaintenanceTab), headed
/// "System: number - name". (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSystemTabWindow : TdbTabWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbSystemTabWindow(params __Usual[] a) : base(a)
    {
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
