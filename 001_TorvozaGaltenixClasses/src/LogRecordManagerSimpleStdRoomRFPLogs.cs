using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Standard room logs shown through the project's RFP window cache.
    /// </summary>
    public class LogRecordManagerSimpleStdRoomRFPLogs : LogRecordManagerSimpleStdRoomLogs
    {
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
