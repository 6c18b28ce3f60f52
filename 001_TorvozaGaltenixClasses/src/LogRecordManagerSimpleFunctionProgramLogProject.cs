using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Function program logs for the whole project.
    /// </summary>
    public class LogRecordManagerSimpleFunctionProgramLogProject : LogRecordManagerSimpleLogs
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
	    
	    

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            // The top item of the room level tree stands for the whole project, so the logs are
            // limited by project number and not by level.
            if (Functions.IsInstanceOf(oLimitToObject, "ROOMLEVELTOPITEM"/*String constant literal*/))
            {
				// Logs des ganzen Projekts
				
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"log.project_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oProject.Number }),
					Language.Language.GetLang("LANG_PROJECT"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oProject.Name);
				
                lReturn = true;
            }
            else
            {
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
