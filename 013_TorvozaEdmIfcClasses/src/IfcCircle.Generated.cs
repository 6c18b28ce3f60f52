/*
 * Reads the circle's radius as a positive length measure from a decimal column after the conic's
 * inherited columns load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcConic

	public class IfcCircle : IfcConic
	{
		public IfcPositiveLengthMeasure Radius { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
		}
	}
}
