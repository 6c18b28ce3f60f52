/*
 * An equipment list row that exposes a selection command and an enabled flag.
 */
using Torvoza.MVVM;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using MVVM;

    public interface IEquipmentListItem
    {
        DelegateCommand OnItemSelectedCommand { get; }
        bool IsEnabled { get; set; }
    }
}
