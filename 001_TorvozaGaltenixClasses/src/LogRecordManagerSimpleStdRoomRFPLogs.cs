/*
 * Reads a standard room's requirement-value log from log_rfp_data_std_room. It reuses the
 * standard-room settings it does not overwrite, names fields by their RFP field labels, and opens
 * records through the project's RFP cache.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleStdRoomRFPLogs : LogRecordManagerSimpleStdRoomLogs
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleStdRoomRFPLogs(params __Usual[] aArgs) : base(aArgs)
        {
            // The template's requirement values, logged by the trigger of rfp_data_std_room; the
            // field is named by its label.
            cLogName = Language.Language.GetLang("LANG_RFP");
            cLogTable = "log_rfp_data_std_room";
            cFields = "'log_rfp_data_std_room' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, log.change_list, cl.name as cl_name, s.room_func_no as item_no";
            // The rfp_field join is a LEFT JOIN, so a row without a matching field definition
            // keeps a null label instead of being dropped.
            cFromClause = "FROM log_rfp_data_std_room log JOIN standard_room s ON s.id = log.room LEFT JOIN rfp_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) LEFT JOIN change_list cl ON cl.id = log.change_list ";
            // Editing needs the room-RFP permission group, not the general room group that the
            // base sets.
            nEditLogRecordPermissionGroup = PermissionEntryType.EROOM_RFP;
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
