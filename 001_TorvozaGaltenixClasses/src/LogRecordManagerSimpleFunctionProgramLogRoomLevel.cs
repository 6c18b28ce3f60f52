using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Function program logs for a single room level.
    /// </summary>
    public class LogRecordManagerSimpleFunctionProgramLogRoomLevel : LogRecordManagerSimpleLogs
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
            
            // The top item is excluded here, presumably because it is also a room level; the
            // project manager handles it.
            if (Functions.IsInstanceOf(oLimitToObject, "ROOMLEVEL"/*String constant literal*/) 
            	&& !Functions.IsInstanceOf(oLimitToObject, "ROOMLEVELTOPITEM"/*String constant literal*/))
            {
				RoomLevel oFct = (RoomLevel)oLimitToObject;
				
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"log.level_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oFct.ID }),
					Language.Language.GetLang("LANG_FUNCTIONS"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oFct.FullNo);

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
