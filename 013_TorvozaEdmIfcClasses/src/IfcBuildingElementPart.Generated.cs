using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElementComponent
	public class IfcBuildingElementPart : IfcBuildingElementComponent
	{
		/// <summary>
		/// Passes the row up the component chain and adds nothing of its own.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
