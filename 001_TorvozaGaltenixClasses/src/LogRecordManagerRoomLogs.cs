/*
 * Limits room log searches to a single room. LimitToObject accepts only ROOM objects and adds an
 * r.id filter labelled with the room's function number; its return value tells the caller whether
 * this manager handled the object.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerRoomLogs : LogRecordManager
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerRoomLogs(params __Usual[] aArgs) : base(aArgs)
        {
        }

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "ROOM"/*String constant literal*/))
            {
                // If the caller reports that a restriction was already added, nothing is added
                // again, but the room is still claimed by returning true.
                if (!lRestrictionAdded)
                {
    				Room oRoom = (Room)oLimitToObject;
    
    				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
    					"r.id=?"/*String constant literal*/,
    					new __Array(new __Usual[] { (__Usual)oRoom.ID }),
    					Language.Language.GetLang("LANG_ROOM_FUNC_NO"/*String constant literal*/),
    					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
    					oRoom.RoomFunctionNumber);
                }

                lReturn = true;
            }
            else
            {
                // False tells the caller that this manager cannot limit to the given object.
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
