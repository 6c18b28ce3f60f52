/*
 * Builds the ArchiCAD matched-articles cache from database articles. It fetches articles for the
 * given responsibilities, using a chosen attribute set and the given filter, then wraps them
 * together with the article configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ArticlesCacheBuilder : IArticlesCacheBuilder<ACObjectItem, ACObjectItem>
    {
        public MatchedArticlesCache<ACObjectItem, ACObjectItem> Build(AttributeConfiguration articleConfig,
            IModelItemsProvider<ACObjectItem> articlesInModelProvider, ArticleBuilder articleDbBuilder, DbFilter articleDbFilter, IEnumerable<string> articleResponsibilities)
        {
            // The builder's default attributes are joined with the configured key attribute, and
            // Union drops a duplicate. This way each loaded article carries its key value even
            // when the defaults leave it out.
            List<DbAttributeDefinition> attributesToInclude = articleDbBuilder.GetDefaultAttributeDefinitions().Union(new DbAttributeDefinition[]
            {articleConfig.GaltenixAttributeKeyDefinition}).ToList();
            List<Article> articlesInGaltenix =
                new DbArticlesProvider(articleResponsibilities).GetItemsFromDb(attributesToInclude, articleDbBuilder, articleDbFilter).ToList();
            return new MatchedArticlesCache(articleConfig, articlesInGaltenix);
        }
    }
}
