/*
 * A user control with no code of its own beyond setup, and IView.DataContext writes through to the
 * control's DataContext.
 */
using Torvoza.Galtenix.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for SettingsDialogView.xaml
    /// </summary>
    public partial class SettingsDialogView : UserControl, IView
    {
        public SettingsDialogView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
