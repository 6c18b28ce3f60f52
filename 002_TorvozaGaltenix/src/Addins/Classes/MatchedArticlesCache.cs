/*
 * Holds the internal articles and the article configuration that derived classes use to match
 * external instances to articles in MatchInstances. The Rebuild overloads replace the
 * configuration. The overload taking a builder also reloads the articles from the database first,
 * requesting the builder's default attributes plus the configuration's key attribute, and then
 * calls the virtual single-argument Rebuild.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Keeps the articles read from galteNix together with the mapping used to match model instances
    /// to them.
    /// </summary>
    public abstract class MatchedArticlesCache<TExternalInstance, TExternalArticle>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
    {
        private IList<Article> articlesInGaltenix;

        protected MatchedArticlesCache(AttributeConfiguration articleConfiguration, IEnumerable<Article> articlesInGaltenix)
        {
            // A passed IList is kept as is, not copied; any other sequence is enumerated once into
            // a new list.
            this.articlesInGaltenix = articlesInGaltenix as IList<Article> ?? articlesInGaltenix.ToList();
            this.ArticleConfiguration = articleConfiguration;
        }

        protected IEnumerable<Article> ArticlesInGaltenix
        {
            get { return this.articlesInGaltenix; }
        }
        protected AttributeConfiguration ArticleConfiguration { get; private set; }

        public abstract MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> MatchInstances(
            AttributeConfiguration instancesConfig, IEnumerable<TExternalInstance> instances,
            IEnumerable<IArticleOccurrence> occurrences);

        public abstract MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(
            AttributeConfiguration newArticleConfig, IModelItemsProvider<TExternalArticle> modelArticlesProvider);

        /// <summary>
        /// The base version only swaps the configuration and returns this same instance; being
        /// virtual, it can be overridden to redo the matching.
        /// </summary>
        public virtual MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(AttributeConfiguration newArticleConfig)
        {
            this.ArticleConfiguration = newArticleConfig;
            return this;
        }

        public MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(AttributeConfiguration newArticleConfig,
            ArticleBuilder articleDbBuilder, DbFilter articleDbFilter, IEnumerable<string> articleResponsibilities)
        {
            // Union drops the key definition when it is already among the defaults, so that
            // attribute is requested once.
            var attributesToRequestFromDb =
                    articleDbBuilder.GetDefaultAttributeDefinitions().Union(new[]
                    {newArticleConfig.GaltenixAttributeKeyDefinition}).ToList();

            this.articlesInGaltenix = new DbArticlesProvider(articleResponsibilities).GetItemsFromDb(attributesToRequestFromDb, articleDbBuilder, articleDbFilter).ToList();

            // The virtual overload is called last, so an override works on the freshly loaded
            // articles.
            return this.Rebuild(newArticleConfig);
        }
    }
}
