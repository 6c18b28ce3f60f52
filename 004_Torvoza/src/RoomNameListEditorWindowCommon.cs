/*
 * Edits a list of room name or description records. The lName flag tells whether a room's name or
 * its description is being changed. _DoEdit asks for a new value through _GetName and, if another
 * record already holds it, merges the two in the database after confirmation. It then saves the
 * resulting record, clears RoomPreferencesManager's cached names and descriptions, updates the row
 * and reselects it. Delete builds a confirmation that lists how many rooms use each name. PostInit
 * builds the context menu whose Add and Edit item ids MenuInit switches by selection count.
 * Selection changes are reported to the owning oViewWin.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;

public partial class RoomNameListEditorWindowCommon : DBRecordListWindow2
{
    protected RoomNameEditorViewWindow oViewWin;
    /// <summary>
    /// Item ids returned by the context menu in PostInit. MenuInit later uses them to enable or
    /// disable those entries.
    /// </summary>
    protected int nAddMenuId, nEditMenuId;

    public virtual void _DoEdit(bool lName)
    {
        // Editing proceeds only while the user's room rights compare lower than Read_Only.
        if (oProject.User.RoomRights < GaltenixUserRightType.GaltenixUserRightType_Read_Only)
        {
            var selectedItem = (RoomNameRecordCommon)GetSelectedDBRecord();

            if (selectedItem.Empty())
            {
                return;
            }

            string oldName = selectedItem.Val,
                    newName = "",
                    drawingName = "";

            // If user takes cancel or non valid entry. 
            __Array args = _GetName(oldName, selectedItem.DrawingName);
            if (args.Empty())
            {
                return;
            }

            newName = (string)args[0];
            drawingName = (string)args[1];

            // An unchanged value skips renaming and merging. Only the drawing name is saved.
            if (oldName != newName)
            {
                var oTmpRecord = GetNameRecord(newName);

                if (!oTmpRecord.Empty())
                {
                    string prefix, prefixTmp;

                    // The confirmation text names both values. In description mode each is
                    // prefixed with the owning name, for example "Office, North" being merged into
                    // "Office, South".
                    if (lName)
                    {
                        prefix = newName;
                        prefixTmp = oldName;
                    }
                    else
                    {
                        prefix = oTmpRecord.Name + ", " + newName;
                        prefixTmp = oTmpRecord.Name + ", " + oldName;
                    }

                    if (Library.Functions.YesNoBox(Language.GetLang("LANG_ROOM_NAME_EXISTS"),
                            Library.Functions.StringMergeArray(Language.GetLang("LANG_ROOM_NAME_EXISTS_CONFIRM_CHANGE"), new __Array(prefixTmp, prefix)),
                            this))
                    {
                        SQLQuery query;

                        // Merging a name moves every room from the old name to the new one. It
                        // then copies the old name's descriptions to the new name, except those
                        // the new name already has. If either query fails, the method returns
                        // before the list is touched.
                        if (lName)
                        {
                            query = new SQLQuery(oProject.Connection,
                                  "UPDATE room SET name=? WHERE name=?",
                                   new __Array(newName, oldName));

                            if (!query.Success)
                            {
                                query.Close();
                                return;
                            }

                            query.Close();

                            // Update if new "room name" already exists in "room_name_description".
                            // E.g. rename "aaaaaa, bbbbbb" to "cccccc", but cccccc already exists.               
                            query = new SQLQuery(oProject.Connection,
                                   @"INSERT INTO room_name_description (name, description) 
                                    SELECT ?, description 
                                    FROM room_name_description d 
                                    WHERE 
                                    name = ? AND 
                                    NOT EXISTS (
                                        SELECT *
                                        FROM room_name_description sub
                                        WHERE sub.name=? AND
                                            sub.description=d.description)",

                                     new __Array(newName, oldName, newName));

                            if (!query.Success)
                            {
                                query.Close();
                                return;
                            }

                            query.Close();
                        }
                        else
                        {
                            // Merging a description only moves rooms of the owning name from the
                            // old description to the new one. For example, rooms named "Office"
                            // with "North" become "South".
                            query = new SQLQuery(oProject.Connection,
                                  "UPDATE room SET description=? WHERE name=? AND description=?",
                                   new __Array(newName, oTmpRecord.Name, oldName));

                            if (!query.Success)
                            {
                                query.Close();
                                return;
                            }

                            query.Close();
                        }

                        // After a merge the old entry leaves the list. The existing record becomes
                        // the one saved, updated and selected below.
                        Remove(new __Usual(selectedItem));

                        selectedItem = oTmpRecord;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Without a clash the record is simply renamed.
                    selectedItem.Val = newName;
                }
            }

            // The entered drawing name is applied to whichever record survives, including a merge
            // target.
            selectedItem.DrawingName = drawingName;

            selectedItem.Save();

            oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
            _UpdateItem(selectedItem, new __Symbol("UPDATE"));

            SelectDbRecord(selectedItem);
        }
    }
    public override void Delete(params __Usual[] args)
    {
        if (!_CanUserDoWriteOperation(oProperties.lEnableDelete))
        {
            return;
        }

        // Delete stops early unless the user may write and deleting is enabled. Several selected
        // records can be deleted together.
        __Array roomNames = GetSelectedDBRecords();
        var roomNamesCount = roomNames.ALen();

        if (roomNamesCount != 0)
        {
            string sBody = "";

            for (uint i = 1; i <= roomNamesCount; i++)
            {
                var roomName = (RoomNameRecordCommon)__Usual.ToObject(roomNames[(int)i - 1]);
                // Only names still used by rooms are listed, each as a line such as "Kitchen - 3"
                // followed by the rooms label.
                if (roomName.NoOccurrences > 0)
                {
                    sBody = sBody + "\r\n   " + roomName.Val + " - " + roomName.NoOccurrences.ToString() + " " + Language.GetLang("LANG_ROOMS");
                }
            }

            if (!VulcanRTFuncs.Functions.Empty(sBody))
            {
                sBody = Language.GetLang("LANG_CONFIRM_ROOM_NAME_DELETE") + sBody;
            }
            else if (roomNamesCount == 1)
            {
                var roomName = (RoomNameRecordCommon)__Usual.ToObject(roomNames[0]);
                sBody = Language.GetLang("LANG_CONFIRM_DELETE") + " " + roomName.Val;
            }
            else
            {
                sBody = Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS");
            }

            if (Library.Functions.YesNoBox(Language.GetLang("LANG_DELETE"),
                sBody,
                this))
            {
                for (uint i = 1; i <= roomNamesCount; i++)
                {
                    var roomName = (RoomNameRecordCommon)__Usual.ToObject(roomNames[(int)i - 1]);
                    Remove(new __Usual(roomName));
                    // Each record is removed through Remove, and the cached room names and
                    // descriptions are invalidated after each removal.
                    oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
                }
            }
        }
    }
    /// <summary>
    /// Shows an Add or Edit dialog with name and drawing name fields, titled Add when the original
    /// name is empty. It repeats until the trimmed name is non-empty. Confirming returns a
    /// two-element array of the trimmed name and drawing name. Cancelling returns null.
    /// </summary>
    public virtual __Array _GetName(string cOrgName, string cDrawingName)
    {
        var newName = "";

        while (true)
        {
            var cTitle = VulcanRTFuncs.Functions.Empty(cOrgName) ? Language.GetLang("LANG_ADD") : Language.GetLang("LANG_EDIT");

            var staticOutputDialog = new DynamicGUIDialog(this,
                                                     1,
                                                     cTitle,
                                                     new __Array(Language.GetLang("LANG_NAME"), Language.GetLang("LANG_DRAWING_NAME")),
                                                     new __Array("C", "C"),
                                                     new __Array(cOrgName, cDrawingName),
                                                     __Usual._NIL,
                                                     new __Array(250, 250));

            staticOutputDialog.Show();

            if (staticOutputDialog.Result == 1)
            {
                __Array RecordValues = staticOutputDialog.Values;

                newName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(RecordValues[0]));
                cDrawingName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(RecordValues[1]));

                if (VulcanRTFuncs.Functions.Empty(newName))
                {
                    new ErrorBox(__Usual._NIL, Language.GetLang("LANG_YOU_MUST_ENTER_NAME")).Show();
                }
                else
                {
                    break;
                }
            }
            else
            {
                return null;
            }
        }

        return new __Array(newName, cDrawingName);
    }
    public override __Usual PostInit(params __Usual[] args)
    {
        base.PostInit();

        ContextMenu contextMenu = new ContextMenu(new __Array(), oProject, 2, 3);

        // The ids of Edit and Add are kept for MenuInit. Edit is made the default item.
        nEditMenuId = contextMenu.AddItem(Language.GetLang("LANG_EDIT"), new __Symbol("EDIT"), 1, true);
        nAddMenuId = contextMenu.AddItem(Language.GetLang("LANG_ADD"), new __Symbol("ADDMENUCOMMAND"), 1, true);
        contextMenu.AddItem(Language.GetLang("LANG_DELETE"), new __Symbol("DELETE"), 1, true);
        contextMenu.AddAID(1271);
        contextMenu.SetDefault((uint)nEditMenuId);
        oListView.ContextMenu = contextMenu;

        return this;
    }
    /// <summary>
    /// Scans the loaded items in order and returns the first whose Val equals cName with exact,
    /// case-sensitive string comparison. It returns null when none match.
    /// </summary>
    public virtual RoomNameRecordCommon GetNameRecord(string cName)
    {
        RoomNameRecordCommon oNameRecord = null;

        var aCount = aItems.ALen();

        for (uint i = 1; i <= aCount; i++)
        {
            RoomNameRecordCommon item = (RoomNameRecordCommon)__Usual.ToObject(aItems[(int)i - 1]);

            if (item.Val == cName)
            {
                oNameRecord = item;
                break;
            }
        }

        return oNameRecord;
    }
    public override __Usual ListViewSelectionChanged(params __Usual[] args)
    {
        __Usual result = __Usual._NIL;
        __Usual oEvent = default(__Usual);
        if (args?.Length > 0)
        {
            oEvent = args[0];
        }

        base.ListViewSelectionChanged(oEvent);

        // With several rows selected the view window is not told, so it keeps the previous
        // record's rooms.
        if (oListView.SelectedCount <= 1)// works when a roomName is clicked, when editing records 
        {
            oViewWin.RoomNameChanged((RoomNameRecordCommon)GetSelectedDBRecord(), false);
        }
        return result;
    }
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual result = __Usual._NIL;
        __Usual oMenuInitEvent = default(__Usual);
        if (args?.Length > 0)
        {
            oMenuInitEvent = args[0];
        }

        base.MenuInit(oMenuInitEvent);

        // Add and Edit are switched on or off by selection count only for writers, whose rights
        // the menu's items do not reach; for other rights the menu is left as the base class sets it.
        if ((oProject.User.RoomRights == RightsKey.WRITE) &&
               !VulcanRTFuncs.Functions.Empty(oMenuInitEvent) &&
               !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu")))
        {
            // The menu is read from the event's Menu property. More than one selected row disables
            // both Add and Edit.
            var oMenu = (Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));

            if (oListView.SelectedCount > 1)
            {
                oMenu.DisableItem(nAddMenuId);
                oMenu.DisableItem(nEditMenuId);
            }
            else
            {
                oMenu.EnableItem(nAddMenuId);
                oMenu.EnableItem(nEditMenuId);
            }
        }
        return result;
    }
    /// <summary>
    /// A command-style entry point that reloads the list view.
    /// </summary>
    public virtual void Refresh(params __Usual[] args)
    {
        this.RefreshListView();
    }
}
