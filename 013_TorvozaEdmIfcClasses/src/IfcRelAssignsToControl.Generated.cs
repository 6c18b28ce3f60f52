using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssigns

	public class IfcRelAssignsToControl : IfcRelAssigns
	{
		private EdmUnknown refRelatingControl;
		public IfcControl RelatingControl { get { return this.refRelatingControl == null ? null : ObjectStore.Get<IfcControl>(this.refRelatingControl); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["RelatingControl"] != DBNull.Value)
				this.refRelatingControl = new EdmUnknown((int)row["RelatingControl"]) { ObjectStore = ObjectStore };
		}
	}
}
