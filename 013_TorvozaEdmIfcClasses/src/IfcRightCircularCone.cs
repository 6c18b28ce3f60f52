/*
 * Loads a cone's height and bottom radius after the base CSG primitive columns; a DBNull column
 * reaches the measure conversion as null.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRightCircularCone : IfcCsgPrimitive3D
	{
		public IfcPositiveLengthMeasure Height { get; private set; }
		public IfcPositiveLengthMeasure BottomRadius { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");
			BottomRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("BottomRadius");
		}
	}
}
