using System.Windows.Controls;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for EquipmentListOptions.xaml
    /// </summary>
    public partial class EquipmentListOptions   
    {
        /// <summary>
        /// Only loads the XAML; any behaviour comes from the DataContext it is given.
        /// </summary>
        public EquipmentListOptions()
        {           
            this.InitializeComponent();
        }
    }
}
