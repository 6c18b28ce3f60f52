using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Family files of items (stored in galteNix through Article.UploadFamilyFile/DownloadFamilyFile):
    /// a downloaded file is loaded into the model and its types are linked to the item.
    /// </summary>
    public static class FamilyFileManager
    {
        /// <summary>
        /// Loads the family file in one transaction and links each of its types to the article
        /// (the item configuration's type parameters are created first, the key written, the values
        /// synchronized). A family that is loaded already is reported and left as it is.
        /// </summary>
        public static bool LoadFamily(IRevitCommandData data, string filename, Article article, AttributeConfiguration articleAttributeConfiguration)
        {
            var transaction = RevitUtils.InitializeTransaction(data.Document);
            transaction.Start("Load family of " + article.Name);
            Family family;
            if (!data.Document.LoadFamily(filename, out family))
            {
                transaction.RollBack();
                TaskDialog.Show("Load family", "The family is loaded in the model already.");
                return false;
            }
            var manager = new RevitExternalArticleAttributeManager(data);
            var sync = new RevitArticleSyncManager(articleAttributeConfiguration);
            foreach (var symbol in family.GetFamilySymbolIds().Select(id => data.Document.GetElement(id)).OfType<FamilySymbol>())
            {
                RevitUtils.CreateTypeSharedParameter(articleAttributeConfiguration, symbol.Category, manager, data.Document);
                var revitArticle = new RevitArticle(symbol);
                if (!sync.WriteKeyData(article, revitArticle))
                {
                    transaction.RollBack();
                    return false;
                }
                sync.SyncItemData(article, revitArticle, false, false, false);
            }
            RevitUtils.CommitWithChecks(transaction, data.Document);
            return true;
        }
    }
}
