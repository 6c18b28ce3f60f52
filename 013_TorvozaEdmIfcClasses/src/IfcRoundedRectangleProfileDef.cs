/*
 * Adds a corner rounding radius to the rectangle profile columns that the base class loads.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRoundedRectangleProfileDef : IfcRectangleProfileDef
	{
		public IfcPositiveLengthMeasure RoundingRadius { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			RoundingRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("RoundingRadius");
		}
	}
}
