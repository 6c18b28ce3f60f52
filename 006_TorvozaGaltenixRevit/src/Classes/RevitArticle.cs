/*
 * Three typed wrappers over Revit elements, each built on the shared external-item base and
 * differing mainly in how they compose a display label. Family symbols get "Category: Family -
 * Type" through their Family object. Element types produce the same shape by reading the
 * family-name parameter instead. Family instances use their name and append the instance comment
 * when one is set.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitArticle : RevitExternalItem<FamilySymbol>
    {
        public RevitArticle(FamilySymbol item)
            :base(item)
        {
            
        }
        
        public override string Label
        {
            get
            {
                // Example: category "Furniture", family "Desk" and type "1200x600" give
                // "Furniture: Desk - 1200x600".
                return RevitElement.Family.FamilyCategory.Name + ": " + RevitElement.Family.Name + " - " + RevitElement.Name;
            }
        }
    }

    public class RevitElementType : RevitExternalItem<ElementType>
    {
        public RevitElementType(ElementType item)
            :base(item)
        {
            
        }

        public override string Label
        {
            get 
            { 
                // Takes the family name from the built-in parameter rather than a Family object; a
                // missing category or parameter makes this access throw.
                return RevitElement.Category.Name + ": " + 
                    RevitElement.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString() + " - " +
                    RevitElement.Name;
            }
        }

        /// <summary>
        /// Reads the same parameter as Label, so it carries the same requirement that the parameter
        /// exists.
        /// </summary>
        public string FamilyName
        {
            get 
            {
                return RevitElement.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString();
            }
        }

        public string CategoryName
        {
            get {
                return RevitElement.Category.Name;
            }
        }
    }



    public class RevitInstance : RevitExternalItem<FamilyInstance>
    {
        public RevitInstance(FamilyInstance item)
            :base(item)
        {
            
        }
        
        public override string Label
        {
            get
            {
                var comment = RevitElement.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                // Falls back to the bare Name when the comment parameter is absent or blank.
                // Example: name "Chair" with comment "by window" gives "Chair: by window".
                return (comment == null || string.IsNullOrWhiteSpace(comment.AsString())) ? Name : string.Format("{0}: {1}", Name, comment.AsString());
            }
        }
    }
}
