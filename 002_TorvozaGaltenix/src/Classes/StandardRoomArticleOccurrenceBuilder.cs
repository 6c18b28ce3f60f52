/*
 * Creates and loads article occurrences of a standard room and defines their attributes, following
 * the same steps as the room builder but reading from the article_occurence function. Loading maps
 * the filter flags to the function's type argument and a WHERE clause, then lets the base helper
 * fill the list. The attribute list adds only fixed identity columns to the base set, with no
 * fields read from the database.
 */
namespace Torvoza.Galtenix.Classes
{
    using Torvoza.Galtenix.Classes.Item;
    using Npgsql;
    using Classes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class StandardRoomArticleOccurrenceBuilder : OccurrenceBuilder {

        public StandardRoomArticleOccurrenceBuilder(IProject project) : base (project) { }

        public StandardRoomArticleOccurrence NewRoomArticleOccurrence(StandardRoom inRoom, int articleId, int quantity, int listId) {
            return (StandardRoomArticleOccurrence)NewRoomArticleOccurrence(CreateNewSubclassItem<StandardRoomArticleOccurrence>(), inRoom, articleId, quantity, listId);
        }

        public IList<StandardRoomArticleOccurrence> GetRoomArticleOccurrences(StandardRoom room, LoadOccurrencesFilter options, IEnumerable<DbAttributeDefinition> attribsToLoad = null, DbFilter filter = null) {
            // HideSubArticles selects the "room-no-subarticle" type argument; without that flag it
            // is "room".
            string type = options.HasFlag(LoadOccurrencesFilter.HideSubArticles) ? "room-no-subarticle": "room";
            string where = " WHERE occurrence.article_id IS NOT NULL";
            // The inner join already drops occurrences with no matching article; this flag further
            // keeps only articles marked to_be_drawn.
            if(options.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled)) {
                where += " AND article.to_be_drawn IS TRUE";
            }
            var items = new List<StandardRoomArticleOccurrence>();
            // Requested definitions are matched to this builder's own by StringId; unmatched ones
            // come out of FirstOrDefault as null and go through IgnoreNulls, and a null request
            // falls back to the defaults.
            var stdRoomOcrnAttbs = GetAllAttributeDefinitions().ToList();
            GetItemsHelper(items, attribsToLoad?.Select(attb => stdRoomOcrnAttbs.FirstOrDefault(stdRoomOcrnAttb => attb.StringId == stdRoomOcrnAttb.StringId)).IgnoreNulls() ?? GetDefaultAttributeDefinitions(), " FROM article_occurence(:type, :id) occurrence JOIN article article USING (article_id) ", where, filter, GetAttributeDefinition("article_id"), new NpgsqlParameter("type", type), new NpgsqlParameter("id", room.Id), new NpgsqlParameter("pid", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = Project.Number });
            return items;
        }

        protected override List<DbAttributeDefinition> BuildAttributes() {
            var attribs = base.BuildAttributes();
            var grp = new AttributeDefinitionGroup("Identity data");
            // The unique id joins room, article and quantity ids with underscores and uses 0 for a
            // missing one: room 12, article 5 and no quantity give "12_5_0".
            attribs.Add(new DbSelectAttributeDefinition("Occurrence Unique ID", "occurrence.room_id || '_' || COALESCE(occurrence.article_id, 0) || '_' || COALESCE(occurrence.quantity_id, 0)", "unique_quantity_id", new AttributeType(AttributeUnitType.Text)) { AttributeGroup = grp });
            // In procurement is computed as to_tender IS TRUE, so a NULL to_tender reads as false.
            attribs.Add(new DbValueAttributeDefinition("In procurement", "in_procurement", true, false, new AttributeType(AttributeUnitType.Logic)) { CustomSelectAttrib = "to_tender IS TRUE", AttributeGroup = grp });
            // Quantity and comment select the columns named by the same constants that name these
            // attributes.
            attribs.Add(new DbValueAttributeDefinition("Gross Quantity", OCCURRENCE_ATTRIBUTE_QUANTITY, false, false, new AttributeType(AttributeUnitType.Integer)) { CustomSelectAttrib = OCCURRENCE_ATTRIBUTE_QUANTITY, AttributeGroup = grp });
            attribs.Add(new DbValueAttributeDefinition("Priority", "priority", false, true, new AttributeType(AttributeUnitType.Text)) { CustomSelectAttrib = "priority", AttributeGroup = grp });
            attribs.Add(new DbValueAttributeDefinition("Comment", OCCURRENCE_ATTRIBUTE_COMMENT, false, true, new AttributeType(AttributeUnitType.Text)) { CustomSelectAttrib = OCCURRENCE_ATTRIBUTE_COMMENT, AttributeGroup= grp });
            attribs.Add(new DbSelectAttributeDefinition("Has existing equipment", "((SELECT count(*) FROM article_existing_equipment ae WHERE ae.quantity_id=occurrence.quantity_id) > 0)", "has_existing", new AttributeType(AttributeStorageType.Boolean, AttributeUnitType.Hidden)) { IsDefaultIncludedInLoad = true});
            return attribs;
        }
    }
}
