using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcCurve
	public abstract class IfcBoundedCurve : IfcCurve, IfcCurveOrEdgeCurve
	{
		/// <summary>
		/// An abstract pass-through that adds no columns of its own.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
