using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public abstract class IfcSolidModel : IfcGeometricRepresentationItem, IfcBooleanOperand
	{
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first


		}
	}
}
