/*
 * Drives a synchronization dialog between database items and model items. The constructor assigns
 * the configuration, which builds the sync manager. InitSyncView then restores the filter choices
 * from the registry and runs the first match. Later changes of the model filter, database
 * attribute or configuration, and the refresh command, rerun TriggerFiltersChanged. That method
 * queries database items with an optional ILIKE filter, fetches model items through the model
 * provider and stores the match result. ExecuteSynchronize asks for confirmation before clearing,
 * then DoSynchronize walks the linked pairs and the database-only items, reports progress and
 * builds a result text; options go back to the registry on both synchronize and cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    /// <summary>
    /// Derived classes supply every label, permission, registry key, builder, filter list and the
    /// sync manager; this base class owns the matching, synchronizing and persistence flow that
    /// uses them.
    /// </summary>
    public abstract class SyncViewModelBase<TModelItem, TDbItem> : ViewModelBase
        where TModelItem : class, IExternalItem
        where TDbItem : DbItem, new()
    {
        public abstract string Title { get; }

        public abstract bool EnableUpdateGaltenixItems { get; }
        public abstract bool UserHasWriteAccess { get; }
        public abstract bool UserCanChangeConfiguration { get; }
        public abstract bool IsWriteToGaltenixExpected { get; }
        public abstract string FilterLayoutName { get; }

        public abstract string LabelUpdateGaltenixItems { get; }
        public abstract string LabelUpdateExternalItems { get; }
        public abstract string LabelNotLinkedGaltenixItems { get; }
        public abstract string LabelNotLinkedExternalItems { get; }

        public abstract string LabelExternalWarningMessage { get; }
        public abstract string LabelGaltenixWarningMessage { get; }

        public abstract Visibility VisibilityExternalWarning { get; }
        public abstract Visibility VisibilityGaltenixWarning { get; }
        public abstract bool IsFilterResultWindowEnabled { get; }

        public abstract IList<string> DefaultDbItemAttributes { get; }
        public abstract IList<string> DefaultExternalItemAttributes { get; }

        protected abstract AttributeConfigurationBuilder ConfigurationBuilder { get; }
        protected abstract DbItemBuilder<TDbItem> DbItemBuilder { get; }

        protected abstract Registry.IKey RegKeyDbItemFilterAttribute { get; }
        protected abstract Registry.IKey RegKeyDbItemFilterValue { get; }
        protected abstract Registry.IKey RegKeyExternalItemFilter { get; }
        protected abstract Registry.IKey RegKeyUpdateGaltenixItems { get; }
        protected abstract Registry.IKey RegKeyClearOnlyInGaltenix { get; }

        protected abstract string ExternalToolName { get; }
        protected abstract string GaltenixElementName { get; }
        protected abstract string ConfigEditorTitle { get; }
        protected abstract string ExternalElementName { get; }
        protected abstract string ProgressTextExtractDbItems { get; }
        protected abstract string ProgressTextExtractModelItems { get; }
        protected abstract string ProgressTextSynchronizing { get; }

        /// <summary>
        /// When true, a linked record with a non-null ExternalElements list contributes all of its
        /// elements in DoSynchronize; the flag is also passed to SyncMatch and to the filter result
        /// view model.
        /// </summary>
        protected abstract bool IsOneToManySyncAllowed { get; }

        protected abstract IEnumerable<ModelItemFilter> GetAllExternalItemFilters();

        protected abstract SyncManagerBase<TModelItem, TDbItem> GetSyncManager(AttributeConfiguration config);

        private readonly IExternalAttributeManager attributeManager;
        private readonly IModelMethodsProvider<TModelItem> modelAgent;

        /// <summary>
        /// Stays false until InitSyncView has restored all selections, so that the
        /// TriggerFiltersChanged call made by the constructor's configuration assignment returns at
        /// once instead of matching with unset filters.
        /// </summary>
        private bool isInitialised;
        private DbFilter dbItemFilter;
        private AttributeConfiguration selectedAttributeConfiguration;
        private DbAttributeDefinition selectedDbItemAttribute;
        private ModelItemFilter selectedModelItemFilter;
        /// <summary>
        /// Holds every model item from the last query, editable or not; only the editable ones are
        /// matched, but the filter result window receives the whole set.
        /// </summary>
        private IEnumerable<TModelItem> chosenExternalItems;
        private bool updateGaltenixItems;
        private bool clearOnlyInGaltenix;

        /// <summary>
        /// The order matters: the configuration must be assigned before InitSyncView, because that
        /// assignment creates the SyncManager which the first real match at the end of InitSyncView
        /// uses.
        /// </summary>
        protected SyncViewModelBase(AttributeConfiguration currentConfig, IExternalAttributeManager attribManager, IModelMethodsProvider<TModelItem>
                                        modelMethodsProvider)
        {
            modelAgent = modelMethodsProvider;
            attributeManager = attribManager;

            RefreshGaltenixFilterCommand = new DelegateCommand(o => TriggerFiltersChanged());
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronize, CanExecuteSynchronize);
            CancelSynchronizeCommand = new DelegateCommand(CancelSynchronize);
            ShowFilterResultWindowCommand = new DelegateCommand(DoShowFilterResultWindow);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);

            // individual init:
            updateGaltenixItems = false;
            clearOnlyInGaltenix = false;

            // base init:
            SelectedAttributeConfiguration = currentConfig;
            InitSyncView();
        }

        public bool IsCanceled { get; protected set; }
        public bool IsRunning { get; protected set; }
        public int Progress { get; protected set; }
        public string ProgressText { get; protected set; }
        /// <summary>
        /// Reads from SyncMatchResult, which stays null until the first completed
        /// TriggerFiltersChanged, so this cannot be read earlier.
        /// </summary>
        public int UnmatchedInGaltenixCount { get { return SyncMatchResult.AllOnlyGaltenix.Count; } }

        public ObservableCollection<ModelItemFilter> ExternalItemFilters { get; private set; }

        public ModelItemFilter SelectedModelItemFilter { get { return selectedModelItemFilter; }
            // CanClearOnlyInGaltenix depends on the selected filter's index, so its notification
            // is raised before the rematch.
            set { selectedModelItemFilter = value; OnPropertyChanged("CanClearOnlyInGaltenix"); TriggerFiltersChanged(); } }

        public DbAttributeDefinition SelectedDbItemAttribute { get { return selectedDbItemAttribute; }
            set { selectedDbItemAttribute = value; TriggerFiltersChanged(); } }

        public AttributeConfiguration SelectedAttributeConfiguration {
            get { return selectedAttributeConfiguration;}
            // A new configuration always rebuilds the SyncManager before rematching, so matching
            // never runs with a manager from an older configuration.
            protected set { selectedAttributeConfiguration = value; SyncManager = GetSyncManager(value); TriggerFiltersChanged(); }
        }

        /// <summary>
        /// Setting the text alone does not rematch; RefreshGaltenixFilterCommand applies it.
        /// </summary>
        public string GaltenixFilter { get; set; }

        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }
        public DelegateCommand SynchronizeCommand { get; private set; }
        public DelegateCommand CancelSynchronizeCommand { get; private set; }
        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        public CompositeCollection FilterAttributes { get; private set; }

        public int LinkedExternalItemsCount { get; set; }
        public int LinkedGaltenixItemsCount { get; set; }

        /// <summary>
        /// The stored flag is kept even while clearing is unavailable. The getter only reports it
        /// when CanClearOnlyInGaltenix holds, so it returns if the conditions come back.
        /// </summary>
        public bool ClearOnlyInGaltenix { get { return CanClearOnlyInGaltenix && clearOnlyInGaltenix; }
            set { clearOnlyInGaltenix = value; OnPropertyChanged("ClearOnlyInGaltenix"); } }

        /// <summary>
        /// Clearing is offered only while updating is effective and the selected model filter's
        /// index, cast to int, equals 1; the getter dereferences SelectedModelItemFilter, so that
        /// must be non-null.
        /// </summary>
        public bool CanClearOnlyInGaltenix { get { return UpdateGaltenixItems && (int)SelectedModelItemFilter.Index == 1; } }
        /// <summary>
        /// The stored flag is ANDed with both permission properties, so a saved true reads as false
        /// for a user without write access, and SaveOptions then persists that effective false.
        /// </summary>
        public bool UpdateGaltenixItems { get { return EnableUpdateGaltenixItems && UserHasWriteAccess && updateGaltenixItems; }
            set { updateGaltenixItems = value; OnPropertyChanged("CanClearOnlyInGaltenix");  OnPropertyChanged("UpdateGaltenixItems"); } }

        public string Result { get; protected set; }

        protected SyncManagerBase<TModelItem, TDbItem> SyncManager { get; private set; }
        protected SyncMatchResultBase<TModelItem, TDbItem> SyncMatchResult { get; private set; }

        /// <summary>
        /// Raises the change notification and calls WpfUtil.DoEvents because synchronization runs
        /// synchronously inside the command handler.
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

        /// <summary>
        /// Returns false when IsCanceled is seen before an item and true after both phases finish;
        /// Result is set on every path, including the aborted ones.
        /// </summary>
        protected bool DoSynchronize()
        {
            SetProgressText(ProgressTextSynchronizing);

            // Example: LinkedCount 40 with clearing and 10 database-only items gives 50; after the
            // 25th step progress is 25 * 100 / 50 = 50, and integer division truncates, so 1 * 100
            // / 3 gives 33.
            int totalCount = SyncMatchResult.LinkedCount + (ClearOnlyInGaltenix ? UnmatchedInGaltenixCount : 0);
            int syncedCount = 0;
            List<TModelItem> syncedItems = new List<TModelItem>();

            foreach (LinkedItemBase<TModelItem, TDbItem> linkedRecord in SyncMatchResult.Linked)
            {
                // Checked before each record, so the aborted text lists only items already passed
                // to SyncItemData; nothing has been cleared yet at this point, hence 0.
                if (IsCanceled)
                {
                    Result = GetSyncResultText(syncedItems, 0, true);
                    return false;
                }

                // In one-to-many mode a record's whole element list counts toward progress and the
                // result text; otherwise only its single ExternalElement does.
                if (IsOneToManySyncAllowed && linkedRecord.ExternalElements != null)
                {
                    syncedItems.AddRange(linkedRecord.ExternalElements);
                    syncedCount += linkedRecord.ExternalElements.Count;
                }
                else
                {
                    syncedItems.Add(linkedRecord.ExternalElement);
                    syncedCount++;
                }

                ReportProgress(syncedCount * 100 / totalCount);

                // Both the single element and the list are handed over, and the effective
                // UpdateGaltenixItems flag decides whether database items are written.
                SyncManager.SyncItemData(linkedRecord.GaltenixItem, linkedRecord.ExternalElement, linkedRecord.ExternalElements, UpdateGaltenixItems,
                                         false, false, null, null);
            }

            // clear
            int clearedInGaltenixCount = 0;
            // Clearing runs only after every linked record has been synchronized, and it continues
            // the same progress counter.
            if (ClearOnlyInGaltenix)
            {
                SetProgressText("Clearing {0}s".FormatWith(GaltenixElementName));
                foreach (TDbItem item in SyncMatchResult.AllOnlyGaltenix)
                {
                    if (IsCanceled)
                    {
                        Result = GetSyncResultText(syncedItems, clearedInGaltenixCount, true);
                        return false;
                    }

                    syncedCount++;
                    ReportProgress(syncedCount * 100 / totalCount);

                    // Every element of the sync manager's current configuration is cleared on each
                    // database-only item.
                    SyncManager.ClearValues(item, SyncManager.Configuration.Elements);
                    clearedInGaltenixCount++;
                }
            }

            Result = GetSyncResultText(syncedItems, clearedInGaltenixCount);
            return true;
        }


        /// <summary>
        /// An item counts as partial when it reports any missing or read-only attribute, and every
        /// other synced item counts as complete. Example: 5 synced items, 2 of them partial, 1
        /// cleared item gives the header, then "1 &lt;name&gt; was cleared", "3 ...s were
        /// synchronized completely" and "2 ...s were synchronized partially:" followed by one line
        /// per partial item.
        /// </summary>
        private string GetSyncResultText(List<TModelItem> syncedItems, int clearedInGaltenixCount = 0, bool isAborted = false)
        {
            List<TModelItem> itemsWithMissingParameters = syncedItems.Where(i => i.MissingAttributes.Any() || i.ReadOnlyAttributes.Any()).ToList();
            int itemsCompletelyUpdatedCount = syncedItems.Count - itemsWithMissingParameters.Count;

            // The first section follows the header directly; each later section starts with ".\n"
            // to end the one before it, and the final "." ends the last.
            string newLineOrSpace = string.Empty;
            StringBuilder resultBuilder = new StringBuilder("Synchronization {0}.\n\n".FormatWith(isAborted ? "was aborted" : "completed"));

            if (clearedInGaltenixCount > 0)
            {
                resultBuilder.AppendFormat("{0} {1}{2} cleared in galteNix", clearedInGaltenixCount, GaltenixElementName.ToLower(CultureInfo.InvariantCulture),
                                           clearedInGaltenixCount == 1 ? " was" : "s were");
                newLineOrSpace = ".\n";
            }
            // When nothing was synced, the partial list is empty too, so this reduces to "nothing
            // cleared"; an empty run then reads "0 ...s were synchronized completely." instead of
            // a bare header.
            if (syncedItems.Count > 0 || (itemsWithMissingParameters.Count <= 0 && clearedInGaltenixCount <= 0))
            {
                resultBuilder.Append(newLineOrSpace);
                resultBuilder.AppendFormat("{0} {1}{2} synchronized completely", itemsCompletelyUpdatedCount, ExternalElementName,
                                           itemsCompletelyUpdatedCount == 1 ? " was" : "s were");
                newLineOrSpace = ".\n";
            }
            if (itemsWithMissingParameters.Count > 0)
            {
                const string paramsDelimiter = ", ";

                resultBuilder.Append(newLineOrSpace);
                resultBuilder.AppendFormat("{0} {1}{2} synchronized partially:", itemsWithMissingParameters.Count, ExternalElementName,
                                           itemsWithMissingParameters.Count == 1 ? " was" : "s were");

                string objDelimiter = string.Empty;
                StringBuilder paramsStringBuilder = new StringBuilder();
                // Each partial item starts a new indented line with its quoted label, and items
                // after the first are preceded by ";".
                foreach (TModelItem item in itemsWithMissingParameters)
                {
                    resultBuilder.Append(objDelimiter).AppendFormat("\n  \"{0}\" - ", item.Label);
                    objDelimiter = ";";

                    paramsStringBuilder.Clear();
                    var newParamsDelimiter = string.Empty;
                    // Collects the missing attributes' StringIds, each quoted and joined with ",
                    // ".
                    item.MissingAttributes.ForEach(p =>
                    {
                        paramsStringBuilder.Append(newParamsDelimiter).AppendFormat("\"{0}\"", p.StringId);
                        newParamsDelimiter = paramsDelimiter;
                    });
                    if (item.MissingAttributes.Any())
                    {
                        resultBuilder.AppendFormat("{0} parameter{1} missing ({2})", item.MissingAttributes.Count,
                                                   item.MissingAttributes.Count > 1 ? "s are" : " is", paramsStringBuilder);
                    }

                    paramsStringBuilder.Clear();
                    newParamsDelimiter = String.Empty;
                    // The same builder is reused for read-only attributes after being cleared, and
                    // their part is appended after the missing-attribute part.
                    item.ReadOnlyAttributes.ForEach(p =>
                    {
                        paramsStringBuilder.Append(newParamsDelimiter).AppendFormat("\"{0}\"", p.StringId);
                        newParamsDelimiter = paramsDelimiter;
                    });
                    if (item.ReadOnlyAttributes.Any())
                    {
                        resultBuilder.AppendFormat(", {0} parameter{1} readonly ({2})", item.ReadOnlyAttributes.Count,
                                                   item.ReadOnlyAttributes.Count > 1 ? "s are" : " is", paramsStringBuilder);
                    }
                }
            }
            resultBuilder.Append(".");

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Restores the last used filters from the registry by writing the backing fields directly,
        /// so that no setter starts a match before every selection is ready.
        /// </summary>
        private void InitSyncView()
        {
            var filterAttributes = DbItemBuilder.GetSearchAttributeDefinitions();

            // The composite list puts an empty string ahead of the search attribute definitions.
            FilterAttributes = new CompositeCollection {
                                                           string.Empty,
                                                           new CollectionContainer { Collection = filterAttributes }
                                                       };

            // If the stored id matches no current attribute, FirstOrDefault gives null and no
            // database filter is built.
            selectedDbItemAttribute = filterAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemFilterAttribute));

            GaltenixFilter = Registry.ReadString(RegKeyDbItemFilterValue);
            OnPropertyChanged("FilterAttributes");

            ExternalItemFilters = new ObservableCollection<ModelItemFilter>(GetAllExternalItemFilters());
            // The stored value is compared with each filter index formatted with the invariant
            // culture; when none matches, MinItem over the integer index supplies the fallback.
            selectedModelItemFilter = ExternalItemFilters.FirstOrDefault(f => f.Index.ToString(CultureInfo.InvariantCulture) == Registry.ReadString(RegKeyExternalItemFilter))
                                   ?? ExternalItemFilters.MinItem(f => (int)f.Index);

            // selectedModelItemFilter must be set before this point, because the
            // ClearOnlyInGaltenix getter goes through CanClearOnlyInGaltenix, which dereferences
            // SelectedModelItemFilter.
            UpdateGaltenixItems = Registry.ReadBoolean(RegKeyUpdateGaltenixItems);
            // The setter stores the raw flag; the getter still gates it on the current conditions.
            ClearOnlyInGaltenix = Registry.ReadBoolean(RegKeyClearOnlyInGaltenix);
            // Set only now, so the TriggerFiltersChanged call below is the first one that does any
            // work.
            isInitialised = true;
            TriggerFiltersChanged();
        }

        /// <summary>
        /// Rebuilds the database filter, reloads both item sets and rematches them, then notifies
        /// every label, visibility and count that depends on the match.
        /// </summary>
        private void TriggerFiltersChanged()
        {
            if (!isInitialised)
            {
                return;
            }
            // The configuration is validated before any query, so an invalid selection stops the
            // rematch with an exception.
            ConfigurationValidator.ThrowIfConfigNotValid(selectedAttributeConfiguration);

            SetProgressText(ProgressTextExtractDbItems);
            // Reset first so that clearing the text or the attribute drops the previous filter;
            // the stored value is also handed to the filter result window.
            dbItemFilter = null;
            if (selectedDbItemAttribute != null && !string.IsNullOrEmpty(GaltenixFilter))
            {
                DbFilterAttribute attributeFilter = new DbFilterAttribute(selectedDbItemAttribute) { Operator = "ILIKE" };
                // With a "*" the asterisks become "%" wildcards, so "A*12" becomes "A%12"; without
                // one the text is wrapped for a substring match, so "lobby" becomes "%lobby%".
                // Backslashes are doubled in both cases.
                attributeFilter.Value = GaltenixFilter.Contains("*")
                                            ? GaltenixFilter.Trim().Replace("*", "%").Replace(@"\", @"\\")
                                            : "%" + GaltenixFilter.Trim().Replace(@"\", @"\\") + "%";
                dbItemFilter = new DbFilter(attributeFilter);
            }

            var galtenixItems = DbItemBuilder.GetItems(SelectedAttributeConfiguration.AllGaltenixAttributes, dbItemFilter);

            SetProgressText(ProgressTextExtractModelItems);

            var externalKeyAttribute = selectedAttributeConfiguration.ExternalAttributeKeyDefinition;
            // The external key attribute is required to read the model items, so a configuration
            // without one stops here.
            if (externalKeyAttribute == null)
            {
                throw new InvalidOperationException("{0} should not be null.".FormatWith("externalKeyAttribute"));
            }

            chosenExternalItems = modelAgent.GetModelItems(selectedModelItemFilter.Index, externalKeyAttribute);
            // Non-editable model items are left out of matching, so they never appear as linked.
            SyncMatchResult = SyncManager.SyncMatch(galtenixItems, chosenExternalItems.Where(e => e.IsEditable), IsOneToManySyncAllowed);
            // The two counts come from different members of the result: LinkedCount for model
            // items and the number of Linked records for database items.
            LinkedExternalItemsCount = SyncMatchResult.LinkedCount;

            LinkedGaltenixItemsCount = SyncMatchResult.Linked.Count;

            // Derived classes compute these labels and visibilities from the new match, so bound
            // views must re-read them.
            OnPropertyChanged("LabelGaltenixWarningMessage");
            OnPropertyChanged("LabelExternalWarningMessage");
            OnPropertyChanged("VisibilityGaltenixWarning");
            OnPropertyChanged("VisibilityExternalWarning");
            OnPropertyChanged("LinkedExternalItemsCount");
            OnPropertyChanged("LinkedGaltenixItemsCount");
            OnPropertyChanged("UnmatchedInGaltenixCount");
        }

        /// <summary>
        /// The window receives the current manager, chosen items and database filter, so it shows
        /// the same data as the last match.
        /// </summary>
        private void DoShowFilterResultWindow(object param)
        {
            SyncFilterResultViewModelBase<TModelItem, TDbItem> viewModel = new SyncFilterResultViewModelBase<TModelItem, TDbItem>(
                SyncManager,
                chosenExternalItems,
                DbItemBuilder,
                DefaultDbItemAttributes,
                DefaultExternalItemAttributes,
                attributeManager,
                FilterLayoutName,
                dbItemFilter,
                IsOneToManySyncAllowed);

            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, viewModel);
        }

        private bool CanExecuteSynchronize(object param)
        {
            return !IsRunning;
        }

        /// <summary>
        /// A confirmation is needed only when clearing is effective and database-only items exist.
        /// It lists the key attribute if its external side is read-only and its database side is
        /// writable, plus every element whose direction is ToGaltenix. If neither applies, no
        /// prompt appears; any answer but Yes returns without synchronizing or saving options.
        /// </summary>
        private void ExecuteSynchronize(object param)
        {
            if (ClearOnlyInGaltenix && SyncMatchResult.AllOnlyGaltenix.Any())
            {
                StringBuilder message = new StringBuilder();
                AttributeConfigurationElement idElement = SelectedAttributeConfiguration.KeyAttributeDefinition;
                string delimiter = string.Empty;
                if (idElement.ExternalAttributeDefinition != null && idElement.ExternalAttributeDefinition.IsReadOnly &&
                    !idElement.GaltenixAttributeDefinition.IsReadOnly)
                {
                    message.Append(delimiter).AppendLine("\t").Append(idElement.GaltenixAttributeLabel);
                    delimiter = ",";
                }
                foreach (AttributeConfigurationElement element in
                    SelectedAttributeConfiguration.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix))
                {
                    message.Append(delimiter).AppendLine("\t").Append(element.GaltenixAttributeLabel);
                    delimiter = ",";
                }

                if (message.Length > 0)
                {
                    if (
                        MessageBox.Show(
                                        "This will empty/clear the following values for {0} rooms in galteNix:\n".FormatWith(UnmatchedInGaltenixCount) +
                                        message + ".\n\nProceed anyway?", "Clearing rooms in galteNix", MessageBoxButton.YesNo
                            ) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // Setting IsRunning makes CanExecuteSynchronize return false, and
            // RaiseCanExecuteChanged lets bound controls pick that up before the work starts.
            IsRunning = true;
            SynchronizeCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("IsRunning");
            WpfUtil.DoEvents();

            // The return value is not used; Result already describes a completed or an aborted
            // run.
            DoSynchronize();

            SaveOptions();
            Close();
        }

        /// <summary>
        /// Saves the options and then sets IsCanceled, which DoSynchronize checks before each item.
        /// </summary>
        private void CancelSynchronize(object param)
        {
            SaveOptions();
            IsCanceled = true;
            Close();
        }

        /// <summary>
        /// The effective UpdateGaltenixItems and ClearOnlyInGaltenix values are persisted, not the
        /// raw fields, so a flag that was unavailable is stored as false; an empty string is
        /// written when no database attribute is selected.
        /// </summary>
        private void SaveOptions()
        {
            Registry.WriteString(RegKeyExternalItemFilter, selectedModelItemFilter.Index.ToString(CultureInfo.InvariantCulture));
            Registry.WriteString(RegKeyDbItemFilterValue, GaltenixFilter);
            Registry.WriteString(RegKeyDbItemFilterAttribute, selectedDbItemAttribute == null ? string.Empty : selectedDbItemAttribute.StringId);
            Registry.WriteBoolean(RegKeyUpdateGaltenixItems, UpdateGaltenixItems);
            Registry.WriteBoolean(RegKeyClearOnlyInGaltenix, ClearOnlyInGaltenix);
        }

        /// <summary>
        /// The edit view model's selection is assigned once the dialog returns; the setter then
        /// rebuilds the sync manager and rematches.
        /// </summary>
        private void SelectAttributeConfiguration(object obj)
        {
            var attributeConfigurationEditViewModel = new AttributeConfigurationEditViewModel(
                ConfigurationBuilder.AllValidConfigurations(attributeManager),
                string.Empty,
                ConfigurationBuilder,
                attributeManager,
                DbItemBuilder,
                ConfigEditorTitle,
                false,
                ExternalToolName,
                IsWriteToGaltenixExpected);
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, attributeConfigurationEditViewModel);
            SelectedAttributeConfiguration = attributeConfigurationEditViewModel.SelectedAttributeConfiguration;
            OnPropertyChanged("SelectedAttributeConfiguration");
        }
    }
}
