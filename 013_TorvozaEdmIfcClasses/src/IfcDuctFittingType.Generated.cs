using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowFittingType

	public class IfcDuctFittingType : IfcFlowFittingType
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
