using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcPropertyDefinition

	public abstract class IfcPropertySetDefinition : IfcPropertyDefinition
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
