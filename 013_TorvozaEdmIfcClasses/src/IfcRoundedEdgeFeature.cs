/*
 * Adds a rounding radius to the edge feature data that the base class loads.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRoundedEdgeFeature : IfcEdgeFeature
	{
		public IfcPositiveLengthMeasure Radius { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");
		}
	}
}
