/*
 * Equipment list over Revit rooms. The constructor takes the plugin's current room attribute
 * configuration as the unique-room configuration. GetModelItems passes the filter, command data
 * and selection through to collect Room elements.
 */
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class RoomModelEquipmentListViewModel : ModelEquipmentListViewModel
    {
        public RoomModelEquipmentListViewModel(IRevitCommandData data, GaltenixRevitPlugin plugin, Galtenix.Addins.Classes.AttributeConfiguration articleAttributeConfiguration) : base(data, plugin, articleAttributeConfiguration)
        {
            UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
        }

        public override IEnumerable<Autodesk.Revit.DB.SpatialElement> GetModelItems(SyncViewModel.RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
        {
            // Only the Room type argument separates this from the space list.
            return RevitUtils.GetRevitElements<Room>(roomFilter, data, selection);
        }
    }
}
