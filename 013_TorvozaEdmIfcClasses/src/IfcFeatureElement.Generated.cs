using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcElement

	public abstract class IfcFeatureElement : IfcElement
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
