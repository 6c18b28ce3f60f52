using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBoundaryCondition
	public class IfcBoundaryEdgeCondition : IfcBoundaryCondition
	{
		/// <summary>
		/// 5.8.3.9	Boundary condition for an edge | IfcBoundaryEdgeCondition
		/// The IfcBoundaryEdgeCondition gives the boundary condition concept at
		/// the edge(s). The boundary condition at the edge is defined by the stiffness. The nestraint stiffness is provided by the values of the formula,
		///
		/// k={ktrans| krot }
		///
		/// where
		/// ktrans={kx,ky,kz}
		/// krot={krx,kry,krz}.
		///
		/// The nestraint stiffness is defined by distribution of the stiffness over the edge(s) such that the total length l for the edge(s) represents the total stiffness, e.g. the stiffness kz is distributed over a length l as follows:
		///
		/// kz = IfcBoundaryEdgeCondition.LinearStiffnessByLengthZ * l
		///
		/// </summary>
		public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthX { get; private set; }

		/// <summary>
		/// Each value is per unit of edge length. For example, 2000 over an edge 3 long gives a
		/// total kz of 6000.
		/// </summary>
		public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthY { get; private set; }

		public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthZ { get; private set; }

		public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthX { get; private set; }

		public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthY { get; private set; }

		public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthZ { get; private set; }

		/// <summary>
		/// The base call loads Name first. The six stiffness columns follow, each read as a
		/// nullable decimal.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A missing stiffness component arrives as null rather than zero, so an absent
			// restraint stays apart from a zero one.
			this.LinearStiffnessByLengthX = (IfcModulusOfLinearSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByLengthX");
			this.LinearStiffnessByLengthY = (IfcModulusOfLinearSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByLengthY");
			this.LinearStiffnessByLengthZ = (IfcModulusOfLinearSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByLengthZ");
			// Rotational components follow the same per-length rule as the linear ones, using the
			// rotational measure type.
			this.RotationalStiffnessByLengthX = (IfcModulusOfRotationalSubgradeReactionMeasure)row.Field<decimal?>("RotationalStiffnessByLengthX");
			this.RotationalStiffnessByLengthY = (IfcModulusOfRotationalSubgradeReactionMeasure)row.Field<decimal?>("RotationalStiffnessByLengthY");
			this.RotationalStiffnessByLengthZ = (IfcModulusOfRotationalSubgradeReactionMeasure)row.Field<decimal?>("RotationalStiffnessByLengthZ");
		}
	}
}
