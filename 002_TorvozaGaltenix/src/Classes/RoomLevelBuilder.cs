/*
 * Describes the columns of room levels, which are stored in room_function_structure and joined
 * with per-level area sums under the alias s. BuildAttributes starts with fixed stored and
 * computed columns and puts them all in an Identity group. It then reads the function program
 * field catalogue from the open connection and adds one attribute per field, grouped by flag.
 * DoGetItems supplies the FROM clause that defines alias s and limits rows to the current project.
 * AfterNewCreated stamps new levels with that same project number.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class RoomLevelBuilder : DbItemBuilder<RoomLevel>
    {
        public const string Id = "id";
        public const string Name = "name";
        public const string FullNo = "full_room_level_no";
        public const string DesignedGrossArea = "designed_gross_area";
        public const string NumberOfRooms = "no_rooms";

        public RoomLevelBuilder(IProject project) : base(project) { }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            // The fourth argument of each value definition is its read-only flag. Columns on alias
            // s come from level_sqm_sum and are all read-only, while the room_function_structure
            // columns other than the Type column can be written.
            List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>()
            {
                new DbSerialAttributeDefinition("ID", "room_function_structure", Id),
                new DbValueAttributeDefinition("Type", "room_function_structure", "project_id", true, false, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ForeignKeyID)),
                new DbValueAttributeDefinition("Parent ID", "room_function_structure", "parent", false, true, new AttributeType(AttributeUnitType.ForeignKeyID)),
                new DbValueAttributeDefinition("Number", "room_function_structure", "no", false, false, new AttributeType(AttributeUnitType.Text)),
                new DbValueAttributeDefinition("Name", "room_function_structure", Name, false, true, new AttributeType(AttributeUnitType.Text)),
                new DbValueAttributeDefinition("Color", "room_function_structure", "color", false, true, new AttributeType(AttributeUnitType.Text)),

                new DbValueAttributeDefinition("function_planner_gross_area", "Function Planner Areas: Gross Area", "room_function_structure", "gross_area", false, false, new AttributeType(AttributeUnitType.Area)),
                new DbValueAttributeDefinition("function_planner_net_area", "Function Planner Areas: Net Area", "room_function_structure", "net_area", false, false, new AttributeType(AttributeUnitType.Area)),

                new DbValueAttributeDefinition("programmed_gross_area", "Programmed Areas: Gross Area", "s", "gross_area", true, false, new AttributeType(AttributeUnitType.Area)),
                new DbValueAttributeDefinition("programmed_net_area", "Programmed Areas: Net Area", "s", "net_area", true, false, new AttributeType(AttributeUnitType.Area)),
                new DbValueAttributeDefinition(NumberOfRooms, "Number of rooms", "s", NumberOfRooms, true, false, new AttributeType(AttributeUnitType.Integer)),

                new DbValueAttributeDefinition("Programmed Areas: Gross/Net factor", "room_function_structure", "gross_net_factor", false, false, new AttributeType(AttributeUnitType.Numeric)),

                new DbValueAttributeDefinition("Designed Areas: Sum Gross Area", "s", "sum_designed_gross_area", true, false, new AttributeType(AttributeUnitType.Area)),
                new DbValueAttributeDefinition("Designed Areas: Gross Area", "room_function_structure", DesignedGrossArea, false, false, new AttributeType(AttributeUnitType.Area)),
                new DbValueAttributeDefinition("Designed Areas: Net Area", "s", "sum_aqtual", true, false, new AttributeType(AttributeUnitType.Area)),

                new DbSelectAttributeDefinition("Function Planner Areas: Gross/Net factor", "CASE WHEN s.programmed_net_area > 0 THEN s.programmed_gross_area / s.programmed_net_area ELSE 0 END", "function_planner_gross_net_factor", new AttributeType(AttributeUnitType.Numeric)),
                new DbSelectAttributeDefinition("Designed Areas: Gross/Net factor", "CASE WHEN sum_aqtual > 0 THEN room_function_structure.designed_gross_area / sum_aqtual ELSE 0 END", "designed_gross_net_factor", new AttributeType(AttributeUnitType.Numeric)),
            };

            // The value is computed per row by the database function full_room_level_no applied to
            // the level's id, and it is loaded even when it is not requested explicitly.
            var fullNo = new DbSelectAttributeDefinition("Full number", "full_room_level_no(room_function_structure.id)", FullNo, new AttributeType(AttributeUnitType.Text))
            {
                LabelDescription = "Full number of the room function",
                IsDefaultIncludedInLoad = true,
                IsReturningAttribute = true
            };

            attributes.Add(fullNo);

            // Works like the full number above, but calls full_room_level_no_and_name, and is also
            // the attribute that DoGetItems hands to the load helper.
            var fullNoWithName = new DbSelectAttributeDefinition("Full number and name", "full_room_level_no_and_name(room_function_structure.id)",
                "full_room_level_no_and_name", new AttributeType(AttributeUnitType.Text))
            {
                IsDefaultIncludedInLoad = true,
                LabelDescription = "Full number of the room function and concatinated names",
                IsReturningAttribute = true
            };

            attributes.Add(fullNoWithName);

            // Every definition built so far, including both computed full-number columns, goes
            // into the single Identity group. The function program attributes added below get
            // groups of their own.
            AttributeDefinitionGroup identity = new AttributeDefinitionGroup("Identity");
            foreach (var attribute in attributes)
            {
                attribute.AttributeGroup = identity;
            }

            ////Function program fields setup
            NpgsqlCommand groupCommand = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Rows flagged is_gui and rows of type B are excluded. Ordering by flag_no keeps each
            // flag's fields next to each other, so the grouping loop can start a new group
            // whenever the flag name changes.
            groupCommand.CommandText = "SELECT *, function_program_flag.name as flag_name, function_program_flag.name || ' - ' || get_fp_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM function_program_field JOIN function_program_flag USING (flag_no) WHERE is_gui IS FALSE AND type != 'B' ORDER BY flag_no, field_name";
            using (NpgsqlDataReader reader = groupCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    string flagName = $"Function Program - {reader["flag_name"]}";
                    // A group is reused only while consecutive rows share the same flag name. For
                    // example, rows for flags A, A, B produce two groups. Reassigning identity
                    // leaves earlier attributes pointing at their own group object.
                    if (identity.Label != flagName)
                    {
                        identity = new AttributeDefinitionGroup(flagName);
                    }
                    // The type, flag_no, group_no, group_element_no and field_no columns are cast
                    // directly to string, so a NULL in any of them throws here. data_enum and
                    // gui_num are passed through without a cast.
                    var definition = new FunctionProgramAttributeDefinition(reader["field_name"].ToString(), (string)reader["type"], (string)reader["flag_no"], (string)reader["group_no"], (string)reader["group_element_no"], (string)reader["field_no"], reader["data_enum"], reader["gui_num"]);
                    definition.AttributeGroup = identity;
                    attributes.Add(definition);
                }
            }

            return attributes;
        }

        protected override void DoGetItems(IList<RoomLevel> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            // The join with level_sqm_sum is what introduces alias s, so the attributes read from
            // s resolve only through this query. :pno is bound to the current project number,
            // which limits the load to that project's levels.
            GetItemsHelper(listToPopulate, attributesToLoad, " FROM room_function_structure room_function_structure JOIN level_sqm_sum s USING (id, project_id)", " WHERE project_id=:pno ", filter, GetAttributeDefinition("full_room_level_no_and_name"), 
                new NpgsqlParameter("pno", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = CSProject.CurrentInstance.Number });
        }

        protected override void AfterNewCreated(RoomLevel onItem)
        {
            // New levels get the current project number, which matches the project_id filter in
            // DoGetItems, so they appear in later loads of the same project.
            onItem.LoadValue("project_id", CSProject.CurrentInstance.Number);
        }
    }
}
