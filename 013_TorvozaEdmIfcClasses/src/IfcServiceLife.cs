/*
 * Adds a service life type and duration to the control data. The type is parsed only from text
 * that exactly names a defined enum member, and the duration is read as a nullable decimal.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcServiceLife : IfcControl
	{
		public IfcServiceLifeTypeEnum ServiceLifeType { get; private set; }
		public IfcTimeMeasure ServiceLifeDuration { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			var tmpServiceLifeType = row.Field<string>("ServiceLifeType");
			if (!string.IsNullOrEmpty(tmpServiceLifeType) && Enum.IsDefined(typeof(IfcServiceLifeTypeEnum), tmpServiceLifeType))
			{
				ServiceLifeType = (IfcServiceLifeTypeEnum)Enum.Parse(typeof(IfcServiceLifeTypeEnum), tmpServiceLifeType);
			}
			ServiceLifeDuration = (IfcTimeMeasure)row.Field<decimal?>("ServiceLifeDuration");
		}
	}
}
