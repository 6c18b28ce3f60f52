/*
 * Reads the family name of a Revit element type from its family-name built-in parameter and does
 * not implement writing. The getter has no empty-string fallback, so it needs a non-null
 * ElementType that carries that parameter.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class FamilySymbolFamilyNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public FamilySymbolFamilyNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILY_NAME", "Family Name", "Identity", true)
        {
            LabelDescription = "Name of the family for the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            return ((ElementType)fromObject).get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString();
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }
}
