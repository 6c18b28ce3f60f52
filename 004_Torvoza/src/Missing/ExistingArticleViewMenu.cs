using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The context menu of the existing equipment module's list (ExistingEquipmentView): add (1148), the Excel import
/// (1143) and 1293; for the selected items 1222, 1220 and 1221; for one item open (1149) and its log (1142). The
/// window's MenuInit enables them for the selection. Items come from the project's action table.
/// (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExistingArticleViewMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ExistingArticleViewMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in new int[] { 1148, 1143, 1293, 1222, 1220, 1221, 1149, 1142 })
            AddAID(nAID);
    }
}
