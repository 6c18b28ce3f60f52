using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssigns

	public class IfcRelAssignsToGroup : IfcRelAssigns
	{
		private IfcGroup refRelatingGroup;
		public IfcGroup RelatingGroup { get { return this.refRelatingGroup == null ? null : ObjectStore.Get<IfcGroup>(this.refRelatingGroup); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RelatingGroup"] != DBNull.Value)
				this.refRelatingGroup = ObjectStore.Get<IfcGroup>((int)row["RelatingGroup"], false);
		}
	}
}
