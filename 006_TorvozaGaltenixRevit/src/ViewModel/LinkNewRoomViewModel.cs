using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The link dialog for a room, space or area the user just added while changes are tracked. It
    /// is shown modally from the updater, so the Revit work runs at once on the updater's data; the
    /// element is new, so linking always creates its link.
    /// </summary>
    public class LinkNewRoomViewModel : LinkRoomViewModel
    {
        private readonly IRevitCommandData data;

        /// <exception cref="ModelNameAttribute.ModelNameNotSetException">the configuration maps the model name and it is not set</exception>
        public LinkNewRoomViewModel(IRevitCommandData data, SpatialElement spatialElement)
        {
            this.data = data;
            SetCurrentSelectedRevitRoom(data, spatialElement);
        }

        protected override void LinkRoom(bool newGaltenixItem)
        {
            LinkRoom(true, newGaltenixItem, data);
        }

        protected override void UnlinkRoom(object o)
        {
            UnlinkRoom(data);
        }

        protected override void RefreshCurrentList()
        {
            RefreshCurrentList(data);
        }
    }

    /// <summary>
    /// The link dialog for an element already in the model (Link room command). The window is
    /// modeless, so its Revit work is queued to Revit's idling callback.
    /// </summary>
    public class LinkExistingRoomViewModel : LinkRoomViewModel
    {
        /// <exception cref="ModelNameAttribute.ModelNameNotSetException">the configuration maps the model name and it is not set</exception>
        public LinkExistingRoomViewModel(IRevitCommandData data, SpatialElement spatialElement)
        {
            SetCurrentSelectedRevitRoom(data, spatialElement);
        }

        protected override void LinkRoom(bool newGaltenixItem)
        {
            RevitTaskExecutor.ExecuteInTransaction("Link room", d => LinkRoom(false, newGaltenixItem, d), this);
        }

        protected override void UnlinkRoom(object o)
        {
            RevitTaskExecutor.ExecuteInTransaction("Unlink room", d => UnlinkRoom(d), this);
        }

        protected override void RefreshCurrentList()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => RefreshCurrentList(new RevitIdelingCommandData(ui.ActiveUIDocument.Document)), this,
                "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
    }
}
