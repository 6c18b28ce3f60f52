/*
 * Abstract edge feature that reads FeatureLength as a nullable decimal after its supertype
 * columns; a DBNull column passes null to the conversion.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFeatureElementSubtraction

	public abstract class IfcEdgeFeature : IfcFeatureElementSubtraction
	{
		public IfcPositiveLengthMeasure FeatureLength { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.FeatureLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("FeatureLength");
		}
	}
}
