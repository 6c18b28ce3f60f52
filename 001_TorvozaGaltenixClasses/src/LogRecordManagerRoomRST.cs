using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Room log manager whose entries are shown through the project's room surface treatment window
    /// cache.
    /// </summary>
    public class LogRecordManagerRoomRST : LogRecordManagerRoomDynData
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
