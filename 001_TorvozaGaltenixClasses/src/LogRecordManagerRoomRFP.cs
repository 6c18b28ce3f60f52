/*
 * Room dynamic-data manager for requirement values: the constructor points the shared base at
 * log_rfp_data_room with the rfp table prefix, and WindowCache returns the project's RFP cache.
 */
using Vulcan;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerRoomRFP : LogRecordManagerRoomDynData
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerRoomRFP(params __Usual[] aArgs) : base(aArgs)
        {
            // The room's requirement values (rfp_* tables), logged by the trigger of rfp_data_room.
            cLogName = Language.Language.GetLang("LANG_RFP");
            cLogTable = "log_rfp_data_room";
            cDynTablePrefix = "rfp";
            // Subtype key that tells this log view apart from the room's other dynamic-data views.
            cLogViewSubType = "ENUM_LOG_VIEW_SUB_TYPE_RFP";
        }

	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.RFPWindowCache;
	            return oReturn;
	            
	        }
	    }
	}
}
