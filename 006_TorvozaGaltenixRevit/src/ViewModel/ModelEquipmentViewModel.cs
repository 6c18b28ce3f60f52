/*
 * Equipment view model for one room that plugs a ModelEquipmentListViewModel into
 * EquipmentViewModelBase. The same list view model serves two roles: it is the shared list
 * commands provider, and it is the source of the article attribute configuration. Clone builds a
 * sibling for another Revit spatial element that keeps the same list and room.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<ModelEquipmentViewModel>
    {

        #region Variables

        /// <summary>
        /// Kept with its concrete type so the overrides below can read
        /// ArticleAttributeConfiguration.
        /// </summary>
        private readonly ModelEquipmentListViewModel equipmentListViewModel;

        #endregion

        #region Init

        public ModelEquipmentViewModel(ModelEquipmentListViewModel vm, AbstractRoom room, Autodesk.Revit.DB.SpatialElement revitRoom) : base(vm, room, revitRoom)
        {
            equipmentListViewModel = vm;
        }

        #endregion

        #region Properties

        protected override ISharedListCommandsProvider RevitEquipmentListVM
        {
            get { return equipmentListViewModel; }
        }

        protected override AttributeConfiguration ArticleConfiguration
        {
            get { return equipmentListViewModel.ArticleAttributeConfiguration; }
        }
 
        #endregion

        #region Instance Methods

        public ModelEquipmentViewModel Clone(Autodesk.Revit.DB.SpatialElement revitRoom)
        {
            return new ModelEquipmentViewModel(equipmentListViewModel, GaltenixRoom, revitRoom);
        }

        #endregion
    }
}
