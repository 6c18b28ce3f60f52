/*
 * Loads an axis placement's optional Axis direction after its supertype's values.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcPlacement

	public class IfcAxis1Placement : IfcPlacement
	{
		private IfcDirection refAxis;
		public IfcDirection Axis { get { return this.refAxis == null ? null : ObjectStore.Get<IfcDirection>(this.refAxis); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The id is looked up at load time as an IfcDirection; DBNull leaves Axis null.
			if (row["Axis"] != DBNull.Value)
				this.refAxis = ObjectStore.Get<IfcDirection>((int)row["Axis"], false);
		}
	}
}
