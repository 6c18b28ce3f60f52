/*
 * Abstract definition relationship whose RelatedObjects aggregate of IfcObject items is read after
 * the IfcRelationship columns; IfcObject.IsDefinedBy holds these, and IfcRelDefinesByProperties
 * inherits the loader unchanged.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelationship

	public abstract class IfcRelDefines : IfcRelationship
	{
		private EdmAggregate<IfcObject> aggRelatedObjects;
		public EdmAggregate<IfcObject> RelatedObjects { get { return this.aggRelatedObjects == null ? null : ObjectStore.Get<EdmAggregate<IfcObject>>(this.aggRelatedObjects); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RelatedObjects"] != DBNull.Value)
				this.aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObject>>((int)row["RelatedObjects"], false);
		}
	}
}
