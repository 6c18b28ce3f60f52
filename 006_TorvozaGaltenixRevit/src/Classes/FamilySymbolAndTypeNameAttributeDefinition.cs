/*
 * Two read-only attribute definitions that build one text value from a Revit element's family name
 * and its own name, differing only in the separator. Each casts the object to Element, reads the
 * family-name built-in parameter and joins its string with the element name. Both return an empty
 * string when the element or that parameter is null, and neither implements writing.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class FamilySymbolAndTypeNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public FamilySymbolAndTypeNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME", "Family and Type (FamilyName - TypeName)", "Identity", true)
        {
            LabelDescription = "Concatination of family and type name. Format: 'FamilyName - TypeName'";
        }

        public override object GetValueFrom(object fromObject)
        {
            // A null object passes this cast and is handled just below; an object that is not an
            // Element throws InvalidCastException here instead.
            var element = (Element)fromObject;
            if (element == null)
            {
                return string.Empty;
            }
            var fam = element.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM);
            if (fam == null)
            {
                return string.Empty;
            }
            // Example: family "Desk" and type "1200x600" give "Desk - 1200x600".
            return "{0} - {1}".FormatWith(fam.AsString(), element.Name);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }

    internal class FamilySymbolAndTypeNameAttributeDefinition2 : AbstractCustomAttributeDefinition
    {
        public FamilySymbolAndTypeNameAttributeDefinition2(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2", "Family and Type (FamilyName: TypeName)", "Identity", true)
        {
            LabelDescription = "Concatination of family and type name. Same format as Revit: 'FamilyName: TypeName'";
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element)fromObject;
            if (element == null)
            {
                return string.Empty;
            }
            var fam = element.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM);
            if (fam == null)
            {
                return string.Empty;
            }
            // Same inputs as the dash form but joined Revit-style: family "Desk" and type
            // "1200x600" give "Desk: 1200x600".
            return "{0}: {1}".FormatWith(fam.AsString(), element.Name);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }
}
