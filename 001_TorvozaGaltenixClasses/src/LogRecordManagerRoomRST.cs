/*
 * Room dynamic-data manager for surface treatments: the constructor points the shared base at
 * log_room_surface_treatment_data_room with the room_surface_treatment prefix, and WindowCache
 * returns the project's surface-treatment cache.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerRoomRST : LogRecordManagerRoomDynData
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerRoomRST(params __Usual[] aArgs) : base(aArgs)
        {
            // The room's surface treatments (room_surface_treatment_* tables), logged by the trigger
            // of room_surface_treatment_data_room.
            cLogName = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            cLogTable = "log_room_surface_treatment_data_room";
            cDynTablePrefix = "room_surface_treatment";
            // Subtype key that tells this log view apart from the requirement-value view of the
            // same room.
            cLogViewSubType = "ENUM_LOG_VIEW_SUB_TYPE_RST";
        }

	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.RoomSurfaceTreatmentWindowCache;
	            return oReturn;
	            
	        }
	    }
	}
}
