using System.Windows.Input;

namespace Torvoza.MVVM
{
    /// <summary>
    /// One entry of a context menu bound to a view model: header text, the command it runs and the
    /// parameter passed to it.
    /// </summary>
    public class ContextMenuItemViewModel : ViewModelBase
    {
        private bool isChecked;

        public ContextMenuItemViewModel(string header, ICommand command)
        {
            Header = header;
            Command = command;
        }

        /// <summary>An entry whose command gets the parameter (usually the row the menu belongs to).</summary>
        public ContextMenuItemViewModel(string header, ICommand command, object parameter) : this(header, command)
        {
            Parameter = parameter;
        }

        /// <summary>A separator (no header, no command).</summary>
        public ContextMenuItemViewModel()
        {
        }

        public string Header { get; private set; }

        /// <summary>Entries of the submenu this entry opens (null when it has none).</summary>
        public System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel> SubMenuItems { get; set; }

        public ICommand Command { get; private set; }

        public object Parameter { get; set; }

        public bool IsBold { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
