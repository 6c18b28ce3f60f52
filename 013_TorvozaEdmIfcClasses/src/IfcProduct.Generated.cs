using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObject

	public abstract class IfcProduct : IfcObject
	{
		private EdmUnknown refObjectPlacement;
		public IEdmInstance ObjectPlacement { get { return this.refObjectPlacement == null ? null : ObjectStore.Get<IEdmInstance>(this.refObjectPlacement); } }

		private EdmUnknown refRepresentation;
		public IfcProductRepresentation Representation { get { return this.refRepresentation == null ? null : ObjectStore.Get<IfcProductRepresentation>(this.refRepresentation); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["ObjectPlacement"] != DBNull.Value)
				this.refObjectPlacement = new EdmUnknown((int)row["ObjectPlacement"]) { ObjectStore = ObjectStore };
			// The referenced type is only known once the reference is resolved.
			if (row["Representation"] != DBNull.Value)
				this.refRepresentation = new EdmUnknown((int)row["Representation"]) { ObjectStore = ObjectStore };
		}
	}
}
