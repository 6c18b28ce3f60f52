/*
 * Multi-log manager for equipment in rooms: it opens its records through the project's
 * article-instance window cache, names log_article_room_quantity_actions as the table its actions
 * come from, and shows itself by its view subtype string.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerEquipmentAndInstance : LogRecordManagerMultipleLogs
    {
    public override WindowCache WindowCache
    {
        get
        {
        	WindowCache oReturn;

            oReturn = oProject.ArticleInstanceWindowCache;
            return oReturn;
            
        }
    }
    
    public override string LogTableToGetActionsFrom
    {
        get
        {
  			string cReturn;
  
            cReturn = "log_article_room_quantity_actions";
            return cReturn;
            
        }
    }

    public override string ToString()
    {
    	string cReturn;
    	
    	cReturn = cLogViewSubType;
    	return cReturn;
    }
    }
}
