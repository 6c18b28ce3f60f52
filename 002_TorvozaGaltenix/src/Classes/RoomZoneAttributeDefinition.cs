/*
 * Defines a text attribute that holds a room's zone for one zone type, with the zone stored in a
 * separate row keyed by room and type. The caller passes in the full select expression and the
 * list of known zones. The list goes to a ZoneValueAttributeDefinition that can refill it later.
 * CreateValueItem supplies a RoomZone item for the row.
 */
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class RoomZoneAttributeDefinition : DbExternalAttributeDefinition
    {
        public RoomZoneAttributeDefinition(string name, string databaseRelationAlias, string select, bool isReadOnly, IList<string> zones)
        {
            StringId = databaseRelationAlias;
            IsDefaultIncludedInLoad = false;
            Label = name;
            AttributeType = new AttributeType(AttributeUnitType.Text);

            SetSelectAs(databaseRelationAlias + "_zone");
            // The select is whatever SQL expression the caller passes in, not a column qualified
            // by the alias, so the caller controls how a missing zone is shown.
            SetSelectAttrib(select);
            IsReadOnly = isReadOnly;
            ValueAttributeDefinition = new ZoneValueAttributeDefinition(name, databaseRelationAlias, isReadOnly, zones);
        }

        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<DbAttributeDefinition>
            {
                new DbAttributeKeyDefinition("room", true, false, "id", new AttributeType(AttributeUnitType.ID)),
                new Attribute.DbAttributeStaticValueDefinition("zone_type", true, true, Label, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID))
            };
        }

        protected override DbItem CreateValueItem()
        {
            return new RoomZone();
        }
    }
}
