/*
 * Maps rows of the room_description relation to items that can be edited only while the current
 * user's RoomRights equals 1.
 */
using Torvoza.Galtenix.Classes.Item;
namespace Torvoza.Galtenix.Classes
{
    class RoomDescription : DbItem
    {
        public override bool IsEditable { get { return CSProject.CurrentInstance.CurrentUser.RoomRights == 1; } }

        protected override string DbRelationName
        {
            get { return "room_description"; }
        }
    }
}
