/*
 * Sets up the generic room/zone synchronization view for galteNix rooms and ArchiCAD zones. It
 * supplies the UI texts, the default attribute pairs, the registry keys and the zone filter
 * choices, and it creates an ACSyncManager. Almost every member is either a fixed value or a
 * lookup on CSProject.CurrentInstance. The only state the class keeps is a room configuration
 * builder that is created the first time it is needed.
 */
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Classes;
namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    /// <summary>
    /// ViewModel for Zones
    /// </summary>
    public sealed class SyncZonesViewModel : SyncViewModelBase<AcZoneItem, Room>
    {

        /// <summary>
        /// All three arguments pass unchanged to SyncViewModelBase; the zone view model does no
        /// construction work of its own.
        /// </summary>
        public SyncZonesViewModel(AttributeConfiguration currentConfig, IExternalAttributeManager attribManager, IModelMethodsProvider<AcZoneItem> callbackHandler) : base(currentConfig, attribManager, callbackHandler)
        {
        }

        public override string Title
        {
            get { return "Synchronize zones"; }
        }

        public override bool EnableUpdateGaltenixItems
        {
            get { return true; }
        }

        public override bool UserHasWriteAccess
        {
            // Write access needs the current user's RoomRights to be exactly 1; any other value,
            // including a larger one, counts as no access.
            get { return CSProject.CurrentInstance.User.RoomRights == 1; }
        }

        public override bool UserCanChangeConfiguration
        {
            get { return true; }
        }

        public override bool IsWriteToGaltenixExpected
        {
            get { return true; }
        }

        public override string FilterLayoutName
        {
            get { return "RoomToAcZone"; }
        }

        public override string LabelUpdateGaltenixItems
        {
            get { return "Update galteNix rooms with zone properties"; }
        }

        public override string LabelUpdateExternalItems
        {
            get { return "Update ArchiCAD zone properties from galteNix"; }
        }

        public override string LabelNotLinkedGaltenixItems
        {
            get { return "Not linked rooms in galteNix (unable to updated): "; }
        }

        public override string LabelNotLinkedExternalItems
        {
            get { return "Not linked zones in ArchiCAD (will not be updated): "; }
        }

        public override string LabelExternalWarningMessage
        {
            get
            {
                // While SyncMatchResult is null the label is empty, so
                // DuplicateExternalApplication is never dereferenced on a missing result.
                if (SyncMatchResult == null) return string.Empty;
                return string.Format("Warning: Zones with duplicate ID/KEY in ArchiCAD (unable to update): {0}", SyncMatchResult.DuplicateExternalApplication.Count);
            }
        }

        public override string LabelGaltenixWarningMessage
        {
            get
            {
                if (SyncMatchResult == null) return string.Empty;
                return string.Format("Warning: Rooms with duplicate ID/KEY in galteNix (unable to update): {0}", SyncMatchResult.DuplicateGaltenix.Count);
            }
        }

        public override Visibility VisibilityExternalWarning
        {
            get
            {
                // The warning shows only when a match result exists and it holds at least one
                // duplicated zone; with 0 duplicates the warning is collapsed, even though the
                // label would read ": 0".
                return SyncMatchResult != null && SyncMatchResult.DuplicateExternalApplication.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override Visibility VisibilityGaltenixWarning
        {
            get
            {
                // Same rule as the zone warning, applied to duplicated galteNix rooms.
                return SyncMatchResult != null && SyncMatchResult.DuplicateGaltenix.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override bool IsFilterResultWindowEnabled
        {
            get { return true; }
        }

        public override System.Collections.Generic.IList<string> DefaultDbItemAttributes
        {
            // Default galteNix room attributes offered when no configuration has been saved yet.
            get { return new[] { "room_func_no", "arcitect_no", "full_name" }; }
        }

        /// <summary>
        /// ROOM_NUMBER and ROOM_NAME are the same two keys that AcZoneItem reads to build its
        /// "number - name" label.
        /// </summary>
        public override System.Collections.Generic.IList<string> DefaultExternalItemAttributes
        {
            get { return new[] { "ROOM_NUMBER", "ROOM_NAME" }; }
        }

        protected override AttributeConfigurationBuilder ConfigurationBuilder
        {
            // The builder is created on first access and kept in roomConfigBuilder, and it
            // receives the CSProject.CurrentInstance of that moment. DbItemBuilder below reads
            // CurrentInstance again on every call.
            get { return roomConfigBuilder ?? (roomConfigBuilder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance)); }
        }

        protected override DbItemBuilder<Room> DbItemBuilder
        {
            get { return CSProject.CurrentInstance.RoomBuilder; }
        }

        protected override IKey RegKeyDbItemFilterAttribute
        {
            // Every registry key in this class gets the same "archicad-addon-" prefix through
            // WithPrefix.
            get { return Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-"); }
        }

        protected override IKey RegKeyDbItemFilterValue
        {
            get { return Key.GaltenixRoomFilter.WithPrefix("archicad-addon-"); }
        }

        protected override IKey RegKeyExternalItemFilter
        {
            get { return Key.ModelRoomFilter.WithPrefix("archicad-addon-"); }
        }

        protected override IKey RegKeyUpdateGaltenixItems
        {
            get { return Key.UpdateRoom.WithPrefix("archicad-addon-"); }
        }

        protected override IKey RegKeyClearOnlyInGaltenix
        {
            get { return Key.ClearGaltenixRooms.WithPrefix("archicad-addon-"); }
        }

        protected override string ExternalToolName
        {
            get { return "ArchiCAD"; }
        }

        protected override string GaltenixElementName
        {
            get { return "Room"; }
        }

        protected override string ConfigEditorTitle
        {
            get { return "Room <-> Zone configuration"; }
        }

        protected override string ExternalElementName
        {
            get { return "zone"; }
        }

        protected override string ProgressTextExtractDbItems
        {
            get { return "Getting rooms from galteNix..."; }
        }

        protected override string ProgressTextExtractModelItems
        {
            get { return "Getting zones from ArchiCAD..."; }
        }

        protected override string ProgressTextSynchronizing
        {
            get { return "Updating zones/rooms..."; }
        }

        protected override bool IsOneToManySyncAllowed
        {
            // Each galteNix room may link to only one zone; duplicates on either side are reported
            // rather than synchronized.
            get { return false; }
        }

        protected override System.Collections.Generic.IEnumerable<ModelItemFilter> GetAllExternalItemFilters()
        {
            // Each filter pairs a GetZoneOption with the text shown for it: the whole project, the
            // current floor, or the current selection.
            return new[]
                {
                    new ModelItemFilter(GetZoneOption.AllInProject, "All zones in the model"),
                    new ModelItemFilter(GetZoneOption.CurrentFloor, "Zones on current floor"),
                    new ModelItemFilter(GetZoneOption.Selected, "Selected zones")
                };
        }

        protected override SyncManagerBase<AcZoneItem, Room> GetSyncManager(AttributeConfiguration config)
        {
            // Each call returns a new ACSyncManager bound to the configuration passed in; no
            // manager is kept between calls.
            return new ACSyncManager<AcZoneItem, Room>(config);
        }

        /// <summary>
        /// Backing field for ConfigurationBuilder; it is null until that property is first read.
        /// </summary>
        private RoomAttributeConfigurationBuilder roomConfigBuilder;
    }
}
