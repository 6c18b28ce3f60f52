/*
 * Reads a box's three dimensions and its corner point reference from a data row; the corner column
 * holds an integer id that ObjectStore turns into an IfcCartesianPoint.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public class IfcBoundingBox : IfcGeometricRepresentationItem
	{
		private IfcCartesianPoint refCorner;

		public IfcPositiveLengthMeasure XDim { get; private set; }

		public IfcPositiveLengthMeasure YDim { get; private set; }

		public IfcPositiveLengthMeasure ZDim { get; private set; }

		/// <summary>
		/// Returns null when the Corner column was DBNull; otherwise it goes back through
		/// ObjectStore on every read instead of handing out the stored field.
		/// </summary>
		public IfcCartesianPoint Corner { get { return this.refCorner == null ? null : ObjectStore.Get<IfcCartesianPoint>(this.refCorner); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.XDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("XDim");
			this.YDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("YDim");
			this.ZDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("ZDim");

			int? valueCorner = row.Field<int?>("Corner");
			if (valueCorner != null)
				this.refCorner = ObjectStore.Get<IfcCartesianPoint>(valueCorner.Value, false);
		}
	}
}
