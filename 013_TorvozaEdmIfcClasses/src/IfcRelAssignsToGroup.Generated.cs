using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssigns

	public class IfcRelAssignsToGroup : IfcRelAssigns
	{
		private EdmUnknown refRelatingGroup;
		public IfcGroup RelatingGroup { get { return this.refRelatingGroup == null ? null : ObjectStore.Get<IfcGroup>(this.refRelatingGroup); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["RelatingGroup"] != DBNull.Value)
				this.refRelatingGroup = new EdmUnknown((int)row["RelatingGroup"]) { ObjectStore = ObjectStore };
		}
	}
}
