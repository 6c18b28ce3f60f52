/*
 * Code-behind for a settings edit window that turns button clicks, the Escape and Return keys and
 * the Loaded event into the Ok, Cancel, Undo and Displayed events. It keeps no state of its own
 * and leaves all handling to subscribers.
 */
using System.Windows;
using System.Windows.Input;

using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
    public partial class SettingsEditView : Window, IEditView
    {
        #region Events

        public event System.Action Ok;
        public event System.Action Cancel;
        public event System.Action Undo;
        public event System.Action Displayed;

        #endregion

        public SettingsEditView()
        {
            InitializeComponent();
            // Displayed fires on the window's Loaded event, once its content has been laid out.
            Loaded += (sender, args) => {
                Displayed();
            };
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            Ok();
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void SettingsEditView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // A key press is either Escape or Return, so at most one of Cancel and Ok fires per
            // press.
            if (e.Key == Key.Escape)
            {
                Cancel();
            }
            if (e.Key == Key.Return)
            {
                Ok();
            }
        }

        private void ButtonBase_OnClickUndo(object sender, RoutedEventArgs e)
        {
            Undo();
        }
    }

}
