/*
 * Holds the zone names known for one zone type beside a text value stored in the zone column.
 * ReloadZones refills that list from the zone table, matching zone_type against the Label. The
 * list is kept by reference, so clearing and refilling it changes the same instance the caller
 * passed in and still holds. A null list makes ReloadZones throw at Clear.
 */
using Npgsql;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class ZoneValueAttributeDefinition : DbValueAttributeDefinition
    {
        public IList<string> Zones { get; private set; }

        public ZoneValueAttributeDefinition(string label, string databaseRelationAlias, bool isReadOnly, IList<string> existingZones) : base(label, databaseRelationAlias, "zone", isReadOnly, false, new AttributeType(AttributeUnitType.Text))
        {
            this.Zones = existingZones;
        }

        public void ReloadZones()
        {
            Zones.Clear();
            NpgsqlCommand command = CSProject.CurrentInstance.RawConnection.CreateCommand();
            command.CommandText = "SELECT name FROM zone where zone_type=:1";
            command.Parameters.AddWithValue("1", Label);
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    Zones.Add(DBUtil.ToString(reader["name"]));
                }
            }
        }
    }
}
