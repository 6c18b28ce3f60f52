/*
 * Caches the articles found in the Revit model next to the database articles held by the base
 * cache, and matches element instances to database occurrences grouped by article. MatchInstances
 * first pairs model articles with database articles. For each linked pair it moves that article's
 * instances and occurrences out of working lists and matches them. Whatever is left is grouped
 * under model-only or database-only articles. Rebuild replaces the stored model articles before
 * delegating, so later matching reads the refreshed list.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.ApplicationServices;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedArticlesCache : Addins.Classes.MatchedArticlesCache<RevitInstance, RevitArticle>
    {
        /// <summary>
        /// Model articles this cache was built from; replaced by Rebuild.
        /// </summary>
        private IList<RevitArticle> articlesInModel;

        public MatchedArticlesCache(AttributeConfiguration articleConfiguration, IEnumerable<RevitArticle> articleInModel, IEnumerable<Article> articlesInDb)
            : base(articleConfiguration, articlesInDb)
        {
            // Reuses the argument if it is already an IList, otherwise copies it once, so it is
            // not enumerated again on each match.
            this.articlesInModel = articleInModel as IList<RevitArticle> ?? articleInModel.ToList();
        }

        /// <summary>
        /// Will be triggered when the instances of an article linked to the database have been matched.
        /// </summary>
        public event Action OnInstancesInArticleMatched;

        protected IEnumerable<RevitArticle> ArticlesInModel
        {
            get { return this.articlesInModel; }
        }

        public override MatchedInstancesByArticleContainer<RevitInstance, RevitArticle> MatchInstances(AttributeConfiguration instancesConfig, IEnumerable<RevitInstance> instances, IEnumerable<IArticleOccurrence> occurrences)
        {
            // Working copies that shrink as instances and occurrences are claimed by linked
            // articles. What remains at the end feeds the unmatched groupings.
            var instancesWithoutArticle = instances.ToList();
            var occurrencesWithoutArticle = occurrences.ToList();

            //Sync Match the Article with Galtenix
            var sync = new RevitArticleSyncManager(this.ArticleConfiguration);
            var matchArticle = sync.SyncMatch(this.ArticlesInGaltenix, this.ArticlesInModel, false);
            var linkedArticle = matchArticle.Linked.ToList();

            // Sync Match the instances of the article
            var instanceSync = new InstanceSyncManager<IArticleOccurrence>(instancesConfig);
            var matchedContainer = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();
            // The comparer checks an instance's Symbol against an article's Revit element using
            // the article key attribute.
            var comparer = new ElementTypeComparer(this.ArticleConfiguration.ExternalAttributeKeyDefinition);

            foreach (var linkedItemBase in linkedArticle)
            {
                var matchedArticle = linkedItemBase;

                //Collect all instances in the revit model related to the article.
                var instancesInArticle = instancesWithoutArticle.Where(instance => comparer.Equals(instance.RevitElement.Symbol, matchedArticle.ExternalElement.RevitElement)).ToList();

                // Removing claimed instances means each instance belongs to at most the first
                // linked article that matches it. For example, if 5 instances remain and 3 match
                // article A, only 2 are offered to later articles and to the model-only grouping.
                instancesInArticle.ForEach(instance => instancesWithoutArticle.Remove(instance));

                //Collect all occurrences in galtenix related to the matched article.
                var occurrencesInArticle =
                    occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(matchedArticle.GaltenixItem.Id))
                                             .ToList();

                occurrencesInArticle.ForEach(occurrence => occurrencesWithoutArticle.Remove(occurrence));

                // Linked articles that have neither instances nor occurrences get no container,
                // and the event is not raised for them.
                if (instancesInArticle.Any() || occurrencesInArticle.Any())
                {
                    IEnumerable<RevitInstance> unMatchedInstances;
                    IEnumerable<IArticleOccurrence> unMatchedOccurrences;

                    // Splits the article's instances and occurrences into matched groups plus
                    // leftovers, which are kept on the container.
                    var matchedGroupsOfInstances = instanceSync.MatchGroupOfOccurrences(instancesInArticle, occurrencesInArticle, out unMatchedInstances, out unMatchedOccurrences);

                    var articleContainer = new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(matchedArticle, matchedGroupsOfInstances);
                    articleContainer.UnmatchedInstances = unMatchedInstances;
                    articleContainer.UnmatchedOccurrences = unMatchedOccurrences;
                    matchedContainer.Add(articleContainer);

                    // Raised once per article container added; the null check covers the case with
                    // no subscribers.
                    if (OnInstancesInArticleMatched != null)
                    {
                        OnInstancesInArticleMatched();
                    }
                }
            }

            //all articles in model without galtenix article
            var instancesOfUnmatchedArticles = matchArticle.AllOnlyExternalApplication.Where(articleInModel => instancesWithoutArticle.Any(instance => comparer.Equals(instance.RevitElement.Symbol, articleInModel.RevitElement)))
                                                      .Select(articleInModel => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] {articleInModel}, instancesWithoutArticle.Where(instance => comparer.Equals(instance.RevitElement.Symbol, articleInModel.RevitElement))))
                                                      .ToList();

            // Mirrors the grouping above for database-only articles, using the occurrences left
            // after the linked articles claimed theirs.
            var occurrencesOfUnmatchedArticles = matchArticle.AllOnlyGaltenix
                .Where(articleInGaltenix => occurrencesWithoutArticle.Any(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id)))
                .Select(articleInGaltenix => 
                    new OccurrencesGroupedByArticle(articleInGaltenix, occurrencesWithoutArticle.Where(occurrence => occurrence.ArticleId != null && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id))))
                .ToList();

            return new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(matchedContainer)
            {
                InstancesOfUnmatchedArticles = instancesOfUnmatchedArticles,
                OccurrencesOfUnmatchedArticles = occurrencesOfUnmatchedArticles
            };
        }

        public override MatchedArticlesCache<RevitInstance,RevitArticle> Rebuild(AttributeConfiguration newArticleConfig,
            IModelItemsProvider<RevitArticle> modelArticlesProvider)
        {
            // Stores the freshly read model articles before the configuration-based Rebuild runs.
            this.articlesInModel = modelArticlesProvider.GetModelItems().ToList();
            return Rebuild(newArticleConfig);
        }
    }
}
