/*
 * Abstract placement base whose only own value is the optional Location point; it is read after
 * the supertype columns, and subclasses such as IfcAxis2Placement3D load their own columns after
 * it.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public abstract class IfcPlacement : IfcGeometricRepresentationItem
	{
		private IfcCartesianPoint refLocation;
		public IfcCartesianPoint Location { get { return this.refLocation == null ? null : ObjectStore.Get<IfcCartesianPoint>(this.refLocation); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["Location"] != DBNull.Value)
				this.refLocation = ObjectStore.Get<IfcCartesianPoint>((int)row["Location"], false);
		}
	}
}
