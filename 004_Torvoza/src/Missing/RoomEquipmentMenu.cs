using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The "equipment in room" drop-down of the room and requirement windows (oProject,
/// nPermissionGroup): one item per equipment list type of the project, its hyper label carrying
/// the list type (the windows' MenuCommand opens the room's quantity window of that list type for
/// an item above id 2048). Rebuild fills it for a window; EnableEquipmentType /
/// DisableEquipmentType follow the user's rights for the shown room.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomEquipmentMenu : _Menu
{
    protected Dictionary<int, int> oItemIdByListType = new Dictionary<int, int>();

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public RoomEquipmentMenu(params __Usual[] a) : base(a)
    {
    }

    public RoomEquipmentMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }

    /// <summary>The list types' items anew, sending to oWindow and registered in its menu oMenuToRegister.</summary>
    public virtual void Rebuild(Window oWindow, Menu oMenuToRegister)
    {
        ClearMenu();
        oItemIdByListType.Clear();
        Owner = new __Usual(oWindow);
        if (oProject == null)
            return;
        foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
        {
            int nID = Add(oListType.Name, new __Symbol("OPENROOMARTICLEQUANTITYWINDOWLISTTYPE"), __Usual._NIL, true, nPermissionGroup);
            HyperLabelWithCargo oHL = new HyperLabelWithCargo(new __Symbol("OPENROOMARTICLEQUANTITYWINDOWLISTTYPE"), oListType.Name, __Usual._NIL, oListType.Name);
            oHL.Cargo = oListType;
            RegisterItem(nID, oHL);
            if (oMenuToRegister != null)
                oMenuToRegister.RegisterItem(nID, oHL);
            oItemIdByListType[oListType.Id] = nID;
        }
    }

    public virtual bool EnableEquipmentType(EquipmentListType oListType)
    {
        int nID;
        return oListType != null && oItemIdByListType.TryGetValue(oListType.Id, out nID) && EnableItem(nID);
    }

    public virtual bool DisableEquipmentType(EquipmentListType oListType)
    {
        int nID;
        return oListType != null && oItemIdByListType.TryGetValue(oListType.Id, out nID) && DisableItem(nID);
    }
}
