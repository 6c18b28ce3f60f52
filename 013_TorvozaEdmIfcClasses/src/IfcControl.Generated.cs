using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcObject

	public abstract class IfcControl : IfcObject
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
