/*
 * Reads the chamfer's width and height as positive length measures from decimal columns after the
 * edge feature columns load; DBNull yields null before conversion.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcEdgeFeature

	public class IfcChamferEdgeFeature : IfcEdgeFeature
	{
		public IfcPositiveLengthMeasure Width { get; private set; }

		public IfcPositiveLengthMeasure Height { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Width = (IfcPositiveLengthMeasure)row.Field<decimal?>("Width");
			this.Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");
		}
	}
}
