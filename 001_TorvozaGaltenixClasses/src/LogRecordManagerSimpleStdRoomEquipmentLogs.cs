using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Standard room equipment logs filtered to a single equipment list type.
    /// </summary>
    public class LogRecordManagerSimpleStdRoomEquipmentLogs : LogRecordManagerSimpleStdRoomLogs
    {
	    protected EquipmentListType oListType; 

	    public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
	    {
	    	__Array aReturn;
	    	
    		SearchViewWindowResult oSubRestriction;
    		
    		// Works on a copy, so the caller's restriction does not keep the list type condition.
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
	    
		public override string ToString()
    	{
    		string cReturn;
    		
    		cReturn = cLogViewSubType;
    		return cReturn;
    	}
    }
}
