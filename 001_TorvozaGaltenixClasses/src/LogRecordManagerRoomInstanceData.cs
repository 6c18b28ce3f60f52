/*
 * Narrows the room dynamic-data log query to one equipment list before the base class builds it.
 * GetLogQuery copies the caller's restriction, joins a grouped room/article/quantity version table
 * and the article table, adds an equipment-list filter, and hands the copy to the base query
 * builder.
 */
using System.Linq;

using Vulcan;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerRoomInstanceData : LogRecordManagerRoomDynData
    {
	    protected EquipmentListType oListType; 
    	
	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.ArticleInstanceWindowCache;
	            return oReturn;
	            
	        }
	    }
    	
	    public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
	    {
	    	__Array aReturn;
	    	
    		SearchViewWindowResult oSubRestriction;
    		
    		// Work on a copy so the caller's restriction gets none of the joins or filters added
    		// here.
    		oSubRestriction = new SearchViewWindowResult(oRestriction);

    		// GROUP BY 1,2,3,4 collapses repeated versions to one row per combination, so versions
    		// alone do not multiply the log rows.
    		oSubRestriction.AddFromPart("(SELECT room_id, article_id, quantity_id, equipment_list_type_id from article_room_quantity_version group by 1,2,3,4) av ON av.room_id = log.room AND av.article_id = log.article_id AND av.quantity_id = log.quantity_id",
				new __Array(new __Usual[0]));

    		oSubRestriction.AddWhereCondition("AND",
				" av.equipment_list_type_id=? ",
				new __Array(new __Usual[] { (__Usual)oListType.Id }),
				"",
				"",
				"");

    		oSubRestriction.AddFromPart("article a ON a.article_id = log.article_id", new __Array(new __Usual[0]));

	    	aReturn = base.GetLogQuery(oSubRestriction);
	    	
	    	
	    	return aReturn;
	    }
    }
}
