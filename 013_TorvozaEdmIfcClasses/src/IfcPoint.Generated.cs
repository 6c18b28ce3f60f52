using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public abstract class IfcPoint : IfcGeometricRepresentationItem, IfcGeometricSetSelect
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
