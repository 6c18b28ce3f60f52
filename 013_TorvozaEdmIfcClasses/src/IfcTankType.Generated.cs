using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowStorageDeviceType

	public class IfcTankType : IfcFlowStorageDeviceType
	{
		public IfcTankTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			var valuePredefinedType = row.Field<string>("PredefinedType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcTankTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcTankTypeEnum)Enum.Parse(typeof(IfcTankTypeEnum), valuePredefinedType);
		}
	}
}
