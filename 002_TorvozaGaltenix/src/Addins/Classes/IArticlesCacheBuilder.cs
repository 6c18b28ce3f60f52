/*
 * Builds a MatchedArticlesCache from an article attribute configuration, a provider of the model's
 * external articles, a database article builder and filter, and responsibility strings; both type
 * parameters must be reference types implementing IExternalItem.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IArticlesCacheBuilder<TExternalInstance, TExternalArticle> where TExternalInstance : class, IExternalItem where TExternalArticle : class, IExternalItem
    {
        MatchedArticlesCache<TExternalInstance, TExternalArticle> Build(AttributeConfiguration articleConfig, IModelItemsProvider<TExternalArticle> articlesInModelProvider, ArticleBuilder articleDbBuilder, Galtenix.Classes.Item.DbFilter articleDbFilter, IEnumerable<string> articleResponsibilities);
    }
}
