/*
 * Picture item for a standard room: it keeps the base picture behaviour but points it at the
 * standard_room_image table, keyed by room_id.
 */
using Vulcan;
using VulcanRTFuncs;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRoomPicture : DBItemPicture
    {
        public StandardRoomPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition)
            : base(oProject, nID, cTime, cUser, cNote, nPosition)
        {
            _cTable = "standard_room_image";
            _cItemAtt = "room_id";
        }
    }
}
