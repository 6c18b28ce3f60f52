/*
 * Loads an IFC type object from a DataRow: the supertype fills its own columns first, then
 * ApplicableOccurrence is read as text, and each aggregate column that is not DBNull is resolved
 * through ObjectStore.Get by its int id. Each getter returns null when its column was DBNull;
 * otherwise it passes the stored aggregate back to ObjectStore.Get on every read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObjectDefinition

	public class IfcTypeObject : IfcObjectDefinition
	{
		public IfcLabel ApplicableOccurrence { get; private set; }

		private EdmAggregate<IfcPropertySetDefinition> aggHasPropertySets;
		public EdmAggregate<IfcPropertySetDefinition> HasPropertySets { get { return this.aggHasPropertySets == null ? null : ObjectStore.Get<EdmAggregate<IfcPropertySetDefinition>>(this.aggHasPropertySets); } }

		private EdmAggregate<IfcRelDefinesByType> invAggObjectTypeOf;
		public EdmAggregate<IfcRelDefinesByType> ObjectTypeOf { get { return this.invAggObjectTypeOf == null ? null : ObjectStore.Get<EdmAggregate<IfcRelDefinesByType>>(this.invAggObjectTypeOf); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.ApplicableOccurrence = (IfcLabel)row.Field<string>("ApplicableOccurrence");
			if (row["HasPropertySets"] != DBNull.Value)
				this.aggHasPropertySets = ObjectStore.Get<EdmAggregate<IfcPropertySetDefinition>>((int)row["HasPropertySets"], false);
			if (row["ObjectTypeOf"] != DBNull.Value)
				this.invAggObjectTypeOf = ObjectStore.Get<EdmAggregate<IfcRelDefinesByType>>((int)row["ObjectTypeOf"], false);
		}
	}
}
