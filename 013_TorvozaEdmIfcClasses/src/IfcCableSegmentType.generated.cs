/*
 * Parses the cable segment type's PredefinedType text into its enum after the inherited flow
 * segment type columns are read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcFlowSegmentType

	public class IfcCableSegmentType : IfcFlowSegmentType
	{
		public IfcCableSegmentTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// Empty or unrecognised names skip parsing and keep the enum's zero value.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcCableSegmentTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcCableSegmentTypeEnum)Enum.Parse(typeof(IfcCableSegmentTypeEnum), valuePredefinedType);
		}
	}
}
