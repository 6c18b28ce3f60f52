/*
 * Reads a standard room's equipment log for one equipment list from log_article_std_room_quantity.
 * The list type comes in as the second constructor argument. GetLogQuery adds a list filter to a
 * copy of the restriction, and ToString returns a subtype string that includes the list's id.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleStdRoomEquipmentLogs : LogRecordManagerSimpleStdRoomLogs
    {
	    protected EquipmentListType oListType; 

	    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oListType" })]
	    public LogRecordManagerSimpleStdRoomEquipmentLogs(params __Usual[] aArgs) : base(aArgs)
	    {
	        // The template's equipment of one equipment list (GetLogQuery limits the rows to it).
	        oListType = aArgs != null && aArgs.Length > 1 ? __Usual.ToObject(aArgs[1]) as EquipmentListType : null;
	        cLogName = Language.Language.GetLang("LANG_EQUIPMENT");
	        cLogTable = "log_article_std_room_quantity";
	        cFields = "'log_article_std_room_quantity' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, s.room_func_no as item_no";
	        // log.room_id is joined here, where the standard-room log joins log.room.
	        cFromClause = "FROM log_article_std_room_quantity log JOIN standard_room s ON s.id = log.room_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
	        nEditLogRecordPermissionGroup = PermissionEntryType.EEQUIPMENTINROOM;
	        // Example: list id 3 gives "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT3"; without a list type
	        // the plain prefix is used.
	        cLogViewSubType = "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + (oListType == null ? "" : oListType.Id.ToString());
	    }

	    public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
	    {
	    	__Array aReturn;
	    	
    		SearchViewWindowResult oSubRestriction;
    		
    		// The filter goes on a copy, so the caller's restriction can be reused for other
    		// lists.
    		oSubRestriction = new SearchViewWindowResult(oRestriction);
    		
    		oSubRestriction.AddWhereCondition("AND",
				"log.equipment_list_type_id = ?",
				new __Array(new __Usual[] { (__Usual)oListType.Id }),
				"",
				"",
				"");
	    	
	    	aReturn = base.GetLogQuery(oSubRestriction);
	    	
	    	return aReturn;
	    }
	    
		/// <summary>
		/// Returns the subtype, so managers for different lists show different strings.
		/// </summary>
		public override string ToString()
    	{
    		string cReturn;
    		
    		cReturn = cLogViewSubType;
    		return cReturn;
    	}
    }
}
