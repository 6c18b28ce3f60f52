/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public partial class EquipmentListOptions : UserControl
    {
        public EquipmentListOptions()
        {
            InitializeComponent();
        }
    }
}
