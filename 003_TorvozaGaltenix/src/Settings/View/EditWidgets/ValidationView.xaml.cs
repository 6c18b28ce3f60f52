/*
 * Code-behind for a validation view; it only loads its XAML and marks itself as a view.
 */
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaktionslogik für ValidationView.xaml
    /// </summary>
    public partial class ValidationView : UserControl, IView
    {
        public ValidationView()
        {
            InitializeComponent();
        }
    }
}
