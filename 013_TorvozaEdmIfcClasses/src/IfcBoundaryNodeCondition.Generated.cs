/*
 * Loads a node's six stiffness values from decimal columns of a data row, after the inherited
 * LoadValues in IfcBoundaryCondition has read the Name column; the warping subclass extends the
 * same chain with one more column.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcBoundaryNodeConditionWarping
	// supertypes: IfcBoundaryCondition
	public class IfcBoundaryNodeCondition : IfcBoundaryCondition
	{
		/// <summary>
		/// 5.8.3.11	IfcBoundaryNodeConditionWarping
		/// The boundary condition at the node is defined by the stiffness {kx,ky,kz,krx,kry,krz,kw}.
		/// </summary>
		public IfcLinearStiffnessMeasure LinearStiffnessX { get; private set; }

		public IfcLinearStiffnessMeasure LinearStiffnessY { get; private set; }

		public IfcLinearStiffnessMeasure LinearStiffnessZ { get; private set; }

		public IfcRotationalStiffnessMeasure RotationalStiffnessX { get; private set; }

		public IfcRotationalStiffnessMeasure RotationalStiffnessY { get; private set; }

		public IfcRotationalStiffnessMeasure RotationalStiffnessZ { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// Must run first so that Name is set before the stiffness columns; skipping it would
			// leave Name unset for every node condition and its warping subtype.
			base.LoadValues(row); // load values of supertype first

			this.LinearStiffnessX = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessX");
			this.LinearStiffnessY = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessY");
			this.LinearStiffnessZ = (IfcLinearStiffnessMeasure)row.Field<decimal?>("LinearStiffnessZ");
			// Rotational values use their own measure type but follow the same pattern, where
			// DBNull gives null before the conversion.
			this.RotationalStiffnessX = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessX");
			this.RotationalStiffnessY = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessY");
			this.RotationalStiffnessZ = (IfcRotationalStiffnessMeasure)row.Field<decimal?>("RotationalStiffnessZ");
		}
	}
}
