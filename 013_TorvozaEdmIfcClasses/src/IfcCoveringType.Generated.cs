using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElementType

	public class IfcCoveringType : IfcBuildingElementType
	{
		public IfcCoveringTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			var valuePredefinedType = row.Field<string>("PredefinedType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcCoveringTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcCoveringTypeEnum)Enum.Parse(typeof(IfcCoveringTypeEnum), valuePredefinedType);
		}
	}
}
