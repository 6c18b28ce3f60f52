/*
 * Adapts the generic link view model to connect one ArchiCAD zone item to project rooms grouped by
 * room levels. The base class does the linking work and reads from this class the room and
 * room-level builders, a lazily created attribute configuration builder, prefixed registry keys
 * for saved filter and level settings, default list columns, and a level filter query. Links are
 * one-to-one, and write access depends on the current user's room rights.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public class LinkZoneViewModel : LinkViewModelBase<AcZoneItem, Room, RoomLevel>
	{
        private AttributeConfigurationBuilder configBuilder;

		/// <summary>
		/// The base class takes a collection of external items, so the single zone is wrapped in a
		/// one-element array.
		/// </summary>
		public LinkZoneViewModel(AcZoneItem externalItem, bool isExternalItemNew,
			IExternalAttributeManager attribManager, IModelMethodsProvider<AcZoneItem> modelAgent)
			: base(new AcZoneItem[] { externalItem }, isExternalItemNew, attribManager, modelAgent)
		{
		}

        public override string DialogTitle => string.Empty;
		/// <summary>
		/// Only a RoomRights value of exactly 1 grants write access; any other value denies it.
		/// </summary>
		public override bool UserHasGaltenixWriteAccess => CSProject.CurrentInstance.CurrentUser.RoomRights == 1;
		public override bool IsWriteToGaltenixExpected => true;

        /// <summary>
        /// Each of the four registry keys uses the same "archicad-addon-" prefix.
        /// </summary>
        protected override Torvoza.Galtenix.Classes.Registry.IKey RegKeyDbItemsFilterAttribute =>
            Torvoza.Galtenix.Classes.Registry.Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-");
        protected override Torvoza.Galtenix.Classes.Registry.IKey RegKeyDbItemsFilterValue =>
            Torvoza.Galtenix.Classes.Registry.Key.GaltenixRoomFilter.WithPrefix("archicad-addon-");

        protected override Torvoza.Galtenix.Classes.Registry.IKey RegKeySelectedLevel =>
            Torvoza.Galtenix.Classes.Registry.Key.GaltenixLinkRoomLastLevel.WithPrefix("archicad-addon-");
        protected override Torvoza.Galtenix.Classes.Registry.IKey RegKeyUpdateDbItemFlag =>
            Torvoza.Galtenix.Classes.Registry.Key.UpdateRoomWhenLink.WithPrefix("archicad-addon-");

        protected override string RegKeyGridListSaver => "LinkRoomWindow";

        protected override DbItemBuilder<Room> DbItemBuilder => CSProject.CurrentInstance.RoomBuilder;

		protected override DbItemBuilder<RoomLevel> DbLevelItemBuilder => CSProject.CurrentInstance.RoomLevelBuilder;
		/// <summary>
		/// The builder is created on first read, stored in configBuilder, and reused on later
		/// reads.
		/// </summary>
		protected override AttributeConfigurationBuilder ConfigurationBuilder => configBuilder
            ?? (configBuilder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance));


        protected override IConvertible OptionGetAllExternalItems => GetZoneOption.AllInProject;

        protected override string DbItemName => "room";
		protected override string ExternalToolName => "ArchiCAD";
		protected override string ConfigEditorTitle => "Room <-> Zone configuration";
		protected override string DbColumnNameAttributeId => "id";
		protected override bool IsOneToManyLinkAllowed => false;
		protected override string DbLevelNameKey => "full_room_level_no_and_name";

        /// <summary>
        /// A new dictionary is built on every read, so a caller that changes it does not affect
        /// later reads.
        /// </summary>
        protected override Dictionary<string, int?> DefaultItemListColumns =>
            new Dictionary<string, int?> {
                { "room_func_no", 80 },
                { "full_name", 120 },
                { "programmed_sqm", 60 }
            };

        protected override DbFilter ToBeModeledItemsFilter =>
            null;

		protected override string GetDbItemFilterByLevelQuery(string paramName) => 
            string.Format(@"(level = {0} OR level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id={0}))", paramName);

		/// <summary>
		/// Each call returns a new sync manager bound to the configuration it is given.
		/// </summary>
		protected override ACSyncManager<AcZoneItem, Room> GetNewSyncManager(AttributeConfiguration currentConfig) =>
			new ACSyncManager<AcZoneItem, Room>(currentConfig);
	}
}
