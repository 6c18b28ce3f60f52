/*
 * Builds the matched-articles cache for the Revit model. Build loads database articles, reading
 * both the builder's default attributes and the configured key attribute, then reads the articles
 * present in the model and hands both sets to the Revit MatchedArticlesCache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ArticlesCacheBuilder : IArticlesCacheBuilder<RevitInstance,RevitArticle>
    {
        public MatchedArticlesCache<RevitInstance, RevitArticle> Build(AttributeConfiguration articleConfig, IModelItemsProvider<RevitArticle> articlesInModelProvider, ArticleBuilder articleDbBuilder, DbFilter articleDbFilter,
            IEnumerable<string> articleResponsibilities)
        {
            // Union drops duplicates, so the key definition is requested only once even if it is
            // already among the defaults.
            var listAttributes = articleDbBuilder.GetDefaultAttributeDefinitions().Union(new[] { articleConfig.GaltenixAttributeKeyDefinition }).ToList();
            
            var articleProvider = new DbArticlesProvider(articleResponsibilities);
            // ToList runs the database query once, here, before the model articles are read.
            var articlesInDb = articleProvider.GetItemsFromDb(listAttributes, articleDbBuilder, articleDbFilter).ToList();

            var articlesInModel = articlesInModelProvider.GetModelItems();

            return new MatchedArticlesCache(articleConfig, articlesInModel, articlesInDb);
        }
    }
}
