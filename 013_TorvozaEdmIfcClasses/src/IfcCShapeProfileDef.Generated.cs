/*
 * Fills the six dimensions of a C-shaped profile from decimal columns of a data row, once the
 * parameterized profile columns have loaded; each value is converted to a positive length measure.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcParameterizedProfileDef

	public class IfcCShapeProfileDef : IfcParameterizedProfileDef
	{
		public IfcPositiveLengthMeasure Depth { get; private set; }

		public IfcPositiveLengthMeasure Width { get; private set; }

		public IfcPositiveLengthMeasure WallThickness { get; private set; }

		public IfcPositiveLengthMeasure Girth { get; private set; }

		public IfcPositiveLengthMeasure InternalFilletRadius { get; private set; }

		public IfcPositiveLengthMeasure CentreOfGravityInX { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// Each Field call reads by column name, so a renamed or missing column throws rather
			// than leaving the property empty; DBNull alone gives null.
			this.Depth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Depth");
			this.Width = (IfcPositiveLengthMeasure)row.Field<decimal?>("Width");
			this.WallThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WallThickness");
			this.Girth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Girth");
			this.InternalFilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("InternalFilletRadius");
			this.CentreOfGravityInX = (IfcPositiveLengthMeasure)row.Field<decimal?>("CentreOfGravityInX");
		}
	}
}
