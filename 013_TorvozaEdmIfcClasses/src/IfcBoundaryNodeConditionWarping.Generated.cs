/*
 * Adds the warping stiffness column on top of the node condition chain, so a load fills Name, the
 * six stiffness values, then WarpingStiffness.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBoundaryNodeCondition
	public class IfcBoundaryNodeConditionWarping : IfcBoundaryNodeCondition
	{
		public IfcWarpingMomentMeasure WarpingStiffness { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.WarpingStiffness = (IfcWarpingMomentMeasure)row.Field<decimal?>("WarpingStiffness");
		}
	}
}
