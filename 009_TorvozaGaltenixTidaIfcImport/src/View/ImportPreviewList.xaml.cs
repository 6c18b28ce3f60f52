/*
 * Code-behind for the import preview list control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Tida.IfcImport.View
{
    /// <summary>
    /// Interaction logic for ImportPreviewList.xaml
    /// </summary>
    public partial class ImportPreviewList : UserControl
    {
        public ImportPreviewList()
        {
            InitializeComponent();
        }
    }
}
