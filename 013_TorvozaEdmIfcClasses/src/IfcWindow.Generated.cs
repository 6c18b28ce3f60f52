/*
 * Reads a window's overall height and width after the supertype columns are loaded; both come from
 * nullable decimal columns, so a DBNull cell reaches the IfcPositiveLengthMeasure conversion as
 * null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElement

	public class IfcWindow : IfcBuildingElement
	{
		public IfcPositiveLengthMeasure OverallHeight { get; private set; }

		public IfcPositiveLengthMeasure OverallWidth { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.OverallHeight = (IfcPositiveLengthMeasure)row.Field<decimal?>("OverallHeight");
			this.OverallWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("OverallWidth");
		}
	}
}
