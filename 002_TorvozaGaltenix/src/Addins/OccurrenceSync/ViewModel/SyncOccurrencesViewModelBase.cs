/*
 * Drives a dialog that matches external model instances, grouped by room and by article, against
 * planned article occurrences, summarizes what a synchronization would change, and runs it. The
 * constructor defers work into OnInit, which restores persisted filters and direction flags from
 * the registry and then calls RefreshMatch. RefreshMatch builds room and article caches through
 * subclass-supplied builders and providers, then stores the result in MatchResult. Every
 * statistic, description and enable flag is computed on read from MatchResult and Options, so the
 * view only sees new values after property-change notifications are raised. ExecuteSynchronization
 * copies the current options into SyncOptions and runs the subclass's SyncMethod inside
 * ExecuteInTransaction. It then shows a summary, saves the options and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    /// <summary>
    /// Base view model for one kind of external model. Subclasses fix the instance, article and
    /// room item types and supply the providers, cache builders, filters, registry keys, sync
    /// method and transaction handling that the shared matching and summary logic here relies on.
    /// </summary>
    public abstract class SyncOccurrencesViewModelBase<TExternalInstance, TExternalArticle, TExternalRoom> : ViewModelBase
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// The three attribute managers are assigned only in the constructor and are handed to
        /// subclasses through the protected read-only properties further down.
        /// </summary>
        private readonly IExternalAttributeManager instanceAttributeManager;
        private readonly IExternalAttributeManager articleAttributeManager;
        private readonly IExternalAttributeManager roomAttributeManager;
        #region UI Bound Data

        #region Options
        public abstract OptionsViewModelBase Options { get; }

        public abstract DelegateCommand ShowFilterResultWindowCommand { get; }

        public abstract bool EnableUpdateQuantityModelCheckbox { get; }

        /// <summary>
        /// Backing field that RestoreOptions writes directly, so restoring the default filter does
        /// not trigger the RefreshMatch that the public setter runs.
        /// </summary>
        private IModelItemFilter selectedRoomExternalFilter;

        /// <summary>
        /// Neither selected attribute refreshes anything when it changes. They are read through
        /// RoomDbFilter and ArticleDbFilter only on the next RefreshMatch, for example from
        /// RefreshGaltenixFilterCommand.
        /// </summary>
        private DbAttributeDefinition selectedRoomDbFilterAttribute;
        private DbAttributeDefinition selectedArticleDbFilterAttribute;

        /// <summary>
        /// These fields hold the raw user choices. The public properties AND them with rights and
        /// with the flags they depend on, so a field can be true while its property reads false.
        /// </summary>
        private bool isSynchronizationInProgress;
        private bool inOptionsMode;
        private bool updateModel;
        private bool updateQuantityModel;
        private bool updateGaltenix;
        private bool updateQuantityGaltenix;
        private bool splitOccurrencesCompletely;
        private bool splitOccurrences;

        /// <summary>
        /// Filled once in RestoreOptions from the subclass's RoomModelFilters.
        /// </summary>
        public ObservableCollection<IModelItemFilter> RoomExternalFilterItems { get; private set; }

        public IModelItemFilter SelectedRoomExternalFilter
        {
            get { return selectedRoomExternalFilter; }
            // Any selection change reruns the full match, including configuration validation,
            // which can throw.
            set
            {
                selectedRoomExternalFilter = value;
                RefreshMatch();
            }
        }

        /// <summary>
        /// A CompositeCollection whose first entry is an empty string, followed by the attribute
        /// definitions. This gives the view a blank choice, which leaves the selected attribute
        /// null.
        /// </summary>
        public CompositeCollection RoomDbFilterAttributes { get; private set; }

        /// <summary>
        /// Changing the attribute raises no notification and does not rematch. The value is used
        /// the next time RoomDbFilter is read.
        /// </summary>
        public DbAttributeDefinition SelectedRoomDbFilterAttribute
        {
            get { return selectedRoomDbFilterAttribute; }
            set
            {
                selectedRoomDbFilterAttribute = value;
            }
        }

        /// <summary>
        /// Plain property without change notification. It is restored from and saved to the
        /// registry together with the selected attribute.
        /// </summary>
        public string RoomDbFilterText { get; set; }

        public CompositeCollection ArticleDbFilterAttributes { get; private set; }

        public DbAttributeDefinition SelectedArticleDbFilterAttribute
        {
            get { return selectedArticleDbFilterAttribute; }
            set
            {
                selectedArticleDbFilterAttribute = value;
            }
        }

        public string ArticleDbFilterText { get; set; }

        /// <summary>
        /// Entering options mode acts as a toggle that the view observes. Nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool InOptionsMode
        {
            get { return inOptionsMode; }
            set
            {
                // ChangedOptions is cleared only on a false-to-true transition. Setting true again
                // while already in options mode keeps the changes collected so far.
                if (!inOptionsMode && value)
                {
                    Options.ChangedOptions = OptionMask.None;
                }
                inOptionsMode = value;
                OnPropertyChanged("InOptionsMode");
            }
        }

        /// <summary>
        /// Raising CanExecuteChanged lets the synchronize command disable itself while a run is
        /// active. CanSynchronize itself is not re-notified here.
        /// </summary>
        public bool IsSynchronizationInProgress
        {
            get { return isSynchronizationInProgress; }
            set
            {
                isSynchronizationInProgress = value;
                OnPropertyChanged("IsSynchronizationInProgress");
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Progress and ProgressText do not notify on their own. ReportProgress and SetProgressText
        /// raise the notification after assigning.
        /// </summary>
        public int Progress { get; set; }

        public string ProgressText { get; set; }

        #endregion

        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }
        public DelegateCommand SynchronizeCommand { get; private set; }
        public DelegateCommand CancelSynchronizeCommand { get; private set; }
        public DelegateCommand ShowOptionsCommand { get; private set; }

        #region Actions

        /// <summary>
        /// Before any match exists the count is null, and that case does not disable. Only a
        /// computed count of zero blocks synchronization.
        /// </summary>
        public bool DisabledOnNoMatchedData
        {
            get { return MatchedInstancesCount != null ? MatchedInstancesCount.Value == 0 : false; }
        }

        /// <summary>
        /// True when neither direction is chosen, meaning both UpdateGaltenix and UpdateModel read
        /// false.
        /// </summary>
        public bool DisabledOnDirectionNotChosen
        {
            get { return !UpdateGaltenix && !UpdateModel; }
        }

        public bool DisabledOnOccurrencesMissing
        {
            // Synchronizing with no planned occurrences is allowed only when galteNix quantities
            // will be updated, since that is what creates occurrences.
            get { return !MatchedOccurrences.Any() && !UpdateQuantityGaltenix; }
        }

        /// <summary>
        /// All four conditions must pass. SynchronizeCommand uses this as its CanExecute, and
        /// WarningMessage explains the first failing one other than the in-progress state.
        /// </summary>
        public bool CanSynchronize
        {
            get { return !IsSynchronizationInProgress && !DisabledOnNoMatchedData && !DisabledOnOccurrencesMissing && !DisabledOnDirectionNotChosen; }
        }

        public bool EnableUpdateModelCheckbox
        {
            get { return false; }
        }

        /// <summary>
        /// The model-quantity option is offered only while model updates are on and the subclass
        /// enables its checkbox.
        /// </summary>
        public bool CanUpdateQuantityModel
        {
            get { return UpdateModel && EnableUpdateQuantityModelCheckbox; }
        }

        /// <summary>
        /// All three database-side options share the single rights check in UserHasInstanceRights.
        /// </summary>
        public bool CanUpdateGaltenix { get { return UserHasInstanceRights; } }

        public bool CanUpdateQuantityGaltenix { get { return UserHasInstanceRights; } }

        public bool CanSplitOccurrences { get { return UserHasInstanceRights; } }

        public bool UserHasInstanceRights
        {
            // Equipment rights are compared numerically. Only levels below 3 allow writing
            // occurrences to galteNix, and every galteNix-side option depends on this.
            get { return CSProject.CurrentInstance.CurrentUser.EquipmentRights < 3; }
        }

        public bool UpdateModel
        {
            get { return updateModel; }
            set
            {
                updateModel = value;
                // Turning model updates off stores false into the quantity option. Turning them
                // back on keeps whatever is stored, so an option cleared earlier stays off until
                // the user sets it again.
                UpdateQuantityModel = value && UpdateQuantityModel;
                OnPropertyChanged("UpdateModel");
                OnPropertyChanged("CanUpdateQuantityModel");
                OnPropertyChanged("WarningMessage");

                // CanSynchronize and the command are re-notified because
                // DisabledOnDirectionNotChosen depends on this flag.
                OnPropertyChanged("CanSynchronize");
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        public bool UpdateQuantityModel
        {
            // The stored value only counts while model updates are on and the subclass enables the
            // checkbox.
            get { return updateQuantityModel && UpdateModel && EnableUpdateQuantityModelCheckbox; }
            set
            {
                updateQuantityModel = value;
                OnPropertyChanged("UpdateQuantityModel");
            }
        }

        public bool UpdateGaltenix
        {
            get
            {
                // The stored choice is masked by the rights check. A user without instance rights
                // always reads false, and that false value is also what SaveOptions persists.
                return updateGaltenix && CanUpdateGaltenix;
            }
            set
            {
                updateGaltenix = value;
                // The same rule applies here: turning off galteNix updates drops the quantity option
                // and the split option, and turning it on does not restore the quantity option.
                UpdateQuantityGaltenix = value && UpdateQuantityGaltenix;
                // Splitting follows the database direction in both ways: enabling database updates
                // also turns splitting on, and disabling turns it off. Through the
                // SplitOccurrences setter this also resets the complete-split flag.
                SplitOccurrences = value;
                OnPropertyChanged("UpdateGaltenix");
                OnPropertyChanged("WarningMessage");

                OnPropertyChanged("CanSynchronize");
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        public bool SplitOccurrences
        {
            // Splitting reads true only while database updates are effective.
            get { return splitOccurrences && UpdateGaltenix; }
            set
            {
                splitOccurrences = value;
                // Every change to splitting, even to the same value, resets the complete-split
                // choice.
                SplitOccurrencesCompletely = false;
                OnPropertyChanged("SplitOccurrences");
            }
        }

        public bool SplitOccurrencesCompletely
        {
            get { return false; }
            set
            {
                splitOccurrencesCompletely = value;
                OnPropertyChanged("SplitOccurrencesCompletely");
            }
        }

        public bool UpdateQuantityGaltenix
        {
            get
            {
                // The value is effective only while the user holds instance rights and galteNix
                // updates are enabled, whatever was stored.
                return updateQuantityGaltenix && CanUpdateQuantityGaltenix && UpdateGaltenix;
            }
            set
            {
                // WarningMessage and CanSynchronize are refreshed because
                // DisabledOnOccurrencesMissing reads this flag.
                updateQuantityGaltenix = value;
                OnPropertyChanged("UpdateQuantityGaltenix");
                OnPropertyChanged("WarningMessage");

                OnPropertyChanged("CanSynchronize");
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Null until the first match result exists. Afterwards it is the number of instances the
        /// matcher reports as not linked.
        /// </summary>
        public int? NotLinkedInstancesCount
        {
            get
            {
                if (MatchResult == null)
                {
                    return null;
                }
                return MatchResult.NotLinkedInstances.Count();
            }
        }

        /// <summary>
        /// Hides the count both before matching and when it is zero.
        /// </summary>
        public bool ShowNotLinkedInstancesCount
        {
            get
            {
                if (NotLinkedInstancesCount == null)
                {
                    return false;
                }
                return NotLinkedInstancesCount > 0;
            }
        }

        /// <summary>
        /// Sums over every room, every article and every matched group that is not ambiguous, or
        /// all groups if ResolveConflictsRandomly is set. Each group of external items counts its
        /// full Quantity when SynchronizeNotLinked is on. Otherwise it counts only the instances
        /// linked to the matched occurrence, or 0 when there is no occurrence. Example: quantities
        /// 3 and 2 with 1 and 0 linked give 5 in not-linked mode and 1 otherwise.
        /// </summary>
        public int? MatchedInstancesCount
        {
            get
            {
                if (MatchResult == null)
                {
                    return null;
                }
                return MatchResult.MatchedRooms.Sum((roomContent) =>
                {
                    return roomContent.MatchedArticlesContent.Sum((articleContent) =>
                    {
                        return
                            articleContent.MatchedGroupsOfInstances
                            .Where((matchedOccurrence) => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous)
                            .Sum((matchedOccurrence) => matchedOccurrence.GroupsOfExternalItems
                                .Sum((groupOfInstances) => Options.SynchronizeNotLinked
                                    ? groupOfInstances.Quantity
                                    : (matchedOccurrence.GaltenixItem != null
                                        ? groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Count()
                                        : 0)));
                    });
                });
            }
        }

        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> MatchedOccurrences
        {
            get
            {
                if (MatchResult == null)
                {
                    return Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
                }
                // Keeps only groups that already have an occurrence, pass the ambiguity rule, and
                // either allow not-linked synchronization or have at least one instance linked to
                // that occurrence. DisabledOnOccurrencesMissing and MatchResultDescription depend
                // on this sequence.
                return MatchResult.MatchedRooms.SelectMany(
                    (roomContent) => roomContent.MatchedArticlesContent.SelectMany(
                        (articleContent) => articleContent.MatchedGroupsOfInstances
                            .Where((matchedOccurrence) => matchedOccurrence.GaltenixItem != null)
                            .Where((matchedOccurrence) => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous)
                            .Where((matchedOccurrence) => Options.SynchronizeNotLinked || matchedOccurrence.GroupsOfExternalItems.Any((groupOfInstances) => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Any()))
                            )
                    );
            }
        }

        /// <summary>
        /// Example: 4 unmatched and 2 excessive instances give 6 when only the model quantity is
        /// being driven, and 4 in every other combination of the quantity flags.
        /// </summary>
        public int? ToBeDeletedInstancesCount
        {
            get
            {
                if (MatchResult == null)
                {
                    return null;
                }
                // Excess instances are counted as deletions only when the model quantity is driven
                // from galteNix, not the other way round.
                return MatchResult.UnmatchedInstancesCount + ((UpdateQuantityModel && !UpdateQuantityGaltenix) ? MatchResult.ExcessiveInstancesCount : 0);
            }
        }

        /// <summary>
        /// Groups whose match has no occurrence yet, flattened to their groups of external items.
        /// Each group's Quantity is summed in the summary as the total to be created.
        /// </summary>
        public IEnumerable<IGroupOfInstances<TExternalInstance, IArticleOccurrence>> ToBeCreatedOccurrences
        {
            get
            {
                if (MatchResult == null)
                {
                    return Enumerable.Empty<IGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
                }
                return MatchResult.MatchedGroupsOfInstances.Where((occurrenceContent) => occurrenceContent.GaltenixItem == null).SelectMany((occurrenceContent) => occurrenceContent.GroupsOfExternalItems);
            }
        }

        /// <summary>
        /// Occurrences the matcher could not pair with any instance, passed through unchanged.
        /// </summary>
        public IEnumerable<IArticleOccurrence> ToBeDeletedOccurrences
        {
            get
            {
                if (MatchResult == null)
                {
                    return Enumerable.Empty<IArticleOccurrence>();
                }
                return MatchResult.NotMatchedOccurrences;
            }
        }

        /// <summary>
        /// Matched, non-excluded groups with an existing occurrence whose instance count differs
        /// from it in either direction.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> ToBeUpdatedOccurrences
        {
            get
            {
                if (MatchResult == null)
                {
                    return Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
                }
                return MatchResult.MatchedGroupsOfInstances
                    .Where((matchedOccurrence) => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous)
                    .Where((matchedOccurrence) => matchedOccurrence.GaltenixItem != null)
                    .Where((matchedOccurrence) => matchedOccurrence.InstancesSurplus > 0 || matchedOccurrence.InstancesShortage > 0);
            }
        }

        /// <summary>
        /// Builds WPF Inline runs for the view, with the counts shown in bold.
        /// </summary>
        public IList<Inline> MatchResultDescription
        {
            get
            {
                var result = new List<Inline>();
                // The count is read once because each read of MatchedInstancesCount walks the
                // whole match result again.
                var matchedInstancesCount = MatchedInstancesCount;
                var planned = MatchedOccurrences.Select((matchedOccurrence) => matchedOccurrence.GaltenixItem).ToList();

                if (MatchResult != null)
                {
                    // A null or zero count produces the "no instances" text. A null MatchResult
                    // means no match has been computed yet, so a searching message is shown
                    // instead.
                    if (matchedInstancesCount != null && matchedInstancesCount > 0)
                    {
                        result.Add(new Run(String.Format("{0}", matchedInstancesCount)) { FontWeight = FontWeights.Bold });
                        // The noun takes "s" for any count other than 1 and the verb below takes
                        // "s" only for exactly 1. So 1 gives "1 instance correlates with" and 3
                        // gives "3 instances correlate with".
                        result.Add(new Run(String.Format(" instance{0}", matchedInstancesCount == 1 ? string.Empty : "s")));
                        if (planned.Any())
                        {
                            result.Add(new Run(String.Format(" correlate{0} with ", matchedInstancesCount == 1 ? "s" : string.Empty)));
                            // Shows how many planned occurrences take part and the sum of their
                            // GrossQuantity, such as "2(Σ=7)".
                            result.Add(new Run(String.Format("{0}(Σ={1})", planned.Count(), planned.Sum((o) => o.GrossQuantity))) { FontWeight = FontWeights.Bold });
                            result.Add(new Run(String.Format(" occurrence{0} planned in galteNix", planned.Count() != 1 ? "s" : string.Empty)));
                        }
                        else
                        {
                            result.Add(new Run(" (there are no occurrences planned in galteNix yet)"));
                        }
                    }
                    else
                    {
                        result.Add(new Run("There are "));
                        result.Add(new Run("no instances") { FontWeight = FontWeights.Bold });
                        result.Add(new Run(" that match occurrences planned in galteNix"));
                    }
                }
                else
                {
                    result.Add(new Run("Searching for matched instances..."));
                }

                return result;
            }
        }

        /// <summary>
        /// Joins up to three colored segments (create, delete, update) with ", " separators. A
        /// separator is added only before a segment that follows an earlier one.
        /// </summary>
        public IList<Inline> QuantityChangesInGaltenixDescription
        {
            get
            {
                var result = new List<Inline>();
                Inline separator = null;

                if (ToBeCreatedOccurrences.Any())
                {
                    result.Add(new Run(String.Format("{0}(Σ={1})",
                        ToBeCreatedOccurrences.Count(),
                        ToBeCreatedOccurrences.Sum(groupOfInstances => groupOfInstances.Quantity)))
                    { FontWeight = FontWeights.Bold, Foreground = GreenColor });
                    result.Add(new Run(String.Format(" will be created")));
                    // Each segment creates a fresh separator for the next one, so no Run instance
                    // is added to the list twice.
                    separator = new Run(", ");
                }

                if (ToBeDeletedOccurrences.Any())
                {
                    if (separator != null) result.Add(separator);
                    result.Add(new Run(String.Format("{0}(Σ={1})",
                        ToBeDeletedOccurrences.Count(),
                        ToBeDeletedOccurrences.Sum(occurrence => occurrence.GrossQuantity)))
                    { FontWeight = FontWeights.Bold, Foreground = RedColor });
                    result.Add(new Run(String.Format(" will be deleted")));
                    separator = new Run(", ") { Foreground = RedColor };
                }

                if (ToBeUpdatedOccurrences.Any())
                {
                    // Old and new totals of the updated occurrences. Surplus adds to GrossQuantity
                    // and shortage subtracts. Example: 10 with surplus 3 and 5 with shortage 2
                    // give Σ=15 ⇒ Σ=16 and the text "2(...) will change their quantity".
                    var oldSum = ToBeUpdatedOccurrences.Sum((occurrenceContent) => occurrenceContent.GaltenixItem.GrossQuantity);
                    var newSum = ToBeUpdatedOccurrences.Sum(
                        (occurrenceContent) => occurrenceContent.InstancesSurplus > 0
                        ? occurrenceContent.GaltenixItem.GrossQuantity + occurrenceContent.InstancesSurplus
                        : occurrenceContent.GaltenixItem.GrossQuantity - occurrenceContent.InstancesShortage);
                    if (separator != null) result.Add(separator);
                    result.Add(new Run(String.Format("{0}(Σ={1} ⇒ Σ={2})", ToBeUpdatedOccurrences.Count(), oldSum, newSum)) { Foreground = OrangeColor });
                    result.Add(new Run(String.Format(" will change {0} quantity", ToBeUpdatedOccurrences.Count() == 1 ? "its" : "their")));
                }

                // Parentheses are added only around a non-empty result. With nothing to change the
                // view receives an empty list.
                if (result.Any())
                {
                    result.Insert(0, new Run("("));
                    result.Add(new Run(")"));
                }

                return result;
            }
        }

        /// <summary>
        /// Reports only the first failing reason, checked in this order. The in-progress state from
        /// CanSynchronize produces no message.
        /// </summary>
        public IList<Inline> WarningMessage
        {
            get
            {
                if (DisabledOnNoMatchedData)
                {
                    return new List<Inline> { new Run("There is nothing to synchronize. Please try another setting.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                }
                else if (DisabledOnDirectionNotChosen)
                {
                    return new List<Inline> { new Run("Please choose which way to synchronize.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                }
                else if (DisabledOnOccurrencesMissing)
                {
                    return new List<Inline> { new Run("Can't synchronize any data without creating new occurrences in galteNix.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                } else {
                    return new List<Inline>();
                }
            }
        }

        #endregion

        #endregion
        #region Business Logic Values
        #region Computed Properties
        /// <summary>
        /// Assigned only by RefreshMatch and null before its first run, which is why every
        /// statistic above checks it for null first.
        /// </summary>
        protected MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> MatchResult { get; private set; }
        protected MatchedRoomsCache<TExternalInstance, TExternalRoom> RoomsCache { get; private set; }
        protected MatchedArticlesCache<TExternalInstance, TExternalArticle> ArticlesCache { get; private set; }

        /// <summary>
        /// Built anew on every read from the selected attribute and the typed text. The attribute
        /// can be null when the blank entry is selected.
        /// </summary>
        protected DbFilter ArticleDbFilter
        {
            get
            {
                return DbFilter.Ilike(selectedArticleDbFilterAttribute, ArticleDbFilterText);
            }
        }

        protected DbFilter RoomDbFilter
        {
            get
            {
                return DbFilter.Ilike(selectedRoomDbFilterAttribute, RoomDbFilterText);
            }
        }

        protected IExternalAttributeManager InstanceAttributeManager { get { return instanceAttributeManager; } }
        protected IExternalAttributeManager ArticleAttributeManager { get { return articleAttributeManager; } }
        protected IExternalAttributeManager RoomAttributeManager { get { return roomAttributeManager; } }

        /// <summary>
        /// Each read creates a new brush from the System.Drawing named color's ARGB values.
        /// </summary>
        private static Brush GreenColor
        {
            get
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(System.Drawing.Color.Green.A, System.Drawing.Color.Green.R, System.Drawing.Color.Green.G, System.Drawing.Color.Green.B));
            }
        }
        private static Brush OrangeColor
        {
            get
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(System.Drawing.Color.Orange.A, System.Drawing.Color.Orange.R, System.Drawing.Color.Orange.G, System.Drawing.Color.Orange.B));
            }
        }
        private static Brush RedColor
        {
            get
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(System.Drawing.Color.Red.A, System.Drawing.Color.Red.R, System.Drawing.Color.Red.G, System.Drawing.Color.Red.B));
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Rebuilds the whole match from the current options and filters, then refreshes the
        /// dialog.
        /// </summary>
        protected void RefreshMatch()
        {
            // All three configurations are validated before anything is built. If any is invalid
            // the call throws and the previous caches and MatchResult stay as they were.
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedInstanceConfig);
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedArticleConfig);
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedRoomConfig);

            // The room cache applies the database room filter and the model rooms provider. The
            // article cache then applies the article filter and the article responsibilities.
            RoomsCache = RoomsCacheBuilder.Build(
                Options.SelectedRoomConfig,
                CSProject.CurrentInstance.RoomBuilder,
                RoomDbFilter,
                ModelRoomsProvider);

            ArticlesCache = ArticlesCacheBuilder.Build(
                Options.SelectedArticleConfig,
                ModelArticlesProvider,
                CSProject.CurrentInstance.ArticleBuilder,
                ArticleDbFilter,
                Options.ArticleResponsibilities);

            // For each room's loaded content, the article cache matches the instances in that room
            // against the occurrences in that room.
            var articleMatchedInstances = RoomsCache.LoadContent(Options.SelectedInstanceConfig, OccurrencesReader, InstancesReader)
                .Select((matchedRoomContent) => new
                {
                    matchedRoomContent,
                    matchedInstancesOfArticles = ArticlesCache.MatchInstances(Options.SelectedInstanceConfig, matchedRoomContent.InstancesInRoom, matchedRoomContent.OccurrencesInRoom)
                });
            // ToList forces the query once, so room content is loaded and matched a single time
            // and not again on each enumeration.
            var matchedInstancesAndRooms = articleMatchedInstances
                .Select((a) => new MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>(a.matchedRoomContent.LinkedRoom, a.matchedInstancesOfArticles))
                .ToList();

            MatchResult = new MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom>(matchedInstancesAndRooms);
            // Raises the notifications so the view re-reads every computed description and flag
            // from the new result.
            RefreshDialogOnly();
        }

        /// <summary>
        /// Only re-raises notifications and recomputes nothing. It suits option changes that alter
        /// how an existing match result is counted.
        /// </summary>
        protected void RefreshDialogOnly()
        {
            OnPropertyChanged("QuantityChangesInGaltenixDescription");
            OnPropertyChanged("MatchResultDescription");
            OnPropertyChanged("WarningMessage");

            OnPropertyChanged("CanSynchronize");

            SynchronizeCommand.RaiseCanExecuteChanged();
            ShowFilterResultWindowCommand.RaiseCanExecuteChanged();
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// No-op hook for subclasses. ExecuteSynchronization calls it inside the transaction, just
        /// before the sync method runs.
        /// </summary>
        protected virtual void CreateParametersIfNeeded()
        {
        }

        /// <summary>
        /// Notifies and then calls WpfUtil.DoEvents, so the new value can be displayed while the
        /// long-running caller continues on the same thread.
        /// </summary>
        protected void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        protected void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged("ProgressText");
            WpfUtil.DoEvents();
        }
        #endregion
        #endregion
        #region Constructor and Factory
        /// <summary>
        /// Wires the commands. Loading options and matching are deferred into OnInit and not done
        /// in the constructor.
        /// </summary>
        protected SyncOccurrencesViewModelBase(IExternalAttributeManager instanceAttributeManager,
            IExternalAttributeManager articleAttributeManager,
            IExternalAttributeManager roomAttributeManager)
        {
            this.instanceAttributeManager = instanceAttributeManager;
            this.articleAttributeManager = articleAttributeManager;
            this.roomAttributeManager = roomAttributeManager;
            ShowOptionsCommand = new DelegateCommand((o) =>
            {
                InOptionsMode = true;
            });
            RefreshGaltenixFilterCommand = new DelegateCommand((o) =>
            {
                RefreshMatch();
            });
            // CanExecute reads CanSynchronize, so every property that feeds it must call
            // RaiseCanExecuteChanged for the button state to update.
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronization, (o) => CanSynchronize);
            // Cancelling still persists the current options before closing.
            CancelSynchronizeCommand = new DelegateCommand((o) =>
            {
                SaveOptions();
                Close();
            });
            // Order matters: RestoreOptions must set the filter attributes, texts and selected
            // model filter before RefreshMatch reads them.
            OnInit = () =>
            {
                RestoreOptions();
                RefreshMatch();
            };
        }
        #endregion

        #region Options persistence
        /// <summary>
        /// Writes backing fields directly and not through the public setters, avoiding their side
        /// effects such as RefreshMatch or resetting split flags, then raises the notifications
        /// itself.
        /// </summary>
        private void RestoreOptions()
        {
            // DB filter
            var roomFilterAttributeList = CSProject.CurrentInstance.RoomBuilder.GetSearchAttributeDefinitions();
            RoomDbFilterAttributes = new CompositeCollection
            {
                string.Empty,
                new CollectionContainer
                {
                    Collection = roomFilterAttributeList
                }
            };
            // Selects the definition whose StringId equals the stored string. When none matches,
            // FirstOrDefault leaves the selection null, which corresponds to the blank entry.
            selectedRoomDbFilterAttribute = roomFilterAttributeList.FirstOrDefault((filter) => filter.StringId == Registry.ReadString(RegKeyRoomDbFilterAttribute));
            RoomDbFilterText = Registry.ReadString(RegKeyRoomDbFilterText);
            OnPropertyChanged("RoomDbFilterAttributes");

            var articleFilterAttributeList = CSProject.CurrentInstance.ArticleBuilder.GetSearchAttributeDefinitions();
            ArticleDbFilterAttributes = new CompositeCollection
            {
                string.Empty,
                new CollectionContainer
                {
                    Collection = articleFilterAttributeList
                }
            };

            selectedArticleDbFilterAttribute = articleFilterAttributeList.FirstOrDefault((filter) => filter.StringId == Registry.ReadString(RegKeyArticleDbFilterAttribute));
            ArticleDbFilterText = Registry.ReadString(RegKeyArticleDbFilterText);
            OnPropertyChanged("ArticleDbFilterAttributes");

            // Model filter
            RoomExternalFilterItems = new ObservableCollection<IModelItemFilter>(RoomModelFilters);
            selectedRoomExternalFilter = DefaultRoomModelFilter;
            OnPropertyChanged("SelectedRoomExternalFilter");

            // Directions
            updateModel = true;
            // The remaining direction flags come straight from the registry. Their getters still
            // mask them by rights and by the flags they depend on.
            updateQuantityModel = Registry.ReadBoolean(RegKeyUpdateQuantityModel);
            updateGaltenix = Registry.ReadBoolean(RegKeyUpdateGaltenix);
            updateQuantityGaltenix = Registry.ReadBoolean(RegKeyUpdateQuantityGaltenix);
            splitOccurrencesCompletely = Registry.ReadBoolean(RegKeySplitOccurrencesCompletely);
            splitOccurrences = Registry.ReadBoolean(RegKeySplitOccurrences);
            OnPropertyChanged("UpdateQuantityModel");
            OnPropertyChanged("UpdateGaltenix");
            OnPropertyChanged("UpdateQuantityGaltenix");
            OnPropertyChanged("SplitOccurrences");
            OnPropertyChanged("SplitOccurrencesCompletely");
        }

        /// <summary>
        /// Saves the effective property values, not the raw fields, so any option currently masked
        /// off, for example by missing rights, is stored as false. A null selected attribute is
        /// stored as an empty string.
        /// </summary>
        private void SaveOptions()
        {
            Registry.WriteString(RegKeyRoomDbFilterText, RoomDbFilterText);
            Registry.WriteString(RegKeyRoomDbFilterAttribute, SelectedRoomDbFilterAttribute == null ? string.Empty : SelectedRoomDbFilterAttribute.StringId);
            Registry.WriteString(RegKeyArticleDbFilterText, ArticleDbFilterText);
            Registry.WriteString(RegKeyArticleDbFilterAttribute, SelectedArticleDbFilterAttribute == null ? string.Empty : SelectedArticleDbFilterAttribute.StringId);
            Registry.WriteBoolean(RegKeyUpdateQuantityModel, UpdateQuantityModel);
            Registry.WriteBoolean(RegKeyUpdateGaltenix, UpdateGaltenix);
            Registry.WriteBoolean(RegKeyUpdateQuantityGaltenix, UpdateQuantityGaltenix);
            Registry.WriteBoolean(RegKeySplitOccurrences, SplitOccurrences);
            Registry.WriteBoolean(RegKeySplitOccurrencesCompletely, SplitOccurrencesCompletely);
        }
        #endregion
        #region Synchronization
        /// <summary>
        /// Performs the actual synchronization. ExecuteSynchronization attaches its progress
        /// callback to it before each run.
        /// </summary>
        protected abstract SyncInstancesMethod<TExternalInstance, TExternalArticle, TExternalRoom> SyncMethod { get; }

        /// <summary>
        /// Runs one synchronization end to end: lock the UI, snapshot options, synchronize in a
        /// transaction, report, persist options and close.
        /// </summary>
        private void ExecuteSynchronization(object param)
        {
            IsSynchronizationInProgress = true;
            WpfUtil.DoEvents();

            Model.SyncInstancesMethod.SyncResultContainer resultContainer = null;
            // Copies every option at this moment, so the sync method works from a fixed set even
            // if properties change during the run.
            var syncOptions = new SyncOptions
            {
                SelectedInstanceConfig = Options.SelectedInstanceConfig,
                SelectedArticleConfig = Options.SelectedArticleConfig,
                SelectedRoomConfig = Options.SelectedRoomConfig,
                HideNotToBeModeled = Options.HideNotToBeModeled,
                HideSubFFE = Options.HideSubFFE,
                UpdateGaltenix = UpdateGaltenix,
                UpdateQuantityGaltenix = UpdateQuantityGaltenix,
                UpdateQuantityModel = UpdateQuantityModel,
                SplitOccurrences = SplitOccurrences,
                SplitOccurrencesCompletely = SplitOccurrencesCompletely,
                LinkMatchedInstances = Options.LinkMatchedInstances,
                SynchronizeNotLinked = Options.SynchronizeNotLinked,
                ResolveConflictsRandomly = Options.ResolveConflictsRandomly,
            };

            SetProgressText("Synchronizing isntances with occurrences...");
            ReportProgress(0);

            // One progress step per article content across all rooms. Example: with 8 steps, step
            // 3 reports (3*100)/8 = 37 percent by integer division.
            var totalStepsCount = MatchResult.MatchedRooms.Sum((roomContent) => roomContent.MatchedArticlesContent.Count());
            SyncMethod.OnSingleMatchSynchronized = (currentStep) =>
            {
                ReportProgress((currentStep * 100) / totalStepsCount);
            };
            // A false return from ExecuteInTransaction is turned into a GaltenixException, so the
            // result summary below runs only after a successful transaction.
            if (!ExecuteInTransaction("Synchronizing instances with galteNix", () =>
            {
                CreateParametersIfNeeded(); //This is done in DB transaction to avoid parameters being partially ceated - which would protapably be ok and things would still work, but it's good be be sure
                resultContainer = SyncMethod.Synchronize(syncOptions, MatchResult);
            }))
            {
                throw new GaltenixException("The transaction has not been executed. Nothing has been synchronized.\n\nIf the error persists, please contact galteNix support team: support@product-support.example.");
            }
            var res = resultContainer.Changes;

            var occurrenceChangedLabel = new StringBuilder();
            string labelsSeparator = " ";
            // Builds the occurrence detail clause by clause, switching the separator to ", " after
            // the first clause. Example: 2 existing and 1 deleted give "2 have been planned
            // originally, 1 has been deleted".
            if (res.ExistingOccurrencesCount > 0)
            {
                occurrenceChangedLabel.AppendFormat("{0} {1} planned originally{2}",
                    res.ExistingOccurrencesCount,
                    res.ExistingOccurrencesCount == 1 ? "has been" : "have been",
                    (res.ToBeSplitOriginalCount > 0) && (res.SplitIntoCount > 0) ? string.Format(" ({0} {1} split into {2})", res.ToBeSplitOriginalCount, res.ToBeSplitOriginalCount == 1 ? "has been" : "have been", res.SplitIntoCount) : string.Empty);
                labelsSeparator = ", ";
            }
            if (res.CreatedOccurrencesCount > 0)
            {
                occurrenceChangedLabel.Append(labelsSeparator).AppendFormat("{0} {1} created", res.CreatedOccurrencesCount, res.CreatedOccurrencesCount == 1 ? "has been" : "have been");
                labelsSeparator = ", ";
            }
            if (res.DeletedOccurrencesCount > 0)
            {
                occurrenceChangedLabel.Append(labelsSeparator).AppendFormat("{0} {1} deleted", res.DeletedOccurrencesCount, res.DeletedOccurrencesCount == 1 ? "has been" : "have been");
            }
            var occurrenceSouldBeChanged = occurrenceChangedLabel.ToString();
            // Adds a separate sentence only when some planned quantities changed, with the noun in
            // plural for any count other than 1.
            var syncQuantityLabel = res.QuantityChangedCount > 0 ? string.Format(" Planned quantity has been changed in {0} occurrence{1}.", res.QuantityChangedCount, res.QuantityChangedCount != 1 ? "s" : string.Empty) : string.Empty;
            // The detail clause is appended after a colon only when synced and existing occurrence
            // counts differ, with some occurrences synced, or when anything was deleted or split.
            // Otherwise the message ends after the main sentence.
            var message = string.Format("{0} of {1} instance{2} {3} synchronized with {4} Item occurrence{5} planned in galteNix{6}.{7}",
                res.SyncedInstancesCount,
                MatchedInstancesCount,
                (MatchedInstancesCount == 1) ? string.Empty : "s",
                (res.SyncedInstancesCount == 1) ? "has been" : "have been",
                res.SyncedOccurrencesCount,
                (res.SyncedOccurrencesCount == 1) ? string.Empty : "s",
                ((res.SyncedOccurrencesCount != res.ExistingOccurrencesCount) && (res.SyncedOccurrencesCount > 0))
                || (res.DeletedInstancesCount > 0) || (res.DeletedOccurrencesCount > 0) || (res.ToBeSplitOriginalCount > 0) ? string.Format(": {0}", occurrenceSouldBeChanged) : string.Empty,
                syncQuantityLabel );

            // The result notes are split by category into three separate notes (discrepant values,
            // ambiguous matches, general errors) for the result view.
            SyncResultViewModel.Show(resultContainer.Changes, new List<ExceptionNote>
                {
                    new DiscrepantValuesExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCaregory.DiscrepantValues)),
                    new AmbiguityExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCaregory.AmbiguousMatch)),
                    new GeneralErrorsExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCaregory.GeneralError)),
                }, message);
            // The flag is reset only after the result has been shown, then options are saved and
            // the dialog is closed.
            IsSynchronizationInProgress = false;
            WpfUtil.DoEvents();
            SaveOptions();
            Close();
        }
        #endregion

        #region ViewModel Factory Methods

        /// <summary>
        /// Subclass-supplied builders and providers that RefreshMatch uses to build the caches and
        /// read room content.
        /// </summary>
        protected abstract IArticlesCacheBuilder<TExternalInstance, TExternalArticle> ArticlesCacheBuilder { get; }
        protected abstract IModelItemsProvider<TExternalArticle> ModelArticlesProvider { get; }
        protected abstract IRoomsCacheBuilder<TExternalInstance, TExternalRoom> RoomsCacheBuilder { get; }
        protected abstract IModelItemsProvider<TExternalRoom> ModelRoomsProvider { get; }
        protected abstract OccurrencesInRoomProvider OccurrencesReader { get; }
        protected abstract IDependentModelItemsProvider<TExternalInstance, TExternalRoom> InstancesReader { get; }

        /// <summary>
        /// Source of RoomExternalFilterItems and of the initial selection set by RestoreOptions.
        /// </summary>
        protected abstract IEnumerable<IModelItemFilter> RoomModelFilters { get; }
        protected abstract IModelItemFilter DefaultRoomModelFilter { get; }

        protected abstract SyncManagerBase<TExternalInstance, IArticleOccurrence> InstancesSyncManager { get; }
        protected abstract Func<TExternalInstance, TExternalArticle> GetExternalInstanceType { get; }
        #endregion

        #region Registry keys
        /// <summary>
        /// Registry keys read by RestoreOptions and written by SaveOptions, one per persisted
        /// filter value or direction flag.
        /// </summary>
        protected abstract Registry.IKey RegKeyRoomDbFilterAttribute { get; }
        protected abstract Registry.IKey RegKeyRoomDbFilterText { get; }

        protected abstract Registry.IKey RegKeyArticleDbFilterAttribute { get; }
        protected abstract Registry.IKey RegKeyArticleDbFilterText { get; }

        protected abstract Registry.IKey RegKeyUpdateQuantityModel { get; }

        protected abstract Registry.IKey RegKeyUpdateGaltenix { get; }
        protected abstract Registry.IKey RegKeyUpdateQuantityGaltenix { get; }
        protected abstract Registry.IKey RegKeySplitOccurrences { get; }
        protected abstract Registry.IKey RegKeySplitOccurrencesCompletely { get; }
        #endregion

        /// <summary>
        /// Executes code in DB transaction
        /// </summary>
        /// <returns>true if success, false otherwise</returns>
        protected abstract bool ExecuteInTransaction(string transactionName, Action body);
    }
}
