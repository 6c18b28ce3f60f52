/*
 * Backs an options panel whose settings are stored in the registry, with derived classes supplying
 * the registry keys, the selection commands and the initial attribute configurations. The two hide
 * flags are read in the constructor. The other booleans and the configurations are loaded lazily
 * on first get. Each setter that changes a value writes it back and ORs a flag into
 * ChangedOptions, so a consumer can see which settings differ from the start. SynchronizeNotLinked
 * gates ResolveConflictsRandomly and LinkMatchedInstances.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using System;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public abstract class OptionsViewModelBase : ViewModelBase
    {
        private DelegateCommand openResponsibilityDialogCommand;
        /// <summary>
        /// Loaded eagerly in the constructor, unlike the nullable fields below, where null means
        /// the value has not been read from the registry yet.
        /// </summary>
        private bool hideSubFFE;
        private bool hideNotToBeModeled;
        private AttributeConfiguration selectedInstanceConfig;
        private AttributeConfiguration selectedArticleConfig;
        private AttributeConfiguration selectedRoomConfig;
        private bool? synchronizeNotLinked;
        private bool? resolveConflictsRandomly;
        private bool? linkMatchedInstances;

        public abstract OptionMask AvailableOptions { get; }
        public abstract DelegateCommand SelectUniqueRoomAttributeConfigurationCommand { get; }
        public abstract DelegateCommand SelectArticleAttributeConfigurationCommand { get; }
        public abstract DelegateCommand SelectInstanceAttributeConfigurationCommand { get; }
        public abstract DelegateCommand OpenCategoryDialogCommand { get; }
        
        protected abstract IKey RegistryKeyHideSubFFE { get; }
        protected abstract IKey RegistryKeyHideNotToBeModeled { get; }
        protected abstract IKey RegistryKeyArticleResponsibility { get; }
        protected abstract IKey RegKeySynchronizeNotLinked { get; }
        protected abstract IKey RegKeyRandomMatching { get; }
        protected abstract IKey RegKeyLinkMatched { get; }

        protected abstract AttributeConfiguration InitializeRoomConfig();
        protected abstract AttributeConfiguration InitializeArticleConfig();
        protected abstract AttributeConfiguration InitializeInstanceConfig();

        /// <summary>
        /// The abstract key properties are read here, during base construction, so a derived class
        /// must return its keys without depending on its own constructor having run.
        /// </summary>
        protected OptionsViewModelBase(Action<object> onToogleOptions, ViewModelBase ownerViewModel)
        {
            OwnerViewModel = ownerViewModel;
            ToggleOptionsCommand = new DelegateCommand(onToogleOptions);

            hideSubFFE = Registry.ReadBoolean(RegistryKeyHideSubFFE);
            hideNotToBeModeled = Registry.ReadBoolean(RegistryKeyHideNotToBeModeled);
            // Starts empty; later setters only OR flags in, and nothing here clears them, so a
            // caller resets them through the public setter.
            ChangedOptions = OptionMask.None;
        }

        /// <summary>
        /// Created once and cached. The dialog is shown modally with OwnerViewModel as owner, and
        /// the ArticleResponsibilities flag is set only if the dialog's model reports a
        /// modification.
        /// </summary>
        public DelegateCommand OpenResponsibilityDialogCommand => openResponsibilityDialogCommand ??
            (openResponsibilityDialogCommand = new DelegateCommand(o =>
            {
                var model = new ResponsibilitySelectorViewModel(RegistryKeyArticleResponsibility);
                DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(OwnerViewModel, model);
                if (model.IsModified) { ChangedOptions |= OptionMask.ArticleResponsibilities; }
            }));

        public DelegateCommand ToggleOptionsCommand { get; private set; }

        public OptionMask ChangedOptions { get; set; }

        public bool SynchronizeNotLinked
        {
            // A missing registry value reads as true. The result is cached, so later registry
            // changes are not seen.
            get { return (bool)(synchronizeNotLinked ?? (synchronizeNotLinked = Registry.ReadBooleanDefaultTrue(RegKeySynchronizeNotLinked))); }
            set
            {
                // While the field is still null (never read), this comparison is true for any
                // value, so the first set always writes and flags, even when the value matches the
                // registry.
                if (synchronizeNotLinked != value)
                {
                    ChangedOptions |= OptionMask.SyncNotLinked;

                    Registry.WriteBoolean(RegKeySynchronizeNotLinked, value);
                    synchronizeNotLinked = value;
                    // Runs after the field is updated so that the getter of
                    // ResolveConflictsRandomly sees the new value. For example, setting false when
                    // random matching was stored as true writes false to its key and flags
                    // SyncRandomly. Setting true writes back the stored random value unchanged.
                    ResolveConflictsRandomly = value && ResolveConflictsRandomly;
                    OnPropertyChanged("SynchronizeNotLinked");
                }
            }
        }

        public bool ResolveConflictsRandomly
        {
            // Reports false whenever SynchronizeNotLinked is false, whatever is stored under
            // RegKeyRandomMatching.
            get { return SynchronizeNotLinked && (bool)(resolveConflictsRandomly ?? (resolveConflictsRandomly = Registry.ReadBoolean(RegKeyRandomMatching))); }
            set
            {
                if (resolveConflictsRandomly != value)
                {
                    ChangedOptions |= OptionMask.SyncRandomly;

                    Registry.WriteBoolean(RegKeyRandomMatching, value);
                    resolveConflictsRandomly = value;
                    OnPropertyChanged("ResolveConflictsRandomly");
                }
            }
        }

        public bool LinkMatchedInstances
        {
            // Always mirrors SynchronizeNotLinked. The setter below persists under its own key and
            // never adds a flag to ChangedOptions.
            get { return SynchronizeNotLinked; }
            set
            {
                if (linkMatchedInstances != value)
                {
                    Registry.WriteBoolean(RegKeyLinkMatched, value);
                    linkMatchedInstances = value;
                    OnPropertyChanged("LinkMatchedInstances");
                }
            }
        }

        public AttributeConfiguration SelectedRoomConfig
        {
            // If the initializer returns null, nothing is cached and it runs again on the next
            // get.
            get { return selectedRoomConfig ?? (selectedRoomConfig = InitializeRoomConfig()); }
            set
            {
                if (selectedRoomConfig != value)
                {
                    ChangedOptions |= OptionMask.RoomConfig;
                    selectedRoomConfig = value;
                    // Raises the change only for the name property the view shows, not for
                    // SelectedRoomConfig itself. The same applies to the article and instance
                    // setters.
                    OnPropertyChanged("RoomConfigName");
                }
            }
        }

        public AttributeConfiguration SelectedArticleConfig
        {
            get { return selectedArticleConfig ?? (selectedArticleConfig = InitializeArticleConfig()); }
            set
            {
                if (selectedArticleConfig != value)
                {
                    ChangedOptions |= OptionMask.ArticleConfig;
                    selectedArticleConfig = value;
                    OnPropertyChanged("ArticleConfigName");
                }
            }
        }

        public AttributeConfiguration SelectedInstanceConfig
        {
            get { return selectedInstanceConfig ?? (selectedInstanceConfig = InitializeInstanceConfig()); }
            set
            {
                if (selectedInstanceConfig != value)
                {
                    ChangedOptions |= OptionMask.InstanceConfig;
                    selectedInstanceConfig = value;
                    OnPropertyChanged("InstanceConfigName");
                }
            }
        }

        /// <summary>
        /// Gives empty text when there is no configuration. Reading it can trigger the lazy
        /// initializer.
        /// </summary>
        public string RoomConfigName => SelectedRoomConfig == null ? string.Empty : SelectedRoomConfig.Name;
        public string ArticleConfigName => SelectedArticleConfig == null ? string.Empty : SelectedArticleConfig.Name;
        public string InstanceConfigName => SelectedInstanceConfig == null ? string.Empty : SelectedInstanceConfig.Name;

        public bool HideSubFFE
        {
            get { return hideSubFFE; }
            // Unlike the synchronize setters, this has no equality check, so assigning the same
            // value still flags HideSubFFE and rewrites the registry.
            set
            {
                ChangedOptions |= OptionMask.HideSubFFE;
                hideSubFFE = value;
                Registry.WriteBoolean(RegistryKeyHideSubFFE, value);
            }
        }

        public bool HideNotToBeModeled
        {
            get { return hideNotToBeModeled; }
            set
            {
                ChangedOptions |= OptionMask.HideNotToBeModeled;
                hideNotToBeModeled = value;
                Registry.WriteBoolean(RegistryKeyHideNotToBeModeled, value);
            }
        }

        public bool LookForFamiliesInLinkedModels { get; set; }

        /// <summary>
        /// Read fresh from the registry on every access, using the same key given to the
        /// responsibility dialog.
        /// </summary>
        public string[] ArticleResponsibilities => Registry.ReadStringArray(RegistryKeyArticleResponsibility);

        /// <summary>
        /// By default this returns a new command with an empty action on each access. Derived
        /// classes override it to provide the real selection.
        /// </summary>
        public virtual DelegateCommand SelectStandardRoomAttributeConfigurationCommand => new DelegateCommand(o => { });
        public virtual string StandardRoomConfigName => string.Empty;
        protected ViewModelBase OwnerViewModel { get; private set; }
    }
}
