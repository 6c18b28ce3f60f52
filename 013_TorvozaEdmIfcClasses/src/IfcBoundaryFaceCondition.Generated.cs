using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBoundaryCondition
	public class IfcBoundaryFaceCondition : IfcBoundaryCondition
	{
		/// <summary>
		/// 5.8.3.10	IfcBoundaryFaceCondition
		/// The boundary condition at the face is defined by the stiffness. The nestraint stiffness is defined by distribution of the stiffness over the face such that the total area a for the face represents the total stiffness k={kx,ky,kz}, e.g. the stiffness kz is distributed over an area a as follows:
		/// kz = IfcBoundaryFaceCondition.LinearStiffnessByAreaZ * a
		/// </summary>
		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaX { get; private set; }

		/// <summary>
		/// Values are per unit of face area. For example, 500 over an area of 4 gives a total kz of
		/// 2000.
		/// </summary>
		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaY { get; private set; }

		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaZ { get; private set; }

		/// <summary>
		/// Reads Name through the base call, then the three area stiffness columns.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A DBNull cell becomes a null decimal before the cast, which keeps an unspecified
			// stiffness distinct from zero.
			this.LinearStiffnessByAreaX = (IfcModulusOfSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByAreaX");
			this.LinearStiffnessByAreaY = (IfcModulusOfSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByAreaY");
			this.LinearStiffnessByAreaZ = (IfcModulusOfSubgradeReactionMeasure)row.Field<decimal?>("LinearStiffnessByAreaZ");
		}
	}
}
