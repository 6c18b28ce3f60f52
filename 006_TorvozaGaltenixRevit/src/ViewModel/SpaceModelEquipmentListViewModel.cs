/*
 * Equipment list over Revit spaces. The constructor stores the plugin's current space attribute
 * configuration in the UniqueRoomAttributeConfiguration property. GetModelItems collects Space
 * elements with the given filter, command data and selection.
 */
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SpaceModelEquipmentListViewModel : ModelEquipmentListViewModel
    {
        public SpaceModelEquipmentListViewModel(IRevitCommandData data, GaltenixRevitPlugin plugin, Galtenix.Addins.Classes.AttributeConfiguration articleAttributeConfiguration) : base(data, plugin, articleAttributeConfiguration)
        {
            UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
        }

        public override IEnumerable<Autodesk.Revit.DB.SpatialElement> GetModelItems(SyncViewModel.RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
        {
            // Only the Space type argument separates this from the room list.
            return RevitUtils.GetRevitElements<Space>(roomFilter, data, selection);
        }
    }
}
