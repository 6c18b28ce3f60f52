/*
 * View model for a user control that picks one room and one space attribute configuration and
 * lists how the two match. It sets itself as the view's data context and recomputes the match
 * descriptions at construction and after each change. Each select command opens the shared
 * configuration selection dialog, limited to one kind and owned by OwnerViewModel. When the user
 * picks a configuration, the command replaces the current one, announces its name and refreshes
 * the matches.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.MVVM;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectRoomAndSpaceAttributeConfigurationsViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        /// <summary>
        /// Handed to each selection dialog's view model so the dialog can list configurations.
        /// </summary>
        private readonly IRevitCommandData commandData;

        public SelectRoomAndSpaceAttributeConfigurationsViewModel(UserControl view, AttributeConfiguration roomConfiguration, AttributeConfiguration spaceConfiguration, IRevitCommandData commandData)
        {
            View = view;
            View.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            SpaceAttributeConfiguration = spaceConfiguration;
            this.commandData = commandData;
            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
            SelectSpaceAttributeConfigurationCommand = new DelegateCommand(SelectSpaceAttributeConfiguration);
            // Computed here so the match list is filled before any selection is made.
            RefreshMatches();
        }

        /// <summary>
        /// Settable only from outside; it is passed as the owner when the selection dialogs are
        /// shown.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        public AttributeConfiguration RoomAttributeConfiguration { get; private set; }
        /// <summary>
        /// Gives an empty string when no configuration is set, so the bound text is blank rather
        /// than null.
        /// </summary>
        public string RoomAttributeConfigurationName => RoomAttributeConfiguration != null ? RoomAttributeConfiguration.Name : string.Empty;
        public AttributeConfiguration SpaceAttributeConfiguration { get; private set; }
        public string SpaceAttributeConfigurationName => SpaceAttributeConfiguration != null ? SpaceAttributeConfiguration.Name : string.Empty;

        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }
        public DelegateCommand SelectSpaceAttributeConfigurationCommand { get; private set; }
        public UserControl View { get; private set; }
        public IEnumerable<AttributeConfigurationMatchDescription> MatchDescriptions { get; private set; }

        /// <summary>
        /// Builds a new matcher on each call and raises the change for MatchDescriptions so the
        /// bound list is redrawn.
        /// </summary>
        private void RefreshMatches()
        {
            var matcher = new RoomAndSpaceAttributeConfigurationMatcher();
            MatchDescriptions = matcher.GetConfigurationMatchDescriptions(RoomAttributeConfiguration, SpaceAttributeConfiguration);
            Notify(() => MatchDescriptions);
        }

        private void SelectRoomAttributeConfiguration(object param)
        {
            // Only room configurations are offered in this dialog.
            var viewModel = new AttributeConfigurationSelectionViewModel(commandData, new AttributeConfigurationSelectionViewModel.Options { ShowRoomAttributeConfigs = true });
            DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
            // If the dialog closes with nothing selected, the current configuration is kept, like
            // the null-checked path in the options view
            // model.
            var selectedRoom = viewModel.RoomAttributeConfigs.SelectedConfiguration;
            if (selectedRoom == null)
                return;
            RoomAttributeConfiguration = selectedRoom.Configuration;
            // The name is derived from RoomAttributeConfiguration, so its change is announced
            // after the property is set; the match list is then rebuilt from both current
            // configurations.
            OnPropertyChanged("RoomAttributeConfigurationName");
            RefreshMatches();
        }

        private void SelectSpaceAttributeConfiguration(object param)
        {
            // Only space configurations are offered in this dialog.
            var viewModel = new AttributeConfigurationSelectionViewModel(commandData, new AttributeConfigurationSelectionViewModel.Options { ShowSpaceAttributeConfigs = true });
            DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
            // Same as the room path; a cancelled dialog with no selection
            // keeps the current configuration.
            var selectedSpace = viewModel.SpaceAttributeConfigs.SelectedConfiguration;
            if (selectedSpace == null)
                return;
            SpaceAttributeConfiguration = selectedSpace.Configuration;
            // Announces the derived space name, then rebuilds the matches with the new space and
            // the unchanged room configuration.
            OnPropertyChanged("SpaceAttributeConfigurationName");
            RefreshMatches();
        }
    }
}
