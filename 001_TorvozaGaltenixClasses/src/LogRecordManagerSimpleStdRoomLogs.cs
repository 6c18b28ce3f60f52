using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleStdRoomLogs : LogRecordManagerSimpleLogs
    {
        /// <summary>
        /// Limits logs to a single standard room.
        /// </summary>
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "STANDARDROOM"/*String constant literal*/))
            {
                // A standard room restriction that has already been added is not repeated, but the
                // room still counts as handled.
                if (!lRestrictionAdded)
                {
    				StandardRoom oRoom = (StandardRoom)oLimitToObject;
    
    				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
    					"s.id=?"/*String constant literal*/,
    					new __Array(new __Usual[] { (__Usual)oRoom.ID }),
    					Language.Language.GetLang("LANG_STANDARD_ROOM"),
    					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
    					oRoom.RoomFunctionNumber);
                }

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
