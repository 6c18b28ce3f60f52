/*
 * Code-behind for a window whose content is defined in its XAML.
 */
using System.Windows;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public partial class SyncOccurrencesWindow : Window
    {
        public SyncOccurrencesWindow()
        {
            InitializeComponent();
        }
    }
}
