/*
 * Defines an attribute whose value is stored in a separate room_description row rather than on the
 * room itself. The constructor builds the select expression and the inner value definition from
 * one relation prefix. GetKeyAttributeDefinitions ties that row to the room through its id and a
 * fixed name, and CreateValueItem supplies the item type for the row.
 */
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class RoomDescriptionExternalAttributeDefinition : DbExternalAttributeDefinition
    {
        public string RoomDescriptionName { get; set; }

        public RoomDescriptionExternalAttributeDefinition(string name, string databaseRelationPrefix, string databaseAttribute, bool isReadOnly, AttributeType attributeType)
        {
            StringId = "room_description_" + name;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = attributeType;

            // With prefix standard_room_description_3 and attribute value, this selects
            // standard_room_description_3.value as standard_room_description_3_value.
            SetSelectAs(databaseRelationPrefix + "_" + databaseAttribute);
            SetSelectAttrib(databaseRelationPrefix + "." + databaseAttribute);
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new DbValueAttributeDefinition(name, databaseRelationPrefix, databaseAttribute, isReadOnly, false, attributeType);
        }

        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            // RoomDescriptionName is read each time this runs, so it has to be assigned after
            // construction for the name key to hold a value.
            return new List<DbAttributeDefinition> 
            { 
                new DbAttributeKeyDefinition("room", true, false, "id", new AttributeType(AttributeUnitType.ID)),
                new Attribute.DbAttributeStaticValueDefinition("name", true, true, RoomDescriptionName, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new RoomDescription();
        }
    }
}
