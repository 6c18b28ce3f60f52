/*
 * Code-behind for a WPF user control that only builds its XAML content and accepts a data context
 * through the IView interface.
 */
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Interaktionslogik für ArticleSyncConfigurationView.xaml
    /// </summary>
    public partial class ArticleSyncConfigurationView : UserControl, IView
    {
        object IView.DataContext { set { this.DataContext = value; } }

        public ArticleSyncConfigurationView()
        {
            InitializeComponent();
        }
    }
}
