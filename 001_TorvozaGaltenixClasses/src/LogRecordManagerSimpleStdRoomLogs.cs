/*
 * Reads the log of standard rooms (templates) from log_standard_room, keeps rows of the current
 * project or without a project, and limits a search to one STANDARDROOM by id. The equipment, RFP
 * and surface-treatment managers derive from it and keep the settings they do not overwrite.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleStdRoomLogs : LogRecordManagerSimpleLogs
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleStdRoomLogs(params __Usual[] aArgs) : base(aArgs)
        {
            // log_standard_room is written by the trigger of standard_room (room = the template's
            // id); the rows carry the table name that BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_STANDARD_ROOM");
            cLogTable = "log_standard_room";
            cFields = "'log_standard_room' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, s.room_func_no as item_no";
            // log.room holds the template's id, which the join matches against standard_room.id.
            cFromClause = "FROM log_standard_room log JOIN standard_room s ON s.id = log.room LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "s.id";
            // GetLogQuery then requires s.project_id to equal the current project or be null.
            cLimitLogToProjectAttrib = "s.project_id";
            nEditLogRecordPermissionGroup = PermissionEntryType.EROOM;
            lUseChangeList = true;
        }

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "STANDARDROOM"/*String constant literal*/))
            {
                // When a restriction was already added, nothing is added twice, but true still
                // reports that the object is handled.
                if (!lRestrictionAdded)
                {
    				StandardRoom oRoom = (StandardRoom)oLimitToObject;
    
    				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
    					"s.id=?"/*String constant literal*/,
    					new __Array(new __Usual[] { (__Usual)oRoom.ID }),
    					Language.Language.GetLang("LANG_STANDARD_ROOM"),
    					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
    					oRoom.RoomFunctionNumber);
                }

                lReturn = true;
            }
            else
            {
                // False lets the caller try another manager for the object.
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
