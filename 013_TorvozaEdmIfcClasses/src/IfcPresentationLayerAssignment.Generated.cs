/*
 * Layer assignment read directly from its own columns without a supertype call: Name, Description
 * and Identifier are converted strings, and AssignedItems is an aggregate of untyped instances
 * held as an ObjectStore reference.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcPresentationLayerAssignment : EdmInstance
	{
		public IfcLabel Name { get; private set; }

		public IfcText Description { get; private set; }

		private EdmAggregate<IEdmInstance> aggAssignedItems;
		public EdmAggregate<IEdmInstance> AssignedItems { get { return this.aggAssignedItems == null ? null : ObjectStore.Get<EdmAggregate<IEdmInstance>>(this.aggAssignedItems); } }

		public IfcIdentifier Identifier { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			// The aggregate's member type is IEdmInstance, so callers must test or cast each item
			// to reach its concrete type.
			if (row["AssignedItems"] != DBNull.Value)
				this.aggAssignedItems = ObjectStore.Get<EdmAggregate<IEdmInstance>>((int)row["AssignedItems"], false);
			this.Identifier = (IfcIdentifier)row.Field<string>("Identifier");
		}
	}
}
