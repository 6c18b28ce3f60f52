/*
 * Builds the list of attribute definitions for rooms and the join text that the inherited query
 * helper uses to load them. BuildAttributes mixes fixed room columns with attributes generated
 * from rows of configuration tables: description fields, function-structure levels, zone types,
 * measurement types, item list types, RDS fields and finish flags. It groups them for display and
 * adds some groups only when the current user's rights value is below 4. It also stores the FROM
 * clause in the from field, which DoGetItems passes on, so BuildAttributes must have run before
 * items are loaded. AfterNewCreated zeroes the area and measurement values of a new room.
 */
using Torvoza.Galtenix.Classes.Item;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    public class RoomBuilder : DbItemBuilder<Room>
    {
        // Room fields
        
        public const string ROOM_ATTRIBUTE_ID = "id";
        public const string ROOM_ATTRIBUTE_FULL_NAME = "full_name";
        public const string NAME = "name";
        public const string ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER = "room_func_no";
        public const string PROGRAMMED_AREA = "programmed_sqm";
        public const string GEO_ROOM_NO = "arcitect_no";

        /// <summary>
        /// FROM clause joining the room function structure chain to room; it is set only in
        /// BuildAttributes and holds null until that has run.
        /// </summary>
        private string from;


        /// <summary>
        /// Private, so instances are created only through NewInstance.
        /// </summary>
        private RoomBuilder(IProject project)
            : base(project)
        {
        }

        public static RoomBuilder NewInstance(IProject project)
        {
            return new RoomBuilder(project);
        }

        /// <summary>
        /// Each group of attributes comes from its own query on the current project's raw
        /// connection. The order of additions matters because the loop at the "Name and Numbers"
        /// step assigns its group to everything added before it. Throws GaltenixException when the
        /// project has no room function structure names.
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>();

            // Room fields
            DbAttributeDefinition attribute = new DbSerialAttributeDefinition("Room ID", "room", ROOM_ATTRIBUTE_ID);
            attributes.Add(attribute);

            // The two booleans differ from the editable text columns below, which pass false,
            // true; this pair also appears on LevelID and the created timestamp.
            attribute = new DbValueAttributeDefinition("Room Function Number", "room", ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER, true, false, new AttributeType(AttributeUnitType.Text));
            attribute.LabelDescription = "Unique number that always has a value in galteNix. The first part of the number tells what function the room is in.";
            attribute.IsReturningAttribute = true;
            attributes.Add(attribute);

            attributes.Add(new DbValueAttributeDefinition("Room Number", "room", GEO_ROOM_NO, false, true, new AttributeType(AttributeUnitType.Text)));
            attributes.Add(new DbValueAttributeDefinition("Room Name", "room", NAME, false, true, new AttributeType(AttributeUnitType.Text)));
            attributes.Add(new DbValueAttributeDefinition("Room Name Description", "room", "description", false, true, new AttributeType(AttributeUnitType.Text)));

            // In SQL, ', '||NULL is NULL, so a missing description drops the comma too: name
            // "Office" and description "North" give "Office, North", while a null description
            // gives "Office".
            attribute = new DbSelectAttributeDefinition("Room Name and Description", "COALESCE(room.name,'')||COALESCE(', '||room.description,'')", ROOM_ATTRIBUTE_FULL_NAME, new AttributeType(AttributeUnitType.Text));
            attribute.LabelDescription = "The Room Name concatinated with the Room Name Description if it exsists else Room Name";
            attribute.IsReturningAttribute = true;
            attribute.IsDefaultIncludedInLoad = true;
            attributes.Add(attribute);

            attributes.Add(new DbValueAttributeDefinition("Name on Drawing", "room", "drawing_name", false, true, new AttributeType(AttributeUnitType.Text)));

            // An empty or null drawing_name falls back to the name plus description; unlike the
            // full name above, a null room.name here makes the whole result null.
            attribute = new DbSelectAttributeDefinition("'Name on Drawing' or 'Room Name and Description'", "CASE WHEN COALESCE(room.drawing_name,'')='' THEN room.name||COALESCE(', '||room.description,'') ELSE room.drawing_name END", "drawing_name_or_full_name", new AttributeType(AttributeUnitType.Text));
            attribute.LabelDescription = "If the room has a value in 'Name on Drawing' this value is returned, else the name and description of the room from 'Room Name and Description'";
            attribute.IsReturningAttribute = true;
            attributes.Add(attribute);

            attributes.Add(new DbValueAttributeDefinition("User Room Number", "room", "user_room_no", false, true, new AttributeType(AttributeUnitType.Text)));
            attributes.Add(new DbValueAttributeDefinition("Additional Number", "room", "drawing_no", false, true, new AttributeType(AttributeUnitType.Text)));
            attributes.Add(new DbValueAttributeDefinition("LevelID", "room", "level", true, false, new AttributeType(AttributeUnitType.ForeignKeyID)));

            NpgsqlCommand command = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // One text attribute is generated per configured description field, in position then
            // name order.
            command.CommandText = "SELECT * FROM room_description_field ORDER BY position,name";

            using (NpgsqlDataReader dr = command.ExecuteReader())
            {
                while (dr.Read())
                {
                    var description_title = dr[NAME].ToString();
                    // Example: a field row with id 7 gives the alias room_description_7, which is
                    // used as both the table alias and the bind parameter name.
                    var description_table_alias = "room_description_{0}".FormatWith(DBUtil.ToInt(dr[ROOM_ATTRIBUTE_ID]));

                    // The left join matches the room_description row of this room whose name
                    // equals the field title, bound through JoinParameters, so for id 7 named
                    // "Usage" the join binds :room_description_7 = "Usage".
                    RoomDescriptionExternalAttributeDefinition newAttribute = new RoomDescriptionExternalAttributeDefinition(description_title, description_table_alias, "value", (bool)dr["read_only"], new AttributeType(AttributeUnitType.Text))
                    {
                        RoomDescriptionName = description_title,
                        FromPart = string.Format("room_description {0} ON ({0}.room=room.id AND {0}.name=:{0})", description_table_alias),
                        JoinParameters = new Dictionary<string, object> { { description_table_alias, description_title } }
                    };

                    attributes.Add(newAttribute);
                }
            }

            attributes.Add(new DbValueAttributeDefinition("Note", "room", "room_note", false, true, new AttributeType(AttributeUnitType.Text)));

            AttributeDefinitionGroup attributeDefinitionGroup = new AttributeDefinitionGroup("Name and Numbers");
            // Assigns "Name and Numbers" to every attribute added so far, including the generated
            // description fields. Attributes added after this point must set their group
            // themselves.
            foreach (var tmp in attributes)
            {
                tmp.AttributeGroup = attributeDefinitionGroup;
            }

            attributeDefinitionGroup = new AttributeDefinitionGroup("Functional Location");
            // Reads room_fs, the alias that the from field joins to the room's own level.
            attribute = new DbSelectAttributeDefinition("Full Function Location", "full_room_level_no_and_name(room_fs.id)", "full_room_level_no_and_name", new AttributeType(AttributeUnitType.Text));
            attribute.LabelDescription = "Numbers and names of the functions that the room belongs to";
            attributes.Add(attribute);
            attribute.AttributeGroup = attributeDefinitionGroup;
            // Room Function structure dependant fields

            NpgsqlCommand command2 = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Each structure name becomes one level of the function hierarchy, ordered by no. The
            // loop index i becomes the alias suffix.
            command2.CommandText = "SELECT name FROM room_function_structure_name WHERE project_id=:pid ORDER BY no";
            command2.Parameters.Add(new NpgsqlParameter("pid", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = CSProject.CurrentInstance.Number });

            int i = 0;
            string join = string.Empty;
            string leftJoin = string.Empty;
            using (NpgsqlDataReader dr = command2.ExecuteReader())
            {
                while (dr.Read())
                {
                    var function_field_title = dr[NAME].ToString();
                    var function_tableAlias = "room_function_{0}".FormatWith(i);

                    // Each level gets a Number and a Name attribute read from its alias, e.g.
                    // room_function_1.no as room_function_1_no.
                    attribute = new DbSelectAttributeDefinition(function_field_title + " - Number", "{0}.no".FormatWith(function_tableAlias), "{0}_no".FormatWith(function_tableAlias), new AttributeType(AttributeUnitType.Text));
                    attribute.AttributeGroup = attributeDefinitionGroup;
                    attributes.Add(attribute);

                    attribute = new DbSelectAttributeDefinition(function_field_title + " - Name", "{0}.name".FormatWith(function_tableAlias), "{0}_name".FormatWith(function_tableAlias), new AttributeType(AttributeUnitType.Text));
                    attribute.AttributeGroup = attributeDefinitionGroup;
                    attributes.Add(attribute);

                    // Builds a chain of left joins from the first level down through parent links,
                    // and an OR condition that lets a room attach at any level. With three names
                    // the join is room.level=room_function_0.id OR room.level=room_function_1.id
                    // OR room.level=room_function_2.id.
                    if (i == 0)
                    {
                        leftJoin = "room_function_structure {0}".FormatWith(function_tableAlias);
                        join = "room.level={0}.id".FormatWith(function_tableAlias);
                    }
                    else
                    {
                        string prevTableAlias = "room_function_{0}".FormatWith(i - 1);
                        leftJoin = leftJoin + " LEFT JOIN room_function_structure {0} ON ({1}.id={0}.parent) ".FormatWith(function_tableAlias, prevTableAlias);
                        join = join + " OR room.level={0}.id".FormatWith(function_tableAlias);
                    }
                    i++;
                }
            }

            // leftJoin stays empty only when the query returned no rows, so a project without
            // structure names cannot build room attributes.
            if (!string.IsNullOrEmpty(leftJoin))
            {
                // The chain is written before room because the join condition refers to all level
                // aliases; room_fs then joins the level the room itself points to.
                from = " FROM {0} JOIN room ON ({1}) JOIN room_function_structure room_fs ON (room_fs.id=room.level) ".FormatWith(leftJoin, join);
            }
            else
            {
                throw new GaltenixException("No room function types defined. Please define at least one room function depth in the administration module.");
            }

            // Zone Types

            NpgsqlCommand command3 = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Each zone type row also carries the array of its zone names and two counts used to
            // decide whether the attribute can be filtered.
            command3.CommandText = "SELECT *, array(SELECT name FROM zone where zone_type=zone_type.name) as zones, \r\n" +
                                    "(select count(*)::int FROM rfp_zone_view WHERE rfp_zone_view.type=zone_type.name) as rfp_fields,  \r\n" +
                                    "(select count(*)::int FROM zone_std_room_map WHERE zone_std_room_map.zone_type=zone_type.name) as std_zones\r\nFROM zone_type ORDER BY name";

            attributeDefinitionGroup = new AttributeDefinitionGroup("Groups");
            using (NpgsqlDataReader dr = command3.ExecuteReader())
            {
                while (dr.Read())
                {
                    var ztn = dr[NAME].ToString();
                    // Example: zone type id 3 gives room_zone_3, plus room_zone_3_std_room and
                    // room_zone_3_room for the two mapping tables.
                    var ztnAlias = "room_zone_{0}".FormatWith(DBUtil.ToInt(dr[ROOM_ATTRIBUTE_ID]));
                    var std_ztnAlias = ztnAlias + "_std_room";
                    var ztn_AliasAlias = ztnAlias + "_room";

                    // The room's own zone_room_map entry wins; only when it is null does the zone
                    // mapped to the room's rfp_standard_room apply.
                    var ztn_join = string.Format("COALESCE({0}.zone, {1}.zone)", ztn_AliasAlias, std_ztnAlias);
                    // Both mapping joins bind the same parameter, named after the zone alias, to
                    // the zone type name given in JoinParameters.
                    var ztn_leftJoin = string.Format("zone_std_room_map {1} ON ({1}.room=room.rfp_standard_room and {1}.zone_type = :{2}) LEFT JOIN zone_room_map {0} ON ({0}.room = room.id and {0}.zone_type = :{2})", ztn_AliasAlias, std_ztnAlias, ztnAlias);

                    // Filterable when the type appears in rfp_zone_view or has any standard room
                    // mapping; zero in both counts gives false.
                    var is_filterable = (DBUtil.ToInt(dr["rfp_fields"]) > 0 || DBUtil.ToInt(dr["std_zones"]) > 0);

                    var newAttribute = new RoomZoneAttributeDefinition(ztn, ztnAlias, ztn_join, is_filterable, ((string[])dr["zones"]).ToList())
                    {
                        FromPart = ztn_leftJoin,
                        JoinParameters = new Dictionary<string, object> { { ztnAlias, ztn } },
                        AttributeGroup = attributeDefinitionGroup
                    };

                    attributes.Add(newAttribute);
                }
            }

            //Create attributegroup "Areas and measurements"
            attributeDefinitionGroup = new AttributeDefinitionGroup("Areas and measurements");
            DbAttributeDefinition am = new DbValueAttributeDefinition("Program Area", "room", PROGRAMMED_AREA, false, false, new AttributeType(AttributeUnitType.Area));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            am = new DbValueAttributeDefinition("Designed Area", "room", "actual_sqm", false, false, new AttributeType(AttributeUnitType.Area));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            am = new DbSelectAttributeDefinition("Designed - Programmed", "(actual_sqm - programmed_sqm)", "diff_designed_programmed", new AttributeType(AttributeUnitType.Area));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            // Returns 0 when either area is 0, which avoids a division by zero and keeps an unset
            // design area from showing -100. Otherwise, for programmed 20 and designed 25, it
            // evaluates ((25 / 20) - 1) * 100.
            am = new DbSelectAttributeDefinition("Designed - Programmed %", "(CASE WHEN programmed_sqm = 0 OR actual_sqm = 0 THEN 0 ELSE ((actual_sqm / programmed_sqm) -1) * 100 END)", "diff_designed_programmed_pst", new AttributeType(AttributeUnitType.Numeric));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            am = new DbValueAttributeDefinition("Ceiling Height", "room", "treatment_height", false, false, new AttributeType(AttributeUnitType.Area));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            am = new DbValueAttributeDefinition("Circumference", "room", "treatment_circumference", false, false, new AttributeType(AttributeUnitType.Length));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            NpgsqlCommand command4 = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // One attribute per measurement type, in position then name order, with its read_only
            // flag passed through.
            command4.CommandText = "SELECT name, id, read_only FROM room_measurement_type ORDER BY position, name";

            using (NpgsqlDataReader dr = command4.ExecuteReader())
            {
                while (dr.Read())
                {
                    var measurement_name = dr[NAME].ToString();
                    var join_alias = dr[ROOM_ATTRIBUTE_ID].ToString();
                    var join_alias_alias = string.Format("measurement{0}", join_alias);
                    // Example: type id 5 gives the alias measurement5 and joins room_measurement
                    // on room_id and type = :measurement5, with the parameter bound to 5.
                    var measurementJoin = string.Format("room_measurement {0} ON ({0}.room_id = room.id AND {0}.type=:{0})", join_alias_alias);

                    var newAttribute = new RoomMeasurementAttributeDefinition(measurement_name, join_alias_alias, (bool)dr["read_only"])
                    {
                        FromPart = measurementJoin,
                        RoomMeasurementType = (int)dr[ROOM_ATTRIBUTE_ID],
                        JoinParameters = new Dictionary<string, object> { { join_alias_alias, DBUtil.ToInt(dr[ROOM_ATTRIBUTE_ID]) } },
                        AttributeGroup = attributeDefinitionGroup
                    };

                    attributes.Add(newAttribute);
                }
            }

            //Create attributegroup "Status and Log"
            attributeDefinitionGroup = new AttributeDefinitionGroup("Statuses and Log");
            // Uses an overload with an extra leading argument compared to the other value
            // attributes.
            am = new DbValueAttributeDefinition("created", "Room Created (date and time)", "room", "created", true, false, new AttributeType(AttributeUnitType.DateTime));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            am = new DbSelectAttributeDefinition("Room Created (date)", "room.created::date", "created_date", new AttributeType(AttributeUnitType.Date));
            am.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(am);

            // Latest entry in log_room for this room; null when the room has no log rows.
            attribute = new DbSelectAttributeDefinition("Last changed: Room Core (date and time)", "(SELECT MAX(time) FROM log_room WHERE room=room.id)", "last_changed_room_core", new AttributeType(AttributeUnitType.DateTime));
            attribute.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(attribute);

            attribute = new DbSelectAttributeDefinition("Last changed: Room Core (date)", "(SELECT MAX(time::date) FROM log_room WHERE room=room.id)", "last_changed_room_core_date", new AttributeType(AttributeUnitType.Date));
            attribute.AttributeGroup = attributeDefinitionGroup;
            attributes.Add(attribute);

            //Checks the rights based on user privilegia

            if (CSProject.CurrentInstance.User.RoomRights < 4)
            {
                attribute = new DbSelectAttributeDefinition("RDS status", "room_rfp_type(room.id)", "room_rfp_type", new AttributeType(AttributeUnitType.Text));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attribute.IsDefaultIncludedInLoad = true;
                attributes.Add(attribute);

                // Codes '1' and '4' both read as 'Unique'; any code not listed gives NULL.
                string cond = @"CASE WHEN room.rfp_type = '0' THEN 'Not created' WHEN room.rfp_type = '1' THEN 'Unique' WHEN room.rfp_type = '2' THEN 'From template' WHEN room.rfp_type='3' THEN 'Derived from template' WHEN room.rfp_type='4' THEN 'Unique' END";

                attribute = new DbSelectAttributeDefinition("RDS status short", cond, "room_rfp_type_short", new AttributeType(AttributeUnitType.Text));
                attribute.LabelDescription = "The RDS status without information about what template its connected to";
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

                attribute = new DbSelectAttributeDefinition("Last changed: RDS (date and time)", "(SELECT MAX(time) FROM get_rfp_room_log(room.id))", "last_changed_rfp", new AttributeType(AttributeUnitType.DateTime));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

                attribute = new DbSelectAttributeDefinition("Last changed: RDS (date)", "(SELECT MAX(time::date) FROM get_rfp_room_log(room.id))", "last_changed_rfp_date", new AttributeType(AttributeUnitType.Date));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

            }

            // The same pattern as the RDS block, gated by FinishesRights and reading
            // room_surface_treatment_type.
            if (CSProject.CurrentInstance.User.FinishesRights < 4)
            {
                attribute = new DbSelectAttributeDefinition("Finishes status", "room_surface_treatment_type(room.id)", "room_surface_treatment_type", new AttributeType(AttributeUnitType.Text));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attribute.IsDefaultIncludedInLoad = true;
                attributes.Add(attribute);

                string cond = @"CASE WHEN room.room_surface_treatment_type = '0' THEN 'Not created' WHEN room.room_surface_treatment_type = '1' THEN 'Unique' WHEN room.room_surface_treatment_type = '2' THEN 'From template' WHEN room.room_surface_treatment_type='3' THEN 'Derived from template' WHEN room.room_surface_treatment_type='4' THEN 'Unique' END";

                attribute = new DbSelectAttributeDefinition("Finishes status short", cond, "room_surface_treatment_type_short", new AttributeType(AttributeUnitType.Text));
                attribute.LabelDescription = "The Finishes status without information about what template its connected to";
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

                attribute = new DbSelectAttributeDefinition("Last changed: Finishes (date and time)", "(SELECT MAX(time) FROM get_room_surface_treatment_room_log(room.id))", "last_changed_room_surface_treatment", new AttributeType(AttributeUnitType.DateTime));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

                attribute = new DbSelectAttributeDefinition("Last changed: Finishes (date)", "(SELECT MAX(time::date) FROM get_room_surface_treatment_room_log(room.id))", "last_changed_room_surface_treatment_date", new AttributeType(AttributeUnitType.Date));
                attribute.AttributeGroup = attributeDefinitionGroup;
                attributes.Add(attribute);

            }

            // For each item list type, the status attributes join "Statuses and Log" because
            // attributeDefinitionGroup still points there, while the three item text lists go to
            // "Item lists".
            if (CSProject.CurrentInstance.User.EquipmentRights < 4)
            {

                AttributeDefinitionGroup itemListGroup = new AttributeDefinitionGroup("Item lists");
                foreach (var itemListType in EquipmentListType.GetAll())
                {
                    attribute = new DbSelectAttributeDefinition("Status: {0}".FormatWith(itemListType.Name), "room_equipment_type(room.id, {0})".FormatWith(itemListType.Id), "equipment_status_{0}".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text))
                    {
                        AttributeGroup = attributeDefinitionGroup,
                        IsDefaultIncludedInLoad = true
                    };
                    attributes.Add(attribute);

                    // Reads the raw type code from room_equipment_type for this room and list
                    // type; null when the room has no row for that list.
                    attribute = new DbSelectAttributeDefinition("Equipment status code: {0}".FormatWith(itemListType.Name), "(SELECT type FROM room_equipment_type WHERE room_id=room.id AND equipment_list_type_id={0})".FormatWith(itemListType.Id), "equipment_type_{0}".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.ForeignKeyID))
                    {
                        AttributeGroup = attributeDefinitionGroup,
                        IsDefaultIncludedInLoad = true
                    };
                    attributes.Add(attribute);

                    // A missing row and a type other than '1' to '3' both end up as 'Not Created',
                    // because the CASE has no ELSE and COALESCE replaces the resulting null.
                    var cond2 = "COALESCE((SELECT CASE WHEN type = '1' THEN 'Unique' WHEN type = '2' THEN 'From template' WHEN type='3' THEN 'Derived from template' END FROM room_equipment_type WHERE room_id=room.id AND equipment_list_type_id={0}), 'Not Created')".FormatWith(itemListType.Id);
                    attribute = new DbSelectAttributeDefinition("Status short: {0}".FormatWith(itemListType.Name), cond2, "room_equipment_type_short_{0}".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text));
                    attribute.LabelDescription = "The status for {0} without information about what template its connected to".FormatWith(itemListType.Name);
                    attribute.AttributeGroup = attributeDefinitionGroup;
                    attributes.Add(attribute);

                    // Takes the newest version_start from article_room_quantity_version for this
                    // room and list, and falls back to the created time of the room_equipment_type
                    // row. It returns null when that row does not exist.
                    attribute = new DbSelectAttributeDefinition("Last changed: {0}".FormatWith(itemListType.Name), "(SELECT COALESCE(modified, created) as modified FROM (SELECT created, (select max(version_start) FROM article_room_quantity_version where room_id=room.id AND equipment_list_type_id={0}) as modified FROM room_equipment_type where room_id=room.id and equipment_list_type_id={0}) as foo)".FormatWith(itemListType.Id), "last_changed_equipment_{0}".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text));
                    attribute.AttributeGroup = attributeDefinitionGroup;
                    attributes.Add(attribute);

                    // Aggregates purchase_occurrence rows for this room, list and project into
                    // lines ordered by item name, e.g. two rows give "Chair x 4" and "Desk x 2"
                    // joined by a line break.
                    var attr = new DbSelectAttributeDefinition("{0} with Item name".FormatWith(itemListType.Name), "(select string_agg(name || ' x ' || gross_quantity,'\n') from (SELECT article.name, gross_quantity FROM purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS foo)".FormatWith(itemListType.Id, Project.Number), "equipment_list_{0}_with_name".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text))
                    {
                        AttributeGroup = itemListGroup,
                        LabelDescription = "List all the Items in the room with name and count separated by line break"
                    };
                    attributes.Add(attr);

                    attr = new DbSelectAttributeDefinition("{0} with Item number and name".FormatWith(itemListType.Name), "(select string_agg(article_func_no || ' - ' || name || ' x ' || gross_quantity,'\n') FROM (SELECT article_func_no, article.name, gross_quantity from purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS foo)".FormatWith(itemListType.Id, Project.Number), "equipment_list_{0}_with_number_name".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text))
                    {
                        AttributeGroup = itemListGroup
                    };
                    attr.LabelDescription = "List all the Items in the room with number - name and count separated by line break";
                    attributes.Add(attr);

                    // A null bim_id is shown as '?', so every item still produces a line.
                    attr = new DbSelectAttributeDefinition("{0} with BIM ID".FormatWith(itemListType.Name), "(select string_agg(COALESCE(bim_id,'?') || ' x ' || gross_quantity,'\n') from (SELECT bim_id, gross_quantity FROM purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS FOO)".FormatWith(itemListType.Id, Project.Number), "equipment_list_{0}_with_bimid".FormatWith(itemListType.Id), new AttributeType(AttributeUnitType.Text))
                    {
                        AttributeGroup = itemListGroup
                    };
                    attr.LabelDescription = "List all the Items in the room with BIM ID and count separated by line break";
                    attributes.Add(attr);

                }
            }

            NpgsqlCommand command5 = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // GUI-only fields and fields of type 'B' are skipped. The ordering follows the form
            // layout: flag, column, row, group element, then field position.
            command5.CommandText = "SELECT *, rfp_flag.name as rfp_flag_name, get_rfp_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS fieldgroup_name FROM rfp_field NATURAL JOIN rfp_group NATURAL JOIN rfp_group_element NATURAL JOIN rfp_flag WHERE is_gui IS FALSE AND type != 'B' ORDER BY flag_position, pos_column, pos_row, group_element_position, field_position";

            // Keeps one group object per flag name, so all fields of the same flag share the same
            // group instance.
            Dictionary<string, AttributeDefinitionGroup> attributeDefinitionGroupDictionary = new Dictionary<string, AttributeDefinitionGroup>();

            using (NpgsqlDataReader dr = command5.ExecuteReader())
            {
                while (dr.Read())
                {

                    RfpAttributeDefinition newAttribute = new RfpAttributeDefinition(dr["fieldgroup_name"].ToString(), (string)dr["type"], (string)dr["flag_no"], (string)dr["group_no"], (string)dr["group_element_no"], (string)dr["field_no"], Project.Number);

                    // Example: fields under flag "Walls" all go to the group "RDS: Walls".
                    var attributeGroupName = "RDS: {0}".FormatWith(dr["rfp_flag_name"].ToString());

                    if (!attributeDefinitionGroupDictionary.ContainsKey(attributeGroupName))
                    {
                        attributeDefinitionGroupDictionary.Add(attributeGroupName, new AttributeDefinitionGroup(attributeGroupName));
                    }

                    newAttribute.AttributeGroup = attributeDefinitionGroupDictionary[attributeGroupName];

                    attributes.Add(newAttribute);
                    
                }
            }


            // The second FinishesRights check adds one text attribute per finishes flag in
            // flag_position order, in a separate "Finishes" group.
            if (CSProject.CurrentInstance.User.FinishesRights < 4)
            {
                NpgsqlCommand command6 = CSProject.CurrentInstance.RawConnection.CreateCommand();
                command6.CommandText = "SELECT name, flag_no from room_surface_treatment_flag ORDER BY flag_position";

                AttributeDefinitionGroup finishesDefinitionGroup = new AttributeDefinitionGroup("Finishes");

                using (NpgsqlDataReader dr = command6.ExecuteReader())
                {
                    while (dr.Read())
                    {

                        string flagNo = DBUtil.ToString(dr["flag_no"]);

                        // A room whose finishes type is '0' gets NULL. Otherwise the distinct
                        // group element labels of that flag in the room's finishes are
                        // concatenated.
                        attribute = new DbSelectAttributeDefinition(dr[NAME].ToString(), "CASE WHEN room_surface_treatment_type <> '0' THEN (SELECT concat(distinct group_element_label) from get_room_surface_treatment(room.id) JOIN room_surface_treatment_group_element USING (flag_no, group_no, group_element_no) WHERE flag_no='{0}' ORDER BY 1) ELSE NULL END".FormatWith(flagNo),
                            "finish_{0}".FormatWith(flagNo), new AttributeType(AttributeUnitType.Text)) { AttributeGroup = finishesDefinitionGroup };

                        attributes.Add(attribute);

                    }
                }
            }

            return attributes;
        }

        /// <summary>
        /// A new room starts with programmed area, designed area, ceiling height and circumference
        /// at 0 instead of unset values.
        /// </summary>
        protected override void AfterNewCreated(Room newRoom)
        {
            newRoom.SetValue(PROGRAMMED_AREA, 0);
            newRoom.SetValue("actual_sqm", 0);
            newRoom.SetValue("treatment_height", 0);
            newRoom.SetValue("treatment_circumference", 0);
        }

        protected override void DoGetItems(IList<Room> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            // Uses the from clause built in BuildAttributes. It limits rooms to the current
            // project through the level the room points to and skips deleted rooms. It requires
            // room_function_0 to have no parent, so the join chain starts at a top-level function.
            GetItemsHelper(listToPopulate, attributesToLoad, from, " WHERE room_fs.project_id=:pno AND room.deleted IS FALSE AND room_function_0.parent IS NULL", filter, GetAttributeDefinition(ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER), new NpgsqlParameter("pno", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = CSProject.CurrentInstance.Number });            
        }
    }
}
