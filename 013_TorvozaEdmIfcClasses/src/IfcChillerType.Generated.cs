/*
 * Maps the chiller type's PredefinedType text onto its enum after the energy conversion device
 * type columns load.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcEnergyConversionDeviceType

	public class IfcChillerType : IfcEnergyConversionDeviceType
	{
		public IfcChillerTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// An empty or unknown name is ignored, keeping the zero-valued default member.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcChillerTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcChillerTypeEnum)Enum.Parse(typeof(IfcChillerTypeEnum), valuePredefinedType);
		}
	}
}
