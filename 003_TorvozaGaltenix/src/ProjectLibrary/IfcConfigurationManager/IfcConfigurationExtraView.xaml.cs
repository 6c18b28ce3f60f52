/*
 * Code-behind for the dialog that ConfigurationItemViewModel.OpenExtraProperties opens; it only
 * loads its XAML content.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    using System.Windows;
    using System.Windows.Threading;

    public partial class IfcConfigurationExtraView : Window
    {
        public IfcConfigurationExtraView()
        {
            this.InitializeComponent();
        }
    }
}
