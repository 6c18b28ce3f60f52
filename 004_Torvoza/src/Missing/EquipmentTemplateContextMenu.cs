using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The menu of the equipment template list (EquipmentTemplateSelectorWindow, its window menu and the list's context
/// menu): the template actions 1137, 1138, 1383 and 1163 (they change templates: disabled without the write permission
/// lHasLimitedPermission gives on the list type's responsibilities), then 1126 and print (1090). The window's MenuInit
/// enables them for the selection. Items come from the project's action table. (oProject, nPermissionGroup,
/// lHasLimitedPermission)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class EquipmentTemplateContextMenu : _Menu
{
    protected bool lHasLimitedPermission;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup", "lHasLimitedPermission" })]
    public EquipmentTemplateContextMenu(params __Usual[] a) : base(a)
    {
        lHasLimitedPermission = a != null && a.Length > 2 && VulcanRTFuncs.Functions.IsLogic(a[2]) && (bool)a[2];
        foreach (int nAID in new int[] { 1137, 1138, 1383, 1163 })
        {
            AddAID(nAID);
            if (!lHasLimitedPermission)
                DisableItem(nAID);
        }
        AppendItem(new __Usual(-1));
        AddAID(1126);
        AddAID(1090);
    }

    public EquipmentTemplateContextMenu(Project oProject, int nPermissionGroup, bool lHasLimitedPermission)
        : this(new __Usual[] { new __Usual(oProject), nPermissionGroup, lHasLimitedPermission })
    {
    }
}
