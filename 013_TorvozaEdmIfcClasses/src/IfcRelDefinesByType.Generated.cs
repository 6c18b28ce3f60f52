using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelDefines

	public class IfcRelDefinesByType : IfcRelDefines
	{
		private IfcTypeObject refRelatingType;
		public IfcTypeObject RelatingType { get { return this.refRelatingType == null ? null : ObjectStore.Get<IfcTypeObject>(this.refRelatingType); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RelatingType"] != DBNull.Value)
				this.refRelatingType = ObjectStore.Get<IfcTypeObject>((int)row["RelatingType"], false);
		}
	}
}
