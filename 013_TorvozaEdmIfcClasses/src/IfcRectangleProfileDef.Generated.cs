/*
 * Rectangle profile adding XDim and YDim, each read as a nullable decimal after the supertype
 * columns and converted to IfcPositiveLengthMeasure; a DBNull value reaches the conversion as
 * null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcParameterizedProfileDef

	public class IfcRectangleProfileDef : IfcParameterizedProfileDef
	{
		public IfcPositiveLengthMeasure XDim { get; private set; }

		public IfcPositiveLengthMeasure YDim { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.XDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("XDim");
			this.YDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("YDim");
		}
	}
}
