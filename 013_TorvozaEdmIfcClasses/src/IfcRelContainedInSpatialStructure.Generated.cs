/*
 * Containment relationship linking products to a spatial structure element. After the
 * IfcRelConnects columns, RelatedElements is resolved as an aggregate id, while RelatingStructure
 * is kept as an EdmUnknown. Its getter resolves it as IfcSpatialStructureElement, whose concrete
 * subtypes include IfcSite and IfcSpace.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelConnects

	public class IfcRelContainedInSpatialStructure : IfcRelConnects
	{
		private EdmAggregate<IfcProduct> aggRelatedElements;
		public EdmAggregate<IfcProduct> RelatedElements { get { return this.aggRelatedElements == null ? null : ObjectStore.Get<EdmAggregate<IfcProduct>>(this.aggRelatedElements); } }

		/// <summary>
		/// IfcElement.ContainedInStructure and IfcSpatialStructureElement.ContainsElements are both
		/// aggregates of this relationship type.
		/// </summary>
		private EdmUnknown refRelatingStructure;
		public IfcSpatialStructureElement RelatingStructure { get { return this.refRelatingStructure == null ? null : ObjectStore.Get<IfcSpatialStructureElement>(this.refRelatingStructure); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RelatedElements"] != DBNull.Value)
				this.aggRelatedElements = ObjectStore.Get<EdmAggregate<IfcProduct>>((int)row["RelatedElements"], false);
			// The referenced type is only known once the reference is resolved.
			if (row["RelatingStructure"] != DBNull.Value)
				this.refRelatingStructure = new EdmUnknown((int)row["RelatingStructure"]) { ObjectStore = ObjectStore };
		}
	}
}
