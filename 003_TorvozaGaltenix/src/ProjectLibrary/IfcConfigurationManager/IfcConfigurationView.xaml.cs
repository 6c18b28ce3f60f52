/*
 * Code-behind for a view that initialises its view model once it loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// Interaction logic for IfcConfigurationView.xaml
    /// </summary>
    public partial class IfcConfigurationView : UserControl
    {
        public IfcConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire more than once, so Init may run repeatedly; DataContext must already be
        /// an IfcConfigurationViewModel.
        /// </summary>
        private void IfcConfiguration_Loaded(object sender, RoutedEventArgs e)
        {
            ((IfcConfigurationViewModel) DataContext).Init();
        }
    }
}
