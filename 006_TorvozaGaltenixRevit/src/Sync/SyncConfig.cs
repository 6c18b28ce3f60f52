using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.ViewModel;

namespace Torvoza.Galtenix.Revit.Sync.SpatialElement
{
    /// <summary>
    /// The choices of one synchronization run, taken from the sync window.
    /// </summary>
    public class SyncConfig
    {
        public SyncConfig(SyncViewModel viewModel, AttributeConfiguration attributeConfiguration)
        {
            ViewModel = viewModel;
            AttributeConfiguration = attributeConfiguration;
            UpdateRoom = true;
        }

        public SyncViewModel ViewModel { get; private set; }
        public AttributeConfiguration AttributeConfiguration { get; private set; }
        public Phase CurrentPhase { get; set; }

        /// <summary>Write the linked galteNix values to the model elements.</summary>
        public bool UpdateRoom { get; set; }
        public bool AddGaltenixRoomToSchedule { get; set; }
        public bool ClearGaltenixValues { get; set; }
        public bool RemoveUnlinkedRevitRooms { get; set; }
        public bool ClearRevitValues { get; set; }
        public bool UploadPictures { get; set; }
        public bool DeletePictures { get; set; }
        public bool DoNotDeleteViews { get; set; }
        public bool GenerateKeyPlanView { get; set; }
        public bool GenerateDetailCeilingPlanView { get; set; }
    }
}
