using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public abstract class IfcNamedUnit : EdmInstance
	{
		private EdmUnknown refDimensions;
		public IEdmInstance Dimensions { get { return this.refDimensions == null ? null : ObjectStore.Get<IEdmInstance>(this.refDimensions); } }

		public IfcUnitEnum UnitType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// The referenced type is only known once the reference is resolved.
			if (row["Dimensions"] != DBNull.Value)
				this.refDimensions = new EdmUnknown((int)row["Dimensions"]) { ObjectStore = ObjectStore };
			var valueUnitType = row.Field<string>("UnitType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueUnitType) && Enum.IsDefined(typeof(IfcUnitEnum), valueUnitType))
				this.UnitType = (IfcUnitEnum)Enum.Parse(typeof(IfcUnitEnum), valueUnitType);
		}
	}
}
