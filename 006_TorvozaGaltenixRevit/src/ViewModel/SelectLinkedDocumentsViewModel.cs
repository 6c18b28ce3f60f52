using System.Collections.Generic;
using System.Windows.Controls;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The linked-model selection of the "create from linked models" commands: the linked models
    /// (tick the ones to copy from) and the configurations to use; OK or Cancel.
    /// </summary>
    public class SelectLinkedDocumentsViewModel : ViewModelBase
    {
        public SelectLinkedDocumentsViewModel(IList<Classes.LinkedModelInfo> linkedModels, ISelectAttributeConfigurations configurations)
        {
            LinkedModels = linkedModels;
            Configurations = configurations;
            configurations.OwnerViewModel = this;
            OKCommand = new DelegateCommand(o => { DialogResult = true; Close(); });
            CancelCommand = new DelegateCommand(o => { DialogResult = false; Close(); });
        }

        public IList<Classes.LinkedModelInfo> LinkedModels { get; private set; }
        public ISelectAttributeConfigurations Configurations { get; private set; }

        /// <summary>The configurations' view (its DataContext is the configurations' view model).</summary>
        public UserControl ConfigurationsView
        {
            get
            {
                var room = Configurations as SelectRoomAttributeConfigurationViewModel;
                return room != null ? room.View : ((SelectRoomAndSpaceAttributeConfigurationsViewModel)Configurations).View;
            }
        }

        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
    }
}
