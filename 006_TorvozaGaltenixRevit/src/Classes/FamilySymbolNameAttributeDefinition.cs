/*
 * Reads and renames a Revit element type through its Name property, so this definition supports
 * writing as well as reading. Revit's rejection of an illegal name is turned into a
 * FormatException, and the return value reports whether the name read back equals the requested
 * one.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class FamilySymbolNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public FamilySymbolNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_NAME", "Type Name", "Identity", false)
        {
            LabelDescription = "Name of the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            return ((ElementType)fromObject).Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            var elementType = (ElementType)toObject;
            // A null value is written as an empty string, and that empty string is also what the
            // read-back check below compares against.
            var stringValue = value == null ? string.Empty : value.ToString();
            try
            {
                elementType.Name = stringValue;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                // The Revit exception is kept as the inner exception, so callers catching
                // FormatException can still reach the original cause.
                throw new FormatException("Type name may not contain non-prinable and special characters like ? :", e);
            }
            // Success is judged by reading the name back rather than by the assignment merely not
            // throwing.
            return elementType.Name == stringValue;
        }
    }
}
