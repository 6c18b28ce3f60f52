using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSurface
	public class IfcBoundedSurface : IfcSurface
	{
		/// <summary>
		/// Adds no columns. It only forwards the row to IfcSurface.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
