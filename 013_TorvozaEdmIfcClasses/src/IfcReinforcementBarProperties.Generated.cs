/*
 * Reinforcement bar properties read straight from the row without a supertype call: four measures
 * come from nullable decimal columns and SteelGrade from a string column.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcReinforcementBarProperties : EdmInstance
	{
		public IfcAreaMeasure TotalCrossSectionArea { get; private set; }

		public IfcLabel SteelGrade { get; private set; }

		public IfcLengthMeasure EffectiveDepth { get; private set; }

		public IfcPositiveLengthMeasure NominalBarDiameter { get; private set; }

		public IfcCountMeasure BarCount { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// Each Field<decimal?> call yields null for DBNull, and that null is what the measure
			// conversion receives.
			this.TotalCrossSectionArea = (IfcAreaMeasure)row.Field<decimal?>("TotalCrossSectionArea");
			this.SteelGrade = (IfcLabel)row.Field<string>("SteelGrade");
			this.EffectiveDepth = (IfcLengthMeasure)row.Field<decimal?>("EffectiveDepth");
			this.NominalBarDiameter = (IfcPositiveLengthMeasure)row.Field<decimal?>("NominalBarDiameter");
			this.BarCount = (IfcCountMeasure)row.Field<decimal?>("BarCount");
		}
	}
}
