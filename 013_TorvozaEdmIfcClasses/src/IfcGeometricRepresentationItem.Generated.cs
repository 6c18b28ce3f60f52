using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRepresentationItem

	public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
