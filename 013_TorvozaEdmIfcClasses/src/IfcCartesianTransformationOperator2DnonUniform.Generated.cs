/*
 * Adds a second scale factor, read as a nullable decimal, to the 2D operator after all inherited
 * operator columns load.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcCartesianTransformationOperator2D

	public class IfcCartesianTransformationOperator2DnonUniform : IfcCartesianTransformationOperator2D
	{
		public Decimal? Scale2 { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Scale2 = row.Field<decimal?>("Scale2");
		}
	}
}
