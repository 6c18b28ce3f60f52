/*
 * Project object that, after the IfcObject columns, reads the LongName and Phase labels, the
 * RepresentationContexts aggregate id and the UnitsInContext reference. The aggregate is resolved
 * through ObjectStore during loading, while UnitsInContext stays an EdmUnknown carrying the row id
 * and ObjectStore until its getter runs.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObject

	public class IfcProject : IfcObject
	{
		public IfcLabel LongName { get; private set; }

		public IfcLabel Phase { get; private set; }

		private EdmAggregate<IfcRepresentationContext> aggRepresentationContexts;
		public EdmAggregate<IfcRepresentationContext> RepresentationContexts { get { return this.aggRepresentationContexts == null ? null : ObjectStore.Get<EdmAggregate<IfcRepresentationContext>>(this.aggRepresentationContexts); } }

		/// <summary>
		/// UnitsInContext is exposed only as IEdmInstance, so callers have to inspect the runtime
		/// type of the resolved instance.
		/// </summary>
		private EdmUnknown refUnitsInContext;
		public IEdmInstance UnitsInContext { get { return this.refUnitsInContext == null ? null : ObjectStore.Get<IEdmInstance>(this.refUnitsInContext); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.LongName = (IfcLabel)row.Field<string>("LongName");
			this.Phase = (IfcLabel)row.Field<string>("Phase");
			if (row["RepresentationContexts"] != DBNull.Value)
				this.aggRepresentationContexts = ObjectStore.Get<EdmAggregate<IfcRepresentationContext>>((int)row["RepresentationContexts"], false);
			// The referenced type is only known once the reference is resolved.
			if (row["UnitsInContext"] != DBNull.Value)
				this.refUnitsInContext = new EdmUnknown((int)row["UnitsInContext"]) { ObjectStore = ObjectStore };
		}
	}
}
