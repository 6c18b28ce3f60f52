/*
 * Parses the proxy type's PredefinedType text into its enum after the inherited element type
 * columns are read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElementType

	public class IfcBuildingElementProxyType : IfcBuildingElementType
	{
		public IfcBuildingElementProxyTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valuePredefinedType = row.Field<string>("PredefinedType");

			// IsDefined guards Parse, so a null, empty or unrecognised name never throws and
			// simply leaves the default member.
			if (!string.IsNullOrEmpty(valuePredefinedType) && Enum.IsDefined(typeof(IfcBuildingElementProxyTypeEnum), valuePredefinedType))
				this.PredefinedType = (IfcBuildingElementProxyTypeEnum)Enum.Parse(typeof(IfcBuildingElementProxyTypeEnum), valuePredefinedType);
		}
	}
}
