/*
 * Adds a predefined sensor type to the base type data, parsed only from text that exactly names a
 * defined IfcSensorTypeEnum member; otherwise it keeps the enum default.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcSensorType : IfcDistributionControlElementType
	{
		public IfcSensorTypeEnum PredefinedType { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			var tmpPredefinedType = row.Field<string>("PredefinedType");
			if (!string.IsNullOrEmpty(tmpPredefinedType) && Enum.IsDefined(typeof(IfcSensorTypeEnum), tmpPredefinedType))
			{
				PredefinedType = (IfcSensorTypeEnum)Enum.Parse(typeof(IfcSensorTypeEnum), tmpPredefinedType);
			}
		}
	}
}
