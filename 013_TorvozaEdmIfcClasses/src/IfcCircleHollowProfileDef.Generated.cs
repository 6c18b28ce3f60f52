/*
 * Loads WallThickness after IfcCircleProfileDef.LoadValues has read Radius, so a hollow circle
 * gets both the outer radius and its wall thickness.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcCircleProfileDef

	public class IfcCircleHollowProfileDef : IfcCircleProfileDef
	{
		public IfcPositiveLengthMeasure WallThickness { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.WallThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WallThickness");
		}
	}
}
