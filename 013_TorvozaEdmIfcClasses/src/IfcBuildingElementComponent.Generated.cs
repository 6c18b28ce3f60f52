using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcBuildingElementPart
	// supertypes: IfcBuildingElement
	public abstract class IfcBuildingElementComponent : IfcBuildingElement
	{
		/// <summary>
		/// Adds no columns. Subtypes still reach IfcElement through this call.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
