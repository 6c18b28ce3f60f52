/*
 * Adds second and third scale factors to the 3D operator, each a nullable decimal that stays null
 * when its column is DBNull.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcCartesianTransformationOperator3D

	public class IfcCartesianTransformationOperator3DnonUniform : IfcCartesianTransformationOperator3D
	{
		public Decimal? Scale2 { get; private set; }

		public Decimal? Scale3 { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Scale2 = row.Field<decimal?>("Scale2");
			this.Scale3 = row.Field<decimal?>("Scale3");
		}
	}
}
