/*
 * Loads a direction whose DirectionRatios column holds the id of a decimal aggregate; after the
 * supertype columns are read, the id is resolved through ObjectStore and kept for the getter.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public class IfcDirection : IfcGeometricRepresentationItem
	{
		private EdmAggregate<decimal> aggDirectionRatios;
		public EdmAggregate<decimal> DirectionRatios { get { return this.aggDirectionRatios == null ? null : ObjectStore.Get<EdmAggregate<decimal>>(this.aggDirectionRatios); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// With DBNull the field stays null and DirectionRatios returns null.
			if (row["DirectionRatios"] != DBNull.Value)
				this.aggDirectionRatios = ObjectStore.Get<EdmAggregate<decimal>>((int)row["DirectionRatios"], false);
		}
	}
}
