/*
 * Wraps a family-symbol article for the item layer. It records the article's unique id and whether
 * it can be added, which holds only when its family's placement type is one-level-based.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalArticleWrapper : ExternalItemWrapper
    {

        public RevitExternalArticleWrapper(RevitArticle externalItem)
            : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
            // Both values are captured once at construction, so later changes to the family are
            // not reflected.
            IsAddable = externalItem.RevitElement != null && externalItem.RevitElement.Family != null && externalItem.RevitElement.Family.FamilyPlacementType == Autodesk.Revit.DB.FamilyPlacementType.OneLevelBased;
            
        }
        public string UniqueId { get; private set; }
        public bool IsAddable { get; private set; }
    }
}
