using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Shows a synchronization match (SyncFilterResultViewModelBase): linked items, items only in
    /// galteNix and items only in the model.
    /// </summary>
    public partial class SyncFilterResultWindow : Window
    {
        public SyncFilterResultWindow()
        {
            InitializeComponent();
        }
    }
}
