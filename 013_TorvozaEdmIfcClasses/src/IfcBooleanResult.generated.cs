/*
 * Loads the boolean result's operator from its text column once the geometric item columns are
 * read; the class also serves as a boolean operand and a CSG select.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public class IfcBooleanResult : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect
	{
		public IfcBooleanOperator Operator { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valueOperator = row.Field<string>("Operator");

			// Unmatched or empty text keeps the enum's zero value.
			if (!string.IsNullOrEmpty(valueOperator) && Enum.IsDefined(typeof(IfcBooleanOperator), valueOperator))
				this.Operator = (IfcBooleanOperator)Enum.Parse(typeof(IfcBooleanOperator), valueOperator);
		}
	}
}
