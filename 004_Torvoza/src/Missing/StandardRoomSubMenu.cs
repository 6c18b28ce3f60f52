using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The menu of the standard room window (StandardRoomWindow): add (1065), delete (1043), edit
/// requirements (1027), the requirements in a new window (1095), surface treatments (1166), copy template (1377), print (1090)
/// and the log sub menu (room, requirement and surface treatment logs of the selected template).
/// StandardRoomWindow.MenuInit enables the items that need a selected template; the tool bar
/// (StandardRoomToolBar) registers its buttons here. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StandardRoomSubMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public StandardRoomSubMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in new int[] { 1065, 1043, 1027, 1095, 1166, 1377, 1090 })
            AppendItem(oProject.Action(nAID - 1024));
        _Menu oLogMenu = new _Menu(new __Usual(oProject), nPermissionGroup);
        oLogMenu.Add(Lang.GetLang("LANG_ROOM"), new __Symbol("SHOWROOMLOGWINDOW"), __Usual._NIL, true, __Usual._NIL);
        oLogMenu.Add(Lang.GetLang("LANG_RFP"), new __Symbol("SHOWRFPLOGWINDOW"), __Usual._NIL, true, __Usual._NIL);
        oLogMenu.Add(Lang.GetLang("LANG_ROOM_SURFACE_TREATMENT"), new __Symbol("SHOWROOMSURFACETREATMENTLOGWINDOW"), __Usual._NIL, true, __Usual._NIL);
        AppendItem(oLogMenu, 3, Lang.GetLang("LANG_LOG"));
    }

    public StandardRoomSubMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }
}
