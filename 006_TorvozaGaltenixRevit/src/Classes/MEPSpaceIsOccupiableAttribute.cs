/*
 * Maps a space's occupiable flag as a custom attribute, reading the Occupiable property and
 * writing through the two built-in occupiable parameters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Torvoza.Galtenix.Addins.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    class MEPSpaceIsOccupiableAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceIsOccupiableAttribute()
            : base("Occupiable", "Occupiable", LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000129)), false)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            return ((Space)fromObject).Occupiable;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            bool val = Convert.ToBoolean(value);
            // The parameters take integers, so true becomes 1 and false becomes 0.
            int result = val ? 1 : 0;

            Space space = (Space)toObject;
            // The base occupiable parameter is always set to 0, and the requested value goes only
            // into the override parameter.
            space.get_Parameter(BuiltInParameter.SPACE_OCCUPIABLE).Set(0);
            space.get_Parameter(BuiltInParameter.SPACE_OCCUPIABLE_OVERRIDE).Set(result);
            return true;

        }
    }
}
