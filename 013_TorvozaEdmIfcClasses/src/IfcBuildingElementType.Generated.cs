using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcBuildingElementProxyType
	// supertypes: IfcElementType
	public abstract class IfcBuildingElementType : IfcElementType
	{
		/// <summary>
		/// An abstract pass-through to IfcElementType that adds no columns.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
