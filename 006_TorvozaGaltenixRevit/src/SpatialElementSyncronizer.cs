/*
 * Pushes values between matched database items and Revit rooms or spaces inside one Revit
 * transaction, then optionally renders plan views of each placed room to PNG and stores the images
 * in the database. SyncGaltenixAndRevit drives the run: it updates linked pairs, adds or clears
 * items found on only one side, deletes or clears unmatched Revit elements, and calls
 * CreateViewPlansForPicture before committing. After that commit, UploadPicturesFromViews runs in
 * a second transaction, exports the collected views in one batch and inserts each file keyed by
 * item id and position. Every view used for pictures carries "(id-position)" in its name, which is
 * how existing views are reused and how exported files are matched back to items. Progress and
 * cancellation go through config.ViewModel throughout.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Sync.SpatialElement;
using static Torvoza.Galtenix.Revit.ViewModel.SyncViewModel;
using Torvoza.Galtenix.Revit.Views;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Revit
{
    using View = Autodesk.Revit.DB.View;
    /// <summary>
    /// Static helpers only; no state is kept between calls, so each sync run rebuilds its view list
    /// and counters from scratch.
    /// </summary>
    internal class SpatialElementSyncronizer
    {
        /// <summary>
        /// Pairs one view to export with the database item its image belongs to and the picture
        /// position it is stored under.
        /// </summary>
        private class ViewImageExport
        {
            /// <summary>
            /// The position becomes both the "(id-position)" key used to find the exported file and
            /// the position column written to the image table.
            /// </summary>
            public ViewImageExport(RevitUtils.ViewInfo viewInfo, SpatialDbItem room, int position)
            {
                ViewInfo = viewInfo;
                Item = room;
                Position = position;
            }

            public RevitUtils.ViewInfo ViewInfo { get; private set; }

            /// <summary>
            /// Shortcut to the wrapped view's element id, used for the export list and for deleting
            /// generated views afterwards.
            /// </summary>
            public ElementId ViewId
            {
                get { return ViewInfo.ViewId; }
            }

            public SpatialDbItem Item { get; private set; }
            public int Position { get; private set; }
            /// <summary>
            /// True only for views created during this run (and only when views are not kept);
            /// views that already existed in the model are never deleted.
            /// </summary>
            public bool DeleteAfterUpload { get; set; }
        }

        /// <summary>
        /// Returns true and a summary in returnMsg when the transaction commits; returns false on
        /// cancel, on a failed element creation, on a non-modifiable document or on a failed
        /// commit, rolling back everything done so far. All edits share one transaction, so a
        /// cancel at any point undoes the whole run.
        /// </summary>
        internal static bool SyncGaltenixAndRevit(SyncConfig config, SyncType type, IRevitCommandData data, [NotNull] SyncMatchResultBase<RevitSpatialElement, SpatialDbItem> elements, out string returnMsg)
        {
            // returnMsg starts as null and is appended to with +=, which in C# treats the null as
            // an empty string.
            returnMsg = null;
            var tx = RevitUtils.InitializeTransaction(data.Document, null);
            // The document is checked for modifiability as well as the transaction status, because
            // a started transaction alone does not guarantee edits are allowed.
            if (tx.Start("SynchronizeCommand with galteNix") != TransactionStatus.Started || !data.Document.IsModifiable)
            {
                TaskDialog.Show("Unable to start transaction", "Unable to create an transaction in Revit. Aborting");
                return false;
            }
            config.ViewModel.SetProgressText("Creating parameters");
            // Shared parameters must exist before any SyncItemData call writes values into them.
            type.CreateSharedParameters(config.AttributeConfiguration, data.Document);
            var manager = new RevitSpatialElementSyncManager<SpatialDbItem>(config.AttributeConfiguration, true);
            var addedItems = 0;
            var deletedItems = 0;
            var updatedItems = 0;
            var clearedGaltenixItems = 0;
            var clearedRevitItems = 0;
            var processedItems = 0;
            // totalItems counts only the groups that will actually be looped over, so the
            // percentage reaches 100. Example: 3 linked pairs plus 2 database-only items with
            // adding enabled gives 5; after the fourth item the bar shows 4*100/5 = 80. Every
            // progress division happens inside a loop whose items were added here, so the divisor
            // is never zero when it is used.
            var totalItems = elements.Linked.Count;
            if (config.AddGaltenixRoomToSchedule || config.ClearGaltenixValues)
                totalItems = totalItems + elements.OnlyGaltenix.Count;
            if (config.RemoveUnlinkedRevitRooms || config.ClearRevitValues)
                totalItems = totalItems + elements.OnlyExternalApplication.Count;
            config.ViewModel.SetProgressText("Updating {0}".FormatWith(type.RevitObjectLabel));
            foreach (var linkedRoom in elements.Linked)
            {
                // Cancellation is polled before each item, so a cancel stops at the next item and
                // rolls back the changes already made to earlier ones.
                if (config.ViewModel.IsCanceled)
                {
                    tx.RollBack();
                    return false;
                }
                processedItems++;
                config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                try
                {
                    // Linked pairs are updated with config.UpdateRoom deciding the update; the
                    // same item may map to several Revit elements through ExternalElements.
                    manager.SyncItemData(linkedRoom.GaltenixItem, linkedRoom.ExternalElement, linkedRoom.ExternalElements,
                        config.UpdateRoom, false, false);
                }
                catch (Npgsql.PostgresException ex)
                {
                    // A database check failure on the constraint named with sqm_check is reported
                    // per room and the loop continues; any other Postgres error aborts the method,
                    // leaving the transaction open and unresolved here.
                    if (ex.SqlState.Equals("23514") && ex.Message.Contains("sqm_check"))
                    {
                        returnMsg += "Error in room {0}: Areas and measurements can not be negative\n".FormatWith(linkedRoom.GaltenixItem.Number);
                    }
                    else throw;
                }
                // A pair with several Revit elements counts once per element; a pair with a single
                // element counts as one.
                updatedItems += linkedRoom.ExternalElements != null ? linkedRoom.ExternalElements.Count : 1;
                
            }
            // Adding new Revit elements takes precedence: when both adding and clearing are
            // enabled for database-only items, they are added and never cleared.
            if (config.AddGaltenixRoomToSchedule)
            {
                config.ViewModel.SetProgressText("Adding {0}".FormatWith(type.RevitObjectLabel));
                foreach (var galtenixRoom in elements.OnlyGaltenix)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        tx.RollBack();
                        return false;
                    }
                    processedItems++;
                    config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                    // NewElement is given the phase chosen in the configuration; a null result
                    // aborts and rolls back the whole run, including elements already added.
                    var newRoom = type.NewElement(data.Document, config.CurrentPhase);
                    if (newRoom == null)
                    {
                        tx.RollBack();
                        TaskDialog.Show("galteNix Revit Plugin",
                            "Create {0} failed.".FormatWith(type.RevitObjectLabel));
                        return false;
                    }
                    // The new element is wrapped so the manager can write the database values into
                    // it, which is what links it to the item.
                    manager.SyncItemData(galtenixRoom, new RevitSpatialElement(newRoom), false, false, true);
                    addedItems++;
                }
            }
            else if (config.ClearGaltenixValues)
            {
                config.ViewModel.SetProgressText("Clearing {0}".FormatWith(type.RevitObjectLabel));
                foreach (var galtenixRoom in elements.OnlyGaltenix)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        tx.RollBack();
                        return false;
                    }
                    processedItems++;
                    config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                    manager.ClearValues(galtenixRoom);
                    clearedGaltenixItems++;
                }
            }
            // Deleting unmatched Revit elements takes precedence over clearing them when both
            // options are enabled.
            if (config.RemoveUnlinkedRevitRooms)
            {
                config.ViewModel.SetProgressText("Removing  {0}".FormatWith(type.RevitObjectLabel));
                // Cancel is the starting value, so the dialog is shown for the first placed
                // element. A Yes or No answer asks again for the next one; YesToAll or NoToAll
                // stops asking and applies that answer to every remaining placed element.
                var memBoxResult = MemoryBoxResult.Cancel;
                foreach (var exapp in elements.OnlyExternalApplication)
                {
                    var revitElement = exapp.RevitElement;
                    if (config.ViewModel.IsCanceled)
                    {
                        tx.RollBack();
                        return false;
                    }
                    // The progress count rises before the dialog so skipped elements still advance
                    // the bar.
                    processedItems++;
                    //Ask user before deletion if room/space is placed
                    if (revitElement.Location != null)
                    {
                        var name = revitElement.Name;
                        var number = revitElement.Number;
                        var message = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(type.RevitObjectLabel) + " " + number +
                                      " - " + name + " is placed. Do you still want to delete it?";

                        //Memory box have not been shown before, or user haven't clicked yes to all or no to all
                        if (memBoxResult == MemoryBoxResult.Cancel || memBoxResult == MemoryBoxResult.Yes ||
                            memBoxResult == MemoryBoxResult.No)
                        {
                            //Show memory box
                            var memBox = new MemoryBox(); 
                            memBoxResult = memBox.ShowMemoryDialog(message, "galteNix Revit Plugin");
                        }

                        //If user selects "No to all" -> Skip deletion && If user selects "No" -> Skip deletion
                        if (memBoxResult == MemoryBoxResult.NoToAll || memBoxResult == MemoryBoxResult.No)
                        {
                            config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                            continue;
                        }
                        //If user selects "Cancel" -> Stop "sync process"
                        if (memBoxResult == MemoryBoxResult.Cancel)
                        {
                            // Cancel in the dialog abandons the whole sync, not just this
                            // deletion, and undoes every earlier change.
                            tx.RollBack();
                            return false;
                        }
                    }
                    //Try to delete the space/room
                    RevitUtils.DeleteIfExists(data.Document, revitElement.Id);
                    deletedItems++;
                    config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                }
            }
            else if (config.ClearRevitValues)
            {
                config.ViewModel.SetProgressText("Clearing {0}".FormatWith(type.RevitObjectLabel));
                foreach (var exapp in elements.OnlyExternalApplication)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        tx.RollBack();
                        return false;
                    }
                    processedItems++;
                    config.ViewModel.ReportProgress((processedItems*100)/totalItems);
                    // Clearing targets the Revit side here, while the earlier clearing loop
                    // targets database-only items.
                    manager.ClearValues(exapp);
                    clearedRevitItems++;
                }
            }


            // Views are generated inside the main transaction so they are committed together with
            // the data changes; the export itself happens after commit.
            List<ViewImageExport> exportedViews = null;
            if (config.UploadPictures)
            {
                config.ViewModel.SetProgressText("Generating views for image export..");
                // Only linked pairs get pictures; elements added in this run are not included.
                exportedViews = CreateViewPlansForPicture(elements.Linked, config, data);
            }
            else
            {
                config.ViewModel.SetProgressText("Done");
            }
            // Checked again just before regeneration and commit, because earlier steps or dialogs
            // may have left the document unable to accept changes.
            if (!data.Document.IsModifiable)
            {
                System.Windows.MessageBox.Show("The operation was aborted because the document was not in a modifiable state.");
                tx.RollBack();
                return false;
            }
            // Regeneration before commit brings the newly created views and crop settings up to
            // date in the model before they are exported.
            data.Document.Regenerate();
            if (tx.Commit() == TransactionStatus.Committed)
            {
                if (config.UploadPictures)
                {
                    // A second transaction wraps the upload because it deletes the generated views
                    // after their images are stored; its commit result is not checked.
                    tx = RevitUtils.InitializeTransaction(data.Document, null);
                    tx.Start("SynchronizeCommand with galteNix");
                    config.ViewModel.SetProgressText("Uploading images to galteNix");
                    UploadPicturesFromViews(elements.Linked, exportedViews, config, data);
                    tx.Commit();
                }
                // Only non-zero counters produce a line, so a run with nothing done returns true
                // with a null message.
                if (addedItems > 0)
                    returnMsg += "{0} {1} added\n".FormatWith(addedItems, type.RevitObjectLabel);
                if (deletedItems > 0)
                    returnMsg += "{0} {1} deleted\n".FormatWith(deletedItems, type.RevitObjectLabel);
                if (updatedItems > 0)
                    returnMsg += "{0} {1} updated\n".FormatWith(updatedItems, type.RevitObjectLabel);
                if (clearedGaltenixItems > 0)
                    returnMsg += "{0} {1} cleared (galteNix)\n".FormatWith(clearedGaltenixItems, type.GaltenixObjectLabel);
                if (clearedRevitItems > 0)
                    returnMsg += "{0} {1} cleared (Revit)\n".FormatWith(clearedRevitItems, type.RevitObjectLabel);
                return true;
            }
            // Reached only when the commit fails; this message replaces any per-room errors
            // collected earlier.
            returnMsg = "Transaction aborted. No updates where made in Revit";
            return false;
        }

        /// <summary>
        /// Exports every exportable view to PNG in one call, deletes old pictures when asked and files
        /// were produced, then stores each file per room and position, and removes generated views
        /// once uploaded.
        /// </summary>
        private static void UploadPicturesFromViews(
            [NotNull] ICollection<LinkedItemBase<RevitSpatialElement, SpatialDbItem>> allRooms,
            [NotNull] List<ViewImageExport> viewsToUpload, [NotNull] SyncConfig config,
            [NotNull] IRevitCommandData data)
        {
            // Nothing is exported, uploaded or deleted, and no old pictures are removed, when no
            // view can be exported.
            if (!viewsToUpload.Any(v => v.ViewInfo.CanBeExported))
                return;

            var viewsToExport =
                viewsToUpload.Where(info => info.ViewInfo.CanBeExported).Select(info => info.ViewId).ToList();
            var activeViewId = data.Document.ActiveView.Id;
            // When the active view would be exported first and other views follow, it is moved to
            // the end of the list; a single active view is left as is.
            if (viewsToExport.Count > 1 && viewsToExport[0] == activeViewId)
            {
                viewsToExport.RemoveAt(0);
                viewsToExport.Add(activeViewId);
            }

            // The folder is emptied before every export so the files read back afterwards come
            // only from this run. An IOException here is only shown to the user and the export
            // still proceeds.
            var temporaryFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "galtenix_revit_image_export");
            try
            {
                if (System.IO.Directory.Exists(temporaryFolder))
                {
                    System.IO.Directory.Delete(temporaryFolder, true);
                }
                System.IO.Directory.CreateDirectory(temporaryFolder);
            }
            catch (System.IO.IOException ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

            // All views go out in one ExportImage call as a set of views, with PNG chosen for both
            // wireframe-style and shaded views so every file has the same format.
            var imageExportOptions = new ImageExportOptions
            {
                PixelSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800),
                ExportRange = ExportRange.SetOfViews,
                FilePath = System.IO.Path.Combine(temporaryFolder, "export"),
                HLRandWFViewsFileType = ImageFileType.PNG,
                ShadowViewsFileType = ImageFileType.PNG
            };
            imageExportOptions.SetViewsAndSheets(viewsToExport);

            try
            {
                data.Document.ExportImage(imageExportOptions);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
            {
                // The viewer-mode failure is recognised by its exact message text and rethrown
                // with a clearer message; other invalid-operation errors propagate unchanged.
                if (ex.Message == "Exporting is not allowed in the current application mode.")
                {
                    throw new GaltenixException("Unable to export images in Viewer mode", ex);
                }
                throw;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                throw new GaltenixException(ex.Message, ex);
            }
            catch (Autodesk.Revit.Exceptions.InternalException ex)
            {
                throw new GaltenixException(ex.Message, ex);
            }

            // Snapshot of the produced files; matched files are removed from this list and from
            // disk as they are uploaded.
            var allFiles = System.IO.Directory.GetFiles(temporaryFolder).ToList();
            // Instance optimization
            if (config.DeletePictures && allRooms.Count > 0 && allFiles.Count > 0)
            {
                // The image table and its id column are taken from the first item and used for all
                // items, so every item in allRooms must share one table. All linked items lose
                // their old images, including rooms that were not placed and had no view exported.
                var classType = allRooms.First().GaltenixItem;
                var allIds = allRooms.Select(i => i.GaltenixItem.Id).ToArray();
                string cmdText = "DELETE FROM {0} WHERE {1} IN ({2})".FormatWith(classType.ImageTable,
                    classType.ImageTableIdAttrib, string.Join(", ", allIds));
                var cmd = new Npgsql.NpgsqlCommand(cmdText, CSProject.CurrentInstance.RawConnection);
                cmd.ExecuteNonQuery();
            }
            foreach (var info in viewsToUpload)
            {
                // Files are matched by the literal "(id-position)" in the file name. Example: Id
                // 42 and position 2 give the pattern \(42-2\), which matches a name containing
                // "(42-2)" but not "(142-2)" or "(42-21)", because the parentheses must enclose
                // exactly those numbers.
                var regexp = new Regex("\\({0}-{1}\\)".FormatWith(info.Item.Id, info.Position));
                var files = allFiles.Where(file => regexp.IsMatch(System.IO.Path.GetFileName(file))).ToList();
                foreach (var imagePath in files)
                {
                    byte[] contents = System.IO.File.ReadAllBytes(imagePath);
                    var cmd2 = CSProject.CurrentInstance.RawConnection.CreateCommand();
                    // Table and column names are formatted into the SQL text, while the id, note,
                    // image bytes and position are passed as parameters.
                    cmd2.CommandText = "INSERT INTO {0} ({1}, note, image, position) VALUES (:rid,:note,:image, :position)".FormatWith(info.Item.ImageTable, info.Item.ImageTableIdAttrib);
                    cmd2.Parameters.AddWithValue("rid", info.Item.Id);
                    cmd2.Parameters.AddWithValue("note", "From Revit");
                    cmd2.Parameters.AddWithValue("image", contents);
                    cmd2.Parameters.AddWithValue("position", info.Position);
                    int numInserted = cmd2.ExecuteNonQuery();
                    // The uploaded file is deleted and dropped from allFiles, so a later view with
                    // the same key cannot upload it again.
                    System.IO.File.Delete(imagePath);
                    allFiles.Remove(imagePath);
                }
                // Only views generated by this run and not kept by configuration are deleted; this
                // requires the transaction opened by the caller.
                if (info.DeleteAfterUpload)
                {
                    RevitUtils.DeleteIfExists(data.Document, info.ViewId);
                }
            }
        }

        /// <summary>
        /// Builds the export list for every placed linked room: position 1 is a floor detail view
        /// (always present), 2 a key plan and 4 a ceiling detail, each reused from an existing view
        /// whose name ends with "(id-position)" or created when allowed. Any other existing views
        /// carrying the room's key are added under the position taken from their name.
        /// </summary>
        private static List<ViewImageExport> CreateViewPlansForPicture([NotNull] IList<LinkedItemBase<RevitSpatialElement, SpatialDbItem>> allRooms,
            [NotNull] SyncConfig options, [NotNull] IRevitCommandData data)
        {
            var result = new List<ViewImageExport>();
            if (allRooms.Count == 0)
                return result;

            // Template presence is checked once per call and passed down, so the templates are
            // looked up by name only when they exist.
            var hasViewSchemaRoomDetailPlan = GetViewTemplateByName("galtenix-detail-view-template", data) != null;
            var hasViewSchemaKeyPlan = GetViewTemplateByName("galtenix-key-plan-view-template", data) != null;
            var hasViewSchemaDetailCeilingPlan = GetViewTemplateByName("galtenix-detail-ceiling-plan-view-template", data) != null;

            // Rooms without a location are not placed in the model, so no view is generated or
            // matched for them.
            var exppRooms =
                allRooms.Where(
                    room =>
                        room.ExternalElement.RevitElement.Location != null);

            // The view list is read once before the loop; views created for one room are not in
            // it, so they cannot be matched for later rooms.
            var viewInfos = RevitUtils.GetViewInfos(data.Document);

            foreach (var room in exppRooms)
            {
                var revitRoom = room.ExternalElement.RevitElement;
                var galtenixRoom = room.GaltenixItem;

                // Look for images already existing in Revit
                var regexp = new Regex("\\({0}-([0-9]+)\\)".FormatWith(galtenixRoom.Id));
                // Example: for Id 42 the pattern matches "Room 101 - Detail (42-1)" and "Photo
                // (42-7)" but not "(142-1)". Matched views are removed from this list as they are
                // assigned, so what remains becomes the extra pictures.
                var viewsWithKeyPairInTitle = viewInfos.Where(viewInfo => regexp.IsMatch(viewInfo.ViewName)).ToList();

                // Force creation of detail view?
                // - If file exists in Revit match it
                // - Otherwise create one and schedule it for upload
                var viewId = "({0}-1)".FormatWith(galtenixRoom.Id);
                // EndsWith requires the key at the very end of the view name; a name with "(42-1)"
                // elsewhere is not taken here and is later added as an extra picture with position
                // 1.
                var detailViewInfo = viewsWithKeyPairInTitle.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (detailViewInfo != null)
                {
                    var match = new ViewImageExport(detailViewInfo, galtenixRoom, 1)
                    {
                        DeleteAfterUpload = false
                    };
                    result.Add(match);
                    viewsWithKeyPairInTitle.Remove(detailViewInfo);
                }
                else
                {
                    // The created view's name ends with the same key, so later runs find and reuse
                    // it instead of creating another.
                    var title = "Room {0} - Detail {1}".FormatWith(revitRoom.Number, viewId);
                    // A padding of 2 is added around the room's bounding box on every side when a
                    // bounding-box crop is used.
                    ViewPlan createdDetailPlan = CreateRoomDetailPlanView(revitRoom, ViewFamily.FloorPlan, title, hasViewSchemaRoomDetailPlan, "galtenix-detail-view-template",
                        2, data, options);
                    var viewImages = new ViewImageExport(RevitUtils.ViewInfo.Create(createdDetailPlan), galtenixRoom, 1)
                    {
                        DeleteAfterUpload = !options.DoNotDeleteViews
                    };
                    result.Add(viewImages);
                }


                // Force creation of key plan view?
                // - If file exists in Revit match it
                // - Otherwise create one and schedule it for upload
                // But only if needed
                viewId = "({0}-2)".FormatWith(galtenixRoom.Id);
                detailViewInfo = viewsWithKeyPairInTitle.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (detailViewInfo != null)
                {
                    var match = new ViewImageExport(detailViewInfo, galtenixRoom, 2)
                    {
                        DeleteAfterUpload = false
                    };
                    result.Add(match);
                    viewsWithKeyPairInTitle.Remove(detailViewInfo);
                }
                else if (options.GenerateKeyPlanView)
                {
                    var title = "Room {0} - Key Plan {1}".FormatWith(revitRoom.Number, viewId);
                    View createdKeyPlan = CreateKeyPlanView(revitRoom, title, hasViewSchemaKeyPlan, "galtenix-key-plan-view-template",
                        2, data);
                    var viewImages = new ViewImageExport(RevitUtils.ViewInfo.Create(createdKeyPlan), galtenixRoom, 2)
                    {
                        DeleteAfterUpload = !options.DoNotDeleteViews
                    };
                    result.Add(viewImages);
                }


                // Force creation of detail ceiling plan view?
                // - If file exists in Revit match it
                // - Otherwise create one and schedule it for upload
                // But only if needed
                viewId = "({0}-4)".FormatWith(galtenixRoom.Id);
                detailViewInfo = viewsWithKeyPairInTitle.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (detailViewInfo != null)
                {
                    var match = new ViewImageExport(detailViewInfo, galtenixRoom, 4)
                    {
                        DeleteAfterUpload = false
                    };
                    result.Add(match);
                    viewsWithKeyPairInTitle.Remove(detailViewInfo);
                }
                else if (options.GenerateDetailCeilingPlanView)
                {
                    var title = "Room {0} - Ceiling Detail {1}".FormatWith(revitRoom.Number, viewId);
                    ViewPlan createdDetailCeilingPlan = CreateRoomDetailPlanView(revitRoom, ViewFamily.CeilingPlan, title, hasViewSchemaDetailCeilingPlan, "galtenix-detail-ceiling-plan-view-template",
                        2, data, options);

                    // Set after creation, so it replaces the reset to an invalid id that
                    // CreateRoomDetailPlanView applies to newly created plans, tying the ceiling
                    // view to the room's level.
                    Parameter parWorksetLevel = createdDetailCeilingPlan.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
                    parWorksetLevel.Set(revitRoom.LevelId);

                    var viewImages = new ViewImageExport(RevitUtils.ViewInfo.Create(createdDetailCeilingPlan), galtenixRoom,
                        4)
                    {
                        DeleteAfterUpload = !options.DoNotDeleteViews
                    };
                    result.Add(viewImages);
                }

                // Add remaining as additional pictures
                foreach (var view in viewsWithKeyPairInTitle)
                {
                    // Group 1 holds the digits after the dash, so "Photo (42-7)" yields position
                    // 7.
                    var position = Convert.ToInt32(regexp.Match(view.ViewName).Groups[1].Captures[0].Value);
                    var viewImages = new ViewImageExport(view, galtenixRoom, position)
                    {
                        DeleteAfterUpload = false
                    };
                    result.Add(viewImages);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a plan view of the given family cropped to the room. For floor plans, when the
        /// current selection filter is all in current level or all selected and the active view is
        /// a floor plan, the active view is duplicated to keep its settings; otherwise a new plan
        /// is created on the room's level and set up with the template and view parameters.
        /// </summary>
        private static ViewPlan CreateRoomDetailPlanView([NotNull] SpatialElement revitRoom, ViewFamily viewType,
            [NotNull] string viewName, bool viewTemplateExists, [CanBeNull] string viewTemplateName, 
            int padding, [NotNull] IRevitCommandData data, [NotNull] SyncConfig options)
        {
            // Only view family types of the requested family are kept; the first one is used when
            // a new plan is created.
            var viewFamilyTypes =
                new FilteredElementCollector(data.Document)
                    .OfClass(typeof(ViewFamilyType))
                    .Select(elem => new {element = elem, type = elem as ViewFamilyType})
                    .Where(a => a.type.ViewFamily == viewType)
                    .Select(a => a.type);

            var view = data.Document.ActiveView;
            ViewPlan viewPlanDetail;
            BoundingBoxXYZ bb;
            ElementId idDetail;
            
            if (view.ViewType == ViewType.FloorPlan && viewType == ViewFamily.FloorPlan &&
                (options.ViewModel.SelectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel
                 || options.ViewModel.SelectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllSelected))
            {
                // The duplicate keeps the active view's own settings, so no template or parameter
                // changes are applied on this path.
                idDetail = view.Duplicate(ViewDuplicateOption.Duplicate);
                viewPlanDetail = (ViewPlan) data.Document.GetElement(idDetail);
            }
            else
            {
                viewPlanDetail = ViewPlan.Create(data.Document, viewFamilyTypes.First().Id, revitRoom.LevelId);
                ApplyViewTemplate(viewPlanDetail, viewTemplateExists, viewTemplateName, data);

                // Show element above with halftone
                Parameter elementsBelow = viewPlanDetail.get_Parameter(BuiltInParameter.PLAN_VIEW_ELEMENT_AVOVE_CUT_HALFTONE);
                // The value is applied only when the parameter exists and is writable on this view
                // type.
                if (elementsBelow != null && !elementsBelow.IsReadOnly)
                    elementsBelow.Set(4095);

                // Reset Volume of interest
                Parameter parWorksetLevel = viewPlanDetail.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
                // Clearing the volume of interest keeps the new view from being limited by a scope
                // box.
                if (parWorksetLevel != null && !parWorksetLevel.IsReadOnly)
                    parWorksetLevel.Set(ElementId.InvalidElementId);
            }

            // The name must carry the "(id-position)" key, since it is later used to match the
            // exported file.
            viewPlanDetail.Name = viewName;
            
            // The bounding box is taken in the new view, so it reflects the room as seen in that
            // plan.
            bb = revitRoom.get_BoundingBox(viewPlanDetail);

            //if use bounding box, all disables Permeter flag settings, others view parameter are necessary preserved.
            if (Registry.ReadBoolean(Registry.Key.RoomBoudingBoxExport))
            {
                ApplyDetaildViewByBoundingBox(padding, bb, viewPlanDetail);
            }
            else
            {
                bool applyInCaseOfPerimeter;
                // Revit argument or invalid-operation errors while building the boundary shape
                // lead to the bounding-box crop instead of failing the sync.
                try
                {
                    applyInCaseOfPerimeter = ApplyDetaildViewByCurveLoop(revitRoom, viewPlanDetail);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    applyInCaseOfPerimeter = false;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    applyInCaseOfPerimeter = false;
                }

                if (!applyInCaseOfPerimeter)
                {
                    ApplyDetaildViewByBoundingBox(padding, bb, viewPlanDetail);
                }
                
            }

            return viewPlanDetail;
        }

        /// <summary>
        /// Sets a rectangular crop of the box grown by padding in X and Y, with Z flattened to 0.
        /// Example: Min (10,5), Max (20,15), padding 2 gives a crop from (8,3) to (22,17). A null
        /// box leaves the current crop box but still turns cropping on and shows it.
        /// </summary>
        private static void ApplyDetaildViewByBoundingBox(int padding, BoundingBoxXYZ bb, View view)
        {
            if (bb != null)
            {
                var cropBoundingBox = new BoundingBoxXYZ();
                {
                    cropBoundingBox.Max = new XYZ(bb.Max.X + padding, bb.Max.Y + padding, 0);
                    cropBoundingBox.Min = new XYZ(bb.Min.X - padding, bb.Min.Y - padding, 0);
                }
                view.CropBox = cropBoundingBox;
            }
                
            view.CropBoxActive = true;
            view.CropBoxVisible = true;
        }

        /// <summary>
        /// Crops the view to the room's first boundary loop and returns true, or returns false so
        /// the caller can fall back to a rectangle. Arcs and other curves are replaced by straight
        /// pieces because the crop shape is built only from lines here.
        /// </summary>
        private static bool ApplyDetaildViewByCurveLoop([NotNull] SpatialElement revitRoom, [NotNull] View view)
        {
            var opt = new SpatialElementBoundaryOptions();
            // Only the first loop returned is used; a room with no boundary returns false.
            var loop = revitRoom.GetBoundarySegments(opt).FirstOrDefault();
            if (loop == null)
                return false;
          
            var boundsLines = new List<Curve>();
            foreach (var oneBoundSeg in loop)
            {
                Curve currentCurve = oneBoundSeg.Curve;

                if (currentCurve is Line)
                    boundsLines.Add(currentCurve);
                else
                {
                    // In other case do tessellation
                    IList<XYZ> listPt = currentCurve.Tessellate();
                    // Consecutive tessellation points are joined into lines, so n points give n-1
                    // segments. Example: an arc tessellated into 5 points adds 4 lines.
                    int iPt = -1;
                    foreach (XYZ pt in listPt)
                    {
                        iPt = iPt + 1;
                        if (iPt < listPt.Count - 1)
                        {
                            Line newline = Line.CreateBound(listPt[iPt], listPt[iPt + 1]);
                            boundsLines.Add(newline);
                        }
                    }
                }
            }
            // CurveLoop.Create throws when the segments do not form a continuous loop, which the
            // caller catches.
            var cloop = CurveLoop.Create(boundsLines);

            // Cropping is switched on before the shape check, so it stays on even when false is
            // returned; the fallback sets it again.
            view.CropBoxActive = true;
            ViewCropRegionShapeManager vcrsm = view.GetCropRegionShapeManager();

            if (vcrsm.IsCropRegionShapeValid(cloop))
            {
                vcrsm.SetCropRegionShape(cloop);
                return true;
            }
            else
            {
                // try annother function to calculate correct cropbox
                return false;
            }
        }

        /// <summary>
        /// Returns the first view template whose name matches exactly, or null when none exists.
        /// </summary>
        private static View GetViewTemplateByName(string name, IRevitCommandData data)
        {
            FilteredElementCollector col=new FilteredElementCollector(data.Document);
            return (from Autodesk.Revit.DB.View view in col.OfClass(typeof (View)) where view.IsTemplate where view.Name == name
                select view).FirstOrDefault();
        }

        /// <summary>
        /// Does nothing unless the caller found the template earlier; the template is then looked
        /// up again by name and assigned both through the parameter, when present and writable, and
        /// through ViewTemplateId.
        /// </summary>
        private static void ApplyViewTemplate([NotNull] View view2, bool temmplateExists, [CanBeNull] string name,
            [NotNull] IRevitCommandData data)
        {
            if (temmplateExists)
            {
                var viewTemplate = GetViewTemplateByName(name, data);
                if (viewTemplate != null)
                {
                    Parameter par = view2.get_Parameter(BuiltInParameter.VIEW_TEMPLATE_FOR_SCHEDULE);
                    if (par != null && !par.IsReadOnly)
                    {
                        par.Set(viewTemplate.Id);
                    }
                    view2.ViewTemplateId = viewTemplate.Id;
                }
            }
        }

        /// <summary>
        /// Builds a floor plan on the room's level, crops it around every wall visible in it, and
        /// highlights the room's shell with an analysis display so the room stands out in the
        /// overall plan.
        /// </summary>
        private static View CreateKeyPlanView([NotNull] SpatialElement room, [NotNull] string viewName, bool viewTemplateExists, [CanBeNull] string viewTemplateName, int padding,
            [NotNull] IRevitCommandData data)
        {
            var viewFamilyTypes = from elem in new FilteredElementCollector(data.Document).OfClass(typeof (ViewFamilyType))
                let type = elem as ViewFamilyType
                where type.ViewFamily == ViewFamily.FloorPlan
                select type;

            var view = ViewPlan.Create(data.Document, viewFamilyTypes.First().Id, room.LevelId);
            view.Name = viewName;
            if (view == null)
                throw new ApplicationException("Unable to create a new view plan {0}, {1}".FormatWith(viewName,
                    ViewPlanType.FloorPlan));

            // Cropping is turned on before any crop box is set, so the view stays cropped even
            // when no walls are found.
            view.CropBoxActive = true;
            view.CropBoxVisible = true;

            ApplyViewTemplate(view, viewTemplateExists, viewTemplateName, data);

            // Show element above with halftone
            Parameter par = view.get_Parameter(BuiltInParameter.PLAN_VIEW_ELEMENT_AVOVE_CUT_HALFTONE);
            if (par != null && !par.IsReadOnly)
                par.Set(4095);

            // Reset Volume of interest
            Parameter par2 = view.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
            if (par2 != null && !par2.IsReadOnly)
                par2.Set(ElementId.InvalidElementId);

            // The document is regenerated after the template and parameter changes and before the
            // view-scoped wall collection and bounding boxes are read.
            data.Document.Regenerate();

            // The extremes start inverted, so the first wall box replaces them; maxx still equal
            // to MinValue later means no wall box was found.
            double maxx = double.MinValue, maxy = double.MinValue, minx = double.MaxValue, miny = double.MaxValue;

            ElementId idView = view.Id;
            if (Autodesk.Revit.DB.FilteredElementCollector.IsViewValidForElementIteration(data.Document, idView))
            {
                var colWall =
                    new FilteredElementCollector(data.Document, idView)
                        .OfClass(typeof (Autodesk.Revit.DB.Wall))
                        .ToElements();
// Get max, min for X and Y of all walls
                foreach (Autodesk.Revit.DB.Element wall in colWall)
                {
                    BoundingBoxXYZ bb = wall.get_BoundingBox(view);
                    if (bb != null)
                    {
                        // Example: wall boxes (0,0)-(10,5) and (8,2)-(30,12) give min (0,0) and
                        // max (30,12); with padding 2 the crop becomes (-2,-2)-(32,14).
                        maxx = Math.Max(maxx, bb.Max.X);
                        maxy = Math.Max(maxy, bb.Max.Y);
                        minx = Math.Min(minx, bb.Min.X);
                        miny = Math.Min(miny, bb.Min.Y);
                    }
                }
// cannot create crop box if no wall are found
                if (maxx != double.MinValue)
                {
                    BoundingBoxXYZ cropBoundingBox = new BoundingBoxXYZ();
                    cropBoundingBox.Max = new XYZ(maxx + padding, maxy + padding, 0);
                    cropBoundingBox.Min = new XYZ(minx - padding, miny - padding, 0);
                    view.CropBox = cropBoundingBox;
                }
            }

            // Add highlight analysis for selected room
            var fieldManager = SpatialFieldManager.GetSpatialFieldManager(view);
            // A view has at most one spatial field manager; one is created with a single value per
            // point when the view has none.
            if (fieldManager == null)
            {
                fieldManager = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
            }

            var resultsSchemaId = fieldManager.GetRegisteredResults();

            var resultIndex = 0;
            const string schemaName = "galteNix key plan";
            var keyPlanSchemaExists = false;
            // The result schema is found by name so repeated runs reuse one schema instead of
            // registering a new one each time.
            foreach (var schemaId in resultsSchemaId)
            {
                if (fieldManager.GetResultSchema(schemaId).Name == schemaName)
                {
                    keyPlanSchemaExists = true;
                    resultIndex = schemaId;
                    break;
                }
            }
            if (!keyPlanSchemaExists)
            {
                var resultSchema = new AnalysisResultSchema(schemaName, "Analysis shema used for highlighting elements for key plans");
                resultIndex = fieldManager.RegisterResult(resultSchema);
            }

            var roomBb = room.get_BoundingBox(view);

            GeometryElement geometryElement;
            // Only rooms and spaces provide a closed shell; any other spatial element makes key
            // plan creation fail with NotSupportedException.
            if (room is Autodesk.Revit.DB.Architecture.Room)
                geometryElement = ((Autodesk.Revit.DB.Architecture.Room)room).ClosedShell;
            else if (room is Autodesk.Revit.DB.Mechanical.Space)
                geometryElement = ((Autodesk.Revit.DB.Mechanical.Space)room).ClosedShell;
            else
                throw new NotSupportedException("Can only create key plan for room or space");

            // Without a shell or a bounding box the view is still returned with the display style,
            // but nothing is highlighted.
            if (geometryElement != null && roomBb != null)
            {
                foreach (GeometryObject geomObj in geometryElement)
                {
                    Solid solid = geomObj as Solid;
                    if (null != solid)
                    {
                        foreach (Face geomFace in solid.Faces)
                        {
                            // Each face of each solid becomes a primitive placed with the room
                            // bounding box's transform.
                            int pointIndex = fieldManager.AddSpatialFieldPrimitive(geomFace, roomBb.Transform);
                            IList<UV> uvPts = new List<UV>();
                            BoundingBoxUV bbox = geomFace.GetBoundingBox();
                            UV max = bbox.Max;

                            // A single sample point at the face's UV maximum carries one value, so
                            // the whole face shows a single color.
                            uvPts.Add(new UV(max.U, max.V));
                            FieldDomainPointsByUV pnts = new FieldDomainPointsByUV(uvPts);

                            List<double> listDouble = new List<double>();
                            IList<ValueAtPoint> values = new List<ValueAtPoint>();
                            listDouble.Add(10);

                            values.Add(new ValueAtPoint(listDouble));
                            FieldValues vals = new FieldValues(values);

                            fieldManager.UpdateSpatialFieldPrimitive(pointIndex, pnts, vals, resultIndex);
                        }
                    }
                }
            }

            // The style named here is shared by all key plans and created only when the document
            // has none with that name.
            var displayStyle = GetOrCreateRoomKeyPlanAnalysisDisplayStyle(10, "galtenix-key-plan-highlight-style", data);
            view.AnalysisDisplayStyleId = displayStyle.Id;
            return view;
        }

        /// <summary>
        /// Returns the document's analysis display style with the given name, creating it on first
        /// use with solid color ranges from red at the low end to black at the high end, two legend
        /// steps and the legend hidden.
        /// </summary>
        private static AnalysisDisplayStyle GetOrCreateRoomKeyPlanAnalysisDisplayStyle(double maxVal, string name, IRevitCommandData data)
        {
            AnalysisDisplayStyle displayStyle = null;
            FilteredElementCollector coll = new FilteredElementCollector(data.Document);
            ICollection<Element> displayStyles = coll.OfClass(typeof(AnalysisDisplayStyle)).ToElements();

            var exampleStyles = displayStyles.Where(element => element.Name == name);
            
            // Styles are matched by exact name; when several exist, the first found is reused.
            if ( exampleStyles.Count() ==  0)
            {
                AnalysisDisplayColoredSurfaceSettings colSurfSettings = new AnalysisDisplayColoredSurfaceSettings();
                colSurfSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colSettings = new AnalysisDisplayColorSettings();
                Color maxColor = new Color(0, 0, 0); //Black
                Color minColor = new Color(255,0,0); //Red
                colSettings.MaxColor = maxColor;
                colSettings.MinColor = minColor;
                colSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.NumberOfSteps = 2;
                legendSettings.Rounding = 0.05;
                legendSettings.ShowDataDescription = false;
                legendSettings.ShowLegend = false;

                displayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(
                  data.Document, name, colSurfSettings, colSettings, legendSettings);
            }
            else
            {
                displayStyle = exampleStyles.Cast<AnalysisDisplayStyle>().ElementAt(0);
            }
            return displayStyle;
        }
    }
}
