using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionFlowElementType

	public abstract class IfcEnergyConversionDeviceType : IfcDistributionFlowElementType
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
