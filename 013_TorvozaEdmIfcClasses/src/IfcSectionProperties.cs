/*
 * Loads a section's type and its start and end profiles. Both profiles are kept only as EdmUnknown
 * wrappers around integer ids and are resolved through ObjectStore on every read; each returns
 * null when its column was DBNull. SectionType is set only when its text exactly names a defined
 * enum member.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcSectionProperties : EdmInstance
	{
		public IfcSectionTypeEnum SectionType { get; private set; }
		private EdmUnknown refStartProfile;
		public IfcProfileDef StartProfile
		{
			get
			{
				var ins = refStartProfile;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcProfileDef>(ins);
			}
		}
		private EdmUnknown refEndProfile;
		public IfcProfileDef EndProfile
		{
			get
			{
				var ins = refEndProfile;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcProfileDef>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			var tmpSectionType = row.Field<string>("SectionType");
			if (!string.IsNullOrEmpty(tmpSectionType) && Enum.IsDefined(typeof(IfcSectionTypeEnum), tmpSectionType))
			{
				SectionType = (IfcSectionTypeEnum)Enum.Parse(typeof(IfcSectionTypeEnum), tmpSectionType);
			}
			if (row["StartProfile"] != DBNull.Value)
			{
				refStartProfile = new EdmUnknown((int)row["StartProfile"]);
			}
			if (row["EndProfile"] != DBNull.Value)
			{
				refEndProfile = new EdmUnknown((int)row["EndProfile"]);
			}
		}
	}
}
