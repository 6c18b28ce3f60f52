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

        /// <summary>
        /// Adds one menu action for each zone of oZoneType. Each zone is also added as a child of
        /// the zone type, so running this more than once may add the same zone twice.
        /// </summary>
        public override void BuildMenu(__Array aAIDs)
        {
            RoomManager oRoomManager = (RoomManager) this.oProject.RoomManager;
            __Array aZones = oRoomManager.GetZones( ((DBRecord) this.oZoneType).Name);
            uint nStep = VulcanRTFuncs.Functions.ALen(aZones);
            uint n = 1;
            
            while (n <= nStep)
            {
                // ALen is 1-based and __GetElement is 0-based, hence n - 1.
                Zone oZone = (Zone) Vulcan.__Usual.ToObject(aZones.__GetElement((int) n - 1));
                this.oZoneType.AppendChild(oZone);
                
                HyperLabelWithCargo oHL_WC = new HyperLabelWithCargo(__Usual.ToObject(new __Symbol("ZONE")), __Usual.ToObject(oZone.Name), null, __Usual.ToObject(oZone.Name));
                oHL_WC.Cargo = __Usual.ToObject(oZone); 
                // Increasing the global MenuIDCounter gives every action a tag that is unique
                // across menus; the item is then enabled by that tag.
                int nNext = global::Library.Functions.MenuIDCounter + 1;
                int nMIDC = nNext;
                global::Library.Functions.MenuIDCounter = nMIDC;
                int nTmpTag = nMIDC;
                Torvoza.Galtenix.Classes.Action oAction = new Torvoza.Galtenix.Classes.Action(__Usual.ToObject(nTmpTag), __Usual.ToObject(132), __Usual.ToObject(0), __Usual.ToObject(""), __Usual.ToObject(1), __Usual.ToObject(2), __Usual.ToObject(oHL_WC));

                this.AppendItem(__Usual.ToObject(oAction));
                this.EnableItem(__Usual.ToObject(nTmpTag));
                ++n;
            }
            return;
        }
    }
}
