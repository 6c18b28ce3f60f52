/*
 * A user control with no code beyond setup, and IView.DataContext writes through to the control's
 * own DataContext.
 */
using Torvoza.Galtenix.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for UsersListView.xaml
    /// </summary>
    public partial class UsersListView : UserControl, IView
    {
        public UsersListView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
