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

        public string Header { get; private set; }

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
