/*
 * Defines a numeric attribute whose value is the value column of a separate room_measurement row
 * belonging to a room. The relation prefix serves as the attribute's id and as the SQL alias for
 * that row. The key definitions match the row through the room id and a fixed measurement type,
 * and CreateValueItem supplies the row item.
 */
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class RoomMeasurementAttributeDefinition : DbExternalAttributeDefinition
    {
        public int RoomMeasurementType { get; set; }

        public RoomMeasurementAttributeDefinition(string name, string databaseRelationPrefix, bool isReadOnly) 
        {
            StringId = databaseRelationPrefix;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = new AttributeType(AttributeUnitType.Numeric);

            // With prefix m1, this selects m1.value as m1_value, and the StringId is m1.
            SetSelectAs(databaseRelationPrefix + "_value");
            SetSelectAttrib(databaseRelationPrefix + ".value");
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new DbValueAttributeDefinition(name, databaseRelationPrefix, "value", isReadOnly, false, new AttributeType(AttributeUnitType.Numeric));
        }

        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            // The type key holds RoomMeasurementType as it is when this runs. If the property is
            // never assigned, it stays 0.
            return new List<DbAttributeDefinition> 
            { 
                new DbAttributeKeyDefinition("room_id", true, false, "id", new AttributeType(AttributeUnitType.ID)),
                new Attribute.DbAttributeStaticValueDefinition("type", true, true, RoomMeasurementType, new AttributeType(AttributeUnitType.ID))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new RoomMeasurement();
        }
    }
}
