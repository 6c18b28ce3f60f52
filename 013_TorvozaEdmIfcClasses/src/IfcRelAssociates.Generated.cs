/*
 * Association relationship whose RelatedObjects aggregate of IfcRoot items is read as an id after
 * the supertype columns; IfcRelAssociatesClassification inherits this loader unchanged.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelationship

	public class IfcRelAssociates : IfcRelationship
	{
		private EdmAggregate<IfcRoot> aggRelatedObjects;
		public EdmAggregate<IfcRoot> RelatedObjects { get { return this.aggRelatedObjects == null ? null : ObjectStore.Get<EdmAggregate<IfcRoot>>(this.aggRelatedObjects); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// DBNull leaves RelatedObjects returning null.
			if (row["RelatedObjects"] != DBNull.Value)
				this.aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcRoot>>((int)row["RelatedObjects"], false);
		}
	}
}
