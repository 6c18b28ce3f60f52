using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// The room list's "add to zone" sub menu (oProject, nPermissionGroup): one sub menu per zone
    /// type of the project (RoomManager.GetZoneTypes), each listing the zones of that type
    /// (ZoneSelectMenu: command ZONE with the zone as cargo, which the room list's MenuCommand adds
    /// the selected rooms to). oRoomListWindow: the room list the menu belongs to.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ZoneTypeSelectMenu : DynamicMenu
    {
        public RoomItemListWindow oRoomListWindow;

        [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
        public ZoneTypeSelectMenu(params __Usual[] a) : base(a)
        {
            BuildMenu(null);
        }

        public ZoneTypeSelectMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
        {
        }

        /// <summary>The zone types, each a sub menu of its zones.</summary>
        public override void BuildMenu(__Array aAIDs)
        {
            if (oProject == null)
                return;
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
            foreach (__Usual uType in oRoomManager.GetZoneTypes())
            {
                ZoneType oZoneType = (ZoneType)__Usual.ToObject(uType);
                ZoneSelectMenu oZoneMenu = new ZoneSelectMenu(new __Usual(oProject), nPermissionGroup);
                oZoneMenu.oZoneType = oZoneType;
                oZoneMenu.oRoomListWindow = oRoomListWindow;
                oZoneMenu.BuildMenu(null);
                AppendItem(oZoneMenu, 1, oZoneType.Name);
            }
        }
    }
}
