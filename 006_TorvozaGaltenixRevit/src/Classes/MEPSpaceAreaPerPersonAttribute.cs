/*
 * Exposes a space's area per person as a custom attribute, converting between Revit and Galtenix
 * area units with ProjectUnitConversions on every read and write.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    class MEPSpaceAreaPerPersonAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceAreaPerPersonAttribute()
            : base("AreaPerPerson", "Area per Person", LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000129)), false)
        {

        }

        public override object GetValueFrom(object fromObject)
        {
            ProjectUnitConversions unitConv = new ProjectUnitConversions();
            // The cast to Space throws InvalidCastException for any other object; the double is
            // turned into a decimal before the unit conversion.
            return unitConv.RevitToGaltenixArea(Convert.ToDecimal(((Space)fromObject).AreaperPerson));
        }

        public override bool SetValueTo(object toObject, object value)
        {
            ProjectUnitConversions unitConv = new ProjectUnitConversions();
            decimal val = Convert.ToDecimal(value);
            // The Galtenix value is converted back to Revit area units before it is stored.
            decimal revitVal = unitConv.GaltenixToRevitArea(val);

            Space space = (Space)toObject;
            // Occupancy is switched to area-based before the per-person area is written.
            space.OccupancyUnit = OccupancyUnit.Area;
            space.AreaperPerson = Convert.ToDouble(value);

            space.AreaperPerson = Convert.ToDouble(revitVal);

            return true;
        }
    }
}
