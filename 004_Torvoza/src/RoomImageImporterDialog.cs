/*
 * Imports image files from a chosen folder into the project's rooms. It first collects the files
 * with the listed extensions and builds the room lookup through LoadRoomsMaps. It then matches
 * each file name, whole or split into parts, against that lookup and inserts the image into every
 * matched room, carrying the comment as its note. Failures are logged in a MsgLogger, which also
 * counts the inserted images and shows the summary at the end. The dialog closes with result 1
 * only when nothing failed and at least one image was inserted.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class RoomImageImporterDialog : RoomImporterDialog
{
    /// <summary>
    /// Initialize creates the GUI elements that DoActions reads, so it has to run here, before any
    /// import starts.
    /// </summary>
    public RoomImageImporterDialog(Window oOwner, Project oProject) : base(oOwner, oProject)
    {
        this.Caption = Language.GetLang("LANG_IMPORT_ROOM_IMAGES");
        this.Initialize(Language.GetLang("LANG_DELETE_EXISTING_IMAGES"), Language.GetLang("LANG_COMMENT"));
    }

    public override void DoActions()
    {
        var rooms = default(List<Room>);

        this.Pointer = new Pointer(5);
        var fileCount = default(uint);
        var countFiles = default(uint);
        var image = default(DBItemPicture);
        var files = default(__Array);
        var progressBar = default(ProgressBarDialog);
        var failed = new MsgLogger();
        // Only the first element is checked later: an empty split text means the whole file name
        // is used as one key.
        var splitters = new string[] { (string)oGESplitChar.Control.TextValue };
        // Holds the IDs of rooms whose existing images were already deleted during this run.
        // Without it, a second file for the same room would delete the image the first file had
        // just inserted.
        var handledRoomIds = new System.Collections.Generic.HashSet<int>();
        var folder = (string)oGEFolderButton.Value;

        files = new __Array();
        // The extension list is separated by semicolons, and the matching paths are appended to
        // files.
        _GetFiles(folder, (bool)oGEIncludeSubDirs.Value, ".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", files);
        countFiles = VulcanRTFuncs.Functions.ALen(files);
        progressBar = this.ShowProgress(true, (int)(countFiles));

        LoadRoomsMaps();

        // The counter is 1-based and indexes the array as fileCount - 1. The loop stops early once
        // lInProgress is no longer true.
        for (fileCount = 1; fileCount <= countFiles && this.lInProgress == true; fileCount++)
        {
            rooms = null;
            string filePath = (string)(files.__GetElement((int)(fileCount - 1)));
            progressBar.AdvanceAndProgress(filePath);

            var file = Path.GetFileNameWithoutExtension((string)filePath);

            if (!string.IsNullOrEmpty(splitters[0]))
            {
                // Each part is trimmed and uppercased, and the last part that matches a key wins.
                // For example, "A-101" split on "-" gives "A" and "101"; if both are keys, the
                // rooms for "101" are used.
                for (int i = -1; ++i < file.Split(splitters, StringSplitOptions.RemoveEmptyEntries).Length; )
                {
                    var str = file.Split(splitters, StringSplitOptions.RemoveEmptyEntries)[i];
                    str = str.Trim().ToUpper();

                    if (this.oAllRooms.ContainsKey(str))
                    {
                        rooms = this.oAllRooms[str];
                    }
                }
            }
            else
            {
                // Without a splitter the name is uppercased but not trimmed.
                var str = file.ToUpper();
                if (oAllRooms.ContainsKey(str))
                {
                    rooms = oAllRooms[str];
                }
            }

            // A file that matches no key is logged and skipped.
            if (rooms == null)
            {
                failed.LogErrNoRow(Language.GetLang("LANG_ROOM_NOT_FOUND") + ". File: " + filePath);
                continue;
            }

            foreach (var room in rooms)
            {
                // Marked rooms are logged and get no image.
                if (room.IsMarked)
                {
                    failed.LogErrNoRow(room.RoomFunctionNumber + ": " + Language.GetLang("LANG_ROOM_IS_DEACTIVATED") + " (" + filePath + ")");
                    continue; // Skip this room.
                }

                if (oGEDeleteExisting.Value == true)
                {
                    if (!handledRoomIds.Contains(room.ID))
                    {
                        // If deletion fails, this file is skipped for the room and the ID is not
                        // recorded, so the next file for that room tries the deletion again.
                        if (!room.DeleteImages())
                        {
                            failed.LogErrNoRow("Unable to delete images on room: " + room.RoomFunctionNumber);
                            continue;
                        }
                        handledRoomIds.Add(room.ID);
                    }
                }

                image = room.NewImageObjectInFront;
                image.Note = (string)oGEComment.Value;
                if (!image.InsertImage(filePath, image._GetItemId(room)))
                {
                    failed.LogErrNoRow(string.Format("{0}: {1}. {2}: {3}", Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE"), filePath, Language.GetLang("LANG_ROOM"), room.RoomFunctionNumber));
                    continue;
                }
                else
                {
                    // The count rises once per room, so one file matched to two rooms counts 2.
                    failed.IncreaseAffectedRows(1);
                }
            }
        }

        this.Pointer = new Pointer(6);
        this.HideProgress();

        failed.ShowMessages(this, (string)this.Caption, Library.Functions.StringMerge(Language.GetLang("LANG_IMPORT_IMAGES_COUNT"), failed.AffectedRows));

        // When anything failed, or nothing was imported, the dialog stays open.
        if (failed.NoErrors == 0 && failed.AffectedRows > 0)
        {
            this.EndDialog(1);
        }
    }
}
