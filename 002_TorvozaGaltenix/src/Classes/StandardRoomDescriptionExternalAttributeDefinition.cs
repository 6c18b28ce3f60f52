/*
 * Reuses the room description attribute for standard room templates. It replaces the id prefix
 * with standard_room_description_ after the base constructor runs, so a field named Walls gets the
 * id standard_room_description_Walls. Its value rows are StandardRoomDescription items.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRoomDescriptionExternalAttributeDefinition : RoomDescriptionExternalAttributeDefinition
    {
        public StandardRoomDescriptionExternalAttributeDefinition(string name, string databaseRelationPrefix, string databaseAttribute, bool isReadOnly, AttributeType attributeType) 
            : base(name, databaseRelationPrefix, databaseAttribute, isReadOnly, attributeType)
        {
            this.StringId = "standard_room_description_" + name;
        }

        protected override DbItem CreateValueItem()
        {
            return new StandardRoomDescription();
        }
    }
}
