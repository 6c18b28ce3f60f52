/*
 * Reads the storey's elevation from a decimal column after the spatial structure element columns;
 * DBNull yields null before conversion to a length measure.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSpatialStructureElement

	public class IfcBuildingStorey : IfcSpatialStructureElement
	{
		public IfcLengthMeasure Elevation { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Elevation = (IfcLengthMeasure)row.Field<decimal?>("Elevation");
		}
	}
}
