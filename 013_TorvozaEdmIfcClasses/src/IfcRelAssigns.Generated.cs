/*
 * Abstract assignment relationship that loads the RelatedObjects aggregate id and a
 * RelatedObjectsType enum parsed from text, after its IfcRelationship columns.
 * IfcRelAssignsToProduct inherits this loader unchanged.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelationship

	public abstract class IfcRelAssigns : IfcRelationship
	{
		private EdmAggregate<IfcObjectDefinition> aggRelatedObjects;
		public EdmAggregate<IfcObjectDefinition> RelatedObjects { get { return this.aggRelatedObjects == null ? null : ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(this.aggRelatedObjects); } }

		public IfcObjectTypeEnum RelatedObjectsType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RelatedObjects"] != DBNull.Value)
				this.aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>((int)row["RelatedObjects"], false);
			// A DBNull column gives null here, which IsNullOrEmpty catches before Enum.IsDefined
			// could throw ArgumentNullException on it.
			var valueRelatedObjectsType = row.Field<string>("RelatedObjectsType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueRelatedObjectsType) && Enum.IsDefined(typeof(IfcObjectTypeEnum), valueRelatedObjectsType))
				this.RelatedObjectsType = (IfcObjectTypeEnum)Enum.Parse(typeof(IfcObjectTypeEnum), valueRelatedObjectsType);
		}
	}
}
