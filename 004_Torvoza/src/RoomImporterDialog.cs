/*
 * Abstract base for dialogs that import data into rooms. Initialize draws a folder panel and an
 * options panel: identification option, split character, delete-existing flag and comment. It
 * keeps those controls in protected fields that subclasses read in DoActions. LoadRoomsMaps reads
 * the project's non-deleted rooms and groups them in oAllRooms under the chosen identifier,
 * uppercased. It reads oOptions, so Initialize must run first, and a subclass must call
 * LoadRoomsMaps before its lookups.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Runtime.CompilerServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public abstract class RoomImporterDialog : FileImportDialog
{
    /// <summary>
    /// These values are stored in the combo box items and cast back in LoadRoomsMaps.
    /// </summary>
    public enum IdOption : int { RoomId = 0, RoomFunctionNumber = 1, ArchitectNumber = 2, UserRoomNumber = 3 };

    /// <summary>
    /// Keys are uppercased identifiers. Each value is a list because several rooms can share one
    /// key.
    /// </summary>
    protected Dictionary<String, List<Room>> oAllRooms;

    protected GUIElementText oGEComment;
    protected GUIElementComboBox oOptions;
    protected GUIElementLogical oGEDeleteExisting;
    protected GUIElementText oGESplitChar;

    public RoomImporterDialog(Window oOwner, Project oProject) : base(oOwner, oProject)
    {
    }

    public abstract void DoActions();

    protected virtual void LoadRoomsMaps()
    {
        this.oAllRooms = new Dictionary<String, List<Room>>();

        SQLQuery query;
        Room room;
        var key = "";
        IdOption idOption = (IdOption)(int)oOptions.Control.Value;

        // Select the project's rooms.
        cSQLConnection connection = this.oProject.Connection;
        // Selects the rooms whose level belongs to this project and that are not deleted, ordered
        // by room_func_no, so each key's list keeps that order. The extra computed columns are
        // read by the Room constructor.
        query = new SQLQuery(connection,
                "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM " +
                "room r " +
                "JOIN room_function_structure f ON (r.level=f.id) " +
                "WHERE f.project_id = ? AND deleted IS FALSE ORDER BY room_func_no",

                new __Array(this.oProject.Number));

        // On failure oAllRooms stays empty, so every file later lands in the "room not found" log.
        if (!query.Success)
        {
            query.Close();
            return;
        }

        while (!query.EOF)
        {
            room = new Room((int)query.FieldGetByName("id"), this.oProject, query, true);

            if (idOption == IdOption.RoomId)
            {
                // The numeric ID becomes a string through concatenation.
                key = "" + room.ID;
            }
            else if (idOption == IdOption.RoomFunctionNumber)
            {
                key = room.RoomFunctionNumber;
            }
            else if (idOption == IdOption.ArchitectNumber)
            {
                key = room.ArcitectNumber;
            }
            else if (idOption == IdOption.UserRoomNumber)
            {
                key = room.UserRoomNumber;
            }

            // Keys are uppercased to match DoActions, which uppercases the file-name parts before
            // the lookup.
            key = key.ToUpper();

            // A duplicate key appends the room to the existing list instead of replacing it.
            if (this.oAllRooms.ContainsKey(key))
            {
                this.oAllRooms[key].Add(room);
            }
            else
            {
                var roomList = new List<Room>();
                roomList.Add(room);
                this.oAllRooms.Add(key, roomList);
            }
            // Skip(1) advances the cursor; without it the loop would never reach EOF.
            query.Skip(1);
        }
        query.Close();
    }

    protected virtual void Initialize(string cDeleteExistingLabel, string cCommentLabel)
    {
        int nButtonWidth = 250;
        // The button column and margins are subtracted from the canvas width: a width of 600 gives
        // 600 - 250 - 22 - 10 = 318. The comment field reuses this width.
        int nFolderButtonWidth = (int)(VulcanRTFuncs.Functions.IVarGet(this.CanvasArea, "width") - nButtonWidth - 22 - 10);
        DynamicGUIDrawer oFolderChooserLayout = default(DynamicGUIDrawer);
        DrawerProperties oLayoutProperties = new DrawerProperties();

        oLayoutProperties.ColumnWidth = new __Array(nButtonWidth);
        oLayoutProperties.DrawBorder = true;
        oLayoutProperties.BorderLabel = Language.GetLang("LANG_FOLDER");

        oFolderChooserLayout = new DynamicGUIDrawer(oLayoutProperties);
        oFolderChooserLayout.Add(Language.GetLang("LANG_SELECT_FOLDER") + ":", this.oGEFolderButton = new GUIElementButton("ChooseFolder", 2, "", "", new Dimension(nFolderButtonWidth, 20)));
        oFolderChooserLayout.Add(Language.GetLang("LANG_INCLUDE_SUB_DIRECTORIES") + ":", this.oGEIncludeSubDirs = new GUIElementLogical());
        // The returned bounding box places the second panel 10 below the first.
        BoundingBox oFolderChooserDimension = oFolderChooserLayout.Draw(this, new Point(5, VulcanRTFuncs.Functions.IVarGet(this.CanvasArea, "Top") - 10));

        // The same properties object is reused, so only the border label changes.
        oLayoutProperties.BorderLabel = Language.GetLang("LANG_SELECT_OPTIONS");
        oFolderChooserLayout = new DynamicGUIDrawer(oLayoutProperties);

        // Each item pairs a label with an IdOption value, and the list order sets the dropdown
        // order: RoomId comes last even though its value is 0.
        __Array optionItems = new __Array();
        VulcanRTFuncs.Functions.AAdd(optionItems, new __Array(Language.GetLang("LANG_ROOM_FUNC_NO_LONG"), (int)IdOption.RoomFunctionNumber));
        VulcanRTFuncs.Functions.AAdd(optionItems, new __Array(Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), (int)IdOption.ArchitectNumber));
        VulcanRTFuncs.Functions.AAdd(optionItems, new __Array(Language.GetLang("LANG_USERROOMNO"), (int)IdOption.UserRoomNumber));
        VulcanRTFuncs.Functions.AAdd(optionItems, new __Array(Language.GetLang("LANG_ROOM_ID") /*Unique id*/, (int)IdOption.RoomId));

        this.oOptions = new GUIElementComboBox(optionItems, 4, new Dimension(210, 20), "", false);
        // Room function number is selected by default.
        this.oOptions.DefaultVal = (int)IdOption.RoomFunctionNumber;

        oFolderChooserLayout.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), this.oOptions);
        oFolderChooserLayout.Add(Language.GetLang("LANG_SPLIT_CHAR"), this.oGESplitChar = new GUIElementText(new Dimension(20, 20)));

        oFolderChooserLayout.Add(cDeleteExistingLabel, this.oGEDeleteExisting = new GUIElementLogical());
        oFolderChooserLayout.Add(cCommentLabel, this.oGEComment = new GUIElementText(new Dimension(nFolderButtonWidth, 20)));

        oFolderChooserLayout.Draw(this, new Point(oFolderChooserDimension.Left, oFolderChooserDimension.Bottom - 10));
        AddButtons(false);
    }
}
