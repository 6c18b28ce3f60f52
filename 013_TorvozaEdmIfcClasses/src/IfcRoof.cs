/*
 * Adds a roof shape type to the building element data, parsed from text only when it exactly names
 * a defined IfcRoofTypeEnum member; otherwise ShapeType keeps the enum default.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRoof : IfcBuildingElement
	{
		public IfcRoofTypeEnum ShapeType { get; private set; }

		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			var tmpShapeType = row.Field<string>("ShapeType");
			if (!string.IsNullOrEmpty(tmpShapeType) && Enum.IsDefined(typeof(IfcRoofTypeEnum), tmpShapeType))
			{
				ShapeType = (IfcRoofTypeEnum)Enum.Parse(typeof(IfcRoofTypeEnum), tmpShapeType);
			}
		}
	}
}
