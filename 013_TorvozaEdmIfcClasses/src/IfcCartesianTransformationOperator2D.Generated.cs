using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// subtypes: IfcCartesianTransformationOperator2DnonUniform
	// supertypes: IfcCartesianTransformationOperator
	public class IfcCartesianTransformationOperator2D : IfcCartesianTransformationOperator
	{
		/// <summary>
		/// Adds no columns. The 2D operator uses only the base operator's columns.
		/// </summary>
		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first
		}
	}
}
