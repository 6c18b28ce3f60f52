/*
 * Loads rib plate profile dimensions and a rib direction on top of the base profile properties.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRibPlateProfileProperties : IfcProfileProperties
	{
		public IfcPositiveLengthMeasure Thickness { get; private set; }
		public IfcPositiveLengthMeasure RibHeight { get; private set; }
		public IfcPositiveLengthMeasure RibWidth { get; private set; }
		public IfcPositiveLengthMeasure RibSpacing { get; private set; }
		public IfcRibPlateDirectionEnum Direction { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");
			RibHeight = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibHeight");
			RibWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibWidth");
			RibSpacing = (IfcPositiveLengthMeasure)row.Field<decimal?>("RibSpacing");
			// Direction is set only when the text is non-empty and exactly matches a member name
			// of IfcRibPlateDirectionEnum, because Enum.IsDefined compares names case-sensitively.
			// An empty string, or a lower-case variant of a member name, leaves Direction at the
			// enum's default value.
			var tmpDirection = row.Field<string>("Direction");
			if (!string.IsNullOrEmpty(tmpDirection) && Enum.IsDefined(typeof(IfcRibPlateDirectionEnum), tmpDirection))
			{
				Direction = (IfcRibPlateDirectionEnum)Enum.Parse(typeof(IfcRibPlateDirectionEnum), tmpDirection);
			}
		}
	}
}
