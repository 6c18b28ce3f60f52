using System.Windows;
using System.Windows.Controls;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Interaktionslogik für ArticleSyncWindow.xaml
    /// </summary>
    public partial class ArticleSyncWindow : Window
    {
        /// <summary>
        /// Command that is executed when the window is loaded.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        public ArticleSyncWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommand is optional; when nothing assigned it, loading the window does
            // nothing.
            if (this.LoadedCommand != null) { this.LoadedCommand.Execute(null); }
        }
    }
}
