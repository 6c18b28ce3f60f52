/*
 * A WPF window that builds its XAML-declared layout when constructed and closes itself when the
 * cancel handler runs.
 */
using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for SyncMatchPreviewWindow.xaml
    /// </summary>
    public partial class SyncMatchPreviewWindow : Window
    {
        public SyncMatchPreviewWindow()
        {
            // Creates the controls declared in the XAML, so none of them exist before this call.
            InitializeComponent();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
