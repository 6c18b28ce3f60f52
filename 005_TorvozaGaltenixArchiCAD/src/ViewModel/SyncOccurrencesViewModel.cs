/*
 * Adapts the shared occurrence-sync view model to ArchiCAD, where zones act as rooms and
 * library-part objects act as both articles and instances. The base class reads the overridden
 * providers, cache builders, registry keys and sync managers, and calls ExecuteInTransaction to
 * run its work inside paired database and ArchiCAD transactions. The options view model and the
 * filter-result command are created on first access and kept, while most other providers are
 * rebuilt on every property read. The options callback decides whether a full re-match or only a
 * dialog refresh follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public class SyncOccurrencesViewModel : SyncOccurrencesViewModelBase<ACObjectItem, ACObjectItem, AcZoneItem>
	{
		private readonly ACCallbackHandler callbackHandler;

		private readonly AcExternalArticleAttributeManager articleAttributeManager;

		private readonly AcExternalInstanceAttributeManager instanceAttributeManager;

		private SyncOccurencesOptionsViewModel optionsWindow;

		private DelegateCommand showFilterResultWindowCommand;

		public SyncOccurrencesViewModel(AcExternalRoomAttributeManager roomAttributeManager, AcExternalArticleAttributeManager articleAttributeManager, AcExternalInstanceAttributeManager instanceAttributeManager, ACCallbackHandler callbackHandler)
			: base(articleAttributeManager, articleAttributeManager, roomAttributeManager)
		{
			this.callbackHandler = callbackHandler;
			this.articleAttributeManager = articleAttributeManager;
			this.instanceAttributeManager = instanceAttributeManager;
		}

		/// <summary>
		/// Created on first access and kept. It can run only after a match exists. The room and
		/// article attribute lists start from the selected configurations and get any mandatory
		/// keys they lack. Single throws if the manager does not hold exactly one definition with
		/// that StringId.
		/// </summary>
		public override DelegateCommand ShowFilterResultWindowCommand => showFilterResultWindowCommand ?? (showFilterResultWindowCommand = new DelegateCommand(delegate
		{
			// Maps the room attribute ids that are always shown to their column captions.
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{ "ROOM_NUMBER", "Zone No." },
				{ "ROOM_NAME", "Zone Name" }
			};
			List<IExternalAttributeDefinition> roomAttributes = (from e in Options.SelectedRoomConfig.Elements.Where((AttributeConfigurationElement e) => e.ExternalAttributeDefinition != null)
				select e.ExternalAttributeDefinition).ToList();
			dictionary.Keys.Where((string dKey) => !roomAttributes.Any((IExternalAttributeDefinition a) => dKey.Equals(a.StringId))).ForEach(delegate(string dKey)
			{
				roomAttributes.Add(base.RoomAttributeManager.GetAllExternalAttributeDefinitions().Single((IExternalAttributeDefinition a) => dKey.Equals(a.StringId)));
			});
			// The library-part name key is always shown, with an empty caption.
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>
			{
				{ "__LIBPART_NAME__", string.Empty }
			};
			List<IExternalAttributeDefinition> articleAttributes = (from e in Options.SelectedArticleConfig.Elements.Where((AttributeConfigurationElement e) => e.ExternalAttributeDefinition != null)
				select e.ExternalAttributeDefinition).ToList();
			dictionary2.Keys.Where((string dKey) => !articleAttributes.Any((IExternalAttributeDefinition a) => dKey.Equals(a.StringId))).ForEach(delegate(string dKey)
			{
				articleAttributes.Add(base.ArticleAttributeManager.GetAllExternalAttributeDefinitions().Single((IExternalAttributeDefinition a) => dKey.Equals(a.StringId)));
			});
			// Instance columns are passed as raw keys only, not looked up as definitions.
			Dictionary<string, string> instanceAttributes = new Dictionary<string, string>
			{
				{ "__OBJECT_INFO__", string.Empty }
			};
			OccurrencesSyncFilterResultViewModel<ACObjectItem, ACObjectItem, AcZoneItem> viewModel = new OccurrencesSyncFilterResultViewModel<ACObjectItem, ACObjectItem, AcZoneItem>(GetExternalInstanceType, base.MatchResult, base.InstanceAttributeManager, articleAttributes, roomAttributes, dictionary, dictionary2, instanceAttributes, "ArchiCAD");
			DialogServiceBase.CommonDialogService.ShowDialog<SyncMatchPreviewWindow>(this, viewModel);
		}, (object o) => base.MatchResult != null));

		/// <summary>
		/// The close callback leaves options mode and then checks the changed-option flags. A flag
		/// outside the 0xC bits forces a full re-match; for example 0x10 &amp; 0xFFF3 = 0x10 calls
		/// RefreshMatch. If only 0x4 or 0x8 changed, 4 &amp; 0xFFF3 = 0, so only the dialog is
		/// refreshed. If no flag changed, nothing happens.
		/// </summary>
		public override OptionsViewModelBase Options => optionsWindow ?? (optionsWindow = new SyncOccurencesOptionsViewModel((AcExternalRoomAttributeManager)(object)base.RoomAttributeManager, articleAttributeManager, instanceAttributeManager, delegate
		{
			base.InOptionsMode = false;
			if (((int)Options.ChangedOptions & 0xFFF3) != 0)
			{
				base.RefreshMatch();
			}
			else if (((int)Options.ChangedOptions & 0xC) != 0)
			{
				base.RefreshDialogOnly();
			}
		}, this));

		public override bool EnableUpdateQuantityModelCheckbox => false;

		protected override IArticlesCacheBuilder<ACObjectItem, ACObjectItem> ArticlesCacheBuilder => new ArticlesCacheBuilder();

		/// <summary>
		/// No provider is given for articles read from the model.
		/// </summary>
		protected override IModelItemsProvider<ACObjectItem> ModelArticlesProvider => null;

		protected override IRoomsCacheBuilder<ACObjectItem, AcZoneItem> RoomsCacheBuilder => new RoomsCacheBuilder();

		/// <summary>
		/// The selected room filter's Index is cast to GetZoneOption to choose all zones, zones on
		/// the current floor or selected zones.
		/// </summary>
		protected override IModelItemsProvider<AcZoneItem> ModelRoomsProvider => new ModelRoomsProvider(callbackHandler, (GetZoneOption)(object)base.SelectedRoomExternalFilter.Index, Options.SelectedRoomConfig.ExternalAttributeKeyDefinition);

		/// <summary>
		/// Combines the hide options into a bit filter: HideNotToBeModeled adds 2 and HideSubFFE
		/// adds 1, so both set gives 3.
		/// </summary>
		protected override OccurrencesInRoomProvider OccurrencesReader => new OccurrencesInRoomProvider(CSProject.CurrentInstance.RoomArticleOccurrenceBuilder, CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder, (LoadOccurrencesFilter)((Options.HideNotToBeModeled ? 2u : 0u) | (Options.HideSubFFE ? 1u : 0u)));

		protected override IDependentModelItemsProvider<ACObjectItem, AcZoneItem> InstancesReader => new InstancesInRoomProvider(callbackHandler, Options.SelectedInstanceConfig.ExternalAttributeKeyDefinition);

		/// <summary>
		/// Every registry key gets the "archicad-addon-" prefix. Some also get an "-occurrences"
		/// suffix, which keeps them apart from other stored settings.
		/// </summary>
		protected override IKey RegKeyRoomDbFilterAttribute => Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-");

		protected override IKey RegKeyRoomDbFilterText => Key.GaltenixRoomFilter.WithPrefix("archicad-addon-");

		protected override IKey RegKeyArticleDbFilterAttribute => Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-");

		protected override IKey RegKeyArticleDbFilterText => Key.GaltenixArticleFilter.WithPrefix("archicad-addon-");

		protected override IKey RegKeyUpdateQuantityModel => Key.UpdateModel.WithPrefix("archicad-addon-").WithSuffix("-occurrences");

		protected override IKey RegKeyUpdateGaltenix => Key.UpdateOccurrenceData.WithPrefix("archicad-addon-");

		protected override IKey RegKeyUpdateQuantityGaltenix => Key.CreateExtraItemsInDatabase.WithPrefix("archicad-addon-").WithSuffix("-occurrences");

		protected override IKey RegKeySplitOccurrences => Key.Split.WithPrefix("archicad-addon-").WithSuffix("-occurrences");

		protected override IKey RegKeySplitOccurrencesCompletely => Key.SplitCompletely.WithPrefix("archicad-addon-").WithSuffix("-occurrences");

		/// <summary>
		/// Built once and cached in roomModelFilters. Each Index is a GetZoneOption, which
		/// ModelRoomsProvider casts back.
		/// </summary>
		protected override IEnumerable<IModelItemFilter> RoomModelFilters => roomModelFilters ?? (roomModelFilters = new ModelItemFilter[3]
		{
			new ModelItemFilter(GetZoneOption.AllInProject, "All zones in the model"),
			new ModelItemFilter(GetZoneOption.CurrentFloor, "Zones on current floor"),
			new ModelItemFilter(GetZoneOption.Selected, "Selected zones")
		});

		/// <summary>
		/// Selected zones is the default. Single needs exactly one filter with that index.
		/// </summary>
		protected override IModelItemFilter DefaultRoomModelFilter => RoomModelFilters.Single((IModelItemFilter f) => f.Index.Equals(GetZoneOption.Selected));

		/// <summary>
		/// Returns a new manager, bound to the current instance configuration, on each read.
		/// </summary>
		protected override SyncManagerBase<ACObjectItem, IArticleOccurrence> InstancesSyncManager => new InstanceSyncManager(Options.SelectedInstanceConfig);

		/// <summary>
		/// Model instances are already ACObjectItem, so no conversion is needed.
		/// </summary>
		protected override Func<ACObjectItem, ACObjectItem> GetExternalInstanceType => (ACObjectItem instance) => instance;

		/// <summary>
		/// Each call of the factory reads InstancesSyncManager again, so every SyncDataManager gets
		/// its own new manager.
		/// </summary>
		protected override SyncInstancesMethod<ACObjectItem, ACObjectItem, AcZoneItem> SyncMethod => new SyncInstancesMethod<ACObjectItem, ACObjectItem, AcZoneItem>(InstancesSyncManager, (bool updateGaltenix) => new SyncDataManager(InstancesSyncManager, updateGaltenix), new ArchiCADInstancesMethodsProvider());

		private IEnumerable<IModelItemFilter> roomModelFilters;

		/// <summary>
		/// Wraps a sync manager so that one database occurrence can be synced against its model
		/// items, with the update direction fixed when the object is created.
		/// </summary>
		public class SyncDataManager : ISyncDataManager<ACObjectItem, IArticleOccurrence>
		{
			private readonly SyncManagerBase<ACObjectItem, IArticleOccurrence> syncManager;
			private readonly bool updateDbItemData;

			public SyncDataManager(SyncManagerBase<ACObjectItem, IArticleOccurrence> syncManager, bool updateDbItemData)
			{
				this.syncManager = syncManager;
				this.updateDbItemData = updateDbItemData;
			}

			/// <summary>
			/// Passes null for the second item and false for both trailing flags. SyncItemData
			/// fills the returned container.
			/// </summary>
			public SyncDataResultContainer SyncData(IArticleOccurrence dbItem, IEnumerable<ACObjectItem> modelItems, IEnumerable<AttributeConfigurationElement> configurationElements = null)
			{
				SyncDataResultContainer result = new SyncDataResultContainer();
				syncManager.SyncItemData(dbItem, null, modelItems, updateDbItemData, false, false, result, configurationElements);
				return result;
			}
		}

		/// <summary>
		/// Adds and deletes are not carried out in the model.
		/// </summary>
		public class ArchiCADInstancesMethodsProvider : IModelInstancesMethodsProvider<ACObjectItem, ACObjectItem, AcZoneItem>, IDeleteModelInstancesHelper<ACObjectItem>
		{
			public bool DeleteExternalInstance(ACObjectItem instanceToBeDeleted)
			{
				// Reports that no instance was deleted.
				return false;
			}

			/// <summary>
			/// Reports success with no added instances and an empty error text.
			/// </summary>
			public bool AddExternalInstance(AcZoneItem room, ACObjectItem article, int count, out IEnumerable<ACObjectItem> addedInstances, out string errorDescription)
			{
				addedInstances = Enumerable.Empty<ACObjectItem>();
				errorDescription = string.Empty;
				return true;
			}
		}

		/// <summary>
		/// Opens the database transaction first, then the ArchiCAD one, and commits the database
		/// only after the body has run. It returns false without running the body if either begin
		/// fails.
		/// </summary>
		protected override bool ExecuteInTransaction(string transactionName, Action body)
		{
			try
			{
				if (!CSProject.CurrentInstance.Connection.BeginTransaction())
				{
					return false;
				}
				try
				{
					if (!callbackHandler.BeginTransaction(transactionName))
					{
						// The database transaction is already open, so it must be rolled back
						// before returning.
						CSProject.CurrentInstance.Connection.Rollback();
						return false;
					}
					body();
				}
				finally
				{
					// Runs even when the ArchiCAD begin failed or the body threw.
					callbackHandler.EndTransaction();
				}
				// The commit result becomes the method's result.
				return CSProject.CurrentInstance.Connection.Commit();
			}
			catch (Exception)
			{
				// An exception from the body or from Commit rolls the database back and is then
				// rethrown to the caller.
				CSProject.CurrentInstance.Connection.Rollback();
				throw;
			}
		}
	}
}
