/*
 * View model for a user control that picks a single room attribute configuration. It binds itself
 * as the view's data context and opens the shared selection dialog, limited to room
 * configurations, to replace the current one.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.MVVM;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectRoomAttributeConfigurationViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        private readonly IRevitCommandData commandData;

        public SelectRoomAttributeConfigurationViewModel(UserControl view, AttributeConfiguration roomConfiguration, IRevitCommandData commandData)
        {
            View = view;
            View.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            this.commandData = commandData;
            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
        }

        /// <summary>
        /// Set from outside and passed as the owner of the selection dialog.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        public AttributeConfiguration RoomAttributeConfiguration { get; private set; }
        /// <summary>
        /// Always null, because this control chooses rooms only while the interface also asks for a
        /// space configuration.
        /// </summary>
        public AttributeConfiguration SpaceAttributeConfiguration => null;
        /// <summary>
        /// Gives an empty string when no configuration is set.
        /// </summary>
        public string RoomAttributeConfigurationName => RoomAttributeConfiguration != null ? RoomAttributeConfiguration.Name : string.Empty;
        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }

        public UserControl View { get; private set; }

        private void SelectRoomAttributeConfiguration(object param)
        {
            // Only room configurations are offered in the dialog.
            var viewModel = new AttributeConfigurationSelectionViewModel(commandData, new AttributeConfigurationSelectionViewModel.Options { ShowRoomAttributeConfigs = true });
            DialogService.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel);
            // A dialog closed without a selection keeps the configuration chosen before.
            if (viewModel.RoomAttributeConfigs.SelectedConfiguration == null)
                return;
            RoomAttributeConfiguration = viewModel.RoomAttributeConfigs.SelectedConfiguration.Configuration;
            // Announces the derived name so the view updates; unlike the room-and-space control,
            // no match list is kept here.
            OnPropertyChanged("RoomAttributeConfigurationName");
        }
    }
}
