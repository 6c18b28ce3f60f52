using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcElementType

	public class IfcFurnishingElementType : IfcElementType
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
