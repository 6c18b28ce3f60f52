/*
 * Defines a dynamic attribute whose value is stored in article_room_quantity_data, in one row per
 * occurrence and per field coordinate set of flag, group, element and field. The constructor
 * builds a join fragment tying that row to the occurrence. GetKeyAttributeDefinitions lists the
 * seven columns that identify the row.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes {
	public class OccurrenceInstanceDataAttributeDefinition : DbDynamicAttributeDefinition
	{
		/// <summary>
		/// The generated id is the four coordinates appended to "dyn_article_"; for example, flag
		/// 1, group 2, element 3 and field 4 give dyn_article_1234.
		/// </summary>
		public OccurrenceInstanceDataAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, object dataEnum, object guiNum)
			: base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_article_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), dataEnum, guiNum, "article_room_quantity_data", false)
		{
			// StringId serves as both the table alias and the parameter prefix, so attributes with
			// different ids each join their own copy of the table. The four coordinates are bound
			// as parameters, and the three ids must match the occurrence row.
			this.FromPart = string.Format("article_room_quantity_data {0} ON ({0}.flag_no=:{0}_flag_no " +
				"AND {0}.group_no=:{0}_group_no " +
				"AND {0}.group_element_no=:{0}_group_element_no " +
				"AND {0}.field_no=:{0}_field_no " +
				"AND {0}.room_id=occurrence.room_id " +
                "AND {0}.article_id=occurrence.article_id " +
				"AND {0}.quantity_id=occurrence.quantity_id)", this.StringId);
		}

		/// <summary>
		/// The three id keys refer to named columns, while the four coordinate keys are static
		/// values fixed to this definition; together they single out one data row.
		/// </summary>
		public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
		{
			return new List<DbAttributeDefinition>() {
				new DbAttributeKeyDefinition("quantity_id", true, false, "quantity_id", new AttributeType(AttributeUnitType.ID)),
				new DbAttributeKeyDefinition("article_id", true, false, "article_id", new AttributeType(AttributeUnitType.ID)),
				new DbAttributeKeyDefinition("room_id", true, false, "room_id", new AttributeType(AttributeUnitType.ID)),
				new Torvoza.Galtenix.Classes.Attribute.DbAttributeStaticValueDefinition("flag_no", true, false, this.FlagNo, new AttributeType(AttributeStorageType.Text,AttributeUnitType.ID)),
				new Torvoza.Galtenix.Classes.Attribute.DbAttributeStaticValueDefinition("group_no", true, false, this.GroupNo, new AttributeType(AttributeStorageType.Text,AttributeUnitType.ID)),
				new Torvoza.Galtenix.Classes.Attribute.DbAttributeStaticValueDefinition("group_element_no", true, false, this.GroupElementNo, new AttributeType(AttributeStorageType.Text,AttributeUnitType.ID)),
				new Torvoza.Galtenix.Classes.Attribute.DbAttributeStaticValueDefinition("field_no", true, false, this.FieldNo, new AttributeType(AttributeStorageType.Text,AttributeUnitType.ID))};
		}
	}
}
