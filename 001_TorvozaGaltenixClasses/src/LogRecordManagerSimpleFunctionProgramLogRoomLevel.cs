/*
 * Reads the function program log for one room level. It uses the same log_function_program table
 * and field-label join as the project manager, but reports the level's full number as the item.
 * LimitToObject accepts room levels except the top item and filters by log.level_id.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleFunctionProgramLogRoomLevel : LogRecordManagerSimpleLogs
    {
	    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
	    public LogRecordManagerSimpleFunctionProgramLogRoomLevel(params __Usual[] aArgs) : base(aArgs)
	    {
	        // log_function_program is written by the triggers of the function program data (a
	        // level's values with level_id, the project's with project_id); the field is named by its label.
	        cLogName = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
	        cLogTable = "log_function_program";
	        // full_room_level_no is a database function that turns log.level_id into the level's
	        // full number.
	        cFields = "'log_function_program' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, full_room_level_no(log.level_id) as item_no";
	        cFromClause = "FROM log_function_program log LEFT JOIN function_program_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) ";
	        // Editing these records is governed by the room permission group, the same as at
	        // project level.
	        nEditLogRecordPermissionGroup = PermissionEntryType.EROOM;
	    }

	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.FunctionProgramWindowCache;
	            return oReturn;
	            
	        }
	    }
	    
	    

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;
            
            // A ROOMLEVELTOPITEM is turned away here even though it also passes the ROOMLEVEL
            // check; the project manager limits to it by project number instead.
            if (Functions.IsInstanceOf(oLimitToObject, "ROOMLEVEL"/*String constant literal*/) 
            	&& !Functions.IsInstanceOf(oLimitToObject, "ROOMLEVELTOPITEM"/*String constant literal*/))
            {
				RoomLevel oFct = (RoomLevel)oLimitToObject;
				
				// The restriction is labelled LANG_FUNCTIONS with the level's full number, e.g.
				// "1.2.3".
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"log.level_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oFct.ID }),
					Language.Language.GetLang("LANG_FUNCTIONS"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oFct.FullNo);

                lReturn = true;
            }
            else
            {
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
