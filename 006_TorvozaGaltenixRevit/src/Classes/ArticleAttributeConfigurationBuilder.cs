using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Creates item (article) configurations linking galteNix items to Revit family types and falls
    /// back to the default article mapping when none is stored.
    /// </summary>
    public class ArticleAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// This type string is what DefaultArticleAttributeConfiguration passes to its base, so the
        /// two must match.
        /// </summary>
        public static string TYPE = "article";

        public ArticleAttributeConfigurationBuilder()
            : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.ArticleBuilder, Registry.Key.ArticleConfiguration)
        {
        }

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultArticleAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
