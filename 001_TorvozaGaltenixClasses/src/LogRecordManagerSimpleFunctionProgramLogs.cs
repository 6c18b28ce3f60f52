/*
 * Multi-log manager for function program logs whose records open through the project's function
 * program window cache.
 */
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleFunctionProgramLogs : LogRecordManagerMultipleLogs
    {
	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.FunctionProgramWindowCache;
	            return oReturn;
	            
	        }
	    }

    }
}
