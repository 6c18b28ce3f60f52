using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcDistributionElementType

	public abstract class IfcDistributionFlowElementType : IfcDistributionElementType
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
