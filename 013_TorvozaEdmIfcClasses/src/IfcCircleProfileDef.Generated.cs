using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcCircleHollowProfileDef
	// supertypes: IfcParameterizedProfileDef

	public class IfcCircleProfileDef : IfcParameterizedProfileDef
	{
		public IfcPositiveLengthMeasure Radius { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A DBNull Radius arrives as null rather than zero.
			this.Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
		}
	}
}
