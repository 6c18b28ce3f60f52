/*
 * An article occurrence in a standard room, saved to article_std_room_quantity.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class StandardRoomArticleOccurrence : RoomArticleOccurrence
    {
        public override string SaveToTableName
        {
            get
            {
                return "article_std_room_quantity";
            }
        }
    }
}
