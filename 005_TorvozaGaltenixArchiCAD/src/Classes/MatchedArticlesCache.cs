/*
 * Matches ArchiCAD model objects and Galtenix occurrences against the cached database articles.
 * MatchInstances first links articles to model objects through ACSyncManager on the article key.
 * For each linked article it then takes that article's objects and its occurrences (by ArticleId)
 * out of the leftover pools and pairs them using InstanceSyncManager. Whatever stays unmatched is
 * returned grouped: model objects by key value, and occurrences by the article that was found only
 * in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class MatchedArticlesCache : MatchedArticlesCache<ACObjectItem, ACObjectItem>
    {
        /// <summary>
        /// Raised after each linked article group is added to the result. It carries no data, so a
        /// handler can only observe that another group has finished.
        /// </summary>
        public event Action OnInstancesInArticleMatched;

        public MatchedArticlesCache(AttributeConfiguration articleConfiguration, IEnumerable<Article> articlesInGaltenix)
            : base(articleConfiguration, articlesInGaltenix)
        {
        }

        public override MatchedInstancesByArticleContainer<ACObjectItem, ACObjectItem> MatchInstances(
            AttributeConfiguration instancesConfig, IEnumerable<ACObjectItem> instances, IEnumerable<IArticleOccurrence> occurrences)
        {
            // Include all instances currently present in the model
            List<ACObjectItem> instancesWithoutArticle = instances.ToList();
            // The sync manager receives a separate copy, so the removals below affect only
            // instancesWithoutArticle.
            List<ACObjectItem> instancesWithoutArticleCopy = instancesWithoutArticle.ToList();
            List<IArticleOccurrence> occurrencesWithoutArticle = occurrences.ToList();

            ACSyncManager<ACObjectItem, Article> syncManager = new ACSyncManager<ACObjectItem, Article>(ArticleConfiguration);
            // From this result, Linked feeds the matched groups, AllOnlyExternalApplication feeds
            // the leftover object groups, and AllOnlyGaltenix feeds the leftover occurrence
            // groups.
            var syncResult = syncManager.SyncMatch(this.ArticlesInGaltenix, instancesWithoutArticleCopy, true);

            List<LinkedItemBase<ACObjectItem, Article>> linkedArticles = syncResult.Linked;
            InstanceSyncManager instancesSync = new InstanceSyncManager(instancesConfig);
            List<MatchedArticleInstancesContainer<ACObjectItem, ACObjectItem>> matchedInstancesGroupedByArticle =
                new List<MatchedArticleInstancesContainer<ACObjectItem, ACObjectItem>>();

            // Match the instances and occurrences of each linked article
            foreach (var matchedArticle in linkedArticles)
            {
                // Objects linked to this article leave the leftover pool, so they cannot also
                // appear in the unmatched-article groups built after the loop.
                var matchedInstances = matchedArticle.ExternalElements.ToList();
                matchedInstances.ForEach(matchedInstance =>
                {
                    instancesWithoutArticle.Remove(matchedInstance);
                });
                // Occurrences are claimed by article id, and ones without an ArticleId never match
                // here. Each claimed occurrence is removed from the pool, so a later article
                // cannot take it again.
                var includedOccurrences =
                    occurrencesWithoutArticle.Where(
                        occurrence =>
                            occurrence.ArticleId.HasValue &&
                            occurrence.ArticleId.Value.Equals(matchedArticle.GaltenixItem.Id)).ToList();
                includedOccurrences.ForEach(occurrence =>
                {
                    occurrencesWithoutArticle.Remove(occurrence);
                });

                // An article with neither objects nor occurrences produces no container and raises
                // no event.
                if (matchedInstances.Any() || includedOccurrences.Any())
                {
                    IEnumerable<ACObjectItem> unmatchedInstances;
                    IEnumerable<IArticleOccurrence> unmatchedOccurrences;
                    // InstanceSyncManager pairs objects with occurrences within this one article
                    // only. Whatever it cannot pair is kept on the container as UnmatchedInstances
                    // and UnmatchedOccurrences.
                    var matchedGroupOfInstances = instancesSync.MatchGroupOfOccurrences(matchedInstances, includedOccurrences, out unmatchedInstances, out unmatchedOccurrences);

                    matchedInstancesGroupedByArticle.Add(new MatchedArticleInstancesContainer<ACObjectItem, ACObjectItem>(matchedArticle, matchedGroupOfInstances)
                    {
                        UnmatchedInstances = unmatchedInstances,
                        UnmatchedOccurrences = unmatchedOccurrences
                    });

                    if (OnInstancesInArticleMatched != null)
                        OnInstancesInArticleMatched();
                }
            }

            // Group the remaining model instances by their article key value
            var instancesGroupedByArticle = syncResult.AllOnlyExternalApplication.Intersect(instancesWithoutArticle).GroupBy(
                article => article.GetElementValue(ArticleConfiguration.ExternalAttributeKeyDefinition)).Select(
                groupOfArticles =>
                    new InstancesGroupedByArticle<ACObjectItem, ACObjectItem>(groupOfArticles, groupOfArticles)).ToList();

            // Group the remaining occurrences by their unmatched article
            var occurrencesGroupedByArticle =
                syncResult.AllOnlyGaltenix.Where(
                    articleInGaltenix =>
                        occurrencesWithoutArticle.Any(
                            occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id)))
                    .Select(
                        articleInGaltenix =>
                            new OccurrencesGroupedByArticle(articleInGaltenix,
                                occurrencesWithoutArticle.Where(
                                    occurrence => occurrence.ArticleId.HasValue && occurrence.ArticleId.Value.Equals(articleInGaltenix.Id))))
                    .ToList();

            // For example, three leftover objects with key value A and no linked article form one
            // InstancesGroupedByArticle keyed by A. An occurrence pointing at an article present
            // only in the database lands in that article's OccurrencesGroupedByArticle.
            return new MatchedInstancesByArticleContainer<ACObjectItem, ACObjectItem>(matchedInstancesGroupedByArticle)
            {
                InstancesOfUnmatchedArticles = instancesGroupedByArticle,
                OccurrencesOfUnmatchedArticles = occurrencesGroupedByArticle
            };
        }

        /// <summary>
        /// Rebuilding uses only the new configuration, which is handed to the single-argument
        /// Rebuild overload.
        /// </summary>
        public override MatchedArticlesCache<ACObjectItem, ACObjectItem> Rebuild(AttributeConfiguration newArticleConfig, IModelItemsProvider<ACObjectItem> modelArticlesProvider)
        {
            return Rebuild(newArticleConfig);
        }
    }
}
