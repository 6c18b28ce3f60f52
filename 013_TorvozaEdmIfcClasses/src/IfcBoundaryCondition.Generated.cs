using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcBoundaryEdgeCondition,IfcBoundaryFaceCondition,IfcBoundaryNodeCondition
	public abstract class IfcBoundaryCondition : EdmInstance
	{
		/// <summary>
		/// 5.8.3.8	Boundary condition | IfcBoundaryCondition
		/// The IfcBoundaryCondition gives an abstraction of a boundary condition. A boundary
		/// condition defines the restraint to the rigid body motion of the structural items. Restraints can be given at three different absolute levels: IfcStructuralPointConnection
		/// - at the node by IfcBoundaryNodeCondition,
		/// - at the edge by
		/// IfcBoundaryEdgeCondition,
		/// - at the face by
		/// IfcBoundaryFaceCondition.
		/// The boundary condition is closely related to the support conditions.
		/// </summary>
		public IfcLabel Name { get; private set; }

		/// <summary>
		/// Only the Name column is read here. The subtypes call this first and then read their own
		/// stiffness columns.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// A DBNull Name reaches the IfcLabel cast as null.
			this.Name = (IfcLabel)row.Field<string>("Name");
		}
	}
}
