/*
 * Describes the columns of standard room templates, loaded from standard_room under the alias t.
 * BuildAttributes combines fixed columns with three groups of attributes read from the open
 * connection: description fields, zone types and RFP fields. It ends with three computed
 * dependency counts. The description and zone attributes each carry their own join and bind the
 * field or zone type name as a parameter named after the join alias. DoGetItems loads only rows
 * with no template type, and new rooms start with a programmed area of zero.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRoomBuilder : DbItemBuilder<StandardRoom>
    {
        public const string ID = "id";
        public const string NAME = "name";
        public const string CODE = "room_func_no";
        public const string AREA = "programmed_sqm";

        /// <summary>
        /// The constructor is private, so instances come only from NewInstance.
        /// </summary>
        private StandardRoomBuilder(IProject project) : base(project) { }

        public static StandardRoomBuilder NewInstance(IProject project) { return new StandardRoomBuilder(project); }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            var attributes = new List<DbAttributeDefinition>();
            attributes.Add(new DbSerialAttributeDefinition("Template ID", "t", ID));

            // Code is read-only and marked as a returning attribute. DoGetItems also hands it to
            // the load helper.
            DbAttributeDefinition attribute = new DbValueAttributeDefinition("Code", "t", CODE, true, false, new AttributeType(AttributeUnitType.Text));
            attribute.IsReturningAttribute = true;
            attributes.Add(attribute);
            attributes.Add(new DbValueAttributeDefinition("Name", "t", NAME, false, true, new AttributeType(AttributeUnitType.Text)));
            attributes.Add(new DbValueAttributeDefinition("Description", "t", "description", false, true, new AttributeType(AttributeUnitType.Text)));

            attributes.Add(new DbValueAttributeDefinition("Programmed Area", "t", AREA, false, false, new AttributeType(AttributeUnitType.Area)));
            attributes.Add(new DbValueAttributeDefinition("Note", "t", "room_note", false, true, new AttributeType(AttributeUnitType.Text)));

            // One description attribute is added per row of standard_room_description_field, in
            // order of position and then name.
            NpgsqlCommand descriptionCommand = CSProject.CurrentInstance.RawConnection.CreateCommand();
            descriptionCommand.CommandText = "SELECT * FROM standard_room_description_field ORDER BY position, name";
            using (NpgsqlDataReader reader = descriptionCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader[NAME].ToString();
                    // For field id 7, the alias is standard_room_description_7. It names both the
                    // joined row and the parameter that carries the field name, so the name is
                    // bound as a value instead of being written into the SQL.
                    string aliasName = $"standard_room_description_{DBUtil.ToInt(reader[ID])}";

                    // The derived constructor sets StringId to standard_room_description_ plus the
                    // field name, and RoomDescriptionName supplies the static name key inherited
                    // from RoomDescriptionExternalAttributeDefinition.
                    var descAttribute = new StandardRoomDescriptionExternalAttributeDefinition(name, aliasName, "value",
                        (bool)reader["read_only"], new AttributeType(AttributeUnitType.Text))
                    {
                        RoomDescriptionName = name,
                        FromPart = $"standard_room_description {aliasName} ON ({aliasName}.room=t.id AND {aliasName}.name=:{aliasName})",
                        JoinParameters = new Dictionary<string, object>() { { aliasName, name } }
                    };
                    

                    attributes.Add(descAttribute);
                }
            }
            //Set attributes into groups
            var descriptionGroup = new AttributeDefinitionGroup("Details");
            // This runs before the zone and RFP loops, so only the fixed columns and description
            // fields go into Details. The groups assigned later are left as they are.
            foreach (DbAttributeDefinition attrssh in attributes)
            {
                attrssh.AttributeGroup = descriptionGroup;
            }
            
            NpgsqlCommand zoneCommand = CSProject.CurrentInstance.RawConnection.CreateCommand();
            zoneCommand.CommandText = "SELECT * FROM zone_type ORDER BY name";
            var zoneGroup = new AttributeDefinitionGroup("Groups");
            using (NpgsqlDataReader reader = zoneCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader[NAME].ToString();
                    // For zone type id 4, the parameter is room_zone_4 and the join alias is
                    // room_zone_4_std_room. COALESCE shows a room with no zone for that type as an
                    // empty string.
                    string aliasName = $"room_zone_{DBUtil.ToInt(reader[ID])}";
                    string aliasNameStdRoom = $"{aliasName}_std_room";
                    string select = $"COALESCE({aliasNameStdRoom}.zone,'')";

                    string fromPart = $"zone_std_room_map {aliasNameStdRoom} ON ({aliasNameStdRoom}.room = t.id and {aliasNameStdRoom}.zone_type = :{aliasName})";

                    var zoneAttribute = new DbExternalSelectAttributeDefinition(name, select, aliasName, new AttributeType(AttributeUnitType.Text));
                    zoneAttribute.FromPart = fromPart;
                    // The parameter binds the zone type's name, which the join compares with
                    // zone_std_room_map.zone_type.
                    zoneAttribute.JoinParameters = new Dictionary<string, object>() { { aliasName, name } };
                    zoneAttribute.AttributeGroup = zoneGroup;
                    attributes.Add(zoneAttribute);
                }
            }

            NpgsqlCommand rfpCommand = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Rows come in RFP layout order: flag position, then column, row, group element and
            // field position. Attributes therefore appear in the same order as the fields are laid
            // out.
            rfpCommand.CommandText = "SELECT *, rfp_flag.name as rfp_flag_name, get_rfp_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS fieldgroup_name " +
                "FROM rfp_field NATURAL JOIN rfp_group NATURAL JOIN rfp_group_element NATURAL JOIN rfp_flag " +
                "WHERE is_gui IS FALSE AND type != 'B' ORDER BY flag_position, pos_column, pos_row, group_element_position, field_position";
            // Groups are looked up by flag name, so fields of one flag share a single group even
            // when their rows are not consecutive.
            Dictionary<string, AttributeDefinitionGroup> groupByFlagName = new Dictionary<string, AttributeDefinitionGroup>();
            using (NpgsqlDataReader reader = rfpCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    var definition = new StandardRfpAttributeDefinition(reader["fieldgroup_name"].ToString(), (string)reader["type"],
                        (string)reader["flag_no"], (string)reader["group_no"],
                        (string)reader["group_element_no"], (string)reader["field_no"]);
                    // For a flag named Walls, the key and the group label are both RDS: Walls.
                    var key = string.Format("RDS: {0}", reader["rfp_flag_name"]);
                    if (!groupByFlagName.ContainsKey(key))
                    {
                        groupByFlagName.Add(key, new AttributeDefinitionGroup(key));
                    }
                    definition.AttributeGroup = groupByFlagName[key];
                    attributes.Add(definition);
                }
            }

            var attachedCountsGroup = new AttributeDefinitionGroup("Attached counts");
            // Each count is a correlated subquery on t.id, counting rooms through
            // rfp_standard_room here, equipment types through standard_room_id, and rooms through
            // room_surface_treatment_standard_room. The attribute variable is reused for all
            // three.
            attribute = new DbSelectAttributeDefinition("RDS attached", "(SELECT count(id) FROM room WHERE rfp_standard_room=t.id)",
                "rfp_dependent_room_count", new AttributeType(AttributeUnitType.Integer));
            attribute.AttributeGroup = attachedCountsGroup;
            attributes.Add(attribute);

            attribute = new DbSelectAttributeDefinition("Equipment attached", "(SELECT count(*) FROM room_equipment_type WHERE standard_room_id=t.id)",
                "equipment_dependent_room_count", new AttributeType(AttributeUnitType.Integer));
            attribute.AttributeGroup = attachedCountsGroup;
            attributes.Add(attribute);

            attribute = new DbSelectAttributeDefinition("Room coverings attached", "(SELECT count(id) FROM room WHERE room_surface_treatment_standard_room=t.id)",
                "rst_dependent_room_count", new AttributeType(AttributeUnitType.Integer));
            attribute.AttributeGroup = attachedCountsGroup;
            attributes.Add(attribute);
            return attributes;
        }

        /// <summary>
        /// A new template starts with programmed_sqm set to 0 rather than left without a value.
        /// </summary>
        protected override void AfterNewCreated(StandardRoom newRoom) { newRoom.SetValue(AREA, 0); }

        /// <summary>
        /// Do the actual work
        /// </summary>
        protected override void DoGetItems(IList<StandardRoom> listToPopulate,
            ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            // No parameters are passed because the WHERE clause is fixed. The alias t here has to
            // match the t used by every definition and join above.
            GetItemsHelper(listToPopulate, attributesToLoad, " FROM standard_room t ", "WHERE template_type IS NULL", filter, GetAttributeDefinition(CODE), null);
        }
    }
}
