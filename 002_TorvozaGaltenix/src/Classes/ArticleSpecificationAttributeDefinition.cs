/*
 * Maps one dynamic article specification field onto a row of article_data, identified by flag,
 * group, group element and field numbers. The constructor builds a join fragment whose alias and
 * named parameters are prefixed with StringId. GetKeyAttributeDefinitions supplies the article id
 * plus the four fixed numbers that this row key needs.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Attribute;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleSpecificationAttributeDefinition : DbDynamicAttributeDefinition
	{
		/// <summary>
		/// The identifier passed to the base is dyn_article_ followed by the four numbers with no
		/// separator, e.g. flag A, group 01, element 02, field 03 gives dyn_article_A010203.
		/// </summary>
		public ArticleSpecificationAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, object dataEnum, object guiNum, bool isReadOnly)
			: base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_article_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), dataEnum, guiNum, "article_data", isReadOnly)
		{
			// Prefixing the alias and parameters with StringId keeps several such joins in one
			// query apart; each row is tied to the outer query's article alias.
			this.FromPart = string.Format("article_data {0} ON ({0}.flag_no=:{0}_flag_no AND {0}.group_no=:{0}_group_no AND {0}.group_element_no=:{0}_group_element_no AND {0}.field_no=:{0}_field_no AND {0}.article_id=article.article_id)", StringId);
		}

		/// <summary>
		/// article_id is taken from the article's ArticleBuilder.AttributeId attribute, and the
		/// other four keys are this definition's fixed numbers.
		/// </summary>
		public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
		{
			return new List<DbAttributeDefinition>() {
					new DbAttributeKeyDefinition("article_id", true, false, ArticleBuilder.AttributeId, new AttributeType(AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("flag_no", true, false, FlagNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("group_no", true, false, GroupNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("group_element_no", true, false, GroupElementNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("field_no", true, false, FieldNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
				};
		}
	}
}
