/*
 * Sets the proxy's composition type from a text column after the building element columns load.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcBuildingElement

	public class IfcBuildingElementProxy : IfcBuildingElement
	{
		public IfcElementCompositionEnum CompositionType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			string valueCompositionType = row.Field<string>("CompositionType");

			// The text must equal an enum member name exactly; otherwise CompositionType keeps its
			// zero default.
			if (!string.IsNullOrEmpty(valueCompositionType) && Enum.IsDefined(typeof(IfcElementCompositionEnum), valueCompositionType))
				this.CompositionType = (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), valueCompositionType);
		}
	}
}
