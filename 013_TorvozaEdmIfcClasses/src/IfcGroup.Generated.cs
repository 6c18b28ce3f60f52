/*
 * Group object whose only own value is the IsGroupedBy relationship, read as an id after the
 * supertype columns and resolved through ObjectStore.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObject

	public class IfcGroup : IfcObject
	{
		private IfcRelAssignsToGroup refIsGroupedBy;
		public IfcRelAssignsToGroup IsGroupedBy { get { return this.refIsGroupedBy == null ? null : ObjectStore.Get<IfcRelAssignsToGroup>(this.refIsGroupedBy); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// A DBNull column leaves IsGroupedBy returning null.
			if (row["IsGroupedBy"] != DBNull.Value)
				this.refIsGroupedBy = ObjectStore.Get<IfcRelAssignsToGroup>((int)row["IsGroupedBy"], false);
		}
	}
}
