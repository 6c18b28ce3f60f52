/*
 * Maps one dynamic field of a function program onto a row of
 * function_program_data_function_structure, identified by flag, group, group element and field
 * numbers. The join fragment ties each row to room_function_structure.id through level_id, using
 * an alias and parameters prefixed with StringId. The key definitions pair that level id with the
 * four fixed numbers.
 */
using Torvoza.Galtenix.Classes.Attribute;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
	public class FunctionProgramAttributeDefinition : DbDynamicAttributeDefinition
	{
		/// <summary>
		/// The base identifier is dyn_fp_ plus the four numbers concatenated; unlike the article
		/// variant, these definitions are never read-only.
		/// </summary>
		public FunctionProgramAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, object dataEnum, object guiNum)
			: base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_fp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), dataEnum, guiNum, "function_program_data_function_structure", false)
		{
			this.FromPart = string.Format("function_program_data_function_structure {0} ON ({0}.flag_no=:{0}_flag_no AND {0}.group_no=:{0}_group_no AND {0}.group_element_no=:{0}_group_element_no AND {0}.field_no=:{0}_field_no AND {0}.level_id=room_function_structure.id)", StringId);
		}

		/// <summary>
		/// level_id is filled from the attribute named id; the other keys are this definition's
		/// fixed numbers.
		/// </summary>
		public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
		{
			return new List<DbAttributeDefinition>() {
					new DbAttributeKeyDefinition("level_id", true, false, "id", new AttributeType(AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("flag_no", true, false, FlagNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("group_no", true, false, GroupNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("group_element_no", true, false, GroupElementNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
					new DbAttributeStaticValueDefinition("field_no", true, false, FieldNo, new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
				};
		}
	}
}
