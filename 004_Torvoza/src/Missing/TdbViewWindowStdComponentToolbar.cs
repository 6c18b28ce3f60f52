using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The toolbar of TdbViewWindow while the standard component view is shown (NAVIGATIONTABCHANGED): add a standard
/// component and delete the selected ones (TdbViewWindow.AddStandardComponent / Delete), with the TIDA rights; the
/// buttons are registered with the window's menu as the toolbar is handed to it (_Menu.Toolbar), which gives a button's
/// command. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbViewWindowStdComponentToolbar : _ToolbarWithIcons
{
    public TdbViewWindowStdComponentToolbar(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
    {
        AppendItemParams(new __Symbol("ADDSTANDARDCOMPONENT"), "", Lang.GetLang("LANG_STANDARD_COMPONENT"), new Resource_IDT_ADD(), 2, nPermissionGroup, 0, null);
        AppendItemParams(new __Symbol("DELETE"), "", Lang.GetLang("LANG_DELETE"), new Resource_IDT_X(), 2, nPermissionGroup, 0, null);
    }
}
