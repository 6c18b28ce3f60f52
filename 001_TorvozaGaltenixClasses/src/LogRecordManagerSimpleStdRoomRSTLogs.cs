/*
 * Reads a standard room's surface-treatment log from log_room_surface_treatment_data_std_room. It
 * names fields by their surface-treatment labels and opens records through the project's
 * surface-treatment cache.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleStdRoomRSTLogs : LogRecordManagerSimpleStdRoomLogs
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleStdRoomRSTLogs(params __Usual[] aArgs) : base(aArgs)
        {
            // The template's surface treatments; the field is named by its label.
            cLogName = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            // The permission group, item attribute, project filter and change-list use are not set
            // here, so they keep the values from LogRecordManagerSimpleStdRoomLogs.
            cLogTable = "log_room_surface_treatment_data_std_room";
            cFields = "'log_room_surface_treatment_data_std_room' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, log.change_list, cl.name as cl_name, s.room_func_no as item_no";
            // The field join is a LEFT JOIN, so log rows whose field definition is missing still
            // appear, with a null label.
            cFromClause = "FROM log_room_surface_treatment_data_std_room log JOIN standard_room s ON s.id = log.room LEFT JOIN room_surface_treatment_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) LEFT JOIN change_list cl ON cl.id = log.change_list ";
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
