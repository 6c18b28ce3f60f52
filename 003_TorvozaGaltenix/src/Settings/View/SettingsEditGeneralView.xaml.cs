/*
 * Raises Displayed when WPF loads the view and turns its three buttons into Ok, Undo and Close
 * events for the owner.
 */
using Torvoza.Galtenix.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for SettingsEditGeneralView.xaml
    /// </summary>
    public partial class SettingsEditGeneralView : UserControl, IEditView
    {
        public SettingsEditGeneralView()
        {
            InitializeComponent();

            // Loaded can fire again when the control re-enters the visual tree, and it raises
            // Displayed each time.
            Loaded += (sender, args) => Displayed();
        }

        public event Action Ok;
        public event Action Cancel;
        public event Action Undo;
        public event Action Displayed;
        public event Action Close;

        void IEditView.Close()
        {
            
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Ok();
        }

        private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
        {
            this.Undo();
        }

        private void ButtonBase_OnClick3(object sender, RoutedEventArgs e)
        {
            // Inside the class, Close names the event rather than the explicit IEditView.Close
            // method, so this line raises the Close event.
            Close();
        }

        void NoOp()
        {
            Cancel();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
