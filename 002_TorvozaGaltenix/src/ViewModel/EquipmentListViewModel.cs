/*
 * Two abstract view models line up equipment counted in the model against occurrences planned in
 * galteNix, one for the list and one for each row. The list holds rows in Equipment and filters
 * them through the collection's default view with the chosen ItemFilter. It keeps the hide options
 * and the filter choice in the registry and runs single or batch add, delete and update passes
 * against galteNix. A row gets its article and occurrences from SetGaltenixInfo, and its status,
 * colour and Can* flags are derived from those and the model counts. After each galteNix change a
 * row's Refresh re-raises its derived properties and calls the list's RefreshContextMenu hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Data;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.WCF;
using Torvoza.MVVM;
using Torvoza.Wpf;

// ReSharper disable SwitchStatementMissingSomeCases
namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// Base for the screen that lines up equipment counted in the model against occurrences planned
    /// in galteNix. Derived classes fill Equipment and supply the add, update, select and removal
    /// logic.
    /// </summary>
    public abstract class EquipmentListViewModel : ViewModelBase
    {
        /// <summary>
        /// Null means the option has not been read yet; the first read of HideSubFFE loads it from
        /// the registry and caches it here.
        /// </summary>
        private bool? hideSubFFE;
        private bool? hideNotToBeModeled;
        private string progressText;
        /// <summary>
        /// Stays null until SelectedItemFilter is first read or set.
        /// </summary>
        private ItemFilter selectedItemFilter;

        protected EquipmentListViewModel()
        {
            // SelectedItemFilter installs its filter on the default view of this collection
            // instance. A collection assigned later through the setter has no filter until
            // SelectedItemFilter is set again.
            Equipment = new ObservableCollection<ViewModelBase>();

            CloseCommand = new DelegateCommand(obj => Close());
            // Enabled when any EquipmentViewModel row can be added, deleted or updated; other
            // ViewModelBase entries are ignored. UpdateAllIxlaVik raises CanExecuteChanged at the
            // end so the button state follows the changed rows.
            UpdateAllGaltenixCommand = new DelegateCommand(o => UpdateAllGaltenix(Equipment.OfType<EquipmentViewModel>()), p => Equipment.OfType<EquipmentViewModel>().Any(vm => vm.CanAddToGaltenix) || Equipment.OfType<EquipmentViewModel>().Any(vm => vm.CanDeleteFromGaltenix) || Equipment.OfType<EquipmentViewModel>().Any(vm => vm.CanUpdateGaltenix));
            OpenResponsibilityDialogCommand = new DelegateCommand(o => OpenResponsibilityDialog());
        }

        public ObservableCollection<ViewModelBase> Equipment { get; set; }

        public Visibility RevitVisibility { get; protected set; }

        public AttributeConfiguration UniqueRoomAttributeConfiguration { get; protected set; }

        public AttributeConfiguration ArticleAttributeConfiguration { get; protected set; }
        public AttributeConfiguration InstanceAttributeConfiguration { get; protected set; }

        /// <summary>
        /// Toggled by ToggleOptions, which raises its change notification.
        /// </summary>
        public bool InOptionsMode { get; private set; }
        public DelegateCommand WindowCloseCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }
        public DelegateCommand UpdateAllGaltenixCommand { get; set; }
        public DelegateCommand ToggleOptionsCommand { get; set; }
        public DelegateCommand SelectUniqueRoomAttributeConfigurationCommand { get; protected set; }
        public DelegateCommand SelectStandardRoomAttributeConfigurationCommand { get; protected set; }
        public DelegateCommand SelectArticleAttributeConfigurationCommand { get; protected set; }
        public abstract DelegateCommand SelectInstanceAttributeConfigurationCommand { get; }
        public DelegateCommand CancelCommand { get; protected set; }
        public DelegateCommand AddToGaltenixCommand { get; set; }
        public DelegateCommand DeleteFromGaltenixCommand { get; set; }
        public abstract DelegateCommand UpdateGaltenixCommand { get; }
        public DelegateCommand OpenResponsibilityDialogCommand { get; set; }
        public DelegateCommand SelectEquipmentCommand { get; set; }
        public DelegateCommand OpenEquipmentListInGaltenixCommand { get; set; }
        public bool HideSubFFE
        {
            // Returns the cached value, or on first read loads it from the registry and stores it
            // in the field. The assignment expression yields the bool? that is then cast.
            get => (bool)(hideSubFFE ?? (hideSubFFE = Registry.ReadBoolean(Registry.Key.FFEOptionsHideSubFFE)));
            set
            {
                hideSubFFE = value;
                // Writing both the field and the registry lets later reads skip the registry.
                Registry.WriteBoolean(Registry.Key.FFEOptionsHideSubFFE, value);
            }
        }

        public bool HideNotToBeModeled
        {
            // Same caching as HideSubFFE, under its own registry key.
            get => (bool)(hideNotToBeModeled ?? (hideNotToBeModeled = Registry.ReadBoolean(Registry.Key.FFEOptionsHideNotToBeModeled)));
            set
            {
                hideNotToBeModeled = value;
                Registry.WriteBoolean(Registry.Key.FFEOptionsHideNotToBeModeled, value);
            }
        }

        /// <summary>
        /// Raises no notification itself; the ProgressText setter raises it.
        /// </summary>
        public bool InProgress { get; private set; }

        public string ProgressText
        {
            get => progressText;
            set
            {
                progressText = value;
                // Any non-empty text marks a pass as running, and "" clears it, as
                // UpdateAllIxlaVik does at the end.
                InProgress = !string.IsNullOrEmpty(progressText);
                // Both notifications are raised on every set, even when the text is unchanged.
                OnPropertyChanged("ProgressText");
                OnPropertyChanged("InProgress");
                WpfUtil.DoEvents();
            }
        }

        public bool IsCanceling { get; set; }

        public ObservableCollection<ItemFilter> ItemFilters { get; protected set; }

        public ItemFilter SelectedItemFilter
        {
            // On first read with nothing chosen, ShowAll is assigned through the setter. That also
            // writes "ShowAll" to the registry and installs the view filter.
            get => selectedItemFilter ?? (SelectedItemFilter = ItemFilter.All.First(f => f.Type == ItemFilter.Types.ShowAll));
            set
            {
                selectedItemFilter = value;
                // Stores the enum name, for example "ShowMoreThanPlanned"; value must not be null
                // because Type is read here.
                Registry.WriteString(Registry.Key.ModelEquipmentItemFilter, value.Type.ToString());
                // Entries that are not rows always pass. The lambda reads the field when the view
                // filters, so with ShowMoreThanPlanned a row modeled 5 and planned 3 (diff 2)
                // stays, while one planned 5 is hidden.
                CollectionViewSource.GetDefaultView(Equipment).Filter = o => !(o is EquipmentViewModel) || selectedItemFilter.Condition((EquipmentViewModel)o);
            }
        }

        /// <summary>
        /// Holds the selected responsibilities that the dialog edits and that GetGaltenixArticles
        /// reads to narrow its article filter.
        /// </summary>
        protected abstract Registry.IKey RegKeyArticleResponsibility { get; }

        /// <summary>
        /// Called by every row's Refresh before the row raises its own notifications.
        /// </summary>
        public virtual void RefreshContextMenu()
        {
        }

        public abstract void RemoveItemFromEquipmentList(ViewModelBase item);

        public abstract void AddToGaltenix(object param);

        /// <summary>
        /// param must be an EquipmentViewModel whose Occurrences have been set by SetGaltenixInfo.
        /// </summary>
        public void DeleteFromGaltenix(object param)
        {
            var vm = param as EquipmentViewModel;
            if (!vm.Occurrences.DeleteOccurrence())
            {
                MessageBox.Show("Unable to delete equipment from galteNix. Please check the equipment list manually", "Item Update");
                return;
            }

            // The row is dropped only when nothing is counted in the model and nothing remains
            // planned; otherwise it stays and its derived properties are re-raised.
            if (vm.ModelCountTotal == 0 && vm.GrossCount == 0)
                RemoveItemFromEquipmentList(vm);
            else
                vm.Refresh();
        }

        /// <summary>
        /// Leaving options mode runs RefreshCommand so changed options take effect. A derived class
        /// must have set RefreshCommand by then.
        /// </summary>
        public void ToggleOptions(object param)
        {
            InOptionsMode = !InOptionsMode;
            if (!InOptionsMode)
                RefreshCommand.Execute(null);
            OnPropertyChanged("InOptionsMode");
        }

        public abstract void SelectEquipment(object param);

        public void OpenEquipmentListInGaltenix(object param)
        {
            // Throws InvalidCastException if param is not an EquipmentViewModel.
            var vm = (EquipmentViewModel)param;
            // Talks to the galteNix desktop application over a local named pipe. The exceptions
            // caught below cover the cases where it is not running or not responding.
            var channelFactory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), "net.pipe://localhost/galteNix/BaseClient/RoomWindowManager");

            var proxy = channelFactory.CreateChannel();
            // EndpointNotFoundException and FaultException derive from CommunicationException, so
            // their catch blocks must stay before the CommunicationException one or the code will
            // not compile.
            try
            {
                // pid and galteNixProcess keep the values from the last call only. If ListTypes is
                // empty, notfound stays true and success stays true, so nothing is switched to and
                // no message is shown.
                bool notfound = true;
                var pid = -1;
                var galteNixProcess = string.Empty;
                var success = true;
                foreach (var t in vm.Occurrences.ListTypes)
                {
                    // One call per list type; the loop stops at the first call that returns false.
                    success = proxy.OpenEquipmentWindowAndSelectOccurrences(vm.GaltenixRoom.Id, t, vm.Article.Id, out pid, out galteNixProcess);
                    notfound = !success;
                    if (!success)
                        break;
                }
                if (!notfound)
                {
                    // The process id returned by the last successful call selects the galteNix
                    // window to bring forward.
                    var ps = System.Diagnostics.Process.GetProcessById(pid);
                    WpfUtil.SwitchToThisWindow(ps.MainWindowHandle, true);
                }
                if (!success)
                {
                    // On failure the second out value is shown as the message text.
                    MessageBox.Show(galteNixProcess, "galteNix Revit Plugin");
                }

                channelFactory.Close();
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show("galteNix application is not open", "galteNix Revit Plugin");
            }
            catch (TimeoutException)
            {
                MessageBox.Show("galteNix is not responding. Try to restart it.", "galteNix Revit Plugin");
            }
            catch (FaultException)
            {
                MessageBox.Show("galteNix is not responding. Try to restart it.", "galteNix Revit Plugin");
            }
            catch (CommunicationException)
            {
                MessageBox.Show("galteNix is not responding. Try to restart it.", "galteNix Revit Plugin");
            }
        }

        /// <summary>
        /// Entry point for UpdateAllGaltenixCommand; derived classes may override it, and the
        /// default runs the three-pass update.
        /// </summary>
        protected virtual void UpdateAllGaltenix(IEnumerable<EquipmentViewModel> equipment)
        {
            UpdateAllIxlaVik(equipment);
        }

        /// <summary>
        /// Runs three passes in fixed order: add, delete, update. The Can* flags are read again at
        /// the start of each pass, so a row changed by an earlier pass is picked only if it still
        /// qualifies. The counts in the confirmation are taken before any change, so one row can
        /// appear in more than one count.
        /// </summary>
        protected void UpdateAllIxlaVik(IEnumerable<EquipmentViewModel> equipment)
        {
            if (equipment == null)
                return;

            // Materialised once so the counts and the three Where queries do not enumerate the
            // source again.
            var articles = equipment as EquipmentViewModel[] ?? equipment.ToArray();
            var message = $"This will add {articles.Count(vm => vm.CanAddToGaltenix)}, update {articles.Count(vm => vm.CanUpdateGaltenix)} and delete {articles.Count(vm => vm.CanDeleteFromGaltenix)} occurrences in galteNix, proceed?";
            // Cancel returns with nothing changed; any other result goes ahead.
            if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, message, "Update galteNix!", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                return;

            var vms = articles.Where(vm => vm.CanAddToGaltenix).ToArray();
            vms.Each((vm, idx) =>
            {
                ProgressText = "Step 1/3: Updating {0} / {1}".FormatWith(idx, vms.Count());
                // Passes the whole model total, narrowed from long to int.
                vm.Occurrences.AddOccurrence((int)vm.ModelCountTotal);
                vm.Refresh();
            });

            vms = articles.Where(vm => vm.CanDeleteFromGaltenix).ToArray();
            vms.Each((vm, idx) =>
            {
                ProgressText = "Step 2/3: Deleting {0} / {1}".FormatWith(idx, vms.Count());
                // Same removal rule as DeleteFromGaltenix, but a failed delete leaves the row
                // untouched and shows no message.
                if (vm.Occurrences.DeleteOccurrence())
                {
                    // Same removal rule as DeleteFromGaltenix. A failed delete leaves the row
                    // untouched and shows no message.
                    if (vm.ModelCountTotal == 0 && vm.GrossCount == 0)
                        RemoveItemFromEquipmentList(vm);
                    else
                        vm.Refresh();
                }
            });

            var success = true;
            vms = articles.Where(vm => vm.CanUpdateGaltenix).ToArray();
            vms.Each((vm, idx) =>
            {
                ProgressText = "Step 3/3: Updating {0} / {1}".FormatWith(idx, vms.Count());
                // &= keeps going after a failure, so every row is still tried and one failure is
                // enough to trigger the final message; only this pass reports failures.
                success &= vm.Occurrences.UpdateOccurrence((int)vm.ModelCountTotal);
                vm.Refresh();
            });

            UpdateAllGaltenixCommand.RaiseCanExecuteChanged();

            ProgressText = "";

            if (!success)
                MessageBox.Show("Could not update some of the occurrences in galteNix. Please resolve the remaining discrepancies manually.", "Item Update");
        }

        protected void OpenResponsibilityDialog()
        {
            // Choices made in the dialog are stored under RegKeyArticleResponsibility and affect
            // later GetGaltenixArticles calls.
            var vm = new ResponsibilitySelectorViewModel(RegKeyArticleResponsibility);
            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, vm);
        }

        /// <summary>
        /// Builds one DbFilter and fetches matching articles. The first part takes each article
        /// referenced by an occurrence plus its parents and children from article_children,
        /// optionally narrowed by responsibility. Articles whose key attribute equals a model value
        /// are then added with Or.
        /// </summary>
        protected IEnumerable<Article> GetGaltenixArticles(IEnumerable<object> modelKeyValues, IEnumerable<RoomArticleOccurrence> occurrences, List<DbAttributeDefinition> attributeDefinitions)
        {
            var articleBuilder = CSProject.CurrentInstance.ArticleBuilder;
            // Distinct ids, with occurrences that have no article id skipped.
            var articleFilterIds = occurrences.Select(o => o.ArticleId).Where(id => id.HasValue).Select(id => id.Value).Distinct().ToArray();
            DbFilter filter = null;
            if (articleFilterIds.Any())
            {
                foreach (var id in articleFilterIds)
                {
                    // For ids 7 and 9 this yields the clause for 7 Or the clause for 9. Each
                    // clause matches the article itself, its parents and its children.
                    filter = DbFilter.Or(filter, new DbFilter($"article.article_id={id} OR article.article_id IN (SELECT parent_id FROM article_children where child_id={id}) OR article.article_id IN (SELECT child_id FROM article_children where parent_id={id})"));
                }

                var value = Registry.ReadStringArray(RegKeyArticleResponsibility);
                // The responsibility restriction applies only when occurrence ids exist and the
                // registry holds values. The key-value matches below are combined onto this result
                // with Or.
                if (value.Any())
                    filter = DbFilter.And(filter, DbFilter.In(articleBuilder.GetAttributeDefinition("responsibility"), value));
            }
            var objectKey = ArticleAttributeConfiguration.KeyAttributeDefinition;
            foreach (var val in modelKeyValues)
            {
                // Null values and values whose text is empty add nothing to the filter.
                if (val == null || string.IsNullOrEmpty(val.ToString()))
                    continue;
                var attribute = new DbFilterAttribute(objectKey.GaltenixAttributeDefinition);
                // A type mismatch shows a message for that value and skips it; the remaining
                // values are still added.
                if (!attribute.CanAssignValue(val))
                {
                    MessageBox.Show("Your Item configuration is invalid. We can't assign value '{0}' to attribute '{1}' because of an mismatch in datatype. Please adjust the configuration or object value.".FormatWith(val, attribute.Definition.StringId), "Error: Unable to fetch Item list.", MessageBoxButton.OK, MessageBoxImage.Hand);
                    continue;
                }
                attribute.Value = val;
                // When there were no occurrence ids, the first usable value starts the filter.
                filter = filter == null ? new DbFilter(attribute) : filter.Or(attribute);
            }

            return articleBuilder.GetItems(attributeDefinitions, filter);
        }

        public abstract string UpdateAllModelCommandLabel { get; }

        public class ItemFilter
        {
            /// <summary>
            /// Null until set through the initializer in All; the getter then falls back to
            /// accepting every row.
            /// </summary>
            private System.Predicate<EquipmentViewModel> condition;

            public ItemFilter(Types type)
            {
                Type = type;
                // ShowAll gets no Condition, so it keeps the default that accepts every row.
                switch (type)
                {
                    case Types.ShowAll:
                        Label = "Show all occurrences";
                        break;
                    case Types.ShowDifferent:
                        Label = "Show occurrences that differs from planned";
                        break;
                    case Types.ShowMoreThanPlanned:
                        Label = "Show occurrences which has more than planned";
                        break;
                    case Types.ShowLessThanPlanned:
                        Label = "Show occurrences which has less than planned";
                        break;
                }
            }

            /// <summary>
            /// Each read builds a new collection with new ItemFilter instances.
            /// </summary>
            public static ObservableCollection<ItemFilter> All
            {
                get
                {
                    return new ObservableCollection<ItemFilter>
                    {
                        new ItemFilter(Types.ShowAll),
                        new ItemFilter(Types.ShowDifferent)
                        {
                            Condition = item => item != null && item.DiffGrossModeledCount != 0,
                        },
                        new ItemFilter(Types.ShowMoreThanPlanned)
                        {
                            Condition = item => item != null && item.DiffGrossModeledCount > 0,
                        },
                        new ItemFilter(Types.ShowLessThanPlanned)
                        {
                            Condition = item => item != null && item.DiffGrossModeledCount < 0,
                        },
                    };
                }
            }

            public Types Type { get; private set; }
            public string Label { get; private set; }

            public enum Types
            {
                ShowAll,
                ShowDifferent,
                ShowLessThanPlanned,
                ShowMoreThanPlanned,
            }

            public System.Predicate<EquipmentViewModel> Condition
            {
                // The accept-all default is created once and cached in the field.
                get { return condition ?? (condition = item => true); }
                private set { condition = value; }
            }
        }
    }

    /// <summary>
    /// One row: a galteNix article and its aggregated occurrences in a room, next to the counts
    /// found in the model.
    /// </summary>
    public abstract class EquipmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent list, used for the context-menu refresh hook and for the article key attribute
        /// configuration.
        /// </summary>
        protected readonly EquipmentListViewModel EquipmentListVM;

        protected EquipmentViewModel(EquipmentListViewModel vm, AbstractRoom room)
        {
            EquipmentListVM = vm;
            GaltenixRoom = room;
        }

        public Article Article { get; set; }
        /// <summary>
        /// Null until SetGaltenixInfo runs; GrossCount and the Can* flags check for that.
        /// </summary>
        public AggregatedRoomArticleOccurrence Occurrences { get; private set; }
        public AbstractRoom GaltenixRoom { get; protected set; }
        public string ModelRoomNumber { get; set; }
        public string ModelRoomName { get; set; }
        public bool HasModelObject { get; protected set; }

        /// <summary>
        /// A row with no galteNix occurrences counts as zero planned.
        /// </summary>
        public long GrossCount => Occurrences == null ? 0 : Occurrences.Quantity;

        public long ModelCountTotal { get; protected set; }
        public long ModelCountCurrentModel { get; protected set; }

        /// <summary>
        /// False until SetGaltenixInfo reads the article's to_be_drawn attribute.
        /// </summary>
        public bool ToBeDrawn { get; private set; }
        /// <summary>
        /// Positive means more modeled than planned: a model total of 5 against 3 planned gives 2.
        /// </summary>
        public long DiffGrossModeledCount => ModelCountTotal - GrossCount;
        public System.Windows.Media.ImageSource ModelPreviewImage { get; protected set; }

        /// <summary>
        /// Sort rank: 1 linked with a model object, 2 linked and to be drawn but not modeled, 3
        /// model object without an article, 4 everything else.
        /// </summary>
        public int LinkSortStatus
        {
            get
            {
                if (Article != null && HasModelObject)
                    return 1;
                if (Article != null && ToBeDrawn)
                    return 2;
                if (HasModelObject)
                    return 3;

                return 4;
            }
        }

        public string GaltenixArticleLable
        {
            get
            {
                if (Article == null)
                    return string.Empty;

                var adef = EquipmentListVM.ArticleAttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition;

                // For these key attributes the key already is the number, so it is shown once
                // instead of being repeated in parentheses.
                if (adef.StringId == "article_func_no" || adef.StringId == "article_id")
                    return Article.Number;

                var val = Article.GetAttribute(adef).StrValue;
                // Shows the key value first and the number in parentheses: key "A-12" with number
                // "100" gives "A-12 (100)".
                if (!string.IsNullOrEmpty(val))
                    return "{1} ({0})".FormatWith(Article.Number, val);

                return Article.Number;
            }
        }

        public string GaltenixArticleName
        {
            get
            {
                if (Article == null)
                    return string.Empty;

                return Article.Name;
            }
        }
        public string GaltenixStatusLable
        {
            get
            {
                // Checks run in order, so a linked article planned 0 and not to be drawn gets the
                // combined text before the plain "Not planned" case.
                if (Article == null)
                    return "Not linked";

                if (GrossCount == 0 && !ToBeDrawn)
                    return "Not to be modeled and not planned in galteNix";

                if (GrossCount == 0)
                    return "Not planned in galteNix";

                if (!ToBeDrawn)
                    return "Not to be modeled, but planned {0}".FormatWith(GrossCount);

                return "Planned Count: {0}".FormatWith(GrossCount);
            }
        }

        public string GaltenixOccurrencesComments
        {
            get
            { return Occurrences == null ? string.Empty : Occurrences.Comments; }
        }

        public System.Windows.Media.SolidColorBrush ModelStatusLableColor
        {
            get
            {
                // Gray when all counted items lie outside the current model, for example a current
                // count of 0 with a total of 4.
                if (ModelCountCurrentModel == 0 && ModelCountTotal > 0)
                    return System.Windows.Media.Brushes.Gray;

                // Black when a modeled row matches its plan exactly, or the linked article is not
                // to be drawn; everything else is red.
                if ((HasModelObject && GrossCount == ModelCountTotal) || (!ToBeDrawn && Article != null))
                    return System.Windows.Media.Brushes.Black;

                return System.Windows.Media.Brushes.Red;
            }
        }

        public bool CanAddToGaltenix
        {
            get
            {
                // Requires more in the model than planned: 5 modeled against 3 planned qualifies
                // if the other checks pass, while 3 against 3 does not.
                return IsModifiableInGaltenix && HasModelObject && ModelCountTotal > 0 && ModelCountTotal > GrossCount && Occurrences != null && Occurrences.CanAddOccurrence;
            }
        }

        /// <summary>
        /// Deleting needs nothing counted in the model and an article that is to be drawn.
        /// </summary>
        public bool CanDeleteFromGaltenix => IsModifiableInGaltenix && ModelCountTotal == 0 && Occurrences != null && Occurrences.CanDeleteOccurrence && ToBeDrawn;
        /// <summary>
        /// Updating needs a non-zero model total that differs from the planned quantity, for
        /// example 4 modeled against 6 planned.
        /// </summary>
        public bool CanUpdateGaltenix => IsModifiableInGaltenix && HasModelObject && Occurrences != null && ModelCountTotal != Occurrences.Quantity && ModelCountTotal > 0 && Occurrences.CanUpdateOccurrence;

        /// <summary>
        /// Creating something new in galteNix needs the stricter rights level 1, where modifying
        /// needs level 2 or lower.
        /// </summary>
        protected bool IsAddableToGaltenix => IsModifiableInGaltenix && (CSProject.CurrentInstance.CurrentUser.EquipmentRights == 1);

        /// <summary>
        /// Rights level 2 or lower is required, and the row must have no article or one marked to
        /// be drawn. Level 3 blocks every add, delete and update.
        /// </summary>
        private bool IsModifiableInGaltenix => (((Article != null && ToBeDrawn) || Article == null) && (CSProject.CurrentInstance.CurrentUser.EquipmentRights <= 2));

        public abstract bool CanCreateNewInGaltenix { get; }

        public abstract IEnumerable<ContextMenuItemViewModel> ContextMenuItems { get; }

        /// <summary>
        /// article must not be null because its to_be_drawn attribute is read. Each call replaces
        /// Occurrences with a new aggregate built for this row's room.
        /// </summary>
        public void SetGaltenixInfo(Article article, IEnumerable<RoomArticleOccurrence> occurrences)
        {
            Article = article;
            Occurrences = new AggregatedRoomArticleOccurrence(GaltenixRoom, article, occurrences);
            ToBeDrawn = DBUtil.ToBoolean(article.GetAttribute("to_be_drawn").Value);
        }

        public virtual void Refresh()
        {
            // The parent hook runs first, then the notifications; the names must match the
            // property names exactly, including the "Lable" spelling.
            EquipmentListVM.RefreshContextMenu();

            OnPropertyChanged("GaltenixStatusLable");
            OnPropertyChanged("ModelStatusLableColor");
            OnPropertyChanged("ContextMenuItems");
            OnPropertyChanged("GrossCount");
            OnPropertyChanged("DiffGrossModeledCount");
            OnPropertyChanged("ModelCountTotal");
            OnPropertyChanged("ModelCountCurrentModel");
            OnPropertyChanged("GaltenixArticleLable");
            OnPropertyChanged("GaltenixArticleName");
        }
    }
}
