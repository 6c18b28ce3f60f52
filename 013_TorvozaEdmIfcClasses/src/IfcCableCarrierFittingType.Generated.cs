/*
 * Turns the fitting type's PredefinedType text into its enum after the flow fitting type columns
 * load.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowFittingType

	public class IfcCableCarrierFittingType : IfcFlowFittingType
	{
		public IfcCableCarrierFittingTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// Only an exact, case-sensitive member name passes; anything else, including null or
			// empty, leaves the zero-valued default.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcCableCarrierFittingTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcCableCarrierFittingTypeEnum)Enum.Parse(typeof(IfcCableCarrierFittingTypeEnum), valuePredefinedType);
		}
	}
}
