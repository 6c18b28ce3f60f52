/*
 * Reads a swept solid's two references from its result row after the supertype's values, then
 * resolves them through the object store whenever their properties are read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSolidModel

	public abstract class IfcSweptAreaSolid : IfcSolidModel
	{
		/// <summary>
		/// Null when the row's SweptArea column is DBNull; SweptArea then returns null without
		/// asking the store.
		/// </summary>
		private EdmUnknown refSweptArea;
		public IfcProfileDef SweptArea { get { return this.refSweptArea == null ? null : ObjectStore.Get<IfcProfileDef>(this.refSweptArea); } }

		private IfcAxis2Placement3D refPosition;
		public IfcAxis2Placement3D Position { get { return this.refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(this.refPosition); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["SweptArea"] != DBNull.Value)
				this.refSweptArea = new EdmUnknown((int)row["SweptArea"]) { ObjectStore = ObjectStore };
			// Position is fetched from the store by its id at load time, unlike SweptArea, which
			// is only resolved when read.
			if (row["Position"] != DBNull.Value)
				this.refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int)row["Position"], false);
		}
	}
}
