/*
 * Reads the function program log for the whole project. It shares log_function_program with the
 * room-level manager but reports project_id as the item number. LimitToObject only reacts to a
 * ROOMLEVELTOPITEM and then filters by the current project's number.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleFunctionProgramLogProject : LogRecordManagerSimpleLogs
    {
	    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
	    public LogRecordManagerSimpleFunctionProgramLogProject(params __Usual[] aArgs) : base(aArgs)
	    {
	        // The project's values in log_function_program (see the room level's manager).
	        cLogName = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
	        cLogTable = "log_function_program";
	        // The field column is the field definition's label, not the raw field code; item_no is
	        // the project id.
	        cFields = "'log_function_program' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, log.project_id as item_no";
	        // A LEFT JOIN keeps log rows that have no matching field definition; their field label
	        // is then null.
	        cFromClause = "FROM log_function_program log LEFT JOIN function_program_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) ";
	        // No change-list columns are selected, so lUseChangeList stays at the base default and
	        // no change_list or cl_name column is expected.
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

            // The top item stands for the whole project, so the filter value is oProject.Number,
            // not a value taken from the object.
            if (Functions.IsInstanceOf(oLimitToObject, "ROOMLEVELTOPITEM"/*String constant literal*/))
            {
				// Logs des ganzen Projekts
				
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"log.project_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oProject.Number }),
					Language.Language.GetLang("LANG_PROJECT"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oProject.Name);
				
                lReturn = true;
            }
            else
            {
                // Plain room levels are left to the room-level manager.
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
