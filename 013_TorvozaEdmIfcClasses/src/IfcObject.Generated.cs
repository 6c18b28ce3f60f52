/*
 * Abstract object base adding an ObjectType label and the IsDefinedBy inverse aggregate of
 * definition relationships, both read after the IfcObjectDefinition columns.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObjectDefinition

	public abstract class IfcObject : IfcObjectDefinition
	{
		public IfcLabel ObjectType { get; private set; }

		private EdmAggregate<IfcRelDefines> invAggIsDefinedBy;
		public EdmAggregate<IfcRelDefines> IsDefinedBy { get { return this.invAggIsDefinedBy == null ? null : ObjectStore.Get<EdmAggregate<IfcRelDefines>>(this.invAggIsDefinedBy); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.ObjectType = (IfcLabel)row.Field<string>("ObjectType");
			// IsDefinedBy holds only an aggregate id; when the column is DBNull the property
			// returns null.
			if (row["IsDefinedBy"] != DBNull.Value)
				this.invAggIsDefinedBy = ObjectStore.Get<EdmAggregate<IfcRelDefines>>((int)row["IsDefinedBy"], false);
		}
	}
}
