/*
 * Abstract decomposition relationship with one relating object and an aggregate of related
 * objects, read after the IfcRelationship columns. IfcObjectDefinition's IsDecomposedBy and
 * Decomposes aggregates hold instances of this type, and IfcRelAggregates inherits this loader
 * unchanged.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelationship

	public abstract class IfcRelDecomposes : IfcRelationship
	{
		/// <summary>
		/// RelatingObject is held as an EdmUnknown carrying the row id and store, then resolved as
		/// the abstract IfcObjectDefinition on each read.
		/// </summary>
		private EdmUnknown refRelatingObject;
		public IfcObjectDefinition RelatingObject { get { return this.refRelatingObject == null ? null : ObjectStore.Get<IfcObjectDefinition>(this.refRelatingObject); } }

		private EdmAggregate<IfcObjectDefinition> aggRelatedObjects;
		public EdmAggregate<IfcObjectDefinition> RelatedObjects { get { return this.aggRelatedObjects == null ? null : ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(this.aggRelatedObjects); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["RelatingObject"] != DBNull.Value)
				this.refRelatingObject = new EdmUnknown((int)row["RelatingObject"]) { ObjectStore = ObjectStore };
			if (row["RelatedObjects"] != DBNull.Value)
				this.aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>((int)row["RelatedObjects"], false);
		}
	}
}
