using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowTreatmentDeviceType

	public class IfcFilterType : IfcFlowTreatmentDeviceType
	{
		public IfcFilterTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			var valuePredefinedType = row.Field<string>("PredefinedType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcFilterTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcFilterTypeEnum)Enum.Parse(typeof(IfcFilterTypeEnum), valuePredefinedType);
		}
	}
}
