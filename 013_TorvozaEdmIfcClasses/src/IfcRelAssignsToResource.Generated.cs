using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssigns

	public class IfcRelAssignsToResource : IfcRelAssigns
	{
		private EdmUnknown refRelatingResource;
		public IfcResource RelatingResource { get { return this.refRelatingResource == null ? null : ObjectStore.Get<IfcResource>(this.refRelatingResource); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["RelatingResource"] != DBNull.Value)
				this.refRelatingResource = new EdmUnknown((int)row["RelatingResource"]) { ObjectStore = ObjectStore };
		}
	}
}
