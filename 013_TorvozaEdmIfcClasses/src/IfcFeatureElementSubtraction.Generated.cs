using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFeatureElement

	public abstract class IfcFeatureElementSubtraction : IfcFeatureElement
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
