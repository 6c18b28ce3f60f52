/*
 * Revit updater that keeps galteNix links consistent as rooms, spaces and areas are added or
 * modified in a document. Execute does nothing without a project session; otherwise it handles
 * added ids, then modified ids, and routes any exception to the shared error handler so none
 * reaches Revit. Added rooms and spaces have their key cleared unless the plugin itself is
 * creating them, and while tracking is on the user must link each added element or it is deleted.
 * Modified elements that have lost their location open a dialog whose choices depend on room
 * rights and on whether a linked item is found.
 */
using Autodesk.Revit.DB;
using System.Linq;
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Classes;
using System.Windows;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.UI;

/// <summary>
/// Is the updater of the room and space synch for room. It is creating links for new created rooms and spaces.
/// </summary>
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public class LinkRoomUpdater : IUpdater
	{
		/// <summary>
		/// SyncCommand raises this around its sync window so that rooms the plugin creates keep the
		/// key values just written to them.
		/// </summary>
		public static bool PluginIsCreatingRooms
		{
			get;
			set;
		}

		/// <summary>
		/// Combined with the add-in id to form the UpdaterId; CreateUpdaterId builds an equal id
		/// without needing an instance.
		/// </summary>
		public const string GUID_STRING = "7AD0D508-6485-4aca-83C2-5D876E57AFDD";

		readonly UpdaterId updaterId;

		public LinkRoomUpdater(AddInId id)
		{
			updaterId = new UpdaterId(id, new Guid(GUID_STRING));
		}

		/// <summary>
		/// Handles added and deleted rooms, spaces and areas.
		/// </summary>
		/// <param name="updaterData">The data of the update.</param>
		public void Execute(UpdaterData updaterData)
		{
			try
			{
				// Only start updates if logged in
				if (CSProject.CurrentInstance == null)
				{
					return;
				}

				// Both passes read the same UpdaterData, and each builds its own
				// RevitUpdateCommandData from it.
				HandleAddedElements(updaterData);
				HandleDeletedElements(updaterData);
			}
			catch (System.Exception exc)
			{
				CommandErrorHandling.HandleException(exc, false);
			}
		}

		/// <summary>
		///	Handle added elements i.e creating a new room/space in a schedule and connect it to galteNix
		/// </summary>
		private void HandleAddedElements(UpdaterData updaterData)
		{
			RevitUpdateCommandData data = new RevitUpdateCommandData(updaterData);
			List<ElementId> addedElementIds = updaterData.GetAddedElementIds().ToList();

			foreach (ElementId elementId in addedElementIds)
			{
				// The direct cast requires every added id to be a spatial element; anything else
				// throws, and Execute catches it, which ends the whole call.
				SpatialElement spatialElement = (SpatialElement)data.Document.GetElement(elementId);

				// Areas match neither branch, so an added area never has its key cleared here.
				AttributeConfiguration attributeConfiguration = null;
				if (spatialElement is Autodesk.Revit.DB.Architecture.Room)
				{
					attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
				}
				else if (spatialElement is Space)
				{
					attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
				}

				// While PluginIsCreatingRooms is true, elements made by the plugin's own sync skip
				// the clear and keep their keys.
				if (attributeConfiguration != null && !PluginIsCreatingRooms)
				{
					//clear model id and room is externaited parameter to avoid reference issue on hard copy
					var manager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration);
					var item = new RevitSpatialElement(spatialElement);
					manager.ClearKeyValue(item);
				}

				// This check is independent of the clear above, so while tracking is on every
				// added element, areas included, opens the link dialog.
				if (GaltenixRevitPlugin.Plugin.TrackChangesRunning)
				{
					//open link wondow
					LinkRoomViewModel viewModel;
					try
					{
						viewModel = new LinkNewRoomViewModel(data, spatialElement);
					}
					catch (ModelNameAttribute.ModelNameNotSetException)
					{
						MessageBox.Show("The configuration you are using requires a model name to be set. Please set this in the Options dialog", "Model name is requires", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						// The method returns after deleting the element, so the remaining added
						// elements in this batch are neither cleared nor offered for linking.
						RevitUtils.DeleteIfExists(data.Document, elementId);
						return;
					}
					var window = new LinkRoomWindow();
                    // The modal dialog holds the updater until it closes; a false result deletes
                    // the element that was just added.
                    var result = WpfUtil.ShowModalDialog(window, viewModel);
                    if (!result)
                    {
						RevitUtils.DeleteIfExists(data.Document, elementId);
                    }
				}
			}
		}

		/// <summary>
		/// Handle when a item is deleted in Revit but still exist in galteNix, gives the user the options to force remove it.
		/// </summary>
		private void HandleDeletedElements(UpdaterData updaterData)
		{
			RevitUpdateCommandData data = new RevitUpdateCommandData(updaterData);
			// These ids come from GetModifiedElementIds; an element is handled only when the
			// location check below finds it unplaced.
			List<ElementId> deletedElementId = updaterData.GetModifiedElementIds().ToList();

			foreach (ElementId elementId in deletedElementId)
			{
				SpatialElement spatialElement = (SpatialElement)data.Document.GetElement(elementId);

				// Only handle delete changes for elements that do not have a location (is deleted from schedule but not deleted permanently)
				if (spatialElement == null || spatialElement.Location != null)
				{
					continue;
				}

				RevitSpatialElement revitRoom = new RevitSpatialElement(spatialElement);
				List<RevitSpatialElement> connectedAreas = null;
				// This flag chooses between the full dialog, which writes to galteNix, and the
				// limited dialog further down.
				bool canUpdateGaltenix = Torvoza.Galtenix.Classes.CSProject.CurrentInstance.CurrentUser.RoomRights == RoomRights.ReadWrite;

				// While tracking is off, unplaced elements are ignored entirely.
				if (GaltenixRevitPlugin.Plugin.TrackChangesRunning)
				{
					AttributeConfiguration attributeConfiguration;
					Torvoza.Galtenix.Classes.SpatialDbItem linkedDbItem;
					RevitSpatialElementSyncManager<SpatialDbItem> manager;
					string linkedType;
					if (spatialElement is Autodesk.Revit.DB.Architecture.Room)
					{
						attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
						if (attributeConfiguration == null)
						{
							// A missing configuration returns from the method, so later modified
							// elements in this batch are not examined.
							return;
						}
						manager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration);
						linkedDbItem = manager.GetLinkedItem<Torvoza.Galtenix.Classes.Item.Room>(revitRoom, CSProject.CurrentInstance.RoomBuilder);
						linkedType = "room";
					}
					else if (spatialElement is Space)
					{
						attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
						if (attributeConfiguration == null)
						{
							return;
						}
						manager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration);
						// Spaces are resolved through the same Room type and RoomBuilder as rooms;
						// only the dialog wording differs.
						linkedDbItem = manager.GetLinkedItem<Torvoza.Galtenix.Classes.Item.Room>(revitRoom, CSProject.CurrentInstance.RoomBuilder);
						linkedType = "space";
					}
					else if (spatialElement is Area)
					{
						attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
						if (attributeConfiguration == null)
						{
							return;
						}
						manager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration);
						// Areas link to a RoomLevel item rather than a Room.
						linkedDbItem = manager.GetLinkedItem<RoomLevel>(revitRoom, CSProject.CurrentInstance.RoomLevelBuilder);
						connectedAreas = new List<RevitSpatialElement>();

						// Gathers every other area in the schedule with the same key value. For
						// example, two other areas with key X give connectedAreas a count of two,
						// and this element is excluded by its id.
						string reference = manager.GetElementKeyValueAsString(revitRoom, attributeConfiguration.ExternalAttributeKeyDefinition);
						var roomsInSchedule = RevitUtils.GetRevitElements<Area>(ViewModel.SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);
						foreach (var roomInSchedule in roomsInSchedule)
						{
							var revitElement = new RevitSpatialElement(roomInSchedule);
							string otherReference = manager.GetElementKeyValueAsString(revitElement, attributeConfiguration.ExternalAttributeKeyDefinition);
							if (otherReference == reference && roomInSchedule.Id != spatialElement.Id)
							{
								connectedAreas.Add(revitElement);
							}
						}
						linkedType = "area";
					}
					else
					{
						// Other spatial types end the pass the same way a missing configuration
						// does.
						return;
					}

					if (canUpdateGaltenix && linkedDbItem != null)
					{
						TaskDialog dialog = new TaskDialog("galteNix Revit Plugin");
						dialog.AllowCancellation = false;
						dialog.MainInstruction = String.Format("The {0} is not placed in any view but linked to galteNix:", linkedType);
						dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Delete from Revit and update galteNix (Recommended)", String.Format("This will delete the {0} from the schedule and update galteNix, clearing all attributes from Revit", linkedType));
						dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Leave linked in schedule and update galteNix", String.Format("This will leave the {0} in the schedule and update galteNix with the latest values. This could be useful if you want to move the room to a different location and want to preserve the data on the revit element.", linkedType));

						// Only rooms and spaces get the mark-as-deleted option, because its
						// handler casts the linked item to Room, and areas link to RoomLevel.
						if (!(spatialElement is Area))
						{
							dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Delete from Revit and mark as deleted in galteNix", String.Format("This will delete the {0} from the schedule and mark the room as deleted\n from the room program in galteNix. All data about this room like RDS and equipment will be deleted. ONLY USE THIS OPTION IF YOU WANT TO PERMANENTLY DELETE THE ROOM FROM REVIT AND GALTENIX - THIS ACTION CANNOT BE UNDONE", linkedType));
							dialog.CommonButtons = TaskDialogCommonButtons.None;
						}

						// A result that matches none of the branches below leaves both the element
						// and galteNix unchanged.
						TaskDialogResult result = dialog.Show();

						if (result == TaskDialogResult.CommandLink2)
						{
							// Ensures the configuration's instance shared parameters exist on the
							// element before values are synced into it.
							RevitUtilsExtensions.CreateInstanceSharedParameters(attributeConfiguration, spatialElement, data.Document);
							if (spatialElement is Area)
							{
								// An area group sharing a key is synced together, with this
								// element included and no single target element.
								List<RevitSpatialElement> sync = new List<RevitSpatialElement>(connectedAreas);
								sync.Add(revitRoom);
								manager.SyncItemData(linkedDbItem, null, sync, true, false, false);
							}
							else
							{
								manager.SyncItemData(linkedDbItem, revitRoom, true, false, false);
							}
						}
						else if (result == TaskDialogResult.CommandLink1)
						{
							// The element is deleted first. For areas, galteNix is then synced
							// from the remaining connected areas only; otherwise all linked values
							// are cleared.
							RevitUtils.DeleteIfExists(data.Document, elementId);
							if (spatialElement is Area)
							{
								manager.SyncItemData(linkedDbItem, null, connectedAreas, true, false, false);
							}
							else
							{
								manager.ClearAllValues(linkedDbItem);
							}
						}
						else if (result == TaskDialogResult.CommandLink3)
						{
							RevitUtils.DeleteIfExists(data.Document, elementId);
							//clear att the df attributes
							manager.ClearValues(linkedDbItem);
							//delete in galteNix
							(linkedDbItem as Torvoza.Galtenix.Classes.Item.Room).MarkAsExpired("Deleted from Revit");
						}
					}
					else
					{
						// Used for users without read-write rights, or when no linked item was
						// found. It offers leave, unlink (only when a link exists) and delete.
						TaskDialog dialog = new TaskDialog("galteNix Revit Plugin");
						dialog.AllowCancellation = false;
						if (linkedDbItem != null)
						{
							dialog.MainInstruction = String.Format("The {0} is not placed in any view but linked to galteNix:", linkedType);
							dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Leave linked in schedule", String.Format("This will leave the {0} in the schedule which is linked to galteNix", linkedType));
							dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Unlink and leave in schedule", String.Format("This unlink the {0} but it will still be in the schedule", linkedType));
						}
						else
						{
							dialog.MainInstruction = String.Format("The {0} is not placed in any view and not linked to galteNix:", linkedType);
							dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Leave in schedule", String.Format("This will leave the {0} in the schedule.", linkedType));
						}
						dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Delete from schedule", String.Format("Delete the {0} from the schedule", linkedType));
						dialog.CommonButtons = TaskDialogCommonButtons.None;
						TaskDialogResult result = dialog.Show();

						if (result == TaskDialogResult.CommandLink2)
						{
							// Unlink passes the Revit element itself, not the linked item, to
							// ClearValues.
							manager.ClearValues(revitRoom);
						}
						else if (result == TaskDialogResult.CommandLink3)
						{
							RevitUtils.DeleteIfExists(data.Document, elementId);
						}
					}
				}
			}
		}

		//Callbacks for properties in the class.
		public string GetAdditionalInformation()
		{
			return "Updater that tracks changes for rooms/spaces/areas to galteNix";
		}

		public ChangePriority GetChangePriority()
		{
			// Revit uses this value to order this updater among other updaters.
			return ChangePriority.FloorsRoofsStructuralWalls;
		}

		public UpdaterId GetUpdaterId()
		{
			return updaterId;
		}

		public string GetUpdaterName()
		{
			return "Room updater";
		}

		/// <summary>
		/// Gives the same id that GetUpdaterId returns, without needing an instance.
		/// </summary>
		public static UpdaterId CreateUpdaterId(AddInId id)
		{
			return new UpdaterId(id, new Guid(GUID_STRING));
		}
	}
}
