/*
 * Holds a point's coordinate list as an aggregate looked up by integer id from the Coordinates
 * column after the inherited point columns load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcPoint

	public class IfcCartesianPoint : IfcPoint, IfcTrimmingSelect
	{
		private EdmAggregate<IfcLengthMeasure> aggCoordinates;

		/// <summary>
		/// A DBNull id leaves the field null, so Coordinates returns null instead of an empty
		/// aggregate.
		/// </summary>
		public EdmAggregate<IfcLengthMeasure> Coordinates { get { return this.aggCoordinates == null ? null : ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>(this.aggCoordinates); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			int? valueCoordinates = row.Field<int?>("Coordinates");
			if (valueCoordinates != null)
				this.aggCoordinates = ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>(valueCoordinates.Value, false);
		}
	}
}
