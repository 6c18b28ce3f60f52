/*
 * Reads the category name of a Revit element type for use as an attribute value and does not
 * implement writing. The getter has no empty-string fallback, so it needs a non-null ElementType
 * that has a category.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class FamilySymbolCategoryNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public FamilySymbolCategoryNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_CATEGORY_NAME", "Category Name", "Identity", true)
        {
            LabelDescription = "Name of category for the family of the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            return ((ElementType)fromObject).Category.Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }
}
