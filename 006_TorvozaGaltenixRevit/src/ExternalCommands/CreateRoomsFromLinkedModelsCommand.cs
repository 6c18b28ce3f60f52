/*
 * Brings placed rooms from the selected linked models into the host document within one
 * transaction, matching them to host rooms by a key attribute from the current room attribute
 * configuration. Execute drives the run. It prepares shared parameters and groups host rooms by
 * key, then walks every instance of every linked document. For each linked room it creates a
 * missing host room, or relocates or recreates a matched one through MoveRoom, and copies values
 * with UpdateRoomParams. Keys are claimed in a shared dictionary, so a key met again in a later
 * link or instance is not imported twice. Host rooms whose key no link holds can then be deleted,
 * after which the transaction is committed and a count summary is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Manual transaction mode lets Execute open, commit or roll back its own transaction.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CreateRoomsFromLinkedModelsCommand : GaltenixCommand
    {
        /// <summary>
        /// Cleared when the user ticks the verification box in the dialog about several host rooms
        /// sharing one key; later rooms of that kind are then skipped without a dialog.
        /// </summary>
        private bool warnDuplicateExistingRooms = true;
        /// <summary>
        /// Plays the same role for the dialog about a key already taken from an earlier link or
        /// instance, and is only changed in WarnUserAboutIgnoredDuplicatesFromDifferentLinks.
        /// </summary>
        private bool warnDuplicateProcessed = true;
        /// <summary>
        /// Starts at its default, TaskDialogResult.None, which makes MoveRoomToDifferentLevel ask;
        /// once the user ticks that dialog's verification box, the chosen command link is stored
        /// here and reused without asking.
        /// </summary>
        private TaskDialogResult rememberDifferentLevelsAnswer;

        /// <summary>
        /// Returns Failed when no configuration is chosen, the transaction cannot start or the key
        /// attribute is read only. Returns Succeeded when no linked models are selected or after
        /// the summary, and Cancelled when the commit fails. Any exception inside the try is rolled
        /// back and rethrown to GaltenixCommand.Execute.
        /// </summary>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Select current configuration
            var currentRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (currentRoomAttributeConfiguration == null) return Result.Failed;

            AttributeConfiguration linkAttributeConfiguration = null;
            // Select linked models to process
            var linkedDocumentsData = LinkedModelsManager.SelectLinkedDocuments(data, ref currentRoomAttributeConfiguration, ref linkAttributeConfiguration);
            // A null result ends the command as Succeeded rather than Failed; nothing in the
            // document has been changed yet.
            if (linkedDocumentsData == null)
            {
                TaskDialog.Show("No linked models", "Unable to get any linked models to copy data from - aborting.");
                return Result.Succeeded;
            }
            // RoomKeys groups a document's rooms by the value of the key attribute and is used for
            // both the host and each linked document.
            var revitRoomKeys = new RoomKeys();

            // Build level info with corresponding levels in linked and current docs.
            var levelInfo = new DocumentLevelHelper();
            // The level mapping is built before the transaction, so the per-room
            // GetCorrespondingLevel calls below can look up the host level that matches each
            // linked level, using the prompt text passed to them.
            levelInfo.BuildLevelInfo(data);
            
            var transaction = RevitUtils.InitializeTransaction(data.Document);
            // All creation, moving, deletion and parameter writes below happen inside this one
            // transaction, so a rollback undoes the whole run.
            if (transaction.Start("Copy rooms from linked model") != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction", "Unable to create a transaction in Revit. Aborting");
                return Result.Failed;
            }
            // Raised only after the transaction has started, so the early returns above leave it
            // untouched; the finally block lowers it on every exit from the try below.
            LinkRoomUpdater.PluginIsCreatingRooms = true;

            // Change tracking is paused for the run and restarted in finally only if it was
            // running when the command began.
            var trackingChanges = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
            if (trackingChanges)
            {
                GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
            }
            try
            {
                var keyAttrDefinition = currentRoomAttributeConfiguration.KeyAttributeDefinition;
                // The key parameter is ensured on the room category first, and the read-only check
                // below then decides whether the run can write keys at all.
                RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { keyAttrDefinition }, RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

                var keyAttrib = keyAttrDefinition.ExternalAttributeDefinition;
                if (keyAttrib.IsReadOnly)
                {
                    TaskDialog.Show("Read only attribute", string.Format("The key attribute '{0}' in configuration '{1}' is a read only attribute. Unable to write information to this value in current model. Aborting.",
                        keyAttrib.Label, currentRoomAttributeConfiguration.Name));
                    // Rolling back here also discards the shared parameter just created, and the
                    // finally block still resets the flag and tracking.
                    transaction.RollBack();
                    return Result.Failed;
                }
                // Elements without an external definition pass this filter, so the only ones left
                // out are those whose definition is flagged read only.
                RevitUtilsExtensions.CreateInstanceSharedParameters(currentRoomAttributeConfiguration.Elements.Where(a => (a.ExternalAttributeDefinition == null || !a.ExternalAttributeDefinition.IsReadOnly)), RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

                // Unlike the filter above, this drops null definitions, so UpdateRoomParams
                // receives only writable external definitions to copy.
                var allAttributes = currentRoomAttributeConfiguration.Elements.Select(e => e.ExternalAttributeDefinition).Where(a => a != null && !a.IsReadOnly).ToList();

                // Dictionary with the key of existing rooms in current model as key and a list of room elementIds as value
                var currentModelRooms = revitRoomKeys.GetDictionaryList<Room>(data.Document, keyAttrib);

                // nbrOfModelRoomsSkipped is filled by GetUniqueDictionary through ref, and
                // nbrOfUnplacedRoomsInCurrentModel counts rooms in the linked models that have no
                // location point.
                int nbrOfModelRoomsSkipped = 0;
                int newRooms = 0;
                int nbrOfUnplacedRoomsInCurrentModel = 0;
                int nbrOfRoomsInCurrenModelRecreated = 0;
                int nbrOfRoomUpdated = 0;
                int nbrOfSkippedRooms = 0;

                // Maps each key handled in this run to a host room. A key already present makes
                // any later linked room with it a duplicate, and it also keeps host rooms with
                // that key out of the deletion list.
                var processedRooms = new Dictionary<string, Room>();
                // Collects every key that GetDictionaryList returns for each linked document,
                // gathered before that document's instances are walked, so a key found here keeps
                // its host rooms from deletion even when the linked room is skipped below.
                var linkedRoomKeys = new HashSet<string>();
                foreach (var docData in linkedDocumentsData)
                {
                    foreach (var linkedKvp in revitRoomKeys.GetDictionaryList<Room>(docData.Document, keyAttrib))
                    {
                        linkedRoomKeys.Add(linkedKvp.Key);
                    }
                    foreach (var instanceData in docData.Instances)
                    {
                        // The instance transform maps linked coordinates into host coordinates,
                        // and each instance of the same document is processed with its own
                        // transform.
                        var transformation = instanceData.LinkTransform;

                        // Dictionary with the key of existing rooms in all linked models as key and a roomId as value
                        var dicIdFromLinkedModelInstances = revitRoomKeys.GetUniqueDictionary<Room>(docData.Document, keyAttrib, ref nbrOfModelRoomsSkipped);
                        foreach (var kvp in dicIdFromLinkedModelInstances)
                        {
                            // Elements that are not rooms give null and are passed over without
                            // being counted.
                            var roomInLinkedModel = docData.Document.GetElement(kvp.Value) as Room;
                            if (roomInLinkedModel != null)
                            {
                                // Id of room - the key used to find match between rooms in different models
                                string roomInLinkedModelId = kvp.Key;
                                bool ignorDuplicate = false;

                                // Only process if placed in model
                                if (roomInLinkedModel.Location is LocationPoint)
                                {
                                    // The linked room's own level, read from the linked document,
                                    // is the source for the level mapping.
                                    var toLevel = (Level)roomInLinkedModel.Document.GetElement(roomInLinkedModel.LevelId);
                                    var newLevelToUse = levelInfo.GetCorrespondingLevel(toLevel, string.Format("Room '{0}' placed on level", roomInLinkedModel.Name));
                                    if (newLevelToUse == null)
                                    {
                                        // User choosed to skip this room
                                        nbrOfSkippedRooms++;
                                        continue;
                                    }
                                    Level upperLimitLevel = null;
                                    // The upper limit is mapped only when its name differs from
                                    // the base level's name. Otherwise upperLimitLevel stays null
                                    // and UpdateRoomParams leaves the host room's upper limit as
                                    // it is. A failed mapping skips the room.
                                    if (roomInLinkedModel.UpperLimit != null && roomInLinkedModel.UpperLimit.Name != toLevel.Name)
                                    {
                                        upperLimitLevel = levelInfo.GetCorrespondingLevel(roomInLinkedModel.UpperLimit, string.Format("Upper limit for Room '{0}'", roomInLinkedModel.Name));
                                        if (upperLimitLevel == null)
                                        {
                                            nbrOfSkippedRooms++;
                                            continue;
                                        }
                                    }

                                    // Updated room
                                    var oldLocation = roomInLinkedModel.Location as LocationPoint;
                                    // Example: a link transform that shifts by 10 feet in X maps a
                                    // linked point (2, 3, 4) to (12, 3, 4). The Z value is then
                                    // dropped, giving UV (12, 3) on the mapped host level.
                                    var location = transformation.OfPoint(oldLocation.Point);
                                    var toLocation = new UV(location.X, location.Y);

                                    Room newRoom = null;
                                    if (currentModelRooms.ContainsKey(roomInLinkedModelId))
                                    {
                                        // Matching room(s) exists in current model
                                        var roomElementIds = currentModelRooms[roomInLinkedModelId];
                                        // Only the first host room with the key is examined. If
                                        // that element is not a room, the linked room is passed
                                        // over without being counted or claiming the key.
                                        var existingRoom = data.Document.GetElement(roomElementIds[0]) as Room;
                                        if (existingRoom == null) continue;

                                        // Relocation is tried only when exactly one host room has
                                        // the key and no earlier linked room has claimed it.
                                        if (roomElementIds.Count == 1 && !processedRooms.ContainsKey(roomInLinkedModelId))
                                        {
                                            // Move room if possible
                                            newRoom = MoveRoom(data, existingRoom, newLevelToUse, toLocation, toLevel);

                                            // A non-null result is a new room that replaced the
                                            // deleted host room. Null means no move was needed or
                                            // the level move was declined, and the existing room
                                            // is then updated where it stands.
                                            if (newRoom != null)
                                            {
                                                nbrOfRoomsInCurrenModelRecreated++;
                                            }
                                            else
                                            {
                                                newRoom = existingRoom;
                                            }
                                        }
                                        else if (roomElementIds.Count > 1 && warnDuplicateExistingRooms)
                                        {
                                            // When several host rooms share one key, newRoom stays
                                            // null, so this linked room ends up counted as
                                            // skipped; the dialog only informs the user, and its
                                            // Cancel result is not used.
                                            var td = new TaskDialog("Skipping duplicate room");
                                            td.MainInstruction = "{0} rooms with same id '{1}' in current model".FormatWith(roomElementIds.Count, roomInLinkedModelId);
                                            td.MainContent = string.Format("{0} rooms in the current model has the same value ('{1}') in their ID attribute ('{2}',  configuration '{3}') as room '{4}' in the linked model. Unable to update from this room (don't know which room to update in current model). First room with this id in current model is: {5}.",
                                                roomElementIds.Count, roomInLinkedModelId, keyAttrib.Label, currentRoomAttributeConfiguration.Name, roomInLinkedModel.Name, existingRoom.Name);

                                            td.VerificationText = "Do not warn next room with duplicate id";
                                            td.CommonButtons = TaskDialogCommonButtons.Cancel;
                                            td.Show();
                                            warnDuplicateExistingRooms = !td.WasVerificationChecked();
                                        }

                                        // This check runs for single and multiple host matches
                                        // alike. The first linked room with a key claims it
                                        // together with the host room, and any later linked room
                                        // with that key is ignored.
                                        if (processedRooms.ContainsKey(roomInLinkedModelId))
                                        {
                                            if (warnDuplicateProcessed)
                                            {
                                                WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelId, keyAttrib, currentRoomAttributeConfiguration, roomInLinkedModel);
                                            }
                                            ignorDuplicate = true;
                                        }
                                        else
                                        {
                                            processedRooms.Add(roomInLinkedModelId, existingRoom);
                                        }

                                    }
                                    else
                                    {
                                        // No matching attribute, create room
                                        // If the key was already processed, no room is created.
                                        if (processedRooms.ContainsKey(roomInLinkedModelId))
                                        {
                                            if (warnDuplicateProcessed)
                                            {
                                                WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelId, keyAttrib, currentRoomAttributeConfiguration, roomInLinkedModel);
                                            }
                                            ignorDuplicate = true;
                                        }
                                        else
                                        {
                                            // The room is placed at the transformed point on the
                                            // mapped level, and the key is claimed only when a
                                            // room was actually created.
                                            newRoom = data.Document.Create.NewRoom(newLevelToUse, toLocation);
                                            if (newRoom != null)
                                            {
                                                newRooms++;
                                                processedRooms.Add(roomInLinkedModelId, newRoom);
                                            }
                                        }
                                    }

                                    // Parameters are copied only to a room that was found or
                                    // created and is not a duplicate; every other placed linked
                                    // room that reaches this point is counted as skipped.
                                    if (newRoom != null && !ignorDuplicate)
                                    {
                                        UpdateRoomParams(newRoom, roomInLinkedModel, upperLimitLevel, allAttributes);
                                        nbrOfRoomUpdated++;
                                    }
                                    else
                                    {
                                        nbrOfSkippedRooms++;
                                    }
                                }
                                else
                                {
                                    // Unplaced room in linked model
                                    nbrOfUnplacedRoomsInCurrentModel++;
                                }
                            }

                        }
                    }
                }
                // Handle rooms in the current model that is no longer in the linked model
                List<ElementId> roomsToDelete = new List<ElementId>();
                // Keys that no link contains are offered for deletion, and this covers every room
                // with that key.
                foreach (var kvp in currentModelRooms)
                {
                    var keyValue = kvp.Key;
                    // Example: host keys A (two rooms) and B, where the links hold only B. Both A
                    // rooms are added to the list, so the dialog reports 2.
                    if (!processedRooms.ContainsKey(keyValue) && !linkedRoomKeys.Contains(keyValue))
                    {
                        roomsToDelete.AddRange(kvp.Value);
                    }
                }
                int nbrOfDeleted = 0;
                // The user is asked once for the whole list. Any answer other than the first
                // command link keeps the rooms.
                if (roomsToDelete.Count > 0)
                {
                    var td = new TaskDialog("Superfluous rooms in current model");
                    td.MainContent = string.Format("There are currently {0} rooms in the current model that do not exist in the linked models. Do you want to delete the rooms from the current model", roomsToDelete.Count);
                    td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Delete superfluous rooms");
                    td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Ignore superfluous rooms");
                    var answer = td.Show();

                    if (answer == TaskDialogResult.CommandLink1)
                    {
                        nbrOfDeleted = DeleteRoomsFromModel(data, roomsToDelete);
                    }
                }

                // A commit that does not end as Committed returns Cancelled, and no summary is
                // shown.
                if (transaction.Commit() != TransactionStatus.Committed)
                {
                    TaskDialog.Show("Abort", "Transaction aborted");
                    return Result.Cancelled;
                }

                // Only counts above zero add a line, so a run with nothing to report shows an
                // empty Success dialog.
                var sb = new StringBuilder();
                if (newRooms > 0)
                {
                    sb.AppendFormat("{0} new rooms added", newRooms);
                    sb.AppendLine();
                }
                if (nbrOfRoomsInCurrenModelRecreated > 0)
                {
                    sb.AppendFormat("{0} rooms deleted and recreated (all parameters on the rooms are lost). This is caused by a bug in Revit 2015 and 2016.", nbrOfRoomsInCurrenModelRecreated);
                    sb.AppendLine();
                }
                if (nbrOfRoomUpdated > 0)
                {
                    sb.AppendFormat("{0} rooms updated", nbrOfRoomUpdated);
                    sb.AppendLine();
                }
                if (nbrOfModelRoomsSkipped > 0)
                {
                    sb.AppendFormat("{0} rooms in the linked model(s) was skipped because their ID attribute ('{1}') in current configuration ('{2}') was not unique or was empty", nbrOfModelRoomsSkipped, keyAttrib.Label, currentRoomAttributeConfiguration.Name);
                    sb.AppendLine();
                }
                if (nbrOfUnplacedRoomsInCurrentModel > 0)
                {
                    sb.AppendFormat("{0} unplaced rooms in the linked model skipped", nbrOfUnplacedRoomsInCurrentModel);
                    sb.AppendLine();
                }
                if (nbrOfSkippedRooms > 0)
                {
                    sb.AppendFormat("{0} rooms skipped", nbrOfSkippedRooms);
                    sb.AppendLine();
                }
                if (nbrOfDeleted > 0)
                {
                    sb.AppendFormat("{0} superfluous rooms deleted", nbrOfDeleted);
                    sb.AppendLine();
                }
                TaskDialog.Show("Success", sb.ToString());
                return Result.Succeeded;
            }
            catch (System.Exception)
            {
                // Undoes every change of the run, including rooms deleted by MoveRoomWorkaround,
                // before the exception passes on to GaltenixCommand.Execute.
                transaction.RollBack();
                throw;
            }
            finally
            {
                // set back to false when done
                LinkRoomUpdater.PluginIsCreatingRooms = false;
                if (trackingChanges)
                {
                    GaltenixRevitPlugin.Plugin.StartTrackingChanges();
                }
            }
        }

        /// <summary>
        /// Shows an information dialog about a key already taken from an earlier link or instance;
        /// ticking its verification box stops further dialogs of this kind for this command object.
        /// </summary>
        private void WarnUserAboutIgnoredDuplicatesFromDifferentLinks(string roomInLinkedModelId, IExternalAttributeDefinition keyAttrib, AttributeConfiguration roomAttributeConfiguration, Room roomInLinkedModel)
        {
            var td = new TaskDialog("Skipping duplicate room");
            td.MainInstruction = "A room with id '{0}' exists in more than one of the linked models.".FormatWith(roomInLinkedModelId);
            td.MainContent = string.Format("A room with id '{0}' exists in more than one of the linked models. Only the first of these will be imported. (Technical info: The value '{0}' comes from the attribute '{1}',  configuration '{2}') as room '{3}' in the linked model. Unable to update from this room (don't know which room to update in current model).",
                roomInLinkedModelId, keyAttrib.Label, roomAttributeConfiguration.Name, roomInLinkedModel.Name);

            td.VerificationText = "Do not warn next room with duplicate id";
            td.CommonButtons = TaskDialogCommonButtons.Cancel;
            td.Show();
            warnDuplicateProcessed = !td.WasVerificationChecked();
        }

        /// <summary>
        /// Copies onto the host room the number, the name, every writable Revit attribute that the
        /// linked room has, the base and limit offsets and, when one was mapped, the upper limit.
        /// </summary>
        private void UpdateRoomParams(Room roomToUpdate, Room roomInLinkedModel, Level upperLimitLevel, IEnumerable<IExternalAttributeDefinition> allAttributes)
        {
            // Workaround for problem with mirrored and rotated items: Make number in rooms match also, except for room code
            roomToUpdate.Number = roomInLinkedModel.Number;

            // Workaround for problem with room name in colorscheme - copy room name also
            var nameAttrib = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_TEXT, false);
            // The name definition is built here so that the name is copied whether or not it is
            // part of the configuration.
            roomInLinkedModel.CopyPropertyValues(roomToUpdate, nameAttrib);

            // Workaround for housing's problem with base offset and limit offset.
            allAttributes.OfType<RevitExternalAttributeDefinition>()
                .Where(a => a.GetParameterFrom(roomInLinkedModel) != null)
                .ForEach(a => roomInLinkedModel.CopyPropertyValues(roomToUpdate, a));

            // The offsets are written after the attribute copy, so they keep the linked room's
            // values even if a copied attribute set them differently.
            var offset = roomInLinkedModel.BaseOffset;
            var limitOffset = roomInLinkedModel.LimitOffset;

            var baseOffsetParam = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
            var limitOffsetParam = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);

            baseOffsetParam.Set(offset);
            limitOffsetParam.Set(limitOffset);

            // Null means no upper limit was mapped, and the host room keeps its current one.
            if (upperLimitLevel != null)
            {
                roomToUpdate.UpperLimit = upperLimitLevel;
            }
        }

        /// <summary>
        /// Handles three cases and returns the replacement room, or null when nothing was moved. A
        /// host room without a location point is recreated. A room on another level goes through
        /// the level dialog. A room on the same level is recreated only when X or Y differs.
        /// </summary>
        private Room MoveRoom(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
        {
            Room result = null;
            // Levels are compared by UniqueId below, so a host room already on the mapped level
            // never triggers the level dialog.
            var fromLevel = (Level)existingRoom.Document.GetElement(existingRoom.LevelId);
            var fromLocation = existingRoom.Location as LocationPoint;
            
            if (fromLocation == null)
            {
                result = MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation);
            }
            else if (fromLevel != null && fromLevel.UniqueId != addToLevel.UniqueId)
            {
                // Different level, move room from one level to another!
                result = MoveRoomToDifferentLevel(data, existingRoom, fromLevel, addToLevel, toLocation, levelInLinkedRoom);
            }
            else if (fromLocation.Point.X != toLocation.U || fromLocation.Point.Y != toLocation.V)
            {
                // Coordinates are compared exactly. Example: a host point (5, 5) and a target of
                // (5, 5.0001) differ, so the room is deleted and recreated, while an exact match
                // returns null.
                result = MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation);
            }               

            return result;
        }

        private Room MoveUnplacedRoom(IRevitCommandData data, Room existingRoom, UV toLocation, Level addToLevel)
        {
            PlanCircuit planCircuit = null;
            PlanTopology pt = data.Document.get_PlanTopology(addToLevel);
            foreach (PlanCircuit pc in pt.Circuits)
            {
                if (pc != null)
                {
                    planCircuit = pc;
                    break;
                }
            }
            if (planCircuit == null)
            {
                TaskDialog.Show("Error", string.Format("Unable to place room '{0}' in level '{1}'. No bounding objects. Make sure that linked models are room bounding.",
                    existingRoom.Name, addToLevel.Name));
                return null;
            }
            var room = data.Document.Create.NewRoom(existingRoom, planCircuit);
            if (room == null)
            {
                TaskDialog.Show("Error", string.Format("Unable to place room {0} in level {1}", existingRoom.Name, addToLevel.Name));
                return null;
            }
            var locationPoint = room.Location as LocationPoint;
            if (locationPoint == null)
            {
                TaskDialog.Show("Error", string.Format("Location of new room '{0}' is null. Unable to move to correct location", room.Name));
                return null;
            }
            locationPoint.Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
            return room;
        }

        /// <summary>
        /// Returns a recreated room only when the first command link was chosen, either now or
        /// through a remembered answer; any other answer returns null.
        /// </summary>
        private Room MoveRoomToDifferentLevel(IRevitCommandData data, Room existingRoom, Level existingLevel, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
        {
            TaskDialogResult dialogResult;
            
            
            if (rememberDifferentLevelsAnswer == TaskDialogResult.None)
            {
                var td = new TaskDialog("Move room to new level");
                td.MainInstruction = "Room at different level. Unplace and add at correct level?";
                td.MainContent = string.Format("Room '{0}' is at level {1} in current model, in the linked model it is at level {2}.",
                    existingRoom.Name, existingLevel.Name, levelInLinkedRoom.Name);
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Move room to the correct level");
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Skip this room");
                td.CommonButtons = TaskDialogCommonButtons.None;
                td.VerificationText = "Do the same for the other rooms at different levels";
                dialogResult = td.Show();
                // Only a ticked verification box stores the answer; without it, the next room at a
                // different level asks again.
                if (td.WasVerificationChecked())
                {
                    rememberDifferentLevelsAnswer = dialogResult;
                }
            }
            else
            {
                dialogResult = rememberDifferentLevelsAnswer;
            }
            return dialogResult == TaskDialogResult.CommandLink1 ? MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation) : null;
        }

        /// <summary>
        /// Deletes the host room and creates a new one at the target point on the target level. The
        /// new room carries none of the old parameter values, which UpdateRoomParams then fills
        /// from the linked room.
        /// </summary>
        private Room MoveRoomWorkaround(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation)
        {
            Room newRoom;
            // The deletion happens first. If creation then throws, the wrapped GaltenixException
            // reaches the catch in Execute, whose rollback restores the deleted room.
            var deletedIds = data.Document.Delete(existingRoom.Id);
            try
            {
                newRoom = data.Document.Create.NewRoom(addToLevel, toLocation);
            }
            catch (Exception ex)
            {
                throw new GaltenixException("Unable to move the room within the level by deleting and recreating it again.", ex);
            }
            return newRoom;
        }


        /// <summary>
        /// An id counts as deleted when Document.Delete reports at least one deleted element for
        /// it, so the result can be lower than the number of ids given.
        /// </summary>
        private int DeleteRoomsFromModel(IRevitCommandData data, IEnumerable<ElementId> rooms)
        {
            int numberOfDeletedRooms = 0;
            foreach (var roomId in rooms)
            {
                var deletedRooms = data.Document.Delete(roomId);
                if (deletedRooms != null && deletedRooms.Count > 0)
                {
                    ++numberOfDeletedRooms;
                }
            }
            return numberOfDeletedRooms;
        }
    }
}
