/*
 * Builds the ArchiCAD equipment list, where each row pairs ArchiCAD objects placed in a zone with
 * a galteNix Item and its planned room occurrences, and lets the user add, update or select that
 * equipment. The constructor stores the three attribute configurations, builds the grid columns
 * and restores the saved filters. RefreshCommand clears the rows and calls Run, which validates
 * the configurations, loads galteNix rooms, matches them to model zones, and for each linked room
 * reads the occurrences and model objects. MergeEquipmentList then reconciles these into rows.
 * Choosing a different zone filter after construction triggers a refresh, and the context menu is
 * rebuilt whenever the focused row or the multi-selection changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf.Controls;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel {
	public class ModelEquipmentListViewModel : EquipmentListViewModel {
		private readonly AttributeDefinitionGridListColumnBuilder roomListbuilder;
		private readonly AttributeDefinitionGridListColumnBuilder articleListbuilder;
		private readonly ACCallbackHandler callbackHandler;
		private readonly AcExternalInstanceAttributeManager instanceAttributeManager;
		private readonly AcExternalArticleAttributeManager articleAttributeManager;
		private readonly AcExternalRoomAttributeManager roomAttributeManager;
		private EquipmentViewModel selected;
		private ACZoneFilter selectedModelObjectFilter;
		private DelegateCommand selectInstanceAttributeConfigurationCommand;
		private DelegateCommand updateGaltenixCommand;

		public ModelEquipmentListViewModel(AcExternalRoomAttributeManager roomAttributeManager, AttributeConfiguration roomConfig, AcExternalArticleAttributeManager articleAttributeManager, AttributeConfiguration objectConfig, AcExternalInstanceAttributeManager instanceAttributeManager, AttributeConfiguration instanceConfig, ACCallbackHandler callbackHandler) {
			this.callbackHandler = callbackHandler;
			this.articleAttributeManager = articleAttributeManager;
			this.ArticleAttributeConfiguration = objectConfig;
			this.roomAttributeManager = roomAttributeManager;
			this.UniqueRoomAttributeConfiguration = roomConfig;
			this.instanceAttributeManager = instanceAttributeManager;
			this.InstanceAttributeConfiguration =  instanceConfig;
			// Rows are sorted first by link status and then by Item label, both ascending, on the
			// shared default view of Equipment.
			ICollectionView viewSource = CollectionViewSource.GetDefaultView(Equipment);
			viewSource.SortDescriptions.Add(new SortDescription("LinkSortStatus", ListSortDirection.Ascending));
			viewSource.SortDescriptions.Add(new SortDescription("GaltenixArticleLable", ListSortDirection.Ascending));

			// Room columns are taken from five galteNix room attribute groups and all share the
			// "GaltenixRoom" group.
			roomListbuilder = AttributeDefinitionGridListColumnBuilder.Create(CSProject.CurrentInstance.RoomBuilder);
			roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Name and Numbers"), "GaltenixRoom", "galteNix room");
			roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Functional Location"), "GaltenixRoom", "galteNix room");
			roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Areas and measurements"), "GaltenixRoom", "galteNix room");
			roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Groups"), "GaltenixRoom", "galteNix room");
			roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Statuses"), "GaltenixRoom", "galteNix room");

			GridListViewColumnDefinitionCollection defCollection = roomListbuilder.GetColumnDefinitions();

			articleListbuilder = AttributeDefinitionGridListColumnBuilder.Create(CSProject.CurrentInstance.ArticleBuilder);
			articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity"), "Article", "galteNix Item");
			articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity data"), "Article", "galteNix Item");
			articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Groups"), "Article", "galteNix Item");

			// AddRangeUnique merges the Item columns into the room column collection, so a
			// definition already present is not added a second time.
			defCollection.AddRangeUnique(articleListbuilder.GetColumnDefinitions());

			defCollection.Add(new GridListColumnDefinition("ModelRoomNumber", "Model Room Number") { GroupName = "ArchiCAD Zone" });
			defCollection.Add(new GridListColumnDefinition("ModelRoomName", "Model Room Name") { GroupName = "ArchiCAD Zone" });

			defCollection.Add(new GridListColumnDefinition("ObjectName", "Object name") { GroupName = "ArchiCAD Object" });

			defCollection.Add(new GridListColumnDefinition("GaltenixOccurrencesComments", "Comments") { GroupName = "Occurrence", HelpText = "List of comments on the ocurrences in galteNix." });
			defCollection.Add(new GridListColumnDefinition("GrossCount", "Planned", ListViewColumnDataFormat.Number, 40, ListViewColumnIncludeOption.Visible) { GroupName = "Occurrence"});
			defCollection.Add(new GridListColumnDefinition("ModelCountTotal", "Designed", ListViewColumnDataFormat.Number, 40, ListViewColumnIncludeOption.Visible) { GroupName = "Occurrence" });
			// The Difference column is shown by default next to Planned and Designed, each 40 wide
			// and formatted as a number.
			defCollection.Add(new GridListColumnDefinition("DiffGrossModeledCount", "Difference", ListViewColumnDataFormat.Number, 40, ListViewColumnIncludeOption.Visible) { GroupName = "Occurrence" , HelpText= "Difference between plan and design: ModelCountTotal - GrossCount"});

			this.Columns =  defCollection;
			// The indexer looks up a column by its name, so the string must match one of the names
			// added above.
			this.CurrentSortColumn = defCollection["ModelRoomNumber"];
			this.ListSaver = new GridListViewRegistrySaver("EquipmentReport", CSProject.CurrentInstance);
			// Load runs only after every column has been added, so the stored layout under
			// "EquipmentReport" is applied to the complete set.
			ListSaver.Load(this.Columns);


			this.ItemFilters = ItemFilter.All; ;
			// The stored item filter is matched by the text of its Type; when nothing stored
			// matches, the first filter is used.
			this.SelectedItemFilter = this.ItemFilters.FirstOrDefault(f => f.Type.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)) ?? this.ItemFilters[0];
			this.ModelFilters = ACZoneFilter.All;
			// The zone filter is matched by the text of its Index; with no match, element 2 of
			// ACZoneFilter.All is used, which is "Selected zones".
			this.SelectedModelObjectFilter = this.ModelFilters.FirstOrDefault(f => f.Index.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentRevitFilter)) ?? this.ModelFilters[2];

			this.SelectedItems = new ObservableCollection<EquipmentViewModel>();
			// Any add or remove in the multi-selection re-raises ContextMenuItems so the bulk
			// "Update Galtenix" entry can appear or disappear.
			this.SelectedItems.CollectionChanged += (sender, args) => OnPropertyChanged("ContextMenuItems");

			// Equipment is cleared first because MergeEquipmentList only adds rows with
			// AddRangeUnique and never removes old ones.
			this.RefreshCommand = new DelegateCommand(p => {
				Equipment.Clear();
				Run();
			});
			this.AddToGaltenixCommand = new DelegateCommand(this.AddToGaltenix);
			this.DeleteFromGaltenixCommand = new DelegateCommand(this.DeleteFromGaltenix);
			this.ToggleOptionsCommand = new DelegateCommand(ToggleOptions);
			this.SelectEquipmentCommand = new DelegateCommand(this.SelectEquipment);
			this.OpenEquipmentListInGaltenixCommand = new DelegateCommand(OpenEquipmentListInGaltenix);

			// Runs the inherited UpdateAllGaltenix on the rows currently in SelectedItems rather
			// than on the whole list.
			this.UpdateGaltenixSelectedItemsCommand = new DelegateCommand(o => UpdateAllGaltenix(this.SelectedItems));
			this.UpdateAllModelCommand = new DelegateCommand(o => { }, o => false);

			this.SelectUniqueRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
			this.SelectArticleAttributeConfigurationCommand = new DelegateCommand(SelectObjectAttributeConfiguration);
			this.RevitVisibility = Visibility.Collapsed;
		}

		public ObservableCollection<ACZoneFilter> ModelFilters { get; private set; }

		public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }

		public DelegateCommand UpdateAllModelCommand { get; set; }

		public override string UpdateAllModelCommandLabel {
			get {
				return "Update ArchiCAD";
			}
		}

		public GridListViewRegistrySaver ListSaver { get; set; }

		public GridListViewColumnDefinitionCollection Columns { get; set; }

		public ObservableCollection<EquipmentViewModel> SelectedItems { get; set; }

		/// <summary>
		/// Being an iterator, the entries are recomputed from the current selection each time the
		/// binding reads the property.
		/// </summary>
		public IEnumerable<ContextMenuItemViewModel> ContextMenuItems {
			get {
				if (SelectedItems.Count > 1) {
					// The bulk entry appears only when more than one row is selected and every
					// selected row allows at least one galteNix action.
					if (SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix)) {
						yield return new ContextMenuItemViewModel("Update Galtenix", UpdateGaltenixSelectedItemsCommand);
					}
				}

				// The focused row's own entries follow the bulk entry, so with several rows
				// selected both can be shown.
				if (selected != null) {
					foreach (ContextMenuItemViewModel item in Selected.ContextMenuItems) {
						yield return item;
					}
				}
			}
		}

		public EquipmentViewModel Selected {
			get {
				return this.selected;
			}
			set {
				// Raising ContextMenuItems here makes the menu follow the focused row.
				this.selected = value;
				OnPropertyChanged("ContextMenuItems");
			}
		}

		public ACZoneFilter SelectedModelObjectFilter {
			get {
				return this.selectedModelObjectFilter;
			}
			set {
				var oldZoneFilter = this.selectedModelObjectFilter;
				this.selectedModelObjectFilter = value;
				// The choice is written to the registry on every assignment, including the one the
				// constructor makes.
				Registry.WriteString(Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());
				// The field is still null during the constructor's first assignment, and
				// RefreshCommand is assigned only after it, so the refresh runs only for later
				// changes.
				if (oldZoneFilter != null) {
					RefreshCommand.Execute(null);
				}
				OnPropertyChanged("SelectedModelObjectFilter");
			}
		}

		public IGridListViewColumnDefinition CurrentSortColumn { get; set; }

		public bool IsUpdateModelEnabled => false;

		public override DelegateCommand SelectInstanceAttributeConfigurationCommand {
			get {
				// The command is created on first read and reused after that.
				return this.selectInstanceAttributeConfigurationCommand ?? (this.selectInstanceAttributeConfigurationCommand = new DelegateCommand(o => {
					OccurrenceConfigurationBuilder instanceAttributeConfigurationBuilder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);
					AttributeConfigurationEditViewModel viewModel = new AttributeConfigurationEditViewModel(instanceAttributeConfigurationBuilder.AllValidConfigurations(this.instanceAttributeManager), string.Empty, instanceAttributeConfigurationBuilder, this.instanceAttributeManager, CSProject.CurrentInstance.RoomArticleOccurrenceBuilder, "Item Occurrence <-> Object configuration", false, "ArchiCAD");
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
					// The selected configuration is taken as soon as the dialog closes, without
					// checking a dialog result, and is used from the next Run.
					this.InstanceAttributeConfiguration = viewModel.SelectedAttributeConfiguration;
					OnPropertyChanged("InstanceAttributeConfiguration");
				}));
			}
		}

		public override DelegateCommand UpdateGaltenixCommand {
			get {
				return updateGaltenixCommand ?? (updateGaltenixCommand = new DelegateCommand(param => {
					// The parameter is cast directly, so it must be an EquipmentViewModel.
					var vm = (EquipmentViewModel) param;
					// The designed count is truncated to int, so for example a ModelCountTotal of
					// 3 sends UpdateOccurrence(3).
					if (!vm.Occurrences.UpdateOccurrence((int)vm.ModelCountTotal)) {
						MessageBox.Show("Unable to update galteNix with quantity. Please check the equipment list manually", "Item Update");
					}
					// The list is refreshed whether or not the update succeeded.
					this.RefreshCommand.Execute(null);
				}));
			}
		}

		protected override Registry.IKey RegKeyArticleResponsibility {
			get {
				// The prefix gives the ArchiCAD add-on its own responsibility list, which
				// MergeEquipmentList reads to skip Items whose responsibility is not in it.
				return Registry.Key.ArticleResponsibility.WithPrefix("archicad-addon-");
			}
		}

		public override void RemoveItemFromEquipmentList(ViewModelBase item) {
			Equipment.Remove(item);
		}

		public override void RefreshContextMenu() {
			OnPropertyChanged("ContextMenuItems");
		}
		
		/// <summary>
		/// When the row has no Item yet, a new Item is created, and the placed objects are given
		/// its key inside one model transaction. The planned occurrences are then added in galteNix
		/// with the designed count.
		/// </summary>
		public override void AddToGaltenix(object param) {
			// The local deliberately holds the parameter, not the focused row kept in the field of
			// the same name.
			var selected = param as EquipmentViewModel;
			if (selected == null) {
				return;
			}

			// Only a row with no Item goes through creation; the user picks level and
			// responsibility in the dialog.
			if (selected.Article == null) {
				NewArticleViewModel viewModel = new NewArticleViewModel();
				DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, viewModel);

				if (viewModel.DialogResult) {
					Article newArticle = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
					newArticle.Level = viewModel.SelectedLevel;
					newArticle.Responsibility = viewModel.SelectedResponsibility;
					// The Item is saved before the key is written. If linking fails, the Item
					// stays in galteNix without any linked objects.
					newArticle.Save();

					// The sync manager writes the new Item's key into each placed object according
					// to the Item <-> Object configuration.
					var syncManager = new ACSyncManager<ACObjectItem, Article>(ArticleAttributeConfiguration);
					// If the transaction cannot be started, nothing is linked and the saved Item
					// keeps no objects.
					if (callbackHandler.BeginTransaction("Add Item to galteNix")) {
						bool success;
						try {
							// All stops at the first object whose key cannot be written, so later
							// objects are left unwritten.
							success = selected.Instances.All(item => syncManager.WriteKeyData(newArticle, item));
							if (success) {
								syncManager.SyncItemData(newArticle, null, selected.Instances, true, true);
							} else {
								MessageBox.Show("Unable to link objects placed in the model to the Item. Please check Objects <-> Items configuration.", "Add Item to galteNix", MessageBoxButton.OK, MessageBoxImage.Error);
							}
						} finally {
							// The transaction is ended in finally so the model is released even if
							// writing keys or syncing throws.
							callbackHandler.EndTransaction();
						}

						if (!success) {
							// Returning here skips adding occurrences and the row refresh at the
							// end.
							return;
						}

						if (string.IsNullOrEmpty(newArticle.Name)) {
							// An unnamed Item takes the distinct labels of its objects; for
							// example "Chair", "Desk", "Chair" gives "Chair, Desk".
							List<string> names = selected.Instances.Select(i => i.Label).Distinct().ToList();
							// Aggregate without a seed throws on an empty list, so the join only
							// runs when at least one label exists.
							if (names.Count > 0) {
								newArticle.Name = names.Aggregate((x1, x2) => x1 + ", " + x2);
								newArticle.Save();
							}
						}

						selected.SetGaltenixInfo(newArticle, null);
						// The view is refreshed so the row moves to its new place under the
						// link-status sort.
						CollectionViewSource.GetDefaultView(Equipment).Refresh();
					}
				}

			}

			// Checked separately rather than as an else, so a row that has an Item at this point,
			// whether before the call or through the branch above, gets its occurrences added.
			if (selected.Article != null) {
				// Occurrences are added with the designed count truncated to int.
				if (!selected.Occurrences.AddOccurrence((int)selected.ModelCountTotal)) {
					MessageBox.Show(string.Format("Unable to add equipment to a room in galteNix. Please do it manually for the Item (Item Number = {0}, Name = \"{1}\").", selected.Article.Number, selected.Article.Name), "Add Item to galteNix", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}

			selected.Refresh();
		}

		public override void SelectEquipment(object obj) {
			// Uses the focused row, not the parameter, selecting its objects by Guid together with
			// its zone, and then closes the window.
			callbackHandler.SelectObjectsInModel(Selected.Instances.Select(o => o.Guid), Selected.ZoneItem.Guid);
			Close();
		}

		private void Run() {
			// All three configurations are checked before any data is loaded, so an invalid one
			// stops the refresh with an exception.
			ConfigurationValidator.ThrowIfConfigNotValid(InstanceAttributeConfiguration);
			ConfigurationValidator.ThrowIfConfigNotValid(ArticleAttributeConfiguration);
			ConfigurationValidator.ThrowIfConfigNotValid(UniqueRoomAttributeConfiguration);

			// Room attributes to load are the visible column attributes plus the defaults, the key
			// attribute and "id"; AddUnique keeps each definition once.
			List<DbAttributeDefinition> roomAttribs = roomListbuilder.GetCurrentAttributes();
			roomAttribs.AddRangeUnique(CSProject.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions());
			roomAttribs.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition);
			roomAttribs.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("id"));

			this.ProgressText = "Getting rooms from galteNix...";
			IList<Room> rooms = CSProject.CurrentInstance.RoomBuilder.GetItems(roomAttribs);

			this.ProgressText = "Getting rooms from ArchiCAD";
			// Zones are read with the chosen filter's Index and carry the room key attribute used
			// for matching.
			AcZoneItem[] acRooms = callbackHandler.GetZones(selectedModelObjectFilter.Index, UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition);
			SyncMatchResultBase<AcZoneItem, Room> syncRoomMatches = new ACSyncManager<AcZoneItem, Room>(UniqueRoomAttributeConfiguration)
				.SyncMatch(rooms, acRooms, false);

			var linkedRooms = syncRoomMatches.Linked;

			// The two hide options are combined as flags; with both set the filter is
			// OmitNotToBeModeled | OmitSubFFE.
			LoadOccurrencesFilter options = (base.HideNotToBeModeled ? LoadOccurrencesFilter.OmitNotToBeModeled : LoadOccurrencesFilter.None)
				| (base.HideSubFFE ? LoadOccurrencesFilter.OmitSubFFE : LoadOccurrencesFilter.None);

			// Besides the visible columns, Item loading always includes the key and the attributes
			// MergeEquipmentList reads, such as "responsibility" and "parent_children_ids".
			List<DbAttributeDefinition> articleAttribs = articleListbuilder.GetCurrentAttributes();
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_id"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("name"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_func_no"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("responsibility"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("parent_children_ids"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_permission"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("to_be_drawn"));

			// Only rooms linked to a model zone are processed. Rooms that exist only in galteNix or
			// only in the model get no rows.
			linkedRooms.Each((room, idx) => {
				this.ProgressText = string.Format($"Getting equipment, room {idx}/{linkedRooms.Count}");

				Room galtenixRoom = room.GaltenixItem;
				// Occurrences are read per linked room with the hide filter applied.
				List<UniqueRoomArticleOccurrence> occurrences = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(galtenixRoom, options, null).ToList();
				var acObjects = GetObjectsInRoom(room);

				if (acObjects == null) {
					return;
				}

				// A room with neither model objects nor occurrences adds no rows.
				if (!acObjects.Any() && !occurrences.Any()) {
					return;
				}

				// Items are looked up from the key values of the model rows together with the
				// room's occurrences.
				IEnumerable<Article> articles = GetGaltenixArticles(acObjects.Select(e => e.KeyValue), occurrences, articleAttribs);

				MergeEquipmentList(acObjects, occurrences, articles, galtenixRoom, room.ExternalElement);
			});

			// Once every room is processed, the update-all command re-evaluates whether it can run
			// against the new rows.
			UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
			this.ProgressText = string.Empty;
		}

		/// <summary>
		/// Groups the objects of one zone into rows: objects without a key value are grouped by
		/// name, keyed objects by key value, and each group's first object is passed to its row.
		/// </summary>
		private ICollection<EquipmentViewModel> GetObjectsInRoom(LinkedItemBase<AcZoneItem, Room> room) {
			Collection<EquipmentViewModel> rows = new Collection<EquipmentViewModel>();
			var acObjects = callbackHandler.GetObjectsInRoom(room.ExternalElement, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition.StringId).ToList();
			// For example, three "Chair" objects with no key and two objects keyed "A1" give two
			// rows, one with three instances and one with two.
			foreach (var acObjectGroup in acObjects.Where(e => !e.IsKeyParamDefined|| string.IsNullOrWhiteSpace(e.KeyParamValue)).GroupBy(e => e.Name)) {
				rows.Add(new EquipmentViewModel(this, room.GaltenixItem, room.ExternalElement, acObjectGroup.Select(oi => new ACObjectItem(callbackHandler, oi)), acObjectGroup.First()));
			}

			foreach (var acObjectGroup in acObjects.Where(oi => oi.IsKeyParamDefined && !string.IsNullOrEmpty(oi.KeyParamValue)).GroupBy(oi => oi.KeyParamValue)) {
				rows.Add(new EquipmentViewModel(this, room.GaltenixItem, room.ExternalElement, acObjectGroup.Select(oi => new ACObjectItem(callbackHandler, oi)), acObjectGroup.First()));
			}

			return rows;
		}

		/// <summary>
		/// Reconciles one room's model rows with its occurrences, moving rows from acEquipment into
		/// result as they are claimed, and finally adds everything to Equipment.
		/// </summary>
		private void MergeEquipmentList(ICollection<EquipmentViewModel> acEquipment, IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<Article> articles, AbstractRoom room, AcZoneItem acRoom) {
			// Materialising the inputs once avoids re-running their queries in the repeated
			// lookups below.
			List<RoomArticleOccurrence> occurrenceList = occurrences as List<RoomArticleOccurrence> ?? occurrences.ToList();
			IList<Article> articleList = articles as IList<Article> ?? articles.ToList();

			List<EquipmentViewModel> result = new List<EquipmentViewModel>();

			// Matching uses only the first instance of each model row as the row's representative.
			SyncMatchResultBase<ACObjectItem, Article> matchResult = new ACSyncManager<ACObjectItem, Article>(ArticleAttributeConfiguration)
				.SyncMatch(articleList, acEquipment.Select(i => i.Instances.First()), false);

			// Items found in galteNix but matched to no model object; they serve as a fallback
			// lookup for occurrences of those Items.
			List<Article> articlesToSkip = global::ListExtensions.Cast<Article>((IList)matchResult.AllOnlyGaltenix).ToList();

			// An empty stored list means no responsibility filtering.
			string[] allowedReponsibilities = Registry.ReadStringArray(this.RegKeyArticleResponsibility);
			// Objects count as equal here when their key attribute values match.
			ExternalItemEqualityComparer<ACObjectItem> objectsEqualityComparer = new ExternalItemEqualityComparer<ACObjectItem>(new IExternalAttributeDefinition[] { this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition }, false);
			// Occurrences are handled per Item; occurrences without an ArticleId are ignored.
			foreach (IGrouping<int, RoomArticleOccurrence> occs in occurrenceList.Where(o => o.ArticleId.HasValue).GroupBy(o => o.ArticleId.Value)) {
				var linkedItem = matchResult.Linked.FirstOrDefault(i => i.GaltenixItem.Id == occs.Key);
				Article article = null;
				if (linkedItem == null) {
					article = articlesToSkip.FirstOrDefault(i => i.Id == occs.Key);
					// Only Items from the match result are considered, so an occurrence whose Item
					// was not returned by GetGaltenixArticles is dropped here.
					if (article == null) {
						continue;
					}

					// For an Item with no model objects, the code looks for a linked Item among
					// its "parent_children_ids", so a related Item's objects can fill its row.
					int[] parentIds = (int[]) article.GetAttribute("parent_children_ids").Value;
					linkedItem = matchResult.Linked.FirstOrDefault(i => parentIds.Contains(i.GaltenixItem.Id));
				}

				if (linkedItem != null) {
					article = article ?? linkedItem.GaltenixItem;
					// For example, with the allowed list {"Owner"}, an Item whose responsibility
					// is "Tenant" gets no row.
					if (allowedReponsibilities.Any() && !allowedReponsibilities.Contains(article.GetAttribute("responsibility").StrValue))
						continue;

					// The first unclaimed model row whose objects share the linked key is used
					// directly.
					EquipmentViewModel row = acEquipment.FirstOrDefault(row1 => row1.Instances.Any(i => objectsEqualityComparer.Equals(i, linkedItem.ExternalElement)));
					// When no unclaimed row is left, for example because an earlier Item group
					// took it, instances are borrowed from rows already in result, those with the
					// largest difference first.
					if (row == null) {
						// find row with the same type (from model) that has most quantity difference
						var sameTypeVMs = result.Where(row1 => row1.Instances.Any(i => objectsEqualityComparer.Equals(i, linkedItem.ExternalElement)))
							.OrderByDescending(row1 => row1.DiffGrossModeledCount)
							.GetEnumerator();

						// The number of instances still wanted is the total planned quantity;
						// occurrences of 2 and 3 give 5.
						int occurrencesLeft = occs.Sum(o => o.GrossQuantity);

						while(occurrencesLeft > 0 && sameTypeVMs.MoveNext()) {
							// The first candidate is cloned to start the new row, and instances
							// from each candidate are pumped into it.
							row = row ?? sameTypeVMs.Current.Clone();

							// Skip instances of the same type but with different article, they will be added to other rows (with linkedItem.GaltenixItem.Id - occs.Key)
							var otherThan = matchResult.Linked.FirstOrDefault(linked => linked.GaltenixItem.Id.Equals(sameTypeVMs.Current.Article.Id));
							object oldKey = otherThan != null ? otherThan.ExternalElement.GetElementValue(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition) : null;
							object newKey = linkedItem.ExternalElement.GetElementValue(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);
							// The last argument is true when the candidate row's Item has a
							// different key from the linked Item, or when the candidate's Item is
							// not in the match result.
							var instancesToMove = sameTypeVMs.Current.PumpInstancesOfType(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition, newKey, occurrencesLeft, !Object.Equals(newKey, oldKey)).ToList();
							if (instancesToMove.Any()) {
								row.AddAcInfo(instancesToMove);
								// The wanted count drops by the number moved, so the loop ends
								// once the planned total is covered or candidates run out.
								occurrencesLeft -= instancesToMove.Count;
							}
						}

						// A row exists only if at least one candidate was found, even if no
						// instances were moved into it.
						if (row != null) {
							row.SetGaltenixInfo(article, occs);
							result.Add(row);
						}
					} else {
						row.SetGaltenixInfo(article, occs);
						result.Add(row);
						// Removing the row from acEquipment keeps later Item groups and the
						// remains pass from using it again.
						acEquipment.Remove(row);
					}
				} else {
					EquipmentViewModel separateEquipment = new EquipmentViewModel(this, room, acRoom);
					// An Item reaching this branch was found in articlesToSkip above, so First
					// does not fail; the row has occurrences but no model objects.
					article = articlesToSkip.First(i => i.Id == occs.Key);
					separateEquipment.SetGaltenixInfo(article, occs);
					result.Add(separateEquipment);
				}
			}

			// fill Instances of result rows
			foreach (var msArticle in result.Where(row => row.Article != null)) {
				// Unclaimed model rows whose key equals a child Item's key are folded into the
				// parent's row and removed from acEquipment.
				int[] childrenIds = (int[])msArticle.Article.GetAttribute("parent_children_ids").Value;
				for (int i = 0; i < childrenIds.Length; i++) {
					int articleId = childrenIds[i];
					Article childArticle = articleList.FirstOrDefault(a => a.Id == articleId);
					if (childArticle != null) {
						string childKeyValue = childArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;
						var descendantVM = acEquipment.FirstOrDefault(s => s.KeyValue != null && s.KeyValue.ToString().Equals(childKeyValue));
						if (descendantVM != null) {
							msArticle.AddAcInfo(descendantVM.Instances.ToList());
							acEquipment.Remove(descendantVM);
						}
					}
				}
			}

			// process quantity difference: if there are more equipment than the grossQuantity, move extra instances to a dedicated row
			foreach (var newEquipment in result.Where(row => row.Article != null &&  row.DiffGrossModeledCount < 0)) {
				foreach(var article in ((int[])newEquipment.Article.GetAttribute("parent_children_ids").Value).Concat(new [] { newEquipment.Article.Id}))
				{
					Article mergedArticle = articleList.FirstOrDefault(a => a.Id == article);
					if (mergedArticle != null) {
						string keyValue = mergedArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;
						var otherEquipments = result.Where(row => row.DiffGrossModeledCount > 0 && row.KeyValue != null && row.KeyValue.ToString().Equals(keyValue))
							.OrderByDescending(row => row.DiffGrossModeledCount)
							.GetEnumerator();

						// The loop stops once the row's difference is no longer negative or no
						// candidate rows remain.
						while (newEquipment.DiffGrossModeledCount < 0 && otherEquipments.MoveNext()) {
							var instancesToMove = otherEquipments.Current.PumpInstancesOfType(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition, newEquipment.KeyValue, (int)Math.Abs(newEquipment.DiffGrossModeledCount), false).ToList();
							if (instancesToMove.Any()) {
								newEquipment.AddAcInfo(instancesToMove);
							}
						}
					}
				}
			}

			// collect the remains
			foreach (EquipmentViewModel equipment in acEquipment) {
				// Leftover rows whose objects match a linked Item are given that Item with an
				// empty occurrence list; the rest stay without an Item.
				var linkedArticle = matchResult.Linked.FirstOrDefault(linkedArticle1 => equipment.Instances.Any(i => objectsEqualityComparer.Equals(i, linkedArticle1.ExternalElement)));
				if (linkedArticle != null) {
					equipment.SetGaltenixInfo(linkedArticle.GaltenixItem, new List<RoomArticleOccurrence>());
				}

				result.Add(equipment);
			}

			// AddRangeUnique skips rows already present in Equipment.
			Equipment.AddRangeUnique(result);
		}

		private void SelectRoomAttributeConfiguration(object obj) {
			RoomAttributeConfigurationBuilder attributeConfigurationBuilder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);
			AttributeConfigurationEditViewModel viewModel = new AttributeConfigurationEditViewModel(attributeConfigurationBuilder.AllValidConfigurations(this.roomAttributeManager), string.Empty, attributeConfigurationBuilder, this.roomAttributeManager, CSProject.CurrentInstance.RoomBuilder, "Room <-> Zone configuration", false, "ArchiCAD");
			DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
			// The chosen configuration is applied without a refresh, so it takes effect on the
			// next Run.
			UniqueRoomAttributeConfiguration = viewModel.SelectedAttributeConfiguration;
			OnPropertyChanged("UniqueRoomAttributeConfiguration");
		}

		private void SelectObjectAttributeConfiguration(object obj) {
			ObjectAttributeConfigurationBuilder attributeConfigurationBuilder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance);
			AttributeConfigurationEditViewModel viewModel = new AttributeConfigurationEditViewModel(attributeConfigurationBuilder.AllValidConfigurations(this.articleAttributeManager), string.Empty, attributeConfigurationBuilder, this.articleAttributeManager, CSProject.CurrentInstance.ArticleBuilder, "Item <-> Object configuration", false, "ArchiCAD");
			DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
			// As with the room configuration, the new Item configuration is used from the next
			// Run.
			this.ArticleAttributeConfiguration = viewModel.SelectedAttributeConfiguration;
			OnPropertyChanged("ArticleAttributeConfiguration");
		}

		#region Nested

		/// <summary>
		/// Pairs a zone option with its display label; Index is what GetZones receives and what the
		/// registry stores.
		/// </summary>
		public class ACZoneFilter {
			public ACZoneFilter(GetZoneOption type) {
				Index = type;
				// Options other than the three listed leave Label null.
				switch (type) {
					case GetZoneOption.AllInProject:
						Label = "All zones in the model";
						break;
					case GetZoneOption.CurrentFloor:
						Label = "Zones on current floor";
						break;
					case GetZoneOption.Selected:
						Label = "Selected zones";
						break;
				}
			}

			/// <summary>
			/// Each read builds new instances, so restoring a selection has to match by Index, not
			/// by reference.
			/// </summary>
			public static ObservableCollection<ACZoneFilter> All {
				get {
					return new ObservableCollection<ACZoneFilter> {
						new ACZoneFilter(GetZoneOption.AllInProject),
						new ACZoneFilter(GetZoneOption.CurrentFloor),
						new ACZoneFilter(GetZoneOption.Selected)
					};
				}
			}

			public GetZoneOption Index { get; private set; }

			public string Label { get; private set; }

		}

		#endregion
	}
}
