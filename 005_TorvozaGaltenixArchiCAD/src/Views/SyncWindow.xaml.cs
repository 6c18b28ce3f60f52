using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD.Views
{
    /// <summary>
    /// Interaction logic for SyncWindow.xaml
    /// </summary>
    public partial class SyncWindow : Window
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public SyncWindow()
        {
            InitializeComponent();
        }
    }
}
