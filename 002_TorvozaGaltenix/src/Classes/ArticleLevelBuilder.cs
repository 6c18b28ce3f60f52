/*
 * Describes how item groups are read from the article_func_structure table, keyed by level_id. It
 * does this as a list of attribute definitions: a serial key, three stored columns, and two text
 * values that the database computes from each row.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class ArticleLevelBuilder : DbItemBuilderSimple<ArticleLevel>
    {
        /// <summary>
        /// The project is taken from CSProject.CurrentInstance once, when the builder is
        /// constructed, not on each use.
        /// </summary>
        public ArticleLevelBuilder() : base(CSProject.CurrentInstance, "article_func_structure",
            "level_id")
        {
        }


        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            return new List<DbAttributeDefinition>
            {
                new DbSerialAttributeDefinition(ArticleLevelTableRow.Attribute.level_id),
                new DbValueAttributeDefinition("Parent ID", ArticleLevelTableRow.Attribute.parent, false, true,
                    new AttributeType(AttributeUnitType.Integer)),
                new DbValueAttributeDefinition("Number", ArticleLevelTableRow.Attribute.no, false, false,
                    new AttributeType(AttributeUnitType.Text)),
                new DbValueAttributeDefinition("Name", ArticleLevelTableRow.Attribute.name, false, true,
                    new AttributeType(AttributeUnitType.Text)),
                new DbSelectAttributeDefinition("Group number", "full_article_level_no(level_id)",
                    ArticleLevelTableRow.Attribute.full_article_level_no, new AttributeType(AttributeUnitType.Text))
                {
                    LabelDescription = "Full number of the Item group",
                    IsReturningAttribute = true,
                    IsDefaultIncludedInLoad = true
                },
                new DbSelectAttributeDefinition("Full name", "full_article_level_no(level_id)||': '||COALESCE(name, '')",
                    ArticleLevelTableRow.Attribute.full_article_level_no_and_name, new AttributeType(AttributeUnitType.Text))
                {
                    LabelDescription = "Full number and name of the Item group",
                    IsReturningAttribute = true,
                    IsDefaultIncludedInLoad = true
                }
            };
        }
    }
}
