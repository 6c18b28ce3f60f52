/*
 * Loads a building's two elevations as length measures and its postal address reference, resolved
 * from an integer id column through ObjectStore, after the spatial element columns.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSpatialStructureElement

	public class IfcBuilding : IfcSpatialStructureElement
	{
		private IfcPostalAddress refBuildingAddress;

		public IfcLengthMeasure ElevationOfRefHeight { get; private set; }

		public IfcLengthMeasure ElevationOfTerrain { get; private set; }

		public IfcPostalAddress BuildingAddress { get { return this.refBuildingAddress == null ? null : ObjectStore.Get<IfcPostalAddress>(this.refBuildingAddress); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.ElevationOfRefHeight = (IfcLengthMeasure)row.Field<decimal?>("ElevationOfRefHeight");
			this.ElevationOfTerrain = (IfcLengthMeasure)row.Field<decimal?>("ElevationOfTerrain");

			// A DBNull address id skips the lookup, so refBuildingAddress stays null and
			// BuildingAddress returns null.
			int? valueBuildingAddress = row.Field<int?>("BuildingAddress");
			if (valueBuildingAddress != null)
				this.refBuildingAddress = ObjectStore.Get<IfcPostalAddress>(valueBuildingAddress.Value, false);
		}
	}
}
