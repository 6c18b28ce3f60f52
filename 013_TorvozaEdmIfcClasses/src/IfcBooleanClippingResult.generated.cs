using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBooleanResult

	public class IfcBooleanClippingResult : IfcBooleanResult
	{
		/// <summary>
		/// Adds no columns. The override only passes the row on to IfcBooleanResult.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
