/*
 * Imports standard rooms from an Excel sheet into the project database, creating new rooms,
 * updating existing ones or both, depending on the option chosen in the dialog. Settings go from
 * the two combo boxes through _ValidateImportAttributes, which stores the chosen options and calls
 * LoadRoomMaps to index existing rooms by code and by lookup key. BeforeImport draws the first id
 * for new rooms from room_id_seq, ImportRow handles a single sheet row, and AfterImport fills
 * dependent logical fields and writes the id back into the sequence. New rooms take their ids from
 * nCurrentId, which advances only after a new room is saved, and are added to the lookup maps so
 * later rows see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using TDOs = Torvoza.Galtenix.Classes;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Library;
using Torvoza.Galtenix;
using static VulcanRTFuncs.Functions;

namespace ixlaVik
{
    public partial class StandardRoomExcelImporterDialog : ExcelUpdaterDialog
    {
        /// <summary>
        /// The option labels are localized strings used both as combo box items and as the values
        /// compared against the selections, so the three import labels must differ from each other,
        /// as must the two identification labels.
        /// </summary>
        private string OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");
        private string OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");
        private string OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");
        private string OPTION_ROOM_NAME = Language.GetLang("LANG_STANDARDROOMNAME");
        private string OPTION_ROOM_CODE = Language.GetLang("LANG_CODE");
        private string cDefaultPrefix = "";
        /// <summary>
        /// Set in _ValidateImportAttributes from the import combo box; ImportRow branches on this
        /// exact label.
        /// </summary>
        private string cSelectedImportOption = "";
        /// <summary>
        /// Holds the code or name label when existing rooms are matched; ListBoxSelect clears it
        /// for import-only, and LoadRoomMaps then keys by code.
        /// </summary>
        private string cSelectedRoomIDOption = "";
        private string cSeperator = "";

        private GUIElementComboBox oImportOptions;
        private GUIElementComboBox oRoomOptions;

        /// <summary>
        /// Found by their AssignSymbol in BuildImportAttributes; ImportRow reads the key columns
        /// through these and applies the code attribute itself instead of through ImportData.
        /// </summary>
        private TDOs.SimpleImportAttribute oRoomCodeAttribute;
        private TDOs.SimpleImportAttribute oRoomNameAttribute;

        /// <summary>
        /// Derived from the import option in _ValidateImportAttributes; lImport also decides
        /// whether an empty code cell is written to the room.
        /// </summary>
        private bool lImport;
        private bool lUpdate;
        /// <summary>
        /// Id for the next new room: starts at the value drawn in BeforeImport and goes up by one
        /// after each new room is saved.
        /// </summary>
        private int nCurrentId;
        /// <summary>
        /// Keyed by RoomFunctionNumber; holds the first room loaded for each code plus rooms made
        /// by this import, and backs IsStandardRoomExists.
        /// </summary>
        private Dictionary<string, TDOs.StandardRoom> oAllRoomsByCode;
        /// <summary>
        /// Keyed by the identification option, code or name; holds the first room seen for each
        /// key.
        /// </summary>
        private Dictionary<string, TDOs.StandardRoom> oAllRoomsByKey;
        /// <summary>
        /// Keys shared by more than one room; a row with such a key is refused because the room to
        /// update would be ambiguous.
        /// </summary>
        private Dictionary<string, TDOs.StandardRoom> oDuplicateRooms;

        public StandardRoomExcelImporterDialog(Window oOwner, TDOs.Project oProject)
            : base(oOwner, oProject, true)
        {
            this.Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_STANDARD_ROOMS_FROM_EXCEL");

            lEnableMatchedFields = true;

            cDefaultPrefix = oProject.AppData.GetPreferenceValueFromDB(this.oProject, "func_no_std_room_prefix");
            cSeperator = oProject.AppData.GetPreferenceValueFromDB(this.oProject, "func_no_std_room_seperator");

            // Marks the code attribute mandatory and the name attribute optional, matching the
            // default of the identification combo box.
            SelectedRoomOptionChanged(OPTION_ROOM_CODE);
        }

        public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
        {
            __Array aImportOptions = new __Array();

            AAdd(aImportOptions, new __Array(OPTION_IMPORT_AND_UPDATE, OPTION_IMPORT_AND_UPDATE));
            AAdd(aImportOptions, new __Array(OPTION_IMPORT, OPTION_IMPORT));
            AAdd(aImportOptions, new __Array(OPTION_UPDATE, OPTION_UPDATE));

            oImportOptions = new GUIElementComboBox(aImportOptions, 4, new Dimension(210, 20), "", false);
            oImportOptions.DefaultVal = OPTION_IMPORT_AND_UPDATE;

            oDrawer.Add(Language.GetLang("LANG_IMPORT_OPTIONS"), oImportOptions);

            // A new array is assigned for the identification choices, leaving the one passed to
            // oImportOptions unchanged.
            aImportOptions = new __Array();
            AAdd(aImportOptions, new __Array(OPTION_ROOM_CODE, OPTION_ROOM_CODE));
            AAdd(aImportOptions, new __Array(OPTION_ROOM_NAME, OPTION_ROOM_NAME));

            oRoomOptions = new GUIElementComboBox(aImportOptions, 4, new Dimension(210, 20), "", false);
            oRoomOptions.DefaultVal = OPTION_ROOM_CODE;

            oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oRoomOptions);
        }

        public override bool ImportRow(__Array aRowData, __Array aAttributes)
        {
            bool lOk = true;
            bool lStdRoomChanged = false;
            TDOs.StandardRoom oStdRoom = null;
            string cRowValue = "";
            string cCode = "";
            string cRoomName = "";
            TDOs.RoomPreferencesManager utility;
            string cCode2 = "";
            bool lIsNewRoom = true;
            bool lLockKnown = false;
            bool lHasDynamicAttributes = false;

            // Reset so the flag reflects only this row; it is set later by the save before dynamic
            // attributes or by a successful field data save.
            oLogger.CurrentRowAffected = false;

            // The lookup key comes from the code or name column depending on the identification
            // option; with no option chosen cCode stays empty. DataColInRow is 1-based, hence the
            // minus one.
            if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
            {
                cCode = Functions.FromExcelToString(aRowData[((TDOs.ImportAttribute)oRoomCodeAttribute).DataColInRow - 1]);
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
            {
                cCode = Functions.FromExcelToString(aRowData[((TDOs.ImportAttribute)oRoomNameAttribute).DataColInRow - 1]);
            }

            // Always get roomname if it is imported. We need to have this for creating dynamic fields
            if (((TDOs.ImportAttribute)oRoomNameAttribute).IncludeInImport)
            {
                cRoomName = Functions.FromExcelToString(aRowData[((TDOs.ImportAttribute)oRoomNameAttribute).DataColInRow - 1]);
            }

            // Import-and-update: a row with no key but with a room name becomes a new room. A row
            // whose key is in oDuplicateRooms is refused. A known key updates its room, and an
            // unknown key creates a new room if the row has a room name.
            if (cSelectedImportOption == OPTION_IMPORT_AND_UPDATE)
            {
                // Returning true leaves a row with neither key nor name untouched without
                // reporting a failure.
                if (Empty(cCode))
                {
                    if (Empty(cRoomName))
                    {
                        return true;
                    }
                    else
                    {
                        // The new room is built with nCurrentId as its id; nCurrentId advances
                        // only after the save succeeds, so a row that returns early does not use
                        // up an id.
                        oStdRoom = new TDOs.ImportStandardRoom(nCurrentId, oProject);
                        lIsNewRoom = true;
                    }
                }
                else
                {
                    // duplicate rooms exists
                    if (oDuplicateRooms.ContainsKey(cCode))
                    {
                        oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cCode));
                        return true;
                    }

                    // and the unique is updated
                    if (oAllRoomsByKey.ContainsKey(cCode))
                    {
                        oStdRoom = oAllRoomsByKey[cCode];
                        lIsNewRoom = false;
                    }
                    else
                    {
                        // Cannot insert without a roomname
                        if (Empty(cRoomName))
                        {
                            return true;
                        }

                        oStdRoom = new TDOs.ImportStandardRoom(nCurrentId, oProject);
                        lIsNewRoom = true;
                    }
                }
            }
            else if (cSelectedImportOption == OPTION_IMPORT)
            {
                // Cannot insert without a roomname
                if (Empty(cRoomName))
                {
                    return true;
                }

                // If by room code, half of the work is done if the code exists already.
                if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
                {
                    if (oAllRoomsByKey.ContainsKey(cCode))
                    {
                        oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cCode));
                        return true;
                    }
                }

                oStdRoom = new TDOs.ImportStandardRoom(nCurrentId, oProject);
                lIsNewRoom = true;
            }
            else if (cSelectedImportOption == OPTION_UPDATE)
            {
                // In update-only mode a row without a key cannot match any room and is skipped.
                if (Empty(cCode))
                {
                    return true;
                }

                // duplicate rooms exists
                if (oDuplicateRooms.ContainsKey(cCode))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cCode));
                    return true;
                }

                // and the unique is updated
                if (oAllRoomsByKey.ContainsKey(cCode))
                {
                    oStdRoom = oAllRoomsByKey[cCode];
                    lIsNewRoom = false;
                }
                else
                {
                    // Unlike import-and-update, an unknown key is logged as an error here rather
                    // than creating a room.
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"), cSelectedRoomIDOption, cCode));
                    return true;
                }
            }

            // The code column is applied here, not through ImportData, because a new room's code
            // must first be checked against all known codes.
            if (((TDOs.ImportAttribute)oRoomCodeAttribute).IncludeInImport)
            {
                cCode2 = Functions.FromExcelToString(aRowData[((TDOs.ImportAttribute)oRoomCodeAttribute).DataColInRow - 1]);

                // An empty code cell is written only in update-only mode; in the other modes it
                // leaves the room's code as it is.
                if (Empty(cCode2) == false || lImport == false)
                {
                    // Checks every code loaded from the database or made by this import, not only
                    // the lookup key. This way a new room cannot reuse an existing code, even when
                    // rooms are matched by name.
                    if (lIsNewRoom)
                    {
                        // Example: matching by name, a new row named Lab with code 12 is refused
                        // if any loaded or newly made room already has code 12.
                        if (IsStandardRoomExists(cCode2))
                        {
                            oLogger.LogErr(string.Format(Language.GetLang("LANG_STANDARD_ROOM_WITH_CODE_ALREADY_EXISTS"), Language.GetLang("LANG_CODE"), cCode2));
                            return true;
                        }
                    }

                    oStdRoom.RoomFunctionNumber = cCode2;
                }
            }

            // Any dynamic attribute in the set means the room's custom field data must also be
            // saved through oFieldDataManager after the room itself.
            for (int i = 1; i <= ALen(aAttributes); ++i)
            {
                if (IsInstanceOfUsual(aAttributes[i - 1], "DYNAMICIMPORTATTRIBUTE"))
                {
                    lHasDynamicAttributes = true;
                }
            }

            if (lHasDynamicAttributes)
            {
                // lLockKnown arms a single save of the room just before the first dynamic
                // attribute is imported, so the room is stored before field data is imported for
                // it.
                lLockKnown = true;

                oFieldDataManager.Item = oStdRoom;
            }

            for (int n = 1; n <= ALen(aAttributes); ++n)
            {
                var currentAttribute = (TDOs.ImportAttribute)__Usual.ToObject(aAttributes[n - 1]);
                // The code attribute was already applied above, together with its duplicate check.
                if (currentAttribute == oRoomCodeAttribute)
                {
                    continue;
                }
                // When matching by name, an existing room's name is the key it was found by and is
                // left unchanged.
                if (cSelectedRoomIDOption == OPTION_ROOM_NAME && currentAttribute == oRoomNameAttribute && !lIsNewRoom)
                {
                    continue;
                }

                if (lLockKnown && currentAttribute is TDOs.DynamicImportAttribute)
                {
                    lLockKnown = false;
                    // Records whether the plain attributes changed the room, taken before Save;
                    // the updated-row count later reads this flag.
                    oLogger.CurrentRowAffected = oStdRoom.HasChanged;
                    if (oStdRoom.Save() == false)
                    {
                        oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                        return false;
                    }
                }

                // An attribute that fails to import stops the row with false and logs the
                // attribute and room name.
                if (currentAttribute.ImportData(oStdRoom, aRowData) == false)
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"), currentAttribute.Name, oStdRoom.Name));
                    return false;
                }
            }

            // HasChanged is captured before Save, since the updated-row count below needs the
            // state from before saving.
            lStdRoomChanged = oStdRoom.HasChanged;
            if (oStdRoom.Save() == false)
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                lOk = false;
            }
            else
            {
                if (lHasDynamicAttributes)
                {
                    TDOs.SaveResult result;
                    // SaveOptimized may report NO_CHANGES, SAVE_SUCCESS or another result; only a
                    // real save marks the row as affected, and any other result fails the row.
                    result = oFieldDataManager.SaveOptimized();
                    switch (result)
                    {
                        case TDOs.SaveResult.NO_CHANGES:
                            break;

                        case TDOs.SaveResult.SAVE_SUCCESS:
                            oLogger.CurrentRowAffected = true;
                            break;

                        default:
                            oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                            return false;
                    }
                }

                // Keeps the project's list of room names complete by adding a name not yet in it;
                // AScanExact returns 0 when the name is absent.
                utility = oProject.RoomPreferencesManager;

                cRowValue = oStdRoom.Name;
                if (AScanExact(utility.RoomNames, cRowValue) == 0)
                {
                    utility.AddRoomName(cRowValue);
                }

                if (lIsNewRoom)
                {
                    ((TDOs.ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);

                    // Example: BeforeImport drew 500; the first new room is saved with id 500 and
                    // nCurrentId becomes 501, ready for the next new row.
                    ++nCurrentId;

                    // The new room is filed in the lookup maps as LoadRoomMaps files it, so a later row
                    // with the same key updates it instead of making another. It is read back, since
                    // the import object neither holds a code the database filled in nor saves updates.
                    oStdRoom = new TDOs.StandardRoom(oStdRoom.ID, oProject);
                    cCode = cSelectedRoomIDOption == OPTION_ROOM_NAME ? oStdRoom.Name : oStdRoom.RoomFunctionNumber;
                    // Keys already present are not replaced, so the first room filed under a key
                    // stays the one found.
                    if (!oAllRoomsByKey.ContainsKey(cCode))
                    {
                        oAllRoomsByKey.Add(cCode, oStdRoom);
                    }

                    if (!oAllRoomsByCode.ContainsKey(oStdRoom.RoomFunctionNumber))
                    {
                        oAllRoomsByCode.Add(oStdRoom.RoomFunctionNumber, oStdRoom);
                    }
                }
                else
                {
                    // An existing room counts as updated when its own fields changed or its
                    // dynamic field data was saved; a row with identical data is not counted.
                    if (lStdRoomChanged || oLogger.CurrentRowAffected)
                    {
                        ((TDOs.ImportAndUpdateMsgLogger)oLogger).IncreaseUpdatedRows(1);
                    }
                }

                lOk = true;
            }

            return lOk;
        }

        public override bool AfterImport(params __Usual[] args)
        {
            bool lOk = true;
            bool lReturnValue = true;


            // Runs only when some row was affected and a dynamic attribute was part of the import.
            if (oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport())
            {
                // For each room with data for a field f2 whose disabled_by array names a logical
                // field f1 of the same flag (element 3 the group, 2 the group element, 1 the
                // field), inserts a true value for f1 unless that room already has a row for it.
                // DISTINCT keeps one row per field and room.
                string cQueryText = "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room " +
                        "FROM rfp_field f1, rfp_field f2, rfp_data_std_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no " +
                        "AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND " +
                        "d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND " +
                        "NOT EXISTS (select * " +
                        "from rfp_data_std_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND " +
                        "d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";

                SQLQuery oSQL = new SQLQuery(oProject.Connection, cQueryText);
                lOk = oSQL.Success;
                oSQL.Close();
            }

            // base.AfterImport runs even if the insert failed; both results are combined below.
            lReturnValue = (base.AfterImport());

            // The sequence is set only when both steps succeeded; a false result rolls the import
            // back with its new rooms, so none of their ids is left in use.
            return lReturnValue && lOk && SetCurrentId("room_id_seq");
        }

        public override __Usual ListBoxSelect(params __Usual[] args)
        {
            __Usual retval = __Usual._NIL;
            __Usual oEvent = default(__Usual);

            if (args != null && args.Length > 0)
            {
                oEvent = args[0];
            }

            // The base handler sees the event before the combo boxes are checked.
            base.ListBoxSelect(oEvent);

            ControlEvent oControlEvent = (ControlEvent)__Usual.ToObject(oEvent);

            string cSelectedOption = "";

            if (oControlEvent.Control == oImportOptions.Control)
            {
                cSelectedOption = (string)((ListBox)(ComboBox)oImportOptions.Control).CurrentItem;

                // Import-only needs no lookup key, so the identification combo is disabled, the
                // key option cleared and both key attributes made optional.
                if (cSelectedOption == OPTION_IMPORT)
                {
                    oRoomOptions.Disable();
                    cSelectedRoomIDOption = "";
                    SelectedRoomOptionChanged("");
                }
                else
                {
                    // Any other import option re-enables identification and resets it to code,
                    // discarding an earlier name choice.
                    oRoomOptions.Enable();
                    ((ListBox)(ComboBox)oRoomOptions.Control).CurrentItem = OPTION_ROOM_CODE;
                    SelectedRoomOptionChanged(OPTION_ROOM_CODE);
                }
            }

            // A change of identification is applied only while the import option allows matching
            // existing rooms.
            if (oControlEvent.Control == oRoomOptions.Control && ((ListBox)(ComboBox)oImportOptions.Control).CurrentItem != OPTION_IMPORT)
            {
                cSelectedOption = (string)((ListBox)(ComboBox)oRoomOptions.Control).CurrentItem;
                SelectedRoomOptionChanged(cSelectedOption);
            }

            return retval;
        }

        public override bool BeforeImport(params __Usual[] args)
        {
            // Draws the first id for new rooms; false reports that the sequence could not be read.
            return ReadCurrentId("room_id_seq");
        }

        protected override void HandleSheetWasRead()
        {
            // Re-applies the mandatory flags for the current identification choice after a sheet
            // is read.
            SelectedRoomOptionChanged((string)((ListBox)(ComboBox)oRoomOptions.Control).CurrentItem);
        }

        public override __Array BuildImportAttributes(params __Usual[] args)
        {
            __Array retval;

            __Array arrAttributes = new __Array();

            // The builder's attributes replace the empty array created above.
            arrAttributes = new Torvoza.Galtenix.Classes.StandardRoomAttributeBuilder(oProject).ImportAttribs();
            
            for (int i = 1; i <= ALen(arrAttributes); ++i)
            {
                // Only simple attributes are checked; the name and code attributes are told apart
                // by the property symbol they assign. If none matches, the fields keep their
                // earlier value.
                if (IsInstanceOfUsual(arrAttributes[i - 1], "SIMPLEIMPORTATTRIBUTE"))
                {
                    TDOs.SimpleImportAttribute attrib = (TDOs.SimpleImportAttribute)__Usual.ToObject(arrAttributes[i - 1]);
                    if (attrib.AssignSymbol == new __Symbol("NAME"))
                    {
                        oRoomNameAttribute = attrib;
                    }
                    else if (attrib.AssignSymbol == new __Symbol("ROOMFUNCTIONNUMBER"))
                    {
                        oRoomCodeAttribute = attrib;
                    }
                }
            }

            // The window cache, field data manager and label set here serve the dynamic
            // attributes; ImportRow hands each room to oFieldDataManager.
            oWindowCache = oProject.RFPWindowCache;
            oFieldDataManager = new TDOs.StdRFPFieldDataManager(oProject);
            cDynDataName = Language.GetLang("LANG_RFP");

            // Custom attributes come first in the merged array, followed by the builder's.
            retval = Library.Functions.ArrayMerge(this.aCustomAttributes, arrAttributes);

            return retval;
        }

        private void SelectedRoomOptionChanged(string cSelectedOption)
        {
            // Makes exactly the chosen key attribute mandatory; an empty choice leaves both
            // optional. The attributes are addressed by the same labels shown in the combo box.
            SetMandatoryAttributeStatus(OPTION_ROOM_CODE, cSelectedOption == OPTION_ROOM_CODE);
            SetMandatoryAttributeStatus(OPTION_ROOM_NAME, cSelectedOption == OPTION_ROOM_NAME);
        }

        public override void NotifyImportDone(bool lCommitted)
        {
            // Tells the shell window that standard rooms changed, whether or not the import was
            // committed.
            Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("STANDARDROOMSCHANGED"));
        }

        protected override TDOs.MsgLoggerShowsMessagesBase CreateMsgLogger()
        {
            // ImportRow casts oLogger to this type to count imported and updated rows, so the
            // logger must stay an ImportAndUpdateMsgLogger.
            return new TDOs.ImportAndUpdateMsgLogger(Language.GetLang("LANG_STANDARD_ROOMS_WAS_IMPORTED_OR_UPDATED"));
        }

        protected override void InitializeAttributes(params __Usual[] args)
        {
        }

        private bool IsNumber(string cCode)
        {
            bool retval;

            // Accepts text that converts to an unsigned 32-bit integer, such as 42; text that is
            // not a number gives false. Only FormatException is caught, so -1 or 5000000000, which
            // raise OverflowException, are not turned into false here, and a null string converts
            // to 0 and gives true.
            try
            {
                System.Convert.ToUInt32(cCode);
                retval = true;
            }
            catch (System.FormatException)
            {
                retval = false;
            }

            return retval;
        }

        private bool IsStandardRoomExists(string cRoomFuncNo)
        {
            // Linear scan over the rooms by code; since the map holds both loaded rooms and rooms
            // made in this run, a new room cannot reuse either kind of code.
            foreach (TDOs.StandardRoom StandardRoom in oAllRoomsByCode.Values)
            {
                if (StandardRoom.RoomFunctionNumber == cRoomFuncNo)
                {
                    return true;
                }
            }

            return false;
        }

        [ClipperCallingConvention]
        private void LoadRoomMaps(params __Usual[] args)
        {
            string cSql = "";
            SQLQuery oSQL;
            TDOs.StandardRoom StandardRoom;
            string cCode = "";
            string cKeyCode = "";
            bool lCodeOption = false;
            bool lNameOption = false;

            // Hash tables to look up room from 
            oAllRoomsByCode = new Dictionary<string, TDOs.StandardRoom>();
            oAllRoomsByKey = new Dictionary<string, TDOs.StandardRoom>();
            oDuplicateRooms = new Dictionary<string, TDOs.StandardRoom>();

            // With no identification option, as in import-only, rooms are keyed by code.
            if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
            {
                lCodeOption = true;
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
            {
                lNameOption = true;
            }
            else
            {
                lCodeOption = true;
            }

            // Ordering by room_func_no decides which room wins a shared key: the first in that
            // order goes into oAllRoomsByKey, the second into oDuplicateRooms.
            cSql = "SELECT * FROM standard_room s ORDER BY room_func_no";
            oSQL = new SQLQuery(oProject.Connection, cSql, (__Array)null, false);
            // If the query fails, the maps stay empty and no error is reported from here.
            if (oSQL.Success == false)
            {
                oSQL.Close();
            }
            else
            {
                while (oSQL.EOF == false)
                {
                    // Each room is loaded again by id through StandardRoom rather than read from
                    // this result row.
                    StandardRoom = new TDOs.StandardRoom(Library.Functions.FromDBToInt(oSQL.FieldGetByName("id")), oProject);

                    cCode = StandardRoom.RoomFunctionNumber;
                    if (lCodeOption)
                    {
                        cKeyCode = cCode;
                    }
                    else if (lNameOption)
                    {
                        cKeyCode = StandardRoom.Name;
                    }

                    // All Rooms created by identification option are put in the hash table
                    // if more than one standard room has the same identificatin option they will be put in
                    // duplicateRooms			
                    if (oAllRoomsByKey.ContainsKey(cKeyCode))
                    {
                        // Example: matching by name, three rooms called Office give oAllRoomsByKey
                        // the first, oDuplicateRooms the second, and the third is not stored; rows
                        // keyed Office are then refused. Rooms with an empty code likewise share
                        // the key "" when matching by code.
                        if (oDuplicateRooms.ContainsKey(cKeyCode)==false)
                        {
                            oDuplicateRooms.Add(cKeyCode, StandardRoom);
                        }
                    }
                    else
                    {
                        oAllRoomsByKey.Add(cKeyCode, StandardRoom);
                    }

                    // The code map is filled whatever the option, so IsStandardRoomExists sees all
                    // codes.
                    if (!oAllRoomsByCode.ContainsKey(cCode))
                    {
                        oAllRoomsByCode.Add(cCode, StandardRoom);
                    }

                    oSQL.Skip();
                }

                oSQL.Close();
            }
        }

        /// <summary>
        /// you need to call this function before you start inserting new rows to
        /// set the current id. This will make it possible for this importer to read
        /// a new sequence value for each row if need to be saved
        /// </summary>
        /// <param name="cSequenceName"></param>
        /// <returns></returns>
        private bool ReadCurrentId(string cSequenceName)
        {
            bool retval;
            SQLQuery oTempSQL;

            // nextval reads and consumes a value in one step, so the first new room uses an id no
            // other caller of room_id_seq can receive.
            oTempSQL = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(cSequenceName));
            if (oTempSQL.Success == false)
            {
                oTempSQL.Close();
                retval = false;
            }
            else
            {
                // The first column of the result holds the drawn value.
                nCurrentId = (int)oTempSQL.FieldGet(1);
                oTempSQL.Close();
                retval = true;
            }

            return retval;
        }

        private bool SetCurrentId(string cSequenceName)
        {
            bool retval;
            SQLQuery oTempSQL;

            // Example: after new rooms 500 to 502, nCurrentId is 503 and setval stores 503 as the
            // sequence's current value, so PostgreSQL's next nextval returns 504.
            oTempSQL = new SQLQuery(oProject.Connection, "SELECT setval(?,?)", new __Array(cSequenceName, nCurrentId));
            if (oTempSQL.Success == false)
            {
                oTempSQL.Close();
                retval = false;
            }
            else
            {
                oTempSQL.Close();
                retval = true;
            }

            return retval;
        }

        public override bool _ValidateImportAttributes(__Array aAttribs)
        {
            bool lReturnValue = true;
            bool retval;

            string cSelectedImport;


            // The base result is kept and only turned false below; it does not stop the checks
            // that follow.
            lReturnValue = base._ValidateImportAttributes(aAttribs);

            cSelectedImport = (string)((ListBox)(ComboBox)oImportOptions.Control).CurrentItem;
            // Stored for ImportRow, which branches on this exact label.
            cSelectedImportOption = cSelectedImport;


            if (cSelectedImport == OPTION_IMPORT)
            {
                lImport = true;
                lUpdate = false;
            }
            else if (cSelectedImport == OPTION_IMPORT_AND_UPDATE)
            {
                lImport = true;
                lUpdate = true;
            }
            else if (cSelectedImport == OPTION_UPDATE)
            {
                lImport = false;
                lUpdate = true;
            }

            // Modes that update need a valid identification option; an unknown value fails
            // validation before the maps are loaded.
            if (lUpdate)
            {
                cSelectedImport = (string)((ListBox)(ComboBox)oRoomOptions.Control).CurrentItem;

                if (cSelectedImport == OPTION_ROOM_CODE || cSelectedImport == OPTION_ROOM_NAME)
                {
                    cSelectedRoomIDOption = cSelectedImport;
                }
                else
                {
                    oLogger.LogErr("Invalid room identification option selected: '" + cSelectedImport + "'");
                    return false;
                }
            }
            else
            {
                // Import-only has no lookup key, so the name column must be included, as no room
                // can be created without a name; otherwise the attribute is marked in error.
                if (oRoomNameAttribute.IncludeInImport==false)
                {
                    oRoomNameAttribute.MarkError();
                    lReturnValue = false;
                }
            }

            // The maps are loaded even when validation failed above, using the key option just
            // stored.
            LoadRoomMaps();
            retval = lReturnValue;

            return retval;
        }
    }
}
