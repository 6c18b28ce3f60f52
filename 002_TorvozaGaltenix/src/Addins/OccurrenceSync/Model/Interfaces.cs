/*
 * Gathers the synchronisation contracts between model instances and article occurrences: an
 * outcome category, a flag set of run modes with alias names, and interfaces for previews, run
 * totals, result reporting, per-item data sync and matched or unmatched groupings. The mode flags
 * decide what a run does, and the other interfaces carry what it plans, reports and matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Outcome kinds follow declaration order, so Completed is the default value 0.
    /// </summary>
    public enum ResultCaregory
    {
        Completed,
        DiscrepantValues,
        AmbiguousMatch,
        GeneralError
    }

    /// <summary>
    /// Each base mode owns one bit, so modes combine with | and are tested with HasFlag or &amp;.
    /// </summary>
    [Flags]
    public enum SyncOccurrencesModes
    {
        None = 0x0,
        UpdateModel = 0x1,
        UpdateQuantityModel = 0x2,
        UpdateGaltenix = 0x4,
        UpdateQuantityGaltenix = 0x8,
        SynchronizeNotLinked = 0x10,
        LinkMatchedInstances = 0x20,
        SynchronizeAmbiguous = 0x40,
        SplitOccurrences = 0x80,
        DeleteInstancesWithoutArticle = 0x100,
        DeleteOccurrencesWithoutArticle = 0x200,

        /// <summary>006's names: Upload updates the model ("Update Model"), Download updates galteNix ("Update galteNix").</summary>
        Upload = UpdateModel | UpdateQuantityModel,
        Download = UpdateGaltenix | UpdateQuantityGaltenix,
        /// <summary>006's names for the same bits (its Update Model/galteNix runs then equal DefaultUpdateModel/DefaultUpdateGaltenix).</summary>
        Create = SynchronizeNotLinked, SyncData = LinkMatchedInstances, UpdateOccurrences = UpdateGaltenix, Split = SplitOccurrences,
        MarkItemsToBePlaced = UpdateModel, Add = UpdateModel, UpdateRevitQuantity = UpdateQuantityModel, Delete = DeleteInstancesWithoutArticle,
        MatchOccurrencesRandomly = SynchronizeAmbiguous, SolveAmbiguityOnAttributeValue = SynchronizeAmbiguous,
        /// <summary>006 only: take model rows without item / galteNix rows without family into the run.</summary>
        HandleRowsInModelWithAmbiguity = 0x400, MatchInstancesOfUnmatchedArticles = 0x800,

        /// <summary>
        /// Combined value is 0x80 | 0x100 = 0x180.
        /// </summary>
        SplitOccurrencesCompletely = SplitOccurrences | DeleteInstancesWithoutArticle,
        /// <summary>
        /// Worked values: DefaultSynchronize is 0xB5, DefaultUpdateGaltenix is 0xBC and
        /// DefaultUpdateModel is 0x33; only the first two include SplitOccurrences.
        /// </summary>
        DefaultSynchronize = UpdateModel | UpdateGaltenix | LinkMatchedInstances | SynchronizeNotLinked | SplitOccurrences,
        DefaultUpdateGaltenix = UpdateGaltenix | UpdateQuantityGaltenix | LinkMatchedInstances | SynchronizeNotLinked | SplitOccurrences,
        DefaultUpdateModel = UpdateModel | UpdateQuantityModel | LinkMatchedInstances | SynchronizeNotLinked
    }

    /// <summary>
    /// Occurrences are listed individually as int values, while instance changes are given only as
    /// counts.
    /// </summary>
    public interface ISyncInstancesPreview
    {
        IEnumerable<int> ToBeCreatedOccurrences { get; }
        IEnumerable<int> ToBeDeletedOccurrences { get; }
        int ToBeCreatedInstancesCount { get; }
        int ToBeDeletedInstancesCount { get; }
        IEnumerable<QuantityChange> ToBeUpdatedOccurrences { get; }
    }

    /// <summary>
    /// Run totals: the failed items of each kind, a combined note, and whether any exceptions
    /// occurred.
    /// </summary>
    public interface IResultContainerTotal
    {
        IEnumerable<IReadOnlyExternalItem> FailedExternalInstances { get; }
        IEnumerable<IReadOnlyExternalItem> FailedExternalArticles { get; }
        IEnumerable<IReadOnlyExternalItem> FailedExternalRooms { get; }
        string CompleteNote { get; }
        bool ContainsExceptions { get; }
    }

    public interface ISyncDataResultCollector
    {
        /// <summary>
        /// A method that is called from lower objects to report the succeeded or failed actions done there
        /// </summary>
        void ReportElementaryResult(DiscrepantValuesResult contextInfo);
    }

    /// <summary>
    /// configurationElements is optional and defaults to null, so callers may omit it.
    /// </summary>
    public interface ISyncDataManager<in TExternalElement, in TDbItem>
    {
        SyncDataResultContainer SyncData(TDbItem dbItem, IEnumerable<TExternalElement> modelItems, IEnumerable<AttributeConfigurationElement> configurationElements = null);
    }

    public interface IMatchedAggregatedOccurrenceCounts
    {
        IEnumerable<IMatchedGroupOfInstancesCounts> MatchedGroupsOfInstances { get; }
        IEnumerable<IArticleOccurrence> UnmatchedOccurrences { get; }
        int UnmatchedInstances { get; }
    }

    /// <summary>
    /// Redeclares the base members with new: UnmatchedInstances changes from an int count into a
    /// sequence, and both unmatched properties gain setters. Callers typed as the base interface
    /// still see the base versions, so an implementation must supply both.
    /// </summary>
    public interface IMatchedAggregatedOccurrence<TExternalInstance> : IMatchedAggregatedOccurrenceCounts
        where TExternalInstance : class, IReadOnlyExternalItem
    {
        new IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> MatchedGroupsOfInstances { get; }
        IEnumerable<TExternalInstance> MatchedInstances { get; }
        new IEnumerable<IArticleOccurrence> UnmatchedOccurrences { get; set; }
        new IEnumerable<TExternalInstance> UnmatchedInstances { get; set; }

    }
}
