/*
 * Converts the carrier segment type's PredefinedType column to its enum once the flow segment type
 * columns are loaded.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowSegmentType

	public class IfcCableCarrierSegmentType : IfcFlowSegmentType
	{
		public IfcCableCarrierSegmentTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// The IsDefined check keeps Parse from throwing on unknown text, which then leaves
			// PredefinedType at its default.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcCableCarrierSegmentTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcCableCarrierSegmentTypeEnum)Enum.Parse(typeof(IfcCableCarrierSegmentTypeEnum), valuePredefinedType);
		}
	}
}
