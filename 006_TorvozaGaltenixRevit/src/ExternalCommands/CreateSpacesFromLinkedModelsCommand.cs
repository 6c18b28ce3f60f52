/*
 * Synchronizes MEP spaces in the open model with the placed rooms of the linked models, matching
 * each room to a space through a configured key attribute value. Execute does all the work inside
 * one manual transaction. It ensures the shared parameters exist, indexes existing spaces by key,
 * walks every link instance's rooms to create, recreate or update spaces, and then offers to
 * delete spaces whose key no linked room has. DocumentLevelHelper maps each linked room's level to
 * a host level by name and remembers the user's skip or accept choices across calls;
 * BuildLevelInfo must be called on it first. Any exception rolls the whole import back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Room = Autodesk.Revit.DB.Architecture.Room;
using Space = Autodesk.Revit.DB.Mechanical.Space;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CreateSpacesFromLinkedModelsCommand : GaltenixCommand
    {
        /// <summary>
        /// Both flags persist for the life of the command object and are cleared when the user
        /// ticks a dialog's verification box. The first covers several spaces here sharing one key;
        /// the second covers a key met again from another link or link instance.
        /// </summary>
        bool warnDuplicateExistingRooms = true;
        bool warnDuplicateProcessed = true;

        /// <summary>
        /// Returns Failed when either configuration is missing or a key attribute is read only.
        /// Returns Succeeded when no links are selected, since nothing was changed, and Cancelled
        /// if the commit does not end Committed. Exceptions, including a level-dialog abort, are
        /// rethrown after rollback.
        /// </summary>
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Load configuartions
            var roomConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (roomConfiguration == null)
                return Result.Failed;

            var spaceConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            if (spaceConfiguration == null)
                return Result.Failed;

            // load linked models
            var linkedModelsData = LinkedModelsManager.SelectLinkedDocuments(data, ref roomConfiguration, ref spaceConfiguration);
            if (linkedModelsData == null)
            {
                TaskDialog.Show("No linked models",
                                "Unable to get any linked models to copy data from - aborting.");
                // Returns Succeeded rather than Failed because no transaction was started and the
                // model is untouched.
                return Result.Succeeded;
            }

            // set up objects to run copy from
            var keys = new RoomKeys();
            var documentLevelHelper = new DocumentLevelHelper();
            // The host level index is built before the transaction; GetCorrespondingLevel depends
            // on it being filled.
            documentLevelHelper.BuildLevelInfo(data);
            // start transaction
            var transaction = new Autodesk.Revit.DB.Transaction(data.Document);
            if (transaction.Start("Copy rooms to spaces from linked model") != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction",
                                "Unable to create an transaction in Revit. Aborting");
                return Result.Failed;
            }

            // The updater flag and paused change tracking are restored in the finally block, so
            // every return inside try, including the read-only aborts, and any exception undoes
            // them.
            LinkRoomUpdater.PluginIsCreatingRooms = true;
            bool restartTrackChanges = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
            if (restartTrackChanges)
                GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
            try
            {
                // ensure parameters are present for both room and space in current model
                var keyAttribDefinition = spaceConfiguration.KeyAttributeDefinition;
               
                // The key parameter must exist on spaces before its definition is checked for
                // read-only and before existing spaces are indexed by it below.
                new AttributeConfigurationElement[] { keyAttribDefinition }
                    .CreateInstanceSharedParameters(RevitExternalSpaceAttributeManager.Create(data).Category, data.Document);

                var spaceKeyAttr = keyAttribDefinition.ExternalAttributeDefinition;

                if (spaceKeyAttr.IsReadOnly)
                {
                    TaskDialog.Show("Read only attribute",
                                    "The key attribute '{0}' in configuration '{1}' is a read only attribute. Unable to write information to this value in current model. Aborting.".FormatWith(
                                        spaceKeyAttr.Label, spaceConfiguration.Name));
                    // Rollback discards the parameters just created; the finally block still runs
                    // after this return.
                    transaction.RollBack();
                    return Result.Failed;
                }
                keyAttribDefinition = roomConfiguration.KeyAttributeDefinition;
                new AttributeConfigurationElement[] { keyAttribDefinition }
                    .CreateInstanceSharedParameters(RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

                var roomKeyAttr = keyAttribDefinition.ExternalAttributeDefinition;

                if (roomKeyAttr.IsReadOnly)
                {
                    TaskDialog.Show("Read only attribute",
                                    "The key attribute '{0}' in configuration '{1}' is a read only attribute. Unable to write information to this value in current model. Aborting.".FormatWith(
                                        roomKeyAttr.Label, roomConfiguration.Name));
                    transaction.RollBack();
                    return Result.Failed;
                }

                // Only unbound or writable attribute elements get shared parameters; read-only
                // ones are left out since nothing could be written to them.
                roomConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || a.ExternalAttributeDefinition.IsReadOnly == false)
                    .CreateInstanceSharedParameters(RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

                spaceConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || a.ExternalAttributeDefinition.IsReadOnly == false)
                    .CreateInstanceSharedParameters(RevitExternalSpaceAttributeManager.Create(data).Category, data.Document);

                // first build a list of existing spaces with regards to the ID attribute
                // as defined in the current configuration for current (this) document
                Dictionary<string, List<ElementId>> existingSpacesDictionary =
                    keys.GetDictionaryList<Space>(data.Document, spaceKeyAttr);

                // keep track of stats to report to user in success message
                int ignoredByDuplicateIdInLinkKeyAttr = 0;
                int ignoredBecauseNotPlaced = 0;
                int added = 0;
                int deletedAndreCreated = 0;
                int updated = 0;
                // The counters feed only the final message; skipped counts rooms dropped for level
                // problems, duplicate keys, or a space that could not be obtained.
                int skipped = 0;
                // dictionary of all space's id that is monitored
                var existingSpaceByItemId = new Dictionary<string, Space>();
                // linkedRoomKeys holds every key of every room in every link, placed or not, so
                // spaces matching such rooms stay out of the deletion offer. existingSpaceByItemId
                // records each key handled this run so later rooms with that key are skipped; its
                // values are never read here.
                var linkedRoomKeys = new HashSet<string>();
                foreach (
                    var linkedModelData in linkedModelsData)
                {
                    // Keys are collected per linked document before its instances are walked, so
                    // they count even for rooms that end up skipped over level problems.
                    foreach (var linkedKvp in keys.GetDictionaryList<Room>(linkedModelData.Document, roomKeyAttr))
                    {
                        linkedRoomKeys.Add(linkedKvp.Key);
                    }
                    foreach (var instance in linkedModelData.Instances)
                    {
                        var linkTransform = instance.LinkTransform;

                        // Rebuilt for each instance of the link, so a link placed twice yields the
                        // same keys twice. The second pass finds them in existingSpaceByItemId and
                        // skips them, and whatever GetUniqueDictionary adds to the ref counter is
                        // added again per instance.
                        var roomsInLinkById = keys.GetUniqueDictionary<Room>(linkedModelData.Document, roomKeyAttr,
                                                                   ref ignoredByDuplicateIdInLinkKeyAttr);

                        foreach (var roomInLinkById in roomsInLinkById)
                        {
                            var roomInLinkedModel = linkedModelData.Document.GetElement(roomInLinkById.Value) as Room;

                            if (roomInLinkedModel == null)
                                continue;
                    
                            // yes we have a room with a value in the key parameter
                            var roomInLinkedModelId = roomInLinkById.Key;

                            bool skipCurrentRoom = false;
                            if (roomInLinkedModel.Location is Autodesk.Revit.DB.LocationPoint) // not placed => not placeable also as a space
                            {
                                // The level is read from the room's own linked document, then
                                // mapped to a host level by name. A null result means the level is
                                // skipped and the room is counted as skipped; a user abort throws
                                // to the outer catch.
                                Level roomHostLevel = (Level) roomInLinkedModel.Document.GetElement(roomInLinkedModel.LevelId);

                                var correspondingRoomHostLevel = documentLevelHelper.GetCorrespondingLevel(roomHostLevel, "Room '{0}' placed on level".FormatWith(roomInLinkedModel.Name));

                                if (correspondingRoomHostLevel == null)
                                {
                                    skipped++;
                                    continue;
                                }

                                Level spaceUpperLimit = null;
                                // An upper limit is mapped only when it names a level other than
                                // the host level; otherwise spaceUpperLimit stays null and the
                                // space's upper limit is left unchanged. A failed mapping skips
                                // the whole room.
                                if (roomInLinkedModel.UpperLimit != null && roomInLinkedModel.UpperLimit.Name != roomHostLevel.Name)
                                {
                                    spaceUpperLimit = documentLevelHelper.GetCorrespondingLevel(roomInLinkedModel.UpperLimit, "Upper limit for room '{0}'".FormatWith(roomInLinkedModel.Name));
                                    if (spaceUpperLimit == null)
                                    {
                                        skipped++;
                                        continue;
                                    }
                                }



                                var roomInLinkedModelLocPoint = roomInLinkedModel.Location as LocationPoint;

                                // The link transform converts the room point from link to host
                                // coordinates, and Z is dropped because NewSpace places by plan UV
                                // on a level. Example: a link shifted 10 units east turns room
                                // point (2, 3, 0) into (12, 3, 0) and UV (12, 3).
                                var toLocationUntrans = linkTransform.OfPoint(roomInLinkedModelLocPoint.Point);

                                UV toLocation = new UV(toLocationUntrans.X, toLocationUntrans.Y);


                                Space spaceInCurrentModel = null;
                                // A key already used by a space here takes the update path;
                                // otherwise a new space is created.
                                if (existingSpacesDictionary.ContainsKey(roomInLinkedModelId))
                                {
                                    var existingSpacesList = (existingSpacesDictionary[roomInLinkedModelId]);
                                    var existingSpace = data.Document.GetElement(existingSpacesList[0]) as Space;
                                    // The loop continues here without recording the key.
                                    if (existingSpace == null)
                                        continue;

                                    // move only together with delete & recreate
                                    if (existingSpacesList.Count == 1 && !existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                    {
                                        // Only a single matching space not yet claimed this run is
                                        // relocated. MoveSpaceByDeleteAndCreate returns null when
                                        // X and Y already match, and the existing space is then
                                        // reused as is.
                                        spaceInCurrentModel = MoveSpaceByDeleteAndCreate(data, existingSpace, correspondingRoomHostLevel, toLocation);
                                        if (spaceInCurrentModel != null)
                                        {
                                            deletedAndreCreated++;
                                        }
                                        else
                                        {
                                            spaceInCurrentModel = existingSpace;
                                        }
                                    }
                                    else if (existingSpacesList.Count > 1)
                                    {
                                        // With several spaces sharing the key, spaceInCurrentModel
                                        // stays null and the room counts as skipped. The key is
                                        // still recorded below, so those spaces are not offered
                                        // for deletion.
                                        if (warnDuplicateExistingRooms)
                                        {
                                            var dialog = new TaskDialog("Skipping duplicate room/spaces");
                                            dialog.MainInstruction = "{0} rooms with same id '{1}' as spaces in current model".FormatWith(existingSpacesList.Count, roomInLinkedModelId);

                                            dialog.MainContent = "{0} spaces in the current model has the same value ('{1}') in their ID attribute ('{2}',  configuration '{3}') as room '{4}' in the linked model. Unable to update from this room (don't know which space to update in current model). First space with this id in current model is: {5}.".FormatWith(existingSpacesList.Count, roomInLinkedModelId, spaceKeyAttr.Label, roomConfiguration.Name, roomInLinkedModel.Name, existingSpace.Name);

                                            dialog.VerificationText = "Do not warn next room with duplicate id";
                                            dialog.CommonButtons = TaskDialogCommonButtons.Ok;
                                            dialog.Show();
                                            warnDuplicateExistingRooms = !dialog.WasVerificationChecked();
                                        }
                                    }


                                    // keep track of ids already created and updated this cycle
                                    if (existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                    {
                                        // A key already recorded means an earlier room, from
                                        // another link or an earlier instance of this one, claimed
                                        // it, so this room is counted as skipped.
                                        if (warnDuplicateProcessed)
                                        {
                                            WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelId, spaceKeyAttr, roomConfiguration, roomInLinkedModel);
                                        }
                                        skipCurrentRoom = true;
                                    }
                                    else if (!existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                    {
                                        // The space found before any recreate is stored; only the
                                        // key is used later.
                                        existingSpaceByItemId.Add(roomInLinkedModelId, existingSpace);
                                    }
                                }
                                else
                                {
                                    // create new space in current model
                                    spaceInCurrentModel = existingSpaceByItemId.ContainsKey(roomInLinkedModelId) ? null : data.Document.Create.NewSpace(correspondingRoomHostLevel, toLocation);
                                    // NewSpace is not called for a key already created this run,
                                    // which falls into the duplicate branch. A null from NewSpace
                                    // records nothing and ends as skipped.
                                    if (spaceInCurrentModel != null || existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                    {
                                        // keep track of ids already created and updated this cycle
                                        if (existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                        {
                                            if (warnDuplicateProcessed)
                                            {
                                                WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelId, spaceKeyAttr, roomConfiguration, roomInLinkedModel);
                                            }
                                            skipCurrentRoom = true;
                                        }
                                        else if (!existingSpaceByItemId.ContainsKey(roomInLinkedModelId))
                                        {
                                            added++;
                                            existingSpaceByItemId.Add(roomInLinkedModelId, spaceInCurrentModel);
                                        }
                                    }
                                }

                                // Parameters are copied for new, recreated and reused spaces
                                // alike; a recreated space starts without the old values, so this
                                // writes them again.
                                if (spaceInCurrentModel != null && !skipCurrentRoom)
                                {
                                    UpdateSpaceParams(spaceInCurrentModel, roomInLinkedModel, upperLimitLevel:spaceUpperLimit,
                                        spaceConfig:spaceConfiguration, roomConfig:roomConfiguration);

                                    updated++;
                                }
                                else
                                {
                                    skipped++;
                                }
                            }
                            else
                            {
                                ignoredBecauseNotPlaced++;
                            }
                        }
                    }
                }

                // After import get all spaces not caused by this import and give the option to delete them
                // to be able to syncronize to the exact room setup in the linked model(s)

                // remove all spaces with an id processed through this import
                var spacesNotCausedByImport = new List<ElementId>();
                // Candidates for deletion are only existing spaces whose key no room in the links
                // has. Spaces with an empty key are never offered, assuming they are absent from
                // the dictionary.
                foreach (var spaceFromDctionary in existingSpacesDictionary)
                {
                    // Example: spaces keyed A, B and C here, and linked rooms keyed A and D. A is
                    // processed, so B and C are offered for deletion, while D only adds a new
                    // space.
                    var roomlinkId = spaceFromDctionary.Key;
                    if (!existingSpaceByItemId.ContainsKey(roomlinkId) && !linkedRoomKeys.Contains(roomlinkId))
                        spacesNotCausedByImport.AddRange(spaceFromDctionary.Value);
                }

                // ask about deletion of the rest of the spaces
                var deletedNoLongerDefinedByLink = 0;
                if (spacesNotCausedByImport.Count > 0)
                {
                    var dialog = new TaskDialog("Superfluous spaces in current model");
                    dialog.MainContent =
                        "There are currently {0} spaces in the current model that do not exist in the linked models. Do you want to delete the spaces from the current model".FormatWith(
                            spacesNotCausedByImport.Count);
                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Delete superfluous spaces");
                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Ignore superfluous spaces");

                    // Any answer other than the delete link, including closing the dialog, keeps
                    // the spaces.
                    var result = dialog.Show();
                    if (result == TaskDialogResult.CommandLink1)
                    {
                        // Deletion runs inside the same transaction, so it is committed or rolled
                        // back together with the import.
                        deletedNoLongerDefinedByLink = DeleteSpacesFromModel(data, spacesNotCausedByImport);
                    }
                }

                // Only nonzero counters are listed; if all are zero the dialog shows an empty
                // message.
                if (transaction.Commit() == TransactionStatus.Committed)
                {
                    // success message
                    StringBuilder message = new StringBuilder();
                    if (added > 0)
                    {
                        message.AppendFormat("{0} new spaces added", added);
                        message.AppendLine();
                    }
                    if (deletedAndreCreated > 0)
                    {
                        message.AppendFormat(
                            "{0} spaces deleted and recreated (all parameters on the space are lost). This is caused by a bug in Revit < 2017.", deletedAndreCreated);
                        message.AppendLine();
                    }
                    if (updated > 0)
                    {
                        message.AppendFormat("{0} spaces updated", updated);
                        message.AppendLine();
                    }
                    if (ignoredByDuplicateIdInLinkKeyAttr > 0)
                    {
                        message.AppendFormat(
                            "{0} rooms in the linked model(s) was skipped because their ID attribute ('{1}') in current configuration ('{2}') was not unique or was empty",
                            ignoredByDuplicateIdInLinkKeyAttr, spaceKeyAttr.Label,
                            roomConfiguration.Name);
                        message.AppendLine();
                    }
                    if (ignoredBecauseNotPlaced > 0)
                    {
                        message.AppendFormat("{0} unplaced rooms in the linked model skipped", ignoredBecauseNotPlaced);
                        message.AppendLine();
                    }
                    if (skipped > 0)
                    {
                        message.AppendFormat("{0} rooms skipped", skipped);
                        message.AppendLine();
                    }
                    if (deletedNoLongerDefinedByLink > 0)
                    {
                        message.AppendFormat("{0} superfluous spaces deleted", deletedNoLongerDefinedByLink);
                        message.AppendLine();
                    }

                    TaskDialog.Show("Success", message.ToString());
                    
                    return Result.Succeeded;
                }

                // A commit that does not end Committed returns Cancelled; the finally block still
                // restores tracking.
                TaskDialog.Show("Abort", "Transaction aborted");
                return Result.Cancelled;
            }
            catch (Exception)
            {
                // Rollback undoes created parameters, deleted and new spaces, and copied values
                // before rethrowing. This includes the exception thrown when the user aborts a
                // level dialog.
                transaction.RollBack();
                throw;
            }
            finally
            {
                LinkRoomUpdater.PluginIsCreatingRooms = false;
                // Tracking is restarted only when it was running before the command.
                if (restartTrackChanges)
                    GaltenixRevitPlugin.Plugin.StartTrackingChanges();
            }
        }

        /// <summary>
        /// Shows a duplicate-key notice and clears warnDuplicateProcessed when the box is ticked.
        /// Callers check the flag first, so once it is cleared the dialog is not shown again on
        /// this command object.
        /// </summary>
        void WarnUserAboutIgnoredDuplicatesFromDifferentLinks(string roomInLinkedModelId, IExternalAttributeDefinition keyAttrib, AttributeConfiguration roomAttributeConfiguration, Room roomInLinkedModel)
        {
            var dialog = new TaskDialog("Skipping duplicate room");
            dialog.MainInstruction = "A room with id '{0}' exists in more than one of the linked models.".FormatWith(roomInLinkedModelId);

            dialog.MainContent = "A room with id '{0}' exists in more than one of the linked models. Only the first of these will be imported. (Technical info: The value '{0}' comes from the attribute '{1}',  configuration '{2}') as room '{3}' in the linked model. Unable to update from this room (don't know which room to update in current model).".FormatWith(roomInLinkedModelId,
                                keyAttrib.Label, roomAttributeConfiguration.Name, roomInLinkedModel.Name);

            dialog.VerificationText = "Do not warn next room with duplicate id";
            dialog.CommonButtons = TaskDialogCommonButtons.Ok;
            dialog.Show();

            warnDuplicateProcessed = !dialog.WasVerificationChecked();
        }

        /// <summary>
        /// Copies identity and attributes from a linked room onto a space in a fixed order: number,
        /// built-in name, key value, matched configuration attributes, then offsets and upper
        /// limit.
        /// </summary>
        void UpdateSpaceParams(Space spaceToUpdate, Room roomInLinkedModel, Level upperLimitLevel, AttributeConfiguration spaceConfig, AttributeConfiguration roomConfig)
        {
            // set room number
            spaceToUpdate.Number = roomInLinkedModel.Number;

            //set room name by build in value (must be done because this is not synched by attribute name by default)
            var roomBuildInNameAttrib = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_DATA, false);
            roomInLinkedModel.CopyPropertyValues(spaceToUpdate, roomBuildInNameAttrib);

            // set any key attribute value not covered by matching config attribute
            if (roomConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId == spaceConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId && roomConfig.KeyAttributeDefinition.GaltenixAttributeDefinition.StringId == spaceConfig.KeyAttributeDefinition.GaltenixAttributeDefinition.StringId)
            {
                // When room and space configurations share both the Revit-side and Galtenix-side
                // key definitions, the key is copied parameter to parameter; otherwise it is
                // resolved through the database lookup below.
                roomInLinkedModel.CopyPropertyValues(spaceToUpdate, spaceConfig.KeyAttributeDefinition.ExternalAttributeDefinition);
            }
            else
            {
                // get dbItem for the key attribute configured for current configuration of room based on its value for the same key attribute in current room
                var dbItems = CSProject.CurrentInstance.RoomBuilder.GetItemsDefaultAttributes(
                    new DbFilter(
                        new DbFilterAttribute(roomConfig.GaltenixAttributeKeyDefinition,
                                              RevitUtils.GetElementKeyValue(
                                                  roomInLinkedModel.Document, roomInLinkedModel,
                                                  roomConfig.ExternalAttributeKeyDefinition))));

                // copy to room space parameter with a writer for the space config                
                if (dbItems != null && dbItems.Count == 1)
                {
                    // The key is written only when the room's key value finds exactly one item;
                    // zero or several matches leave the space's key unwritten.
                    var writer =
                        new RevitSpatialElementSyncManager<SpatialDbItem>(spaceConfig);
                    var spatialElement = new RevitSpatialElement(spaceToUpdate);
                    
                    writer.WriteKeyData(dbItems[0], spatialElement);
                }
            }

            // go through all other common attributes between room & space configuration  and copy parameter values
            SyncAttributesFromRoomToSpace(roomInLinkedModel, spaceToUpdate, roomConfig, spaceConfig);

            // add height and offset from floor corrosponding for space/room
            double floorHeight = roomInLinkedModel.BaseOffset;
            // BaseOffset and LimitOffset map to the space's lower and upper offsets. Because they
            // are set after the attribute sync, they override any matched attribute aimed at the
            // same parameters.
            double enclosureHeight = roomInLinkedModel.LimitOffset;

            Parameter spaceBaseHeigthParam =
                spaceToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
            Parameter spaceEnclosureHeightParam =
                spaceToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);

            spaceBaseHeigthParam.Set(floorHeight);
            spaceEnclosureHeightParam.Set(enclosureHeight);

            // set upper limit to record it was not on the same level as where it is placed
            // (indicating that it is placed to measure up things stretching several floors)
            if (upperLimitLevel != null)
            {
                // Null means the room had no upper limit or one on its own level, and the space
                // keeps whatever upper limit it has.
                spaceToUpdate.UpperLimit = upperLimitLevel;
            }
        }

        /// <summary>
        /// Pairs room and space configuration elements through the matcher and copies each matched
        /// room parameter to its space parameter; elements without a match are not copied.
        /// </summary>
        void SyncAttributesFromRoomToSpace(Room roomInLinkedModel, Space spaceToUpdate, AttributeConfiguration roomConfig, AttributeConfiguration spaceConfig)
        {
            var spaceConfigMatch = new RoomAndSpaceAttributeConfigurationMatcher();

            var spaceBasedConfigMatches = spaceConfigMatch.FindConfigurationMatches(roomConfig, spaceConfig);

            spaceBasedConfigMatches.ForEach(
                m => roomInLinkedModel.CopyPropertyValues(spaceToUpdate, m.SourceElement.ExternalAttributeDefinition,
                                                               m.TargetElement.ExternalAttributeDefinition));
            
        }

        /// <summary>
        /// Returns null when the space already sits at the target X and Y, compared exactly.
        /// Otherwise it deletes the old space and creates a fresh one at the level and point,
        /// without the old values. Example: a space at (12, 3) with target (12, 3) gives null,
        /// while target (12, 3.001) recreates it. A space without a point location is always
        /// recreated.
        /// </summary>
        Space MoveSpaceByDeleteAndCreate(IRevitCommandData data, Space existingSpace, Level addToLevel, UV toLocation)
        {
            
            var location = existingSpace.Location as LocationPoint;
            if (location != null)
            {
                if (location.Point.X == toLocation.U && location.Point.Y == toLocation.V)
                {
                    return null;
                }
            }

            data.Document.Delete(existingSpace.Id);

            try
            {
                return data.Document.Create.NewSpace(addToLevel,
                                                             toLocation);
            }
            catch (Exception ex)
            {
                // The deletion before this is not undone here; Execute's catch rolls back the
                // transaction.
                throw new GaltenixException("Unable to move the space by deleting and recreating it again.", ex);
            }
        }

        /// <summary>
        /// Moves the space's point in place, keeping its element and parameters, with Z set to the
        /// level elevation. Nothing changes when X and Y already match or the location is not a
        /// point, and the space's level itself is not reassigned.
        /// </summary>
        Space MoveSpace(Space existingSpace, Level addToLevel, UV toLocation)
        {
            var location = existingSpace.Location as LocationPoint;
            if (location != null)
            {
                if (location.Point.X != toLocation.U || location.Point.Y != toLocation.V)
                {
                    location.Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
                }
            }
            return existingSpace;
        }

        /// <summary>
        /// Counts requested ids whose deletion removed something, not the total number of removed
        /// elements, which can include dependents.
        /// </summary>
        int DeleteSpacesFromModel(IRevitCommandData data, IEnumerable<ElementId> spaces)
        {
            int result = 0;
            foreach (ElementId spaceId in spaces)
            {
                var deletedIds = data.Document.Delete(spaceId);
                if (deletedIds != null && deletedIds.Count > 0)
                    result++;
            }

            return result;
        }        
    }


    /// <summary>
    /// Maps levels from a linked document to host levels by name and remembers per-name user
    /// choices: names accepted despite a differing elevation, and names whose rooms are skipped.
    /// </summary>
    public class DocumentLevelHelper
    {
        Dictionary<string, Level> levelsInModel;
        HashSet<string> ignoreRoomsOnLevels;
        HashSet<string> ignoreElevationWarningOnLevels;

        /// <summary>
        /// Must run before GetCorrespondingLevel; it resets both choice sets, so calling it again
        /// forgets earlier answers.
        /// </summary>
        public void BuildLevelInfo(IRevitCommandData data)
        {
            ignoreRoomsOnLevels = new HashSet<string>();
            ignoreElevationWarningOnLevels = new HashSet<string>();

            var levels = new FilteredElementCollector(data.Document).OfClass(typeof (Level)).ToElements().Cast<Level>();

            // Create a dictionary of levels with name as key
            levelsInModel = new Dictionary<string, Level>();
            foreach (var level in levels)
            {
                // Keyed by name only; elevation is not part of the match.
                levelsInModel.Add(level.Name, level);
            }
            
        }

        /// <summary>
        /// Null input returns null with no dialog, and a name on the skip list returns null
        /// silently. Otherwise it returns the host level of the same name, asking first when
        /// elevations differ; for an unknown name it asks whether to skip or abort, and aborting
        /// throws GaltenixException.
        /// </summary>
        public Level GetCorrespondingLevel(Level basedOnLevel, string levelUsageWarning)
        {
            if (basedOnLevel != null)
            {
                if (ignoreRoomsOnLevels.Contains(basedOnLevel.Name))
                {
                    return null;
                }

                // Check if we have that level in item document
                if (levelsInModel.ContainsKey(basedOnLevel.Name))
                {
                    var correspondingLevel = levelsInModel[basedOnLevel.Name];
                    
                    // if so check same elevation
                    if (correspondingLevel.Elevation != basedOnLevel.Elevation && !ignoreElevationWarningOnLevels.Contains(basedOnLevel.Name))
                    {
                        // Elevations are compared exactly. Example: linked 'Level 2' at 3.0 and
                        // host 'Level 2' at 3.5 prompt once; choosing to use it adds the name to
                        // the accept set, so later rooms on 'Level 2' get the host level without
                        // asking.
                        var dialog = new TaskDialog("Levels at different Elevation");
                        dialog.MainInstruction = "Level '{0}' has different Elevation".FormatWith(
                            basedOnLevel.Name);

                        dialog.MainContent =
                            "{0}. Level {1} in current model is at Elevation {2}, but level {3} in linked model at elevation {4}. You should consider copying levels with monitoring from the linked model to avoid this."
                                .FormatWith(levelUsageWarning, correspondingLevel.Name, correspondingLevel.Elevation,
                                            basedOnLevel.Name, basedOnLevel.Elevation);

                        dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1,
                                              "Use level '{0}' anyway.".FormatWith(correspondingLevel.Name));
                        dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2,
                                              "Skip all rooms with reference to level '{0}'".FormatWith(
                                                  basedOnLevel.Name));
                        dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3,
                                              "Abort copy rooms");
                        dialog.CommonButtons = TaskDialogCommonButtons.Cancel;

                        var elevationResult = dialog.Show();
                        switch (elevationResult)
                        {
                            case TaskDialogResult.CommandLink1:
                                ignoreElevationWarningOnLevels.Add(basedOnLevel.Name);
                                break;
                            case TaskDialogResult.CommandLink2:
                                ignoreRoomsOnLevels.Add(basedOnLevel.Name);
                                return null;
                            // Abort, Cancel and closing the dialog all throw, which Execute turns
                            // into a rollback.
                            default:
                                throw new GaltenixException(
                                    "Abort getting corresponding level for '{0}'".FormatWith(basedOnLevel.Name));
                        }
                    }

                    return correspondingLevel;
                    
                    
                }

                // sorry - cant create new levels with silly names so just skip this item
                var unknownLevelDialog = new TaskDialog("Unknown level")
                                             {
                                                 MainInstruction =
                                                     "Unable to locate level '{0}' in current model."
                                                     .FormatWith(
                                                         basedOnLevel.Name),
                                                 MainContent =
                                                     "{0}. No level with this name exists in the current model. You should consider copying levels with monitoring from the linked model or create them manually."
                                                     .FormatWith(levelUsageWarning)
                                             };

                unknownLevelDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1,
                                      "Skip all rooms with reference to level '{0}'".FormatWith(
                                          basedOnLevel.Name));
                unknownLevelDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Abort copy rooms");
                unknownLevelDialog.CommonButtons = TaskDialogCommonButtons.Cancel;

                var selectedResult = unknownLevelDialog.Show();
                // Only the skip link lets the import continue; every other result throws.
                if (selectedResult != TaskDialogResult.CommandLink1)
                {
                    throw new GaltenixException(
                        "Abort getting corresponding level for '{0}'".FormatWith(basedOnLevel.Name));
                }
                // Remembered, so later rooms on this level name return null without another
                // prompt.
                ignoreRoomsOnLevels.Add(basedOnLevel.Name);
            }
            // Also reached for a null input level.
            return null;
        }
    }
}
