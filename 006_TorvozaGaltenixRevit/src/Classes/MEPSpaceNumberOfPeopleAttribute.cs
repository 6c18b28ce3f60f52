/*
 * Maps a space's number of people as a custom attribute, read straight from the Space and written
 * as a double after occupancy is switched to a people count.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    class MEPSpaceNumberOfPeopleAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceNumberOfPeopleAttribute()
            : base("NumberOfPeople", "Number Of People", LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000129)), false)
        {

        }

        public override object GetValueFrom(object fromObject)
        {
            return ((Space)fromObject).NumberofPeople;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            double val = Convert.ToDouble(value);

            Space space = (Space)toObject;
            // The occupancy unit is switched to Number before the count is assigned, whatever unit
            // the space used before.
            space.OccupancyUnit = OccupancyUnit.Number;

            space.NumberofPeople = val;

            return true;
        }
    }
}
