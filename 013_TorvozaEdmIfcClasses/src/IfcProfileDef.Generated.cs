/*
 * Abstract profile base holding a profile type enum parsed from text and a ProfileName label.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public abstract class IfcProfileDef : EdmInstance
	{
		public IfcProfileTypeEnum ProfileType { get; private set; }

		public IfcLabel ProfileName { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// Enum.IsDefined with a string matches member names case-sensitively, so a lower-cased
			// name or a numeric string keeps the default and never reaches Enum.Parse.
			var valueProfileType = row.Field<string>("ProfileType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueProfileType) && Enum.IsDefined(typeof(IfcProfileTypeEnum), valueProfileType))
				this.ProfileType = (IfcProfileTypeEnum)Enum.Parse(typeof(IfcProfileTypeEnum), valueProfileType);
			this.ProfileName = (IfcLabel)row.Field<string>("ProfileName");
		}
	}
}
