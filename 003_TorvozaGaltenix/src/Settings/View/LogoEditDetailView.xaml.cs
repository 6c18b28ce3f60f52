/*
 * Passes three button clicks on as the parameterless Save, Close and Undo events and holds no
 * state or logic of its own. Each event needs a subscriber before its button is used, because
 * Invoke on an event with no handlers throws NullReferenceException.
 */
using Torvoza.Galtenix.MVVM;
using Torvoza.Galtenix.View.LogDialog;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for LogoEditDetailView.xaml
    /// </summary>
    public partial class LogoEditDetailView : UserControl, IView
    {
        public LogoEditDetailView()
        {
            InitializeComponent();
        }

        public event Action Save;
        public event Action Close;
        public event Action Undo;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Save.Invoke();
        }

        private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
        {
            Close.Invoke();
        }

        private void ButtonBase_OnClick3(object sender, RoutedEventArgs e)
        {
            Undo.Invoke();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
