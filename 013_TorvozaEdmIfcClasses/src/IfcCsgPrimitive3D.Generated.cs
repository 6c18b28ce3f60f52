/*
 * Abstract base for CSG primitives that adds an optional Position placement, resolved through
 * ObjectStore after the supertype columns are read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public abstract class IfcCsgPrimitive3D : IfcGeometricRepresentationItem, IfcBooleanOperand, IfcCsgSelect
	{
		private IfcAxis2Placement3D refPosition;
		public IfcAxis2Placement3D Position { get { return this.refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(this.refPosition); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The (int) cast unboxes the column, so it must hold a boxed int or the cast throws.
			if (row["Position"] != DBNull.Value)
				this.refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int)row["Position"], false);
		}
	}
}
