/*
 * Maps a room to a zone. When the item is saved and not marked deleted, any zone name missing from
 * the shared zone list is first inserted into the zone table, and then the base save runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public class RoomZone : DbItem
    {
        public override bool IsEditable { get { return CSProject.CurrentInstance.CurrentUser.RoomRights == 1; } }

        protected override string DbRelationName
        {
            get { return "zone_room_map"; }
        }

        public override bool Save()
        {
            if (!IsDeleted)
            {
                // Add this zone to the database maybe
                DbAttribute zoneAttr = Attributes.First(a => a.Definition is ZoneValueAttributeDefinition);
                IList<string> zones = ((ZoneValueAttributeDefinition)zoneAttr.Definition).Zones;
                if (!zones.Contains(zoneAttr.StrValue))
                {
                    NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO zone (zone_type, name) VALUES (:type, :name)", CSProject.CurrentInstance.RawConnection);
                    // The definition's label is stored as the zone's type.
                    cmd.Parameters.AddWithValue("type", zoneAttr.Definition.Label);
                    cmd.Parameters.AddWithValue("name", zoneAttr.StrValue);
                    cmd.ExecuteNonQuery();
                    // Adding the name after the insert keeps a later save with the same value from
                    // inserting it again.
                    zones.Add(zoneAttr.StrValue);
                }
            }
            // Deleted items skip the zone step and go straight to the base save.
            return base.Save();
        }
    }
}
