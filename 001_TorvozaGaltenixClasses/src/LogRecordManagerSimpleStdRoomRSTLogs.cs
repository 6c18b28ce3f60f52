using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Standard room logs shown through the project's room surface treatment window cache.
    /// </summary>
    public class LogRecordManagerSimpleStdRoomRSTLogs : LogRecordManagerSimpleStdRoomLogs
    {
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
