/*
 * Maps the PredefinedType text column onto the boiler enum after the inherited type columns load.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcEnergyConversionDeviceType

	public class IfcBoilerType : IfcEnergyConversionDeviceType
	{
		public IfcBoilerTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// Only an exact, case-sensitive enum member name is parsed; null, empty or unknown
			// text leaves the property at the enum's zero value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcBoilerTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcBoilerTypeEnum)Enum.Parse(typeof(IfcBoilerTypeEnum), valuePredefinedType);
		}
	}
}
