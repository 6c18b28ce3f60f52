/*
 * Code-behind for the import view. Once the hosted Windows Forms area has loaded, it hands its
 * viewer control to the view model, provided the data context is a TidaImportViewModel.
 */
using Torvoza.Galtenix.Tida.IfcImport.Command;
using Torvoza.Galtenix.Tida.IfcImport.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Torvoza.Galtenix.Tida.IfcImport.View
{
    /// <summary>
    /// Interaction logic for TidaImportView.xaml
    /// </summary>
    public partial class TidaImportView : UserControl
    {
        public TidaImportView()
        {
            InitializeComponent();
        }

        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            TidaImportViewModel vm = DataContext as TidaImportViewModel;
            if (vm != null)
                vm.Viewer = this.viewer;
        }
    }
}
