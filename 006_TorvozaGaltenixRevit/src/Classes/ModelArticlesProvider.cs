/*
 * Lists the family types of the given categories in the command's Revit document as RevitArticle
 * items.
 */
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class ModelArticlesProvider : IModelItemsProvider<RevitArticle>
    {
        private readonly IList<Category> categories;
        private readonly IRevitCommandData data;

        public ModelArticlesProvider(IRevitCommandData data, IEnumerable<Category> categories)
        {
            this.data = data;
            // The categories are stored as a list once, unless they already are one, so a one-shot
            // sequence is not enumerated twice.
            this.categories = categories as IList<Category> ?? categories.ToList();
        }

        public IEnumerable<RevitArticle> GetModelItems()
        {
            // Element types that are not FamilySymbol are dropped, and Select wraps lazily, so
            // articles are created each time the result is enumerated.
            return RevitUtils.GetElementTypes(data.Document, categories).OfType<FamilySymbol>().Select(symbol => new RevitArticle(symbol));
        }


    }
}
