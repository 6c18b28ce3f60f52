using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRoot

	public abstract class IfcPropertyDefinition : IfcRoot
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
