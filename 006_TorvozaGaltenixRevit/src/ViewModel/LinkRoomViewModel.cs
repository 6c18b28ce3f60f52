/*
 * Links a selected Revit room, space or area to a database room, room template or room level, and
 * removes such links. SetCurrentSelectedRevitRoom records the selected element's id, picks the
 * attribute configurations and object type, and looks up the current link through
 * GetLinkedItemInfo before refreshing the visible list. The GetPlacedRevit… methods collect key
 * values of schedule elements, split into placed and unplaced. RefreshTemplateList uses the placed
 * values to hide templates already in the model, and LinkRoom uses the unplaced ones to catch
 * duplicate keys. LinkRoom and UnlinkRoom read the shared currentRevitElementId and
 * currentLinkedRoom, so they need a prior selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract class LinkRoomViewModel : LinkRoomViewModelBase, ITaskOwner
    {
        /// <summary>
        /// Key values of placed template elements that lie outside any design option or in the
        /// active one. The set is rebuilt by GetPlacedRevitStandardRooms and read by
        /// RefreshTemplateList to hide templates already in the model.
        /// </summary>
        private HashSet<string> placedRevitStandardRooms;
        /// <summary>
        /// Maps a key value to the integer element id of an element that has no location, for the
        /// room configuration. LinkRoom reads it to find an unplaced element with the same key.
        /// </summary>
        private Dictionary<string, int> unplacedRevitRooms;
        /// <summary>
        /// Same as unplacedRevitRooms, but keyed with the template configuration's external key.
        /// </summary>
        private Dictionary<string, int> unplacedRevitStandardRooms;

        /// <summary>
        /// Database item the selected element is linked to, or null. Set by GetLinkedItemInfo and
        /// used by UnlinkRoom to choose the configuration and the item to unlink.
        /// </summary>
        protected SpatialDbItem currentLinkedRoom;
        /// <summary>
        /// Integer id of the selected Revit element, or null when nothing is selected. Most methods
        /// here return early or depend on it being set.
        /// </summary>
        protected int? currentRevitElementId;

        /// <summary>
        /// The extra-filter command clears the model filter, reloads the database list without it,
        /// and notifies the UI so the filter indicator can hide.
        /// </summary>
        protected LinkRoomViewModel()
        {
            RemoveExtraFilter = new DelegateCommand(delegate
            {
                ModelFilter.RemoveFilter();
                RefreshDbItemList();
                OnPropertyChanged("ModelFilterVisibility");
            });
        }

        public override Visibility TemplatesTabVisibility => Visibility.Visible;

        public override Visibility FunctionsTabVisibility => Visibility.Visible;

        /// <summary>
        /// Rebuilds the template-side placed set and unplaced map from scratch, using the template
        /// attribute configuration.
        /// </summary>
        protected void GetPlacedRevitStandardRooms(IRevitCommandData data)
        {
            placedRevitStandardRooms = new HashSet<string>();
            unplacedRevitStandardRooms = new Dictionary<string, int>();
            GetPlacedRevitRooms(data, placedRevitStandardRooms, unplacedRevitStandardRooms,
                StandardroomAttributeConfiguration);
        }

        /// <summary>
        /// Rebuilds the room-side placed set and unplaced map, using the room attribute
        /// configuration.
        /// </summary>
        protected void GetPlacedRevitRooms(IRevitCommandData data)
        {
            PlacedModelRooms = new HashSet<string>();
            unplacedRevitRooms = new Dictionary<string, int>();
            GetPlacedRevitRooms(data, PlacedModelRooms, unplacedRevitRooms, RoomAttributeConfiguration);
        }

        /// <summary>
        /// Fills the given collections from every schedule element of the selected element's kind,
        /// using the configuration's external key. An element with a null Location counts as
        /// unplaced, and the first element id seen for a key is kept. A placed element counts only
        /// if it has no design option or sits in the active one. Example: "A1" placed in the main
        /// model and "A1" with no location gives placed {"A1"} and unplaced {"A1": that id}. A key
        /// can appear in both collections.
        /// </summary>
        private void GetPlacedRevitRooms(IRevitCommandData data, HashSet<string> placed, Dictionary<string, int> unplaced,
            AttributeConfiguration config)
        {
            // With no selection or no configuration the caller's new, empty collections stay
            // empty.
            if (!currentRevitElementId.HasValue)
                return;

            if (config == null)
                return;

            IEnumerable<SpatialElement> revitElements;
            var revitElement = (SpatialElement)data.Document.GetElement(new ElementId(currentRevitElementId.Value));
            // A selected space makes spaces the collection to scan; any other spatial element
            // makes it rooms.
            if (revitElement is Space)
                revitElements = RevitUtils.GetRevitElements<Space>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            else
                revitElements = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);

            if ((revitElements == null) || !revitElements.Any())
                return;

            foreach (var el in revitElements)
            {
                var id = RevitUtils.GetElementKeyValueAsString(data.Document, el,
                    config.ExternalAttributeKeyDefinition);
                if (el.Location == null)
                {
                    if (!unplaced.ContainsKey(id))
                        unplaced.Add(id, el.Id.IntegerValue);
                }
                else if (!placed.Contains(id))
                {
                    // Placed elements in an inactive design option are skipped, so a template used
                    // only there still shows as available.
                    if ((el.DesignOption == null) || (el.DesignOption.Id == DesignOption.GetActiveDesignOptionId(data.Document)))
                        placed.Add(id);
                }
            }
        }

        /// <summary>
        /// Lets the user pick an attribute configuration for the current object type and tab, then
        /// reloads the list. Tab 0 is the room list and any other tab the template list. Areas have
        /// one kind of configuration, so the tab does not matter for them.
        /// </summary>
        protected void SelectAttributeConfiguration(IRevitCommandData data)
        {
            var allowedTypes = new AttributeConfigurationSelectionViewModel.Options();
            switch (SelectedObjectType)
            {
                // With nothing selected the method returns before any dialog is shown.
                case SelectedObjectTypes.None:
                    return;
                case SelectedObjectTypes.Room:
                    if (SelectedTab == 0)
                        allowedTypes.ShowRoomAttributeConfigs = true;
                    else
                        allowedTypes.ShowStandardRoomAttributeConfigs = true;
                    break;
                case SelectedObjectTypes.Space:
                    if (SelectedTab == 0)
                        allowedTypes.ShowSpaceAttributeConfigs = true;
                    else
                        allowedTypes.ShowStandardSpaceAttributeConfigs = true;
                    break;
                case SelectedObjectTypes.Area:
                    allowedTypes.ShowAreaAttributeConfigs = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The dialog is shown modally, so the selected configuration is read only after it
            // closes.
            var vm = new AttributeConfigurationSelectionViewModel(data, allowedTypes);

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);
            // Writes the chosen configuration back into the property that the first switch
            // offered. Room and space choices on tab 0 both set RoomAttributeConfiguration.
            switch (SelectedObjectType)
            {
                case SelectedObjectTypes.Room:
                    if (SelectedTab == 0)
                        RoomAttributeConfiguration = vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                    else
                        StandardroomAttributeConfiguration = vm.StandardRoomAttributeConfigs.SelectedConfiguration
                            .Configuration;
                    break;
                case SelectedObjectTypes.Space:
                    if (SelectedTab == 0)
                        RoomAttributeConfiguration = vm.SpaceAttributeConfigs.SelectedConfiguration.Configuration;
                    else
                        StandardroomAttributeConfiguration = vm.StandardSpaceAttributeConfigs.SelectedConfiguration
                            .Configuration;
                    break;
                case SelectedObjectTypes.Area:
                    RoomLevelAttributeConfiguration = vm.AreaAttributeConfigs.SelectedConfiguration.Configuration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The configuration name is refreshed before the list reloads with the new key
            // definitions.
            OnPropertyChanged("AttributeConfigurationName");
            RefreshCurrentList(data);
        }

        /// <summary>
        /// Unlinking is possible only while a link is shown, and GetLinkedItemInfo sets this text
        /// only when it finds a linked item.
        /// </summary>
        protected override bool UnlinkRoomCanExecute(object obj)
        {
            return !string.IsNullOrEmpty(CurrentLinkInformation);
        }

        /// <summary>
        /// Tab 1 rebuilds the template data and list, and tab 0 rebuilds the room data and database
        /// list. Any other tab, such as the area tab, refreshes nothing here.
        /// </summary>
        protected void RefreshCurrentList(IRevitCommandData data)
        {
            if (SelectedTab == 1)
            {
                GetPlacedRevitStandardRooms(data);
                RefreshTemplateList();
            }
            else if (SelectedTab == 0)
            {
                GetPlacedRevitRooms(data);
                RefreshDbItemList();
            }
        }

        /// <summary>
        /// Removes the link between the selected element and currentLinkedRoom, then re-reads the
        /// link so the shown link text and the unlink command update.
        /// </summary>
        protected void UnlinkRoom(IRevitCommandData data)
        {
            AttributeConfiguration config;
            // Configuration follows the linked item's type. Anything that is neither Room nor
            // RoomLevel, including null, uses the template configuration.
            if (currentLinkedRoom is Room) config = RoomAttributeConfiguration;
            else if (currentLinkedRoom is RoomLevel) config = RoomLevelAttributeConfiguration;
            else config = StandardroomAttributeConfiguration;

            // Requires a selected element; currentRevitElementId.Value is read without a check.
            var el = (SpatialElement) data.Document.GetElement(new ElementId(currentRevitElementId.Value));
            var syncService = new RevitSpatialElementSyncManager<SpatialDbItem>(config, false);

            var ie = new RevitSpatialElement(el);

            // Areas are unlinked without writing back. When write-back is on, the item's data is
            // then synced from the other areas that share the key.
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                var similarAreas = new List<RevitSpatialElement>();
                // The selected area's key is read before Unlink runs.
                var extId = syncService.GetElementKeyValueAsString(ie, config.ExternalAttributeKeyDefinition);

                syncService.Unlink(currentLinkedRoom, ie, false);

                if (UpdateGaltenixData)
                {
                    var areas = RevitUtils.GetRevitElements<Area>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        data);

                    foreach (var area in areas)
                    {
                        var re = new RevitSpatialElement(area);
                        var natId = syncService.GetElementKeyValueAsString(re,
                            config.ExternalAttributeKeyDefinition);
                        // The selected area is excluded by element id, so only other areas with
                        // the same key are passed to the sync.
                        if ((natId == extId) && (area.Id != el.Id))
                        {
                            var nre = new RevitSpatialElement(area);
                            similarAreas.Add(nre);
                        }
                    }

                    syncService.SyncItemData(currentLinkedRoom, null, similarAreas, true, false, false);
                }
            }
            else
            {
                // Rooms and spaces pass the write-back flag straight to Unlink.
                syncService.Unlink(currentLinkedRoom, ie, UpdateGaltenixData);
            }

            GetLinkedItemInfo(data, el);
        }

        /// <summary>
        /// Links the selected element to the chosen database item. Each branch first re-fetches the
        /// item by id with the configuration's attributes, replacing SelectedGaltenixItem with a
        /// copy holding all of them. A missing configuration or item shows a message and stops
        /// before the model changes. Item types other than Room and StandardRoom, outside area
        /// mode, return without doing anything.
        /// </summary>
        protected void LinkRoom(bool newRoom, bool newGaltenixItem, IRevitCommandData data)
        {
            AttributeConfiguration config;
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                config = RoomLevelAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }

                // In area mode the item is the room level behind SelectedLevel, looked up by its
                // id.
                SelectedGaltenixItem = CSProject.CurrentInstance.RoomLevelBuilder.GetItemsByCondition(
                    "id", 
                    "=", 
                    ((RoomLevel) SelectedLevel.DataObject).Id, 
                    config.AllGaltenixAttributes).FirstOrDefault();

                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room function you've just selected does not exist in the database. Please try another one.");
                    return;
                }
            }
            else if (SelectedGaltenixItem is Room)
            {
                config = RoomAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }

                SelectedGaltenixItem = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition(
                    "id", 
                    "=", 
                    ((Room) SelectedGaltenixItem).Id, 
                    config.AllGaltenixAttributes).FirstOrDefault();

                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room you've just selected does not exist in the database. Please try another one.");
                    return;
                }

                // Rebuilds the room-side placed and unplaced data so the duplicate check below
                // sees the current schedule.
                GetPlacedRevitRooms(data);
            }
            else if (SelectedGaltenixItem is StandardRoom)
            {
                config = StandardroomAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }

                SelectedGaltenixItem = CSProject.CurrentInstance.StandardRoomBuilder.GetItemsByCondition(
                    "id", 
                    "=", 
                    ((StandardRoom) SelectedGaltenixItem).Id, 
                    config.AllGaltenixAttributes).FirstOrDefault();

                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room template you've just selected does not exist in the database. Please try another one.");
                    return;
                }

                // Rebuilds the template-side data for the same duplicate check.
                GetPlacedRevitStandardRooms(data);
            }
            else
            {
                return;
            }

            if (!currentRevitElementId.HasValue)
                return;

            var el = (SpatialElement) data.Document.GetElement(new ElementId(currentRevitElementId.Value));

            // check if unplaced room exist in schedule with same id
            if (SelectedObjectType != SelectedObjectTypes.Area)
            {
                // Example: an item whose key is "ST-01" while an unlocated schedule element also
                // has key "ST-01" triggers the dialog. Replace deletes that element, Keep leaves
                // both, and Cancel ends the link attempt. Any result other than Cancel goes on to
                // link.
                var extId = SelectedGaltenixItem.GetAttribute(config.GaltenixAttributeKeyDefinition).StrValue;
                // Templates are checked against the template map and rooms against the room map,
                // because each uses its own key definition.
                var unplaced = SelectedGaltenixItem is StandardRoom ? unplacedRevitStandardRooms : unplacedRevitRooms;
                if (unplaced.ContainsKey(extId))
                {
                    // unplaced element with same id exist in schedule
                    var roomArc = el is Space ? "space" : "room";
                    var dialog = new TaskDialog("Unplaced {0} exists in the schedule".FormatWith(roomArc));
                    var unplacedElement = (SpatialElement) data.Document.GetElement(new ElementId(unplaced[extId]));
                    dialog.MainInstruction = $"{System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(roomArc)} '{unplacedElement.Name}' (id {extId}) exists in the schedule, but is not placed.";
                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Replace the existing {0} with the new".FormatWith(roomArc));
                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Keep the existing {0}".FormatWith(roomArc),
                        "This will result in two {0}s with the same id.".FormatWith(roomArc));
                    dialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                    dialog.DefaultButton = TaskDialogResult.CommandLink1;

                    switch (dialog.Show())
                    {
                            case TaskDialogResult.CommandLink2: // Do nothing
                                break;
                            case TaskDialogResult.Cancel:
                                return;
                            case TaskDialogResult.CommandLink1:
                                RevitUtils.DeleteIfExists(data.Document, unplacedElement.Id);
                                break;
                    }
                }
            }

            // Enable Update galteNix for imported room. Model name needs to be written to the galteNix
            if ((SelectedObjectType != SelectedObjectTypes.Area) && !(SelectedGaltenixItem is StandardRoom))
            {
                // When the room configuration restricts items by model name, the project's model
                // name is compared with the item's stored one. If they differ and write-back is
                // off, a user with write access must accept turning write-back on. A user without
                // write access is stopped.
                var modelRestriction = ModelNameAttribute.CheckForModelRestriction(data, RoomAttributeConfiguration);
                if (modelRestriction.IsSet)
                {
                    var modelAtt = new ModelNameAttribute();
                    var revitModelName = modelAtt.GetValueFrom(data.Document.ProjectInformation);
                    var dbModelName = SelectedGaltenixItem.GetValue(modelRestriction.DbAttributeDefinition.StringId);

                    // The static Equals also treats two null names as equal.
                    if (!Equals(revitModelName, dbModelName))
                    {
                        // When 'Update galteNix' is already on, the link writes the model name
                        // back anyway, so no prompt is shown.
                        if (!UpdateGaltenixData)
                        {
                            if (UserHasGaltenixWriteAccess)
                            {
                                if (MessageBox.Show("The room you are linking to is not in your model. To continue linking the 'Update galteNix' will be enabled to ensure that the model name is written back to galteNix",
                                    "Link room",
                                    MessageBoxButton.OKCancel,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                                {
                                    UpdateGaltenixData = true;
                                    OnPropertyChanged("UpdateGaltenixData");
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show("You are trying to link a room wich is not in you model and you have no access to write the model name back to galteNix.", 
                                    "Link room",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Stop);
                                return;
                            }
                        }
                    }
                }
            }

            // The configuration chosen in the branches above drives this sync manager.
            var syncService = new RevitSpatialElementSyncManager<SpatialDbItem>(config, true);

            var ie = new RevitSpatialElement(el);

            // set shared instance parameters
            RevitUtilsExtensions.CreateInstanceSharedParameters(config, el, data.Document);

            // Areas link without write-back. When write-back is on, the item is then synced from
            // the selected area plus every other area with the same key.
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                syncService.Link(SelectedGaltenixItem, ie, false, newRoom, newGaltenixItem);

                if (UpdateGaltenixData)
                {
                    // The selected area goes first in the list, and the loop below skips it by id
                    // to avoid adding it twice.
                    var externalItems = new List<RevitSpatialElement> {ie};
                    var extId = syncService.GetElementKeyValueAsString(ie, config.ExternalAttributeKeyDefinition);

                    var areas = RevitUtils.GetRevitElements<Area>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        data);

                    foreach (var area in areas)
                    {
                        var re = new RevitSpatialElement(area);
                        var natId = syncService.GetElementKeyValueAsString(re,
                            config.ExternalAttributeKeyDefinition);
                        if ((natId == extId) && (area.Id != el.Id))
                            externalItems.Add(re);
                    }

                    syncService.SyncItemData(SelectedGaltenixItem, null, externalItems, UpdateGaltenixData, false, false);
                }
            }
            else
            {
                // Rooms and spaces pass the write-back flag to Link directly.
                syncService.Link(SelectedGaltenixItem, ie, UpdateGaltenixData, newRoom, newGaltenixItem);
            }

            // Re-reads the link so the link text and the unlink command reflect the new state.
            GetLinkedItemInfo(data, el);
        }

        /// <summary>
        /// Reacts to a change in the Revit selection. A null element with nothing selected only
        /// shows the prompt. The same element again returns before any notification. A null element
        /// after a selection clears all state. A new element stores its id and name, picks
        /// configurations by type, reads its link and switches or refreshes the list.
        /// </summary>
        protected void SetCurrentSelectedRevitRoom(IRevitCommandData data, SpatialElement revitElement)
        {
            if ((revitElement == null)
                && !currentRevitElementId.HasValue)
            {
                DialogTitle = "No room selected";
                ProgressText = "Select a room, space or area to link";
                return;
            }

            // Re-selecting the same element returns before the property notifications at the end.
            if ((revitElement != null)
                && currentRevitElementId.HasValue
                && revitElement.Id.IntegerValue == currentRevitElementId)
                return;

            if (revitElement == null)
            {
                currentRevitElementId = null;
                currentLinkedRoom = null;
                CurrentLinkInformation = string.Empty;
                OnPropertyChanged("CurrentLinkInformation");
                UnlinkCommand.RaiseCanExecuteChanged();
                DialogTitle = "No room selected";
                ProgressText = "Select a room, space or area to link";
                SelectedObjectType = SelectedObjectTypes.None;
            }
            else
            {
                if (!currentRevitElementId.HasValue || (revitElement.Id.IntegerValue != currentRevitElementId))
                {
                    currentRevitElementId = revitElement.Id.IntegerValue;
                    // The name comes from the element's ROOM_NAME parameter.
                    CurrentModelElementName =
                        revitElement.get_Parameter(BuiltInParameter.ROOM_NAME)
                            .AsString();

                    if (revitElement is Autodesk.Revit.DB.Architecture.Room)
                    {
                        DialogTitle = "Link selected Revit room '{0}' to room or template in galteNix".FormatWith(revitElement.Name);
                        RoomAttributeConfiguration = Plugin.GetCurrentRoomAttributeConfiguration(data);
                        StandardroomAttributeConfiguration = Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                        SelectedObjectType = SelectedObjectTypes.Room;
                    }
                    else if (revitElement is Space)
                    {
                        DialogTitle = "Link selected Revit MEP space '{0}' to room or template in galteNix".FormatWith(revitElement.Name);
                        RoomAttributeConfiguration = Plugin.GetCurrentSpaceAttributeConfiguration(data);
                        StandardroomAttributeConfiguration = Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                        SelectedObjectType = SelectedObjectTypes.Space;
                    }
                    else if (revitElement is Area)
                    {
                        // Areas set only the room-level configuration, so the room and template
                        // configurations keep their earlier values.
                        DialogTitle = "Link selected Revit Area '{0}' to room function in galteNix".FormatWith(revitElement.Name);
                        SelectedObjectType = SelectedObjectTypes.Area;
                        RoomLevelAttributeConfiguration = Plugin.GetCurrentAreaAttributeConfiguration(data);
                    }

                    // Only rooms and spaces get a model-name filter, taken from the room
                    // configuration just chosen.
                    if ((revitElement is Autodesk.Revit.DB.Architecture.Room) || (revitElement is Space))
                    {
                        // update filter
                        ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, RoomAttributeConfiguration);
                        OnPropertyChanged("ModelFilterVisibility");
                        OnPropertyChanged("ModelFilter");
                    }
                    GetLinkedItemInfo(data, revitElement);

                    // Rooms and spaces leave the area tab for tab 0, and areas go to tab 2.
                    // Otherwise the current list is refreshed directly.
                    if (((revitElement is Autodesk.Revit.DB.Architecture.Room) || (revitElement is Space))
                        && (SelectedTab == 2))
                        SelectedTab = 0;
                    else if (revitElement is Area)
                        SelectedTab = 2;
                    else RefreshCurrentList(data);

                    ProgressText = string.Empty;
                }
            }
            OnPropertyChanged("DialogTitle");
            OnPropertyChanged("InProgress");
            OnPropertyChanged("IsInAreaLinkMode");
            OnPropertyChanged("IsNotInAreaLinkMode");
            OnPropertyChanged("AttributeConfigurationName");
            OnPropertyChanged("IsRoomTemplatesTabEnabled");
            LinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads every template with the default attributes plus the configuration's attributes,
        /// removes those whose key value is already placed in the model, and selects the first one
        /// left. With no template configuration the list is left as it was, but the change is still
        /// announced.
        /// </summary>
        protected override void RefreshTemplateList()
        {
            if (StandardroomAttributeConfiguration != null)
            {
                var galtenixAttributes =
                    CSProject.CurrentInstance.StandardRoomBuilder.GetDefaultAttributeDefinitions()
                        .Union(StandardroomAttributeConfiguration.AllGaltenixAttributes)
                        .ToList();

                GaltenixTemplates =
                    new System.Collections.ObjectModel.ObservableCollection<StandardRoom>(
                        CSProject.CurrentInstance.StandardRoomBuilder.GetItems(galtenixAttributes, (DbFilter)null));

                GaltenixTemplates = GaltenixTemplates.Where(
                    r => !placedRevitStandardRooms.Contains(r.GetAttribute(StandardroomAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue)
                    ).ToList();

                if (GaltenixTemplates.Count > 0)
                    SelectedGaltenixTemplate = GaltenixTemplates.First();
            }

            OnPropertyChanged("GaltenixTemplates");
        }

        /// <summary>
        /// Finds the database item the element is linked to. Areas look up room levels. Other
        /// elements look up rooms first and templates only if no room is linked. The result becomes
        /// "Number - Name", for example "1.02 - Office", or an empty string when nothing is linked.
        /// </summary>
        private void GetLinkedItemInfo(IRevitCommandData data, SpatialElement revitElement)
        {
            var re = new RevitSpatialElement(revitElement);

            if (revitElement is Area)
            {
                currentLinkedRoom =
                    new RevitSpatialElementSyncManager<SpatialDbItem>(RoomLevelAttributeConfiguration, false)
                        .GetLinkedItem<RoomLevel>(re,
                            CSProject.CurrentInstance.RoomLevelBuilder);
            }
            else
            {
                currentLinkedRoom =
                    new RevitSpatialElementSyncManager<SpatialDbItem>(RoomAttributeConfiguration, false)
                        .GetLinkedItem<Room>(re,
                            CSProject.CurrentInstance.RoomBuilder);
                if (currentLinkedRoom == null)
                    currentLinkedRoom =
                        new RevitSpatialElementSyncManager<SpatialDbItem>(StandardroomAttributeConfiguration, false)
                            .GetLinkedItem<StandardRoom>(re,
                                CSProject.CurrentInstance.StandardRoomBuilder);
            }

            CurrentLinkInformation = currentLinkedRoom != null
                ? "{0} - {1}".FormatWith(currentLinkedRoom.Number, currentLinkedRoom.Name)
                : string.Empty;
            OnPropertyChanged("CurrentLinkInformation");

            UnlinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reports a running task's message as progress text.
        /// </summary>
        public void SetTastExecuting(string message)
        {
            ProgressText = message;
        }

        /// <summary>
        /// Clears the progress text when a task ends.
        /// </summary>
        public void SetTaskFinished()
        {
            ProgressText = string.Empty;
        }
    }
}
