/*
 * Loads an IfcAxis2Placement3D from a data row: the supertype columns are read first, then the
 * optional Axis and RefDirection ids are resolved through ObjectStore and stored for the getters.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcPlacement

	public class IfcAxis2Placement3D : IfcPlacement, IfcAxis2Placement
	{
		private IfcDirection refAxis;
		public IfcDirection Axis { get { return this.refAxis == null ? null : ObjectStore.Get<IfcDirection>(this.refAxis); } }

		private IfcDirection refRefDirection;
		public IfcDirection RefDirection { get { return this.refRefDirection == null ? null : ObjectStore.Get<IfcDirection>(this.refRefDirection); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A DBNull column leaves the field null, so the matching property returns null without
			// calling ObjectStore.
			if (row["Axis"] != DBNull.Value)
				this.refAxis = ObjectStore.Get<IfcDirection>((int)row["Axis"], false);
			if (row["RefDirection"] != DBNull.Value)
				this.refRefDirection = ObjectStore.Get<IfcDirection>((int)row["RefDirection"], false);
		}
	}
}
