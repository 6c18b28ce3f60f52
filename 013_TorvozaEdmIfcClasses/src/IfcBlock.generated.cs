/*
 * Reads the block's three edge lengths from decimal columns of a data row after the inherited
 * primitive columns load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcCsgPrimitive3D

	public class IfcBlock : IfcCsgPrimitive3D
	{
		public IfcPositiveLengthMeasure XLength { get; private set; }

		public IfcPositiveLengthMeasure YLength { get; private set; }

		public IfcPositiveLengthMeasure ZLength { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A DBNull column gives null here; a column stored as another numeric type makes Field
			// throw.
			this.XLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("XLength");
			this.YLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("YLength");
			this.ZLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("ZLength");
		}
	}
}
