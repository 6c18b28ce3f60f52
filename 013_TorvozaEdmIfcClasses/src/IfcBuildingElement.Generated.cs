using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcBuildingElementComponent,IfcBuildingElementProxy
	// supertypes: IfcElement
	public abstract class IfcBuildingElement : IfcElement
	{
		/// <summary>
		/// An abstract pass-through that keeps the chain up to IfcElement.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
