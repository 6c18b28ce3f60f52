/*
 * Extends the operator with a third axis direction, resolved from the integer Axis3 column after
 * the shared scale, axes and origin are loaded.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcCartesianTransformationOperator3DnonUniform
	// supertypes: IfcCartesianTransformationOperator
	public class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator
	{
		private IfcDirection refAxis3;

		/// <summary>
		/// Null when Axis3 was DBNull; otherwise re-resolved through ObjectStore on each read.
		/// </summary>
		public IfcDirection Axis3 { get { return this.refAxis3 == null ? null : ObjectStore.Get<IfcDirection>(this.refAxis3); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			int? valueAxis3 = row.Field<int?>("Axis3");
			if (valueAxis3 != null)
				this.refAxis3 = ObjectStore.Get<IfcDirection>(valueAxis3.Value, false);
		}
	}
}
