/*
 * Supplies the attribute configurations for rooms and for spaces, and takes its owning view model
 * through a write-only property.
 */
using Torvoza.MVVM;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Torvoza.Galtenix.Addins.Classes;
    using MVVM;

    public interface ISelectAttributeConfigurations
    {
        ViewModelBase OwnerViewModel { set; }

        AttributeConfiguration RoomAttributeConfiguration { get; }

        AttributeConfiguration SpaceAttributeConfiguration { get; }
    }
}
