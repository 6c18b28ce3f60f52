using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The tool bar the room level tree shows while the model's levels are shown (ShowIFCLevels):
/// sync the selected level with the model (1306; enabled on a room level only), delete/edit a
/// model object (1188), fix the equipment's containment (1354) and the viewer (1186). The items
/// take their texts and rights from the project's actions. (oOwner, oProject, oMenu)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomLevelTreeWindowIfcToolbar : _ToolBar
{
    protected _Menu oMenu;

    public RoomLevelTreeWindowIfcToolbar(Window oOwner, Project oProject, __Usual oMenu) : this(new __Usual(oOwner), new __Usual(oProject), oMenu)
    {
    }

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oMenu" })]
    public RoomLevelTreeWindowIfcToolbar(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oMenu = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as _Menu : null;
        foreach (int nAID in new int[] { 1306, 1188, 1354, 1186 })
        {
            if (oMenu != null)
                AppendItemAndRegister(nAID, oMenu);
            else
                AppendItem(nAID);
        }
    }
}
