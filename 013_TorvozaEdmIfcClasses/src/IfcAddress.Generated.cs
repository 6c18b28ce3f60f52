/*
 * Copies an address row's purpose, description and user-defined purpose columns into read-only
 * properties for subtypes to share.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public abstract class IfcAddress : EdmInstance
	{
		public IfcAddressTypeEnum Purpose { get; private set; }

		public IfcText Description { get; private set; }

		public IfcLabel UserDefinedPurpose { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// Matching is case-sensitive on the member name, so "SITE" sets SITE, while "site" or
			// null leaves Purpose at its default, OFFICE, the first member.
			var valuePurpose = row.Field<string>("Purpose");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valuePurpose) && Enum.IsDefined(typeof(IfcAddressTypeEnum), valuePurpose))
				this.Purpose = (IfcAddressTypeEnum)Enum.Parse(typeof(IfcAddressTypeEnum), valuePurpose);
			this.Description = (IfcText)row.Field<string>("Description");
			this.UserDefinedPurpose = (IfcLabel)row.Field<string>("UserDefinedPurpose");
		}
	}
}
