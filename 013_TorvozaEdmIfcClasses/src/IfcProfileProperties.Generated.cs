/*
 * Abstract profile properties that read ProfileName and keep ProfileDefinition as an untyped
 * EdmUnknown, since the referenced profile must be a subtype of the abstract IfcProfileDef; the
 * getter asks ObjectStore for it as IfcProfileDef on each read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public abstract class IfcProfileProperties : EdmInstance
	{
		public IfcLabel ProfileName { get; private set; }

		private EdmUnknown refProfileDefinition;
		public IfcProfileDef ProfileDefinition { get { return this.refProfileDefinition == null ? null : ObjectStore.Get<IfcProfileDef>(this.refProfileDefinition); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			this.ProfileName = (IfcLabel)row.Field<string>("ProfileName");
			// The referenced type is only known once the reference is resolved.
			if (row["ProfileDefinition"] != DBNull.Value)
				this.refProfileDefinition = new EdmUnknown((int)row["ProfileDefinition"]) { ObjectStore = ObjectStore };
		}
	}
}
