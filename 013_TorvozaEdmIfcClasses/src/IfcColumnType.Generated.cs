using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElementType

	public class IfcColumnType : IfcBuildingElementType
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
