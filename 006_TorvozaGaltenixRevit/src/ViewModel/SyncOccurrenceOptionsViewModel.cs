/*
 * Revit variant of the occurrence sync options panel. It declares which options the panel offers
 * and maps each stored option to a registry key with the "revitplugin-" prefix. It reads the
 * initial room, article and instance configurations from the plugin for the current command data.
 * Each select command opens the shared attribute configuration dialog limited to one kind. A
 * selection replaces the matching Selected*Config, while a null selection shows an error and calls
 * the failure callback given at construction.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.MVVM;
using System;
using Torvoza.Galtenix.Addins.Classes;
using static Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public sealed class SyncOccurrenceOptionsViewModel : OptionsViewModelBase
    {
        /// <summary>
        /// Backing fields for the lazily built commands; each is created on the first read of its
        /// property and reused after that.
        /// </summary>
        private DelegateCommand selectUniqueRoomAttributeConfigurationCommand;
        private DelegateCommand selectArticleAttributeConfigurationCommand;
        private DelegateCommand selectInstanceAttributeConfigurationCommand;
        private DelegateCommand openCategoryDialogCommand;
        /// <summary>
        /// Called after the error message whenever a selection dialog returns no configuration.
        /// </summary>
        private readonly Action onOptionsFailed;
        /// <summary>
        /// Command data used to list configurations in the dialogs and to read the plugin's current
        /// configurations.
        /// </summary>
        private readonly IRevitCommandData data;

        public SyncOccurrenceOptionsViewModel(Action<object> onToogleOptions, IRevitCommandData data, Action onInvalidOptionsSelected, ViewModelBase ownerWindow)
            : base(onToogleOptions, ownerWindow)
        {
            this.data = data;
            onOptionsFailed = onInvalidOptionsSelected;
        }

        /// <summary>
        /// Overrides the mask of offered options with these nine flags, combined by bitwise OR.
        /// </summary>
        public override OptionMask AvailableOptions => OptionMask.SubFFE | OptionMask.NotToBeModeled | OptionMask.RoomConfiguration | OptionMask.ArticleConfiguration | OptionMask.InstanceConfiguration | OptionMask.ArticleResponsibility | OptionMask.SynchronizeNotLinked | OptionMask.RandomMatching | OptionMask.LinkMatched;

        /// <summary>
        /// Each key gets the "revitplugin-" prefix, so these values are stored under keys distinct
        /// from the unprefixed ones.
        /// </summary>
        protected override IKey RegistryKeyHideSubFFE => Key.FFEOptionsHideSubFFE.WithPrefix(@"revitplugin-");
        protected override IKey RegistryKeyHideNotToBeModeled => Key.FFEOptionsHideNotToBeModeled.WithPrefix(@"revitplugin-");
        protected override IKey RegistryKeyArticleResponsibility => Key.ArticleResponsibility.WithPrefix(@"revitplugin-");
        /// <summary>
        /// Besides the prefix, the not-linked and link-matched keys also get the "-occurrences"
        /// suffix.
        /// </summary>
        protected override IKey RegKeySynchronizeNotLinked => Key.SynchronizeNotLinkedItems.WithPrefix(@"revitplugin-").WithSuffix(@"-occurrences");
        protected override IKey RegKeyRandomMatching =>  Key.MatchOccurrencesRandomly.WithPrefix(@"revitplugin-");
        protected override IKey RegKeyLinkMatched => Key.LinkMatchedItems.WithPrefix(@"revitplugin-").WithSuffix(@"-occurrences");

        public override DelegateCommand SelectUniqueRoomAttributeConfigurationCommand
        {
            get
            {
                // The ?? assignment builds the command only while the field is null, so every read
                // after the first returns the same instance.
                return selectUniqueRoomAttributeConfigurationCommand ?? (selectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                {
                    AttributeConfigurationSelectionViewModel viewModel = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowRoomAttributeConfigs = true });
                    DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
                    // A chosen configuration replaces SelectedRoomConfig; a null selection,
                    // including a dialog closed without a choice, keeps the old value and reports
                    // the error.
                    if (viewModel.RoomAttributeConfigs.SelectedConfiguration != null)
                    {
                        SelectedRoomConfig = viewModel.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                    }
                    else
                    {
                        OnInvalidConfigurationSelected();
                    }
                }));
            }
        }

        public override DelegateCommand SelectArticleAttributeConfigurationCommand
        {
            get
            {
                return selectArticleAttributeConfigurationCommand ?? (selectArticleAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                {
                    // Same flow as the room command, limited to article configurations and writing
                    // SelectedArticleConfig.
                    AttributeConfigurationSelectionViewModel viewModel = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowArticleAttributeConfigs = true });
                    DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
                    if (viewModel.ArticleAttributeConfigs.SelectedConfiguration != null)
                    {
                        SelectedArticleConfig = viewModel.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
                    }
                    else
                    {
                        OnInvalidConfigurationSelected();
                    }
                }));
            }
        }

        public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
                return selectInstanceAttributeConfigurationCommand ?? (selectInstanceAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                {
                    // Instance configurations come from the dialog's occurrence list, and the
                    // result goes to SelectedInstanceConfig.
                    AttributeConfigurationSelectionViewModel selectInstanceViewModel = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowOccurrenceAttributeConfigs = true });
                    DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, selectInstanceViewModel);
                    if (selectInstanceViewModel.OccurrenceAttributeConfigs.SelectedConfiguration != null)
                    {
                        SelectedInstanceConfig = selectInstanceViewModel.OccurrenceAttributeConfigs.SelectedConfiguration.Configuration;
                    }
                    else
                    {
                        OnInvalidConfigurationSelected();
                    }
                }));
            }
        }

        public override DelegateCommand OpenCategoryDialogCommand
        {
            get
            {
                // Opens the family category selector as a dialog; nothing is read back from its
                // view model here.
                return openCategoryDialogCommand ?? (openCategoryDialogCommand = new RevitDelegateCommand(o =>
                {
                    var viewModel = new FamilyCategorySelectorViewModel(data);
                    DialogService.CommonDialogService.ShowDialog<MultipleSelectorWindow>(OwnerViewModel, viewModel);
                }));
            }
        }

        /// <summary>
        /// Each Initialize method asks the plugin for its current configuration of one kind, for
        /// this command data.
        /// </summary>
        protected override AttributeConfiguration InitializeRoomConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
        }

        protected override AttributeConfiguration InitializeArticleConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
        }

        protected override AttributeConfiguration InitializeInstanceConfig()
        {
            return GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(data);
        }

        private void SelectConfiguration(AttributeConfigurationSelectionViewModel.Options selectConfigOptions, out AttributeConfiguration selectedConfiguration)
        {
            var viewModel = new AttributeConfigurationSelectionViewModel(data, selectConfigOptions);
            DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
            selectedConfiguration = viewModel.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
        }
        
        /// <summary>
        /// Shows the error box with a hand icon and then calls onOptionsFailed.
        /// </summary>
        private void OnInvalidConfigurationSelected()
        {
            DialogService.CommonDialogService.ShowMessageBox(OwnerViewModel, "No valid attribute configuration found! Please make sure that at least one valid configuration exists.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            onOptionsFailed();
        }
    }
}
