/*
 * Holds the inputs of an occurrence match preview: the match result, the function that gives an
 * instance's article, the instance attribute manager, the article and room attribute definitions,
 * and three column maps for rooms, articles and instances. The constructor stores each argument
 * exactly as given, and the private setters keep every property fixed after construction.
 * Everything here is passed in by the caller.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    /// <summary>
    /// Preview of an occurrence match (SyncMatchPreviewWindow): the matched rooms with their model
    /// instances and database occurrences, shown with the given room, article and instance columns
    /// (attribute id -> column header; an empty header uses the attribute's label).
    /// </summary>
    public class OccurrencesSyncFilterResultViewModel<TExternalInstance, TExternalArticle, TExternalRoom> : ViewModelBase
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// Only copies the arguments; nothing is validated, so null arguments are stored as null.
        /// </summary>
        public OccurrencesSyncFilterResultViewModel(Func<TExternalInstance, TExternalArticle> getInstanceType,
                                                    MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> matchResult,
                                                    IExternalAttributeManager instanceAttributeManager,
                                                    List<IExternalAttributeDefinition> articleAttributes,
                                                    List<IExternalAttributeDefinition> roomAttributes,
                                                    Dictionary<string, string> roomColumns,
                                                    Dictionary<string, string> articleColumns,
                                                    Dictionary<string, string> instanceColumns,
                                                    string externalApplicationName)
        {
            GetInstanceType = getInstanceType;
            MatchResult = matchResult;
            InstanceAttributeManager = instanceAttributeManager;
            ArticleAttributes = articleAttributes;
            RoomAttributes = roomAttributes;
            RoomColumns = roomColumns;
            ArticleColumns = articleColumns;
            InstanceColumns = instanceColumns;
            ExternalApplicationName = externalApplicationName;
        }

        /// <summary>
        /// Maps a model instance to its article type and is kept exactly as given.
        /// </summary>
        public Func<TExternalInstance, TExternalArticle> GetInstanceType { get; private set; }
        public MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> MatchResult { get; private set; }
        /// <summary>
        /// Instance attributes come from a manager, while article and room attributes arrive as
        /// fixed definition lists.
        /// </summary>
        public IExternalAttributeManager InstanceAttributeManager { get; private set; }
        public List<IExternalAttributeDefinition> ArticleAttributes { get; private set; }
        public List<IExternalAttributeDefinition> RoomAttributes { get; private set; }
        /// <summary>
        /// Each of the three maps takes an attribute id to a column header, one map for rooms, one
        /// for articles and one for instances.
        /// </summary>
        public Dictionary<string, string> RoomColumns { get; private set; }
        public Dictionary<string, string> ArticleColumns { get; private set; }
        public Dictionary<string, string> InstanceColumns { get; private set; }
        /// <summary>
        /// Set only by the constructor, like every property here.
        /// </summary>
        public string ExternalApplicationName { get; private set; }
    }
}
