/*
 * Creates and loads article occurrences of a room through the purchase_occurrence database
 * function, and defines the attributes those occurrences can carry. Creation makes a new
 * UniqueRoomArticleOccurrence with the generic factory and passes it to the base overload together
 * with room, article, quantity and list id. Loading turns the caller's filter flags into the
 * function's type argument and a WHERE clause, then lets the base helper fill the result list with
 * the chosen attributes. The attribute set is the base list, then fixed identity columns, then one
 * entry for each non-GUI article field read from the database each time BuildAttributes runs, so
 * that call needs an open connection on the current project instance.
 */
namespace Torvoza.Galtenix.Classes {
    using Torvoza.Galtenix.Classes.Item;
    using Npgsql;
    using Classes;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;

    public class RoomArticleOccurrenceBuilder : OccurrenceBuilder {

        public RoomArticleOccurrenceBuilder(IProject project) : base (project) { }

        public UniqueRoomArticleOccurrence NewRoomArticleOccurrence(Room inRoom, int articleId, int quantity, int listId) {
            return (UniqueRoomArticleOccurrence)NewRoomArticleOccurrence(CreateNewSubclassItem<UniqueRoomArticleOccurrence>(), inRoom, articleId, quantity, listId);
        }

        public IList<UniqueRoomArticleOccurrence> GetRoomArticleOccurrences(Room room, LoadOccurrencesFilter options, IEnumerable<DbAttributeDefinition> attribsToLoad = null, DbFilter filter = null) {
            // HideSubArticles switches the function's first argument from "room" to
            // "room-no-subarticle"; without that flag it stays "room".
            string type = options.HasFlag(LoadOccurrencesFilter.HideSubArticles) ? "room-no-subarticle": "room";
            string where = " WHERE occurrence.article_id IS NOT NULL";
            // With the LEFT JOIN, an article_id that has no article row gives NULL for
            // to_be_drawn, so this filter drops such rows as well as articles not marked to be
            // drawn.
            if(options.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled)) {
                where += " AND article.to_be_drawn IS TRUE";
            }
            var items = new List<UniqueRoomArticleOccurrence>();
            // Requested definitions are matched to this builder's own definitions by StringId; a
            // request with no match gives null from FirstOrDefault and is passed through
            // IgnoreNulls. When attribsToLoad is null, the default definitions are loaded instead.
            var roomOcrnAttbs = GetAllAttributeDefinitions().ToList();
            // The function receives the filter type, the room id and the project number; pid is
            // typed Unknown so PostgreSQL infers its type from the function call.
            GetItemsHelper(items, attribsToLoad?.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId)).IgnoreNulls() ?? GetDefaultAttributeDefinitions(), " FROM purchase_occurrence(:type, :id, :pid) occurrence LEFT JOIN article article USING (article_id) ", where, filter, GetAttributeDefinition("article_id"), new NpgsqlParameter("type", type), new NpgsqlParameter("id", room.Id), new NpgsqlParameter("pid", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = Project.Number });
            return items;
        }

        protected override List<DbAttributeDefinition> BuildAttributes() {
            // Definitions are appended to the base list in a fixed order: identity columns first,
            // then instance-data fields, then specification fields.
            var attribs = base.BuildAttributes();
            var grp = new AttributeDefinitionGroup("Identity data");
            // The occurrence id is selected directly from occurrence.id under the alias
            // unique_quantity_id, and this definition is given no group.
            attribs.Add(new DbSelectAttributeDefinition("Occurrence ID", "occurrence.id", "unique_quantity_id", new AttributeType(AttributeUnitType.Text)) { IsDefaultIncludedInLoad=true});
            attribs.Add(new DbValueAttributeDefinition("In procurement", "in_procurement", true, false, new AttributeType(AttributeUnitType.Logic)) { CustomSelectAttrib = "in_procurement", AttributeGroup = grp });
            // The attribute keeps the shared quantity constant as its name, while
            // CustomSelectAttrib names the function's own output column, gross_quantity.
            attribs.Add(new DbValueAttributeDefinition("Gross Quantity", OCCURRENCE_ATTRIBUTE_QUANTITY, false, false, new AttributeType(AttributeUnitType.Integer)) { CustomSelectAttrib = "gross_quantity", AttributeGroup = grp });
            attribs.Add(new DbValueAttributeDefinition("Priority", "priority", false, true, new AttributeType(AttributeUnitType.Text)) { CustomSelectAttrib = "planned_priority", AttributeGroup = grp });
            attribs.Add(new DbValueAttributeDefinition("Existing Quantity", "existing_quantity", false, false, new AttributeType(AttributeUnitType.Integer)) {CustomSelectAttrib = "existing_quantity", IsDefaultIncludedInLoad = true, AttributeGroup = grp});
            // Real existing quantity and subarticle count are stored as integers and marked
            // Hidden, but both are still included in default loads.
            attribs.Add(new DbValueAttributeDefinition("Real Existing Quantity", "real_existing_quantity", true, false, new AttributeType(AttributeStorageType.Int, AttributeUnitType.Hidden)) { CustomSelectAttrib = "real_existing_quantity", IsDefaultIncludedInLoad = true, AttributeGroup = grp});
            attribs.Add(new DbValueAttributeDefinition("Number of Subarticles", "planned_no_subarticle", true, false, new AttributeType(AttributeStorageType.Int, AttributeUnitType.Hidden)) { CustomSelectAttrib = "planned_no_subarticle", IsDefaultIncludedInLoad = true, AttributeGroup = grp });
            attribs.Add(new DbValueAttributeDefinition("Comment", OCCURRENCE_ATTRIBUTE_COMMENT, false, true, new AttributeType(AttributeUnitType.Text)) { CustomSelectAttrib = "planned_comment", AttributeGroup = grp });
            // True when at least one article_existing_equipment row has the occurrence's
            // quantity_id; a NULL quantity_id matches no row and yields false.
            attribs.Add(new DbSelectAttributeDefinition("Has existing equipment", "((SELECT count(*) FROM article_existing_equipment ae WHERE ae.quantity_id=occurrence.quantity_id) > 0)", "has_existing", new AttributeType(AttributeStorageType.Boolean, AttributeUnitType.Hidden)) { IsDefaultIncludedInLoad = true});
            

            NpgsqlCommand cmd = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Reads every non-GUI article field whose type is not 'B' and whose group element type
            // is 'I'; each becomes an instance-data definition labelled "flag name - field group
            // name".
            cmd.CommandText = "SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'I' ORDER BY flag_no, field_name";
            using (NpgsqlDataReader reader = cmd.ExecuteReader())
            {
                // grp is reset so that the first field starts its own group instead of joining
                // Identity data.
                grp = null;
                while (reader.Read())
                {
                    string flagName = DBUtil.ToString(reader["flag_name"]);
                    // Rows are ordered by flag_no, so fields of one flag arrive together and a new
                    // group starts only when the flag name changes; for flag names A, A, B the
                    // loop creates two groups.
                    if (grp == null || grp.Label != flagName)
                    {
                        grp = new AttributeDefinitionGroup(flagName);
                    }
                    var attr = new OccurrenceInstanceDataAttributeDefinition(reader["field_name"].ToString(), (string)reader["type"], (string)reader["flag_no"], (string)reader["group_no"], (string)reader["group_element_no"], (string)reader["field_no"], reader["data_enum"], reader["gui_num"]);
                    attr.GuiChar = reader["gui_char"].ToString();
                    attr.AttributeGroup = grp;
                    attribs.Add(attr);
                }
            }
            
            NpgsqlCommand cmdtxt = CSProject.CurrentInstance.RawConnection.CreateCommand();
            // Same query as above for element type 'T', whose rows become article specification
            // definitions built with an extra true argument.
            cmdtxt.CommandText = "SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'T' ORDER BY flag_no, field_name";
            using (NpgsqlDataReader reader = cmdtxt.ExecuteReader()) {
                while (reader.Read()) {
                    string flagName = DBUtil.ToString(reader["flag_name"]);
                    // grp is not reset before this loop, so if the first 'T' field has the same
                    // flag name as the last 'I' field, the two share one group object.
                    if (grp == null || grp.Label != flagName) {
                        grp = new AttributeDefinitionGroup(flagName);
                    }
                    var attr = new ArticleSpecificationAttributeDefinition(reader["field_name"].ToString(), (string)reader["type"], (string)reader["flag_no"], (string)reader["group_no"], (string)reader["group_element_no"], (string)reader["field_no"], reader["data_enum"], reader["gui_num"], true);
                    attr.GuiChar = reader["gui_char"].ToString();
                    attr.AttributeGroup = grp;
                    attribs.Add(attr);
                }
            }    
            return attribs;
        }
    }
}
