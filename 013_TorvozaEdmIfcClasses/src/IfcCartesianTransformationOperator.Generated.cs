/*
 * Loads the scale and three optional references shared by 2D and 3D transformation operators: two
 * axis directions and a local origin, each resolved from an integer id column through ObjectStore.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcCartesianTransformationOperator2D,IfcCartesianTransformationOperator3D
	// supertypes: IfcGeometricRepresentationItem
	public abstract class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem
	{
		private IfcDirection refAxis1;

		private IfcDirection refAxis2;

		private IfcCartesianPoint refLocalOrigin;

		public Decimal? Scale { get; private set; }

		public IfcDirection Axis1 { get { return this.refAxis1 == null ? null : ObjectStore.Get<IfcDirection>(this.refAxis1); } }

		public IfcDirection Axis2 { get { return this.refAxis2 == null ? null : ObjectStore.Get<IfcDirection>(this.refAxis2); } }

		public IfcCartesianPoint LocalOrigin { get { return this.refLocalOrigin == null ? null : ObjectStore.Get<IfcCartesianPoint>(this.refLocalOrigin); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// Scale is kept as a plain nullable decimal, so a DBNull column leaves it null rather
			// than supplying any default factor.
			this.Scale = row.Field<decimal?>("Scale");

			// Each reference is looked up only when its id column is non-null; otherwise the
			// matching getter returns null.
			int? valueAxis1 = row.Field<int?>("Axis1");
			if (valueAxis1 != null)
				this.refAxis1 = ObjectStore.Get<IfcDirection>(valueAxis1.Value, false);

			int? valueAxis2 = row.Field<int?>("Axis2");
			if (valueAxis2 != null)
				this.refAxis2 = ObjectStore.Get<IfcDirection>(valueAxis2.Value, false);

			int? valueLocalOrigin = row.Field<int?>("LocalOrigin");
			if (valueLocalOrigin != null)
				this.refLocalOrigin = ObjectStore.Get<IfcCartesianPoint>(valueLocalOrigin.Value, false);
		}
	}
}
