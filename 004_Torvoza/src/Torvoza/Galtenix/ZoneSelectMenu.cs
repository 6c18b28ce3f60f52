/*
 * Fills a menu with one entry per zone of oZoneType, fetching the zones from the project's room
 * manager. Each entry carries its zone as cargo and takes a fresh id from the shared global menu
 * id counter.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;

using Library;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix
{
    public class ZoneSelectMenu : DynamicMenu
    {
        public RoomItemListWindow oRoomListWindow;
        public ZoneType oZoneType;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
        public ZoneSelectMenu(params __Usual[] a) : base(a)
        {
        }

        public override void BuildMenu(__Array aAIDs)
        {
            RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
            __Array aZones = oRoomManager.GetZones( ((DBRecord) this.oZoneType).Name);
            // The loop counts n from 1 and reads element n-1; with no zones it does not run.
            uint nStep = VulcanRTFuncs.Functions.ALen(aZones);
            uint n = 1;
            
            while (n <= nStep)
            {
                Zone oZone = (Zone) Vulcan.__Usual.ToObject(aZones.__GetElement((int) n - 1));
                // Each listed zone is also attached as a child of oZoneType.
                this.oZoneType.AppendChild(oZone);
                
                HyperLabelWithCargo oHL_WC = new HyperLabelWithCargo(new __Symbol("ZONE"), oZone.Name, __Usual._NIL, oZone.Name);
                // Cargo holds the zone object itself alongside its name.
                oHL_WC.Cargo = oZone; 
                // Increments the global counter before using it as the tag, so ids stay unique
                // across menus: a counter of 41 gives tag 42 and leaves the counter at 42.
                int nNext = global::Library.Functions.MenuIDCounter + 1;
                int nMIDC = nNext;
                global::Library.Functions.MenuIDCounter = nMIDC;
                int nTmpTag = nMIDC;
                Torvoza.Galtenix.Classes.Action oAction = new Torvoza.Galtenix.Classes.Action(nTmpTag, 132, 0, "", 1, 2, oHL_WC);

                this.AppendItem(oAction);
                this.EnableItem(nTmpTag);
                ++n;
            }
            return;
        }
    }
}
