/*
 * Gathers Revit rooms picked by a filter setting, the command data and the current selection, and
 * wraps each room as a RevitSpatialElement for synchronisation.
 */
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Addins.Classes;

using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class ModelRoomsProvider : IModelItemsProvider<RevitSpatialElement>
    {
        private readonly SyncViewModel.RevitObjectFilter roomFilter;
        private readonly IRevitCommandData data;
        private readonly Selection selection;

        public ModelRoomsProvider(SyncViewModel.RevitObjectFilter roomFilter, IRevitCommandData data, Selection selection)
        {
            this.roomFilter = roomFilter;
            this.data = data;
            this.selection = selection;
        }

        public IEnumerable<RevitSpatialElement> GetModelItems()
        {
            // The filter's Index is cast straight to RevitObjectFilterType, so index values must
            // follow that enum's order. The result is cast to IList<Room>, and each room is
            // wrapped lazily as the sequence is read.
            return ((IList<Room>)RevitUtils.GetRevitElements<Room>((SyncViewModel.RevitObjectFilter.RevitObjectFilterType)this.roomFilter.Index, this.data, this.selection)).Select(r => new RevitSpatialElement(r));
        }
    }
}
