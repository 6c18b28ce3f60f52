/*
 * Command set shared by equipment lists: linking articles, selecting, placing and deleting
 * equipment, loading and saving families, and opening, updating, adding to or deleting from
 * Galtenix.
 */
using Torvoza.MVVM;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using MVVM;

    public interface ISharedListCommandsProvider
    {
        DelegateCommand LinkArticleCommand { get; }

        DelegateCommand SelectEquipmentCommand { get; }

        DelegateCommand PlaceEquipmentCommand { get; }

        DelegateCommand DeleteEquipmentCommand { get; }

        DelegateCommand LoadFamilyCommand { get; }

        DelegateCommand SaveFamilyCommand { get; }

        DelegateCommand OpenEquipmentListInGaltenixCommand { get; }

        DelegateCommand DeleteFromGaltenixCommand { get; }

        DelegateCommand UpdateGaltenixCommand { get; }

        DelegateCommand AddToGaltenixCommand { get; }
    }
}
