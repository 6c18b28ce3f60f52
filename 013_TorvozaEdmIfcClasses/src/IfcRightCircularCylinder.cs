/*
 * Loads a cylinder's height and radius after the base CSG primitive columns; a DBNull column
 * reaches the measure conversion as null.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRightCircularCylinder : IfcCsgPrimitive3D
	{
		public IfcPositiveLengthMeasure Height { get; private set; }
		public IfcPositiveLengthMeasure Radius { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");
			Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
		}
	}
}
