/*
 * Product representation that reads Name and Description as converted strings and Representations
 * as an aggregate id, without calling a supertype loader.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcProductRepresentation : EdmInstance
	{
		public IfcLabel Name { get; private set; }

		public IfcText Description { get; private set; }

		private EdmAggregate<IfcRepresentation> aggRepresentations;
		public EdmAggregate<IfcRepresentation> Representations { get { return this.aggRepresentations == null ? null : ObjectStore.Get<EdmAggregate<IfcRepresentation>>(this.aggRepresentations); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			// A DBNull Representations column leaves the field null, so the property returns null
			// rather than an empty aggregate.
			if (row["Representations"] != DBNull.Value)
				this.aggRepresentations = ObjectStore.Get<EdmAggregate<IfcRepresentation>>((int)row["Representations"], false);
		}
	}
}
