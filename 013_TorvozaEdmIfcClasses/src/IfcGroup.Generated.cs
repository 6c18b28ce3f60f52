using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObject

	public class IfcGroup : IfcObject
	{
		private EdmAggregate<IfcRelAssignsToGroup> invAggIsGroupedBy;
		public EdmAggregate<IfcRelAssignsToGroup> IsGroupedBy { get { return this.invAggIsGroupedBy == null ? null : ObjectStore.Get<EdmAggregate<IfcRelAssignsToGroup>>(this.invAggIsGroupedBy); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["IsGroupedBy"] != DBNull.Value)
				this.invAggIsGroupedBy = ObjectStore.Get<EdmAggregate<IfcRelAssignsToGroup>>((int)row["IsGroupedBy"], false);
		}
	}
}
