using Vulcan;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Room log manager whose entries are shown through the project's RFP window cache.
    /// </summary>
    public class LogRecordManagerRoomRFP : LogRecordManagerRoomDynData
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
