using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelDefines

	public class IfcRelDefinesByType : IfcRelDefines
	{
		private EdmUnknown refRelatingType;
		public IfcTypeObject RelatingType { get { return this.refRelatingType == null ? null : ObjectStore.Get<IfcTypeObject>(this.refRelatingType); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["RelatingType"] != DBNull.Value)
				this.refRelatingType = new EdmUnknown((int)row["RelatingType"]) { ObjectStore = ObjectStore };
		}
	}
}
