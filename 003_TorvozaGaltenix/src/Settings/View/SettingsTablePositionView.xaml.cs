/*
 * Turns two button clicks into parameterless Up and Down events, and the owner decides what they
 * do.
 */
using Torvoza.Galtenix.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for SettingsTablePositionView.xaml
    /// </summary>
    public partial class SettingsTablePositionView : UserControl, IView
    {
        public SettingsTablePositionView()
        {
            InitializeComponent();
        }

        public event Action Up;
        public event Action Down;

        /// <summary>
        /// The handler names carry no direction: this first handler raises Down, and
        /// ButtonBase_OnClick2 raises Up.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Down.Invoke();
        }

        private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
        {
            Up.Invoke();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
