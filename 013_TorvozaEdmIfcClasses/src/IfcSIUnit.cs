/*
 * Loads an SI unit's prefix and unit name as enums on top of the named unit data. Each is set only
 * when its text exactly matches a defined member name; otherwise it stays at the enum default.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcSIUnit : IfcNamedUnit
	{
		public IfcSIPrefix Prefix { get; private set; }
		public IfcSIUnitName Name { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			var tmpPrefix = row.Field<string>("Prefix");
			if (!string.IsNullOrEmpty(tmpPrefix) && Enum.IsDefined(typeof(IfcSIPrefix), tmpPrefix))
			{
				Prefix = (IfcSIPrefix)Enum.Parse(typeof(IfcSIPrefix), tmpPrefix);
			}
			var tmpName = row.Field<string>("Name");
			if (!string.IsNullOrEmpty(tmpName) && Enum.IsDefined(typeof(IfcSIUnitName), tmpName))
			{
				Name = (IfcSIUnitName)Enum.Parse(typeof(IfcSIUnitName), tmpName);
			}
		}
	}
}
