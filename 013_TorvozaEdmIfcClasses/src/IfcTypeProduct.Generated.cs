/*
 * Extends IfcTypeObject loading. base.LoadValues runs first so the inherited columns are set.
 * RepresentationMaps is resolved through ObjectStore only when its column is not DBNull, and stays
 * null otherwise. Tag is then read as text.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcTypeObject

	public class IfcTypeProduct : IfcTypeObject
	{
		private EdmAggregate<IfcRepresentationMap> aggRepresentationMaps;
		public EdmAggregate<IfcRepresentationMap> RepresentationMaps { get { return this.aggRepresentationMaps == null ? null : ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(this.aggRepresentationMaps); } }

		public IfcLabel Tag { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["RepresentationMaps"] != DBNull.Value)
				this.aggRepresentationMaps = ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>((int)row["RepresentationMaps"], false);
			this.Tag = (IfcLabel)row.Field<string>("Tag");
		}
	}
}
