/*
 * Adds a thickness, read from a decimal column and converted to a positive length measure, to the
 * open profile's inherited values.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcArbitraryOpenProfileDef

	public class IfcCenterLineProfileDef : IfcArbitraryOpenProfileDef
	{
		public IfcPositiveLengthMeasure Thickness { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");
		}
	}
}
