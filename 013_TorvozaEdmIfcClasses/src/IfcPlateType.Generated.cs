using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElementType

	public class IfcPlateType : IfcBuildingElementType
	{
		public IfcPlateTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			var valuePredefinedType = row.Field<string>("PredefinedType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcPlateTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcPlateTypeEnum)Enum.Parse(typeof(IfcPlateTypeEnum), valuePredefinedType);
		}
	}
}
