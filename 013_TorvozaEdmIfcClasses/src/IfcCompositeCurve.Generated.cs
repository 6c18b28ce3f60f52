/*
 * Loads a composite curve after its supertype: Segments becomes a reference to an aggregate of
 * untyped instances, fetched through ObjectStore on each read, and SelfIntersect a converted
 * nullable bool.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBoundedCurve

	public class IfcCompositeCurve : IfcBoundedCurve
	{
		private EdmAggregate<IEdmInstance> aggSegments;
		public EdmAggregate<IEdmInstance> Segments { get { return this.aggSegments == null ? null : ObjectStore.Get<EdmAggregate<IEdmInstance>>(this.aggSegments); } }

		public IfcBoolean SelfIntersect { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["Segments"] != DBNull.Value)
				this.aggSegments = ObjectStore.Get<EdmAggregate<IEdmInstance>>((int)row["Segments"], false);
			// A DBNull column passes a null bool? to the IfcBoolean conversion rather than false.
			this.SelfIntersect = (IfcBoolean)row.Field<bool?>("SelfIntersect");
		}
	}
}
