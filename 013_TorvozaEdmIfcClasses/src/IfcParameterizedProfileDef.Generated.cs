using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcProfileDef

	public abstract class IfcParameterizedProfileDef : IfcProfileDef
	{
		private EdmUnknown refPosition;
		public IEdmInstance Position { get { return this.refPosition == null ? null : ObjectStore.Get<IEdmInstance>(this.refPosition); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["Position"] != DBNull.Value)
				this.refPosition = new EdmUnknown((int)row["Position"]) { ObjectStore = ObjectStore };
		}
	}
}
