/*
 * Imports room equipment rows from an Excel sheet into a project, creating new article occurrences
 * in rooms, updating existing ones, or both. Option combo boxes added in AddExtraSettings choose
 * the mode, the column that identifies rooms and articles, and an optional fixed equipment list;
 * their handlers change which identifier columns are mandatory. _ValidateImportAttributes must run
 * before any row is imported, because it sets the mode flags, loads lookup maps of rooms and
 * articles keyed by the chosen identifier, and resets the per-run caches. ImportRow then resolves
 * each row to a room, an article and an equipment list, finds or creates the occurrence, applies
 * the remaining column attributes and saves, counting imported and updated rows in the logger.
 */
using System;
using System.Collections.Generic;
using Vulcan.VO;
using Library;
using VulcanVOGUIClasses;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using Vulcan;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Functions = VulcanRTFuncs.Functions;

public partial class RoomEquipmentExcelImportDialog : ExcelUpdaterDialog {
    /// <summary>
    /// The four option combo boxes are created in AddExtraSettings, and ListBoxSelect compares the
    /// event's control against their controls to tell which one fired.
    /// </summary>
    private GUIElementComboBox oArticleOptions;
    private GUIElementComboBox oEquipmentListOptions;
    private GUIElementComboBox oImportOptions;
    private GUIElementComboBox oRoomOptions;
    /// <summary>
    /// Translated option labels serve both as the combo box text and as the values that ImportRow,
    /// LoadRoomMaps and LoadArticleMaps compare against. Field initializers run before the base
    /// constructor, so these are set even for overrides the base calls during construction.
    /// </summary>
    private string OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");
    private string OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");
    private string OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");
    /// <summary>
    /// The room and article labels use the same language keys as the headers of the matching
    /// attributes in BuildImportAttributes, so SetMandatoryAttributeStatus can address those
    /// columns by option label.
    /// </summary>
    private string OPTION_ROOM_ACTUAL_NUMBER = Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT");
    private string OPTION_ROOM_FUNCTION_NUMBER = Language.GetLang("LANG_ROOM_FUNC_NO");
    private string OPTION_ROOM_USER_NUMBER = Language.GetLang("LANG_USERROOMNO");
    private string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");
    private string OPTION_ARTICLE_NAME = Language.GetLang("LANG_ARTICLE_NAME");
    private string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");
    /// <summary>
    /// Header of the occurrence ID column; the constructor and _ValidateImportAttributes look up
    /// that column's controls by this name.
    /// </summary>
    private string OCCURRENCE_ID = Language.GetLang("LANG_OCCURRENCE_ID");
    /// <summary>
    /// These hold the current combo selections. An empty equipment list selection means the list
    /// name is read per row from its own column.
    /// </summary>
    private string cSelectedArticleIDOption = "";
    private string cSelectedEquipmentListOption = "";
    private string cSelectedImportOption = "";
    private string cSelectedRoomIDOption = "";
    /// <summary>
    /// References kept from BuildImportAttributes. SkipImportAttribute compares attributes to them
    /// by reference to keep the identifier columns out of the data import loop.
    /// </summary>
    private SimpleImportAttribute oRoomActualNumberAttribute;
    private SimpleImportAttribute oRoomFunctionNumberAttribute;
    private SimpleImportAttribute oRoomUserNumberAttribute;
    private SimpleImportAttribute oArticleBIMIDAttribute;
    private SimpleImportAttribute oArticleNameAttribute;
    private SimpleImportAttribute oArticleNumberAttribute;
    private SimpleImportAttribute oArticleQuantityAttribute;
    private SimpleImportAttribute oOccurrencePriorityAttribute;
    /// <summary>
    /// These lookup maps are rebuilt on each validation. The first object for an identifier goes
    /// into the all-map, and an identifier seen again is recorded in the duplicate map so ImportRow
    /// can reject it.
    /// </summary>
    private Dictionary<string, Article> oAllArticles;
    private Dictionary<string, Article> oDuplicateArticles;
    private Dictionary<string, Room> oAllRooms;
    private Dictionary<string, Room> oDuplicateRooms;
    /// <summary>
    /// Mode flags set from the import option in _ValidateImportAttributes: import only
    /// (true/false), update only (false/true), or both (true/true).
    /// </summary>
    private bool lImport;
    private bool lUpdate;
    /// <summary>
    /// Holds the keys of the form "room article id" already processed in this run, used to reject a
    /// repeated occurrence ID.
    /// </summary>
    private Dictionary<string, string> oHandledOccurrences;
    private bool lImportingPriority;
    private Array aArticlePriorities;
    private SimpleImportAttribute oEquipmentListAttribute;
    private SimpleImportAttribute oQuantityIdAttribute;
    /// <summary>
    /// Per-room cache of occurrences, filled by FindOccurrence on the first lookup of a room and
    /// cleared on each validation.
    /// </summary>
    private Dictionary<int, List<RoomArticleOccurrence>> oRoomOccurrences;
    /// <summary>
    /// Mirrors the occurrence ID column checkbox. When it is false, every row uses ID 0.
    /// </summary>
    private bool lQuantityIdIncluded;

    public RoomEquipmentExcelImportDialog(Vulcan.VO.Window oOwner, Project oProject) : base(oOwner, oProject, false) {
        lEnableMatchedFields = true;
        this.Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_ROOM_EQUIPMENT_FROM_EXCEL");
        // The occurrence ID column's checkbox and text field both explain that updates need this
        // ID.
        ExcelImportAttribute a = GetExcelImportAttribute(OCCURRENCE_ID);
        a.CheckBox.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
        a.TextField.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
        // Applies the current selections once so the mandatory status of the identifier columns
        // matches them from the start.
        this.SelectedImportOptionChanged(cSelectedImportOption);
        this.SelectedRoomOptionChanged(cSelectedRoomIDOption);
        this.SelectedArticleOptionChanged(cSelectedArticleIDOption);
    }

    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        // The defaults are import and update, room function number and article number. Each
        // combo's DefaultVal is taken from these fields.
        cSelectedImportOption = OPTION_IMPORT_AND_UPDATE;
        cSelectedRoomIDOption = OPTION_ROOM_FUNCTION_NUMBER;
        cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;
        // Each entry is a pair with identical label and value, so the combo's CurrentItem yields
        // the translated label that the rest of the class compares against.
        Array a = new Array(new Usual[] { });
        Functions.AAdd(a, new Array(new Usual[] { OPTION_IMPORT_AND_UPDATE, OPTION_IMPORT_AND_UPDATE }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_IMPORT, OPTION_IMPORT }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_UPDATE, OPTION_UPDATE }));
        oImportOptions = new GUIElementComboBox(new Usual[] { a, 4, new Dimension(210, 20), "", false });
        oImportOptions.DefaultVal = cSelectedImportOption;
        oDrawer.Add(new Usual[] { Language.GetLang("LANG_IMPORT_OPTIONS"), new Usual(oImportOptions) });
        a = new Array(new Usual[] { });
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ROOM_FUNCTION_NUMBER, OPTION_ROOM_FUNCTION_NUMBER }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ROOM_ACTUAL_NUMBER, OPTION_ROOM_ACTUAL_NUMBER }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ROOM_USER_NUMBER, OPTION_ROOM_USER_NUMBER }));
        oRoomOptions = new GUIElementComboBox(new Usual[] { a, 4, new Dimension(210, 20), "", false });
        oRoomOptions.DefaultVal = cSelectedRoomIDOption;
        oDrawer.Add(new Usual[] { Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), new Usual(oRoomOptions) });
        a = new Array(new Usual[] { });
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME }));
        Functions.AAdd(a, new Array(new Usual[] { OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID }));
        oArticleOptions = new GUIElementComboBox(new Usual[] { a, 4, new Dimension(210, 20), "", false });
        oArticleOptions.DefaultVal = cSelectedArticleIDOption;
        oDrawer.Add(new Usual[] { Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), new Usual(oArticleOptions) });
        // The list starts with an empty entry, which is the default and means the equipment list
        // comes from each row's column. Any other entry fixes one list type, by name, for all
        // rows.
        a = new Array(new Usual[] { string.Empty });
        foreach (EquipmentListType e in oProject.RoomPreferencesManager.EquipmentListTypes) {
            Functions.AAdd(a, e.Name);
        }
        oEquipmentListOptions = new GUIElementComboBox(new Usual[] { a, 4, new Dimension(210, 20), "", false });
        oEquipmentListOptions.DefaultVal = string.Empty;
        oDrawer.Add(new Usual[] { Language.GetLang("LANG_EQUIPMENT_LIST"), new Usual(oEquipmentListOptions) });
    }

    /// <summary>
    /// Imports one sheet row. Returns false only for an invalid identifier option, a failed
    /// attribute import or a failed field save. Every row-level problem is logged and returns true
    /// so the next row is processed, and rejected rows change nothing.
    /// </summary>
    public override bool ImportRow(Array aRowData, Array aAttributes) {
        RoomArticleOccurrence oArticleOccurrence = null;
        bool lStandardRoomChanges = false;
        Article oArticle;
        Room oRoom;
        string cArticleIdentifier = "";
        string cUniqueKey = "";
        string cRoomIdentifier = "";
        int nQuantityId;
        Array aFoundOccurrences;
        uint nI, nILen;
        ImportAttribute oImportAttribute;
        bool lHasOccurrenceAttribute = true;
        bool lOccurrenceChanged = false;
        string cEquipmentListTypeName = "";
        // Cleared for each row. A successful field data save sets it, and it decides whether an
        // existing occurrence counts as updated.
        oLogger.CurrentRowAffected = false;
        if (lQuantityIdIncluded) {
            // DataColInRow is 1-based and the row array is 0-based, so a column at position 3 is
            // read as element 2. A negative ID rejects the row, and 0 means no ID was given.
            nQuantityId = Library.Functions.FromExcelToInt(aRowData.__GetElement(oQuantityIdAttribute.DataColInRow - 1));
            if (nQuantityId < 0) {
                oLogger.LogErr(string.Format(Language.GetLang("LANG_QUANTITY_ID_IS_INVALID"), nQuantityId));
                return true;
            }
        }
        else {
            nQuantityId = 0;
        }
        // The room identifier is read from whichever column matches the selected option. These
        // comparisons are against the translated labels.
        if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER) {
            cRoomIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oRoomActualNumberAttribute.DataColInRow - 1));
        }
        else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER) {
            cRoomIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oRoomFunctionNumberAttribute.DataColInRow - 1));
        }
        else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER) {
            cRoomIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oRoomUserNumberAttribute.DataColInRow - 1));
        }
        else {
            oLogger.LogErr("Invalid room id option type provided: '" + cSelectedRoomIDOption + "'");
            return false;
        }
        if (cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER) {
            cArticleIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oArticleNumberAttribute.DataColInRow - 1));
        }
        else if (cSelectedArticleIDOption == OPTION_ARTICLE_NAME) {
            cArticleIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oArticleNameAttribute.DataColInRow - 1));
        }
        else if (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID) {
            cArticleIdentifier = Library.Functions.FromExcelToString(aRowData.__GetElement(oArticleBIMIDAttribute.DataColInRow - 1));
        }
        else {
            oLogger.LogErr("Invalid article id option type provided: '" + cSelectedArticleIDOption + "'");
            return false;
        }
        // A row with neither identifier is treated as blank and skipped without a message, while a
        // row missing only one identifier is logged.
        if (Functions.Empty(cRoomIdentifier) && Functions.Empty(cArticleIdentifier)) {
            return true;
        }
        else if (Functions.Empty(cRoomIdentifier)) {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_VALUE_IS_MISSING_IN_COLUMN_WITH_ROOM_ID"), cSelectedRoomIDOption));
            return true;
        }
        else if (Functions.Empty(cArticleIdentifier)) {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_VALUE_IS_MISSING_IN_COLUMN_WITH_ARTICLE_ID"), cSelectedArticleIDOption));
            return true;
        }
        else if (oDuplicateRooms.ContainsKey(cRoomIdentifier)) {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ROOM_HAS"), cSelectedRoomIDOption, cRoomIdentifier));
            return true;
        }
        else if (oAllRooms.ContainsKey(cRoomIdentifier)) {
            oRoom = oAllRooms[cRoomIdentifier];
        }
        else {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), cSelectedRoomIDOption, cRoomIdentifier));
            return true;
        }
        // Articles follow the same order of checks as rooms: ambiguous identifiers are rejected
        // before the lookup.
        if (oDuplicateArticles.ContainsKey(cArticleIdentifier)) {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), cSelectedArticleIDOption, cArticleIdentifier));
            return true;
        }
        else if (oAllArticles.ContainsKey(cArticleIdentifier)) {
            oArticle = (Article) oAllArticles[cArticleIdentifier];
        }
        else {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"), cSelectedArticleIDOption, cArticleIdentifier));
            return true;
        }
        // Only a positive ID is tracked. For room "1.01", article "A-10" and ID 42 the key is
        // "1.01 A-10 42", so a second row with those three values is rejected, while rows with ID
        // 0 are never checked here.
        if (lQuantityIdIncluded && nQuantityId > 0)
        {
            cUniqueKey = cRoomIdentifier + " " + cArticleIdentifier + " " + nQuantityId;
            if (oHandledOccurrences.ContainsKey(cUniqueKey)) {
                oLogger.LogErr(string.Format(Language.GetLang("LANG_ROOM_OCCURRENCE_WITH_QUANTITY_ID_LISTED_MORE_THAN_ONCE"), cArticleIdentifier, cRoomIdentifier, nQuantityId));
                return true;
            }
            else {
                oHandledOccurrences.Add(cUniqueKey, cUniqueKey);
            }
        }
        // Rooms marked as deleted are not changed.
        if (oRoom.IsMarked) {
            oLogger.LogErr(string.Format(Language.GetLang("LANG_ROOM_IS_MARKED_DELETED"), cRoomIdentifier));
            return true;
        }
        else {
            // AScan returns 0 when no attribute is dynamic. Any dynamic attribute means the
            // occurrence's field data must also be saved through oFieldDataManager further down.
            if (Functions.AScan(aAttributes, new IsDynamicImportAttributeBlock()) != 0)
            {
                lStandardRoomChanges = true;
            }

            EquipmentListType oOccurrenceEquipmentListType;

            // With no fixed list selected, the list type comes from the row's equipment list
            // column and an unknown name rejects the row. With a fixed list, its name is looked up
            // directly.
            if (Functions.Empty(cSelectedEquipmentListOption)) {
                cEquipmentListTypeName = Library.Functions.FromExcelToString(aRowData.__GetElement(oEquipmentListAttribute.DataColInRow - 1));
                oOccurrenceEquipmentListType = oProject.RoomPreferencesManager.EquipmentListTypeByName(cEquipmentListTypeName);
                if (oOccurrenceEquipmentListType == null) {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_IS_INVALID"), cEquipmentListTypeName));
                    return true;
                }
            }
            else {
                oOccurrenceEquipmentListType = oProject.RoomPreferencesManager.EquipmentListTypeByName(cSelectedEquipmentListOption);
            }

            // A room without its own equipment for this list first gets unique equipment. In the
            // two standard/derived cases, only rows that carry regular, non-dynamic data
            // attributes are rejected; rows with only dynamic attributes continue.
            switch (oRoom.EquipmentTypeFor(oOccurrenceEquipmentListType))
            {
                case (Room.RoomEquipmentUniqueness.NotSetYet):
                    oRoom.CreateUniqueEquipment(oOccurrenceEquipmentListType);
                    break;
                case (Room.RoomEquipmentUniqueness.Unique):
                    break;
                case (Room.RoomEquipmentUniqueness.StandardEquipmentFromDerivedRoom):
                    if (ContainsRegularAttribute(aAttributes) == true)
                    {
                        oLogger.LogErr(String.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_DERIVED_EQUIPMENT_FROM_STANDARD_ROOM"), oOccurrenceEquipmentListType.Name, oRoom.FullName, oRoom.EquipmentTypeTextFor(oOccurrenceEquipmentListType)));
                        return true;
                    }
                    break;
                case (Room.RoomEquipmentUniqueness.DerivedEquipmentFromStandardRoom):
                    if (ContainsRegularAttribute(aAttributes) == true)
                    {
                        oLogger.LogErr(String.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_STANDARD_EQUIPMENT_FROM_STANDARD_ROOM"), oOccurrenceEquipmentListType.Name, oRoom.FullName, oRoom.EquipmentTypeTextFor(oOccurrenceEquipmentListType)));
                        return true;
                    }
                    break;
            }

            // Import-only mode never looks for an existing occurrence, so every accepted row
            // creates a new one.
            if (lImport && !lUpdate) {
                oArticleOccurrence = null;
                lHasOccurrenceAttribute = true;
            }
            else {
                // With ID 0 this finds every occurrence of the article on the list in the room;
                // with a positive ID it finds only that occurrence.
                aFoundOccurrences = FindOccurrence(oOccurrenceEquipmentListType, oRoom, oArticle, nQuantityId);
                if (Functions.ALen(aFoundOccurrences) == 0) {
                    // A positive ID that matched nothing is checked again without the article.
                    // This tells apart an ID that belongs to a different article from one that
                    // does not exist on this list.
                    if (nQuantityId > 0) {
                        oArticleOccurrence = FindOccurrence(oOccurrenceEquipmentListType, oRoom, nQuantityId);
                        if ((!Functions.Empty(oArticleOccurrence)) && (oArticleOccurrence.Article.ID != oArticle.ID)) {
                            oLogger.LogErr(string.Format(Language.GetLang("LANG_CHANGING_ARTICLE_IN_OCCURRENCE_IS_NOT_ALLOWED"), nQuantityId, oArticleOccurrence.ArticleNumber, oArticle.ArticleNumber));
                        }
                        else {
                            oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nQuantityId));
                        }
                        return true;
                    }
                    else if (lImport) {
                        oArticleOccurrence = null;
                        lHasOccurrenceAttribute = true;
                    }
                    else {
                        oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nQuantityId));
                        return true;
                    }
                }
                else if (Functions.ALen(aFoundOccurrences) == 1) {
                    oArticleOccurrence = (RoomArticleOccurrence) Usual.ToObject(aFoundOccurrences.__GetElement(0));
                    lHasOccurrenceAttribute = false;
                    // Occurrences flagged ToTender are never updated here.
                    if (oArticleOccurrence.ToTender) {
                        oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_UPDATE_PURCHASE_OCCURRENCE"), nQuantityId));
                        return true;
                    }
                }
                else {
                    // Several matches with ID 0 are ambiguous. Supplying the occurrence ID in the
                    // sheet selects a single one.
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_FOUND_MORE_THAN_ONE_OCCURRENCE_OF_ARTICLE_FOR_ROOM"), cArticleIdentifier, oOccurrenceEquipmentListType.Name, cRoomIdentifier));
                    return true;
                }
            }

            // Functions.Empty is true for a null occurrence. A new occurrence is created only in
            // an import mode, and an existing one continues only in an update mode; any other
            // combination skips the row.
            if (Functions.Empty(oArticleOccurrence)) {
                if (lImport) {
                    oArticleOccurrence = (RoomArticleOccurrence) oRoom.CreateOccurrence(oArticle, oRoom, oOccurrenceEquipmentListType);
                }
                else {
                    return true;
                }
            }
            else if (lUpdate) {
            }
            else {
                return true;
            }
            if (lStandardRoomChanges && !Functions.Empty(oArticleOccurrence)) {
                // The field data manager works on this occurrence whenever the row has dynamic
                // attributes.
                oFieldDataManager.Item = oArticleOccurrence;
            }
            nILen = Functions.ALen(aAttributes);
            bool lRandomAttributes = false;
            // Identifier, equipment list and occurrence ID columns are skipped, and the rest write
            // into the occurrence. lRandomAttributes records whether any non-dynamic attribute was
            // applied.
            for (nI = 1; nI <= nILen; nI++) {
                oImportAttribute = (ImportAttribute) Usual.ToObject(aAttributes.__GetElement((int) nI - 1));
                if (SkipImportAttribute(oImportAttribute)) {
                    continue;
                }
                if (!Functions.IsInstanceOfUsual(new Usual(oImportAttribute), "DYNAMICIMPORTATTRIBUTE")) {
                    lRandomAttributes = true;
                }
                if (!oImportAttribute.ImportData(oArticleOccurrence, aRowData)) {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ROOM"), oImportAttribute.Name, oRoom.Name));
                    return false;
                }
            }
            // This is read before any save runs, so it reflects the changes made by the attribute
            // loop.
            lOccurrenceChanged = oArticleOccurrence.HasChanged;
            // A new occurrence is always saved. An existing one is saved only when a non-dynamic
            // attribute was applied, so a row with only dynamic attributes updates just the field
            // data.
            if (lHasOccurrenceAttribute || lRandomAttributes) {
                if (!oArticleOccurrence.SaveSkipOccurrenceData()) {
                    // For an update, the message singles out sub-article occurrences.
                    if ((!lHasOccurrenceAttribute) && oArticleOccurrence.SubArticle) {
                        oLogger.LogErr(Language.GetLang("LANG_UNABLE_TO_UPDATE_SUB_ARTICLE_OCCURRENCE"));
                    }
                    else {
                        oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_OCCURRENCE"));
                    }
                    return true;
                }
            }
            // A new occurrence is handed to the manager again after SaveSkipOccurrenceData and
            // before the field data is saved. NO_CHANGES is accepted silently, SAVE_SUCCESS marks
            // the row as affected, and any other result stops with an error.
            if (lStandardRoomChanges) {
                if (lHasOccurrenceAttribute) {
                    oFieldDataManager.ReInitializeSettings(oArticleOccurrence);
                }
                SaveResult eResult = oFieldDataManager.SaveOptimized();
                if (eResult == SaveResult.NO_CHANGES) {
                }
                else if (eResult == SaveResult.SAVE_SUCCESS) {
                    oLogger.CurrentRowAffected = true;
                }
                else {
                    oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                    return false;
                }
            }
            // A created occurrence counts as imported. An existing one counts as updated only if
            // its data or its field data changed.
            if (lHasOccurrenceAttribute) {
                ((ImportAndUpdateMsgLogger) oLogger).IncreaseImportedRows(1);
            }
            else if (lOccurrenceChanged || oLogger.CurrentRowAffected) {
                ((ImportAndUpdateMsgLogger) oLogger).IncreaseUpdatedRows(1);
            }
            return true;
        }
    }

    /// <summary>
    /// Builds the column attributes offered for mapping and keeps references to the identifier,
    /// quantity, occurrence ID and equipment list attributes for ImportRow and SkipImportAttribute.
    /// Only the equipment list starts as mandatory; the identifier columns become mandatory through
    /// the option handlers.
    /// </summary>
    public override Array BuildImportAttributes(params Usual[] a) {
        Array aImportAttributes = new Array(new Usual[] { });
        Array aExistingArticlePriorities;

        // Its header is OCCURRENCE_ID, which the constructor and _ValidateImportAttributes use to
        // find this column's controls.
        SimpleImportAttribute oImportAttribute = new SimpleImportAttribute(OCCURRENCE_ID, new Symbol("OCCURRENCEID"), "IP", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oQuantityIdAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ROOM_FUNC_NO"), new Symbol("ROOMFUNCTIONNUMBER"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oRoomFunctionNumberAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), new Symbol("ARCITECTNUMBER"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oRoomActualNumberAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_USERROOMNO"), new Symbol("USERROOMNUMBER"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oRoomUserNumberAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NO"), new Symbol("ARTICLENUMBER"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oArticleNumberAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NAME"), new Symbol("NAME"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oArticleNameAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_BIM_ID"), new Symbol("_BIMID"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oArticleBIMIDAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_QUANTITY"), new Symbol("QUANTITY"), "IP", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oArticleQuantityAttribute = oImportAttribute;

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EXSITING_QUANTITY"), new Symbol("EXISTINGQUANTITY"), "IP", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);

        // AEvalA writes each block result back into the array, so it runs on a clone to leave the
        // project's array untouched. The allowed priority values are the second element of each
        // entry.
        aExistingArticlePriorities = Functions.AEvalA(Functions.AClone(oProject.ArticlePriorities), new SecondElementBlock());
        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_PRIORITY"), new Symbol("PRIORITY"), "S", oProject, aExistingArticlePriorities);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);

        Array aExistingArticleOwners;
        // The allowed owner values are the first element of each owner entry, again taken from a
        // clone.
        aExistingArticleOwners = Functions.AEvalA(Functions.AClone(oProject.ArticleOwner), new FirstElementBlock());
        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_OWNER"), new Symbol("OWNER"), "S", oProject, aExistingArticleOwners);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_COMMENT"), new Symbol("COMMENT"), "C", oProject);
        oImportAttribute.IsMandatory = false;
        Functions.AAdd(aImportAttributes, oImportAttribute);

        oImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EQUIPMENT_LIST"), new Symbol("EQUIPMENTLIST"), "C", oProject);
        oImportAttribute.IsMandatory = true;
        Functions.AAdd(aImportAttributes, oImportAttribute);
        oEquipmentListAttribute = oImportAttribute;

        // Sets base-class state for the dynamic field data. ImportRow points oFieldDataManager at
        // each occurrence before saving its fields.
        oWindowCache = oProject.ArticleInstanceWindowCache;
        oFieldDataManager = new ArticleOccurrenceFieldDataManager(oProject);
        cDynDataName = Language.GetLang("LANG_OCCURRENCE_SPECIFICATION");
        return aImportAttributes;

    }

    /// <summary>
    /// The logger is an ImportAndUpdateMsgLogger, which ImportRow casts to when counting imported
    /// and updated rows.
    /// </summary>
    protected override MsgLoggerShowsMessagesBase CreateMsgLogger() {
        MsgLoggerShowsMessagesBase oReturn = new ImportAndUpdateMsgLogger(Language.GetLang("LANG_EQUIPMENT_WAS_IMPORTED_OR_UPDATED"));
        return oReturn;
    }
    public override void NotifyImportDone(bool lCommitted)
    {
        // Notifies the shell window that room data changed, whether or not the import was
        // committed.
        Functions.Send(oProject.ShellWindow, new Symbol("NOTIFY"), new Symbol("ROOMCORECHANGED"));
    }
    
    /// <summary>
    /// Only the first argument is used. The base handler runs first; then the event's control
    /// decides which selection is stored and which handler updates the column settings.
    /// </summary>
    public override Usual ListBoxSelect(params Usual[] a) {
        Usual uControlEvent = default(Usual);
        if (a != null && a.Length > 0) {
            uControlEvent = a[0];
        }
        base.ListBoxSelect(uControlEvent);
        ControlEvent oEvent = (ControlEvent) Usual.ToObject(uControlEvent);
        if (oEvent.Control == oArticleOptions.Control) {
            cSelectedArticleIDOption = (string) ( (ListBox) ((ComboBox) oArticleOptions.Control)).CurrentItem;
            this.SelectedArticleOptionChanged(cSelectedArticleIDOption);
        }
        else if (oEvent.Control == oEquipmentListOptions.Control) {
            cSelectedEquipmentListOption = (string) ((ListBox) ((ComboBox) oEquipmentListOptions.Control)).CurrentItem;
            this.SelectedEquipmentListOptionChanged(cSelectedEquipmentListOption);
        }
        else if (oEvent.Control == oImportOptions.Control) {
            cSelectedImportOption = (string) ( (ListBox) ((ComboBox) oImportOptions.Control)).CurrentItem;
            this.SelectedImportOptionChanged(cSelectedImportOption);
        }
        else if (oEvent.Control == oRoomOptions.Control) {
            cSelectedRoomIDOption = (string) ((ListBox) ((ComboBox) oRoomOptions.Control)).CurrentItem;
            this.SelectedRoomOptionChanged(cSelectedRoomIDOption);
        }
        return Usual._NIL;
    }
    
    protected override void HandleSheetWasRead() {
        // Reapplies every selection after a sheet is read, so the mandatory and enabled states of
        // the columns follow the current combo boxes.
        this.SelectedRoomOptionChanged(cSelectedRoomIDOption);
        this.SelectedArticleOptionChanged(cSelectedArticleIDOption);
        this.SelectedEquipmentListOptionChanged(cSelectedEquipmentListOption);
        this.SelectedImportOptionChanged(cSelectedImportOption);
    }

    protected override void InitializeAttributes(params Usual[] a)
    {
    }

    /// <summary>
    /// Runs before rows are imported. The mode and identifier options are read straight from the
    /// combo boxes rather than from the stored selections, and an unknown room or article option
    /// logs an error and returns false before any map is loaded.
    /// </summary>
    public override bool _ValidateImportAttributes(Array aAttribs) {
        bool lOk;
        string cSelectedOption = "";
        lOk = base._ValidateImportAttributes(aAttribs);
        cSelectedOption = (string) ( (ListBox) ((ComboBox) oImportOptions.Control)).CurrentItem;
        if (cSelectedOption == OPTION_IMPORT) {
            lImport = true;
            lUpdate = false;
        }
        else if (cSelectedOption == OPTION_IMPORT_AND_UPDATE) {
            lImport = true;
            lUpdate = true;
        }
        else if (cSelectedOption == OPTION_UPDATE) {
            lImport = false;
            lUpdate = true;
        }
        cSelectedOption = (string) ( (ListBox) ((ComboBox) oRoomOptions.Control)).CurrentItem;
        if (cSelectedOption == OPTION_ROOM_FUNCTION_NUMBER || cSelectedOption == OPTION_ROOM_ACTUAL_NUMBER || cSelectedOption == OPTION_ROOM_USER_NUMBER) {
            cSelectedRoomIDOption = cSelectedOption;
        }
        else {
            oLogger.LogErr("Invalid room identification option selected: '" + cSelectedOption + "'");
            return false;
        }
        cSelectedOption = (string) ( (ListBox) ((ComboBox) oArticleOptions.Control)).CurrentItem;
        if (cSelectedOption == OPTION_ARTICLE_NUMBER || cSelectedOption == OPTION_ARTICLE_NAME || cSelectedOption == OPTION_ARTICLE_BIM_ID) {
            cSelectedArticleIDOption = cSelectedOption;
        }
        else {
            oLogger.LogErr("Invalid article identification option selected: '" + cSelectedOption + "'");
            return false;
        }
        // The maps are keyed by the identifier options stored just above, so they must load after
        // those assignments. The per-run caches are then reset so nothing carries over from an
        // earlier import.
        LoadRoomMaps();
        LoadArticleMaps();
        oHandledOccurrences = new Dictionary<string, string>();
        oRoomOccurrences = new Dictionary<int, List<RoomArticleOccurrence>>();
        lQuantityIdIncluded = false;
        // If the occurrence ID column has a checkbox, its state decides whether ImportRow reads
        // occurrence IDs.
        GUIElementLogical oField = GetImportAttributeCheckBox(OCCURRENCE_ID);
        if (!Functions.Empty(oField)) {
            lQuantityIdIncluded = (bool)oField.Value;
        }
        return lOk;
    }

    /// <summary>
    /// Returns true as soon as one attribute is neither skipped by SkipImportAttribute nor dynamic.
    /// Returns false for an empty array or one holding only identifier and dynamic attributes.
    /// </summary>
    private bool ContainsRegularAttribute(Array aAttributes)
    {
        uint nI, nILen;
        nILen = Functions.ALen(aAttributes);
        for (nI = 1; nI <= nILen; nI++)
        {
            ImportAttribute oImportAttribute = (ImportAttribute) Usual.ToObject(aAttributes.__GetElement((int) nI - 1));
            if (SkipImportAttribute(oImportAttribute))
            {
                continue;
            }
            if (Functions.IsInstanceOfUsual(new Usual(oImportAttribute), "DYNAMICIMPORTATTRIBUTE"))
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the room's occurrences of the article on the given list. The room's occurrences are
    /// copied into oRoomOccurrences on its first lookup, and that list is reused for later rows in
    /// the same run. Example: with occurrences 7 and 9 of the article on the list, nQuantityId 0
    /// returns both, 9 returns one and 5 returns none.
    /// </summary>
    private Array FindOccurrence(EquipmentListType oEquipmentListType, Room oRoom, Article oArticle, int nQuantityId) {
        Array oReturn;
        Array oAllOccurrences;
        uint nI, nILen;
        List<RoomArticleOccurrence> oRoomOccurrencesList;
        if (oRoomOccurrences.ContainsKey(oRoom.ID)) {
            oRoomOccurrencesList = oRoomOccurrences[oRoom.ID];
        }
        else {
            oAllOccurrences = oRoom.Occurrences;
            nILen = Functions.ALen(oAllOccurrences);
            oRoomOccurrencesList = new List<RoomArticleOccurrence>();
            if (nILen > 0) {
                for (nI = 1; nI <= nILen; nI++) {
                    oRoomOccurrencesList.Add((RoomArticleOccurrence) Usual.ToObject(oAllOccurrences.__GetElement((int) nI - 1)));
                }
            }
            oRoomOccurrences.Add(oRoom.ID, oRoomOccurrencesList);
        }
        Array a = new Array();
        foreach (RoomArticleOccurrence oArticleOccurrence in oRoomOccurrencesList) {
            // Matching requires the same list type object, article ID and room ID.
            if ((oArticleOccurrence.ListType == oEquipmentListType
                && oArticleOccurrence.Article.ID == oArticle.ID
                && oArticleOccurrence.Room.ID == oRoom.ID)) {
                if (nQuantityId <= 0) {
                    Functions.AAdd(a, oArticleOccurrence);
                }
                else if (oArticleOccurrence.ID == nQuantityId) {
                    Functions.AAdd(a, oArticleOccurrence);
                }
            }
        }
        oReturn = a;
        return oReturn;
    }

    /// <summary>The occurrence nQuantityId on the room's list whatever its article (null when there is none).</summary>
    private RoomArticleOccurrence FindOccurrence(EquipmentListType oEquipmentListType, Room oRoom, int nQuantityId) {
        // This reads oRoom.Occurrences directly, not the per-room cache.
        foreach (Usual uOccurrence in oRoom.Occurrences) {
            RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence) Usual.ToObject(uOccurrence);
            if (oOccurrence.ListType == oEquipmentListType && oOccurrence.ID == nQuantityId) {
                return oOccurrence;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads every article and keys it by the selected identifier. If two articles are both named
    /// "Chair", the first stays in oAllArticles and the second goes into oDuplicateArticles, so
    /// rows naming "Chair" are rejected as ambiguous; a third copy adds nothing. A failed query
    /// leaves both maps empty, so every row then logs that its article was not found.
    /// </summary>
    private void LoadArticleMaps(params Usual[] a) {
        SQLQuery oQry;
        Article oArticle;
        string cIdentifier = "";
        bool lUseArticleName = false;
        bool lUseArticleNumber = false;
        bool lUseArticleBIMID = false;
        oAllArticles = new Dictionary<string, Article>();
        oDuplicateArticles = new Dictionary<string, Article>();
        if (cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER) {
            lUseArticleNumber = true;
        }
        else if (cSelectedArticleIDOption == OPTION_ARTICLE_NAME) {
            lUseArticleName = true;
        }
        else if (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID) {
            lUseArticleBIMID = true;
        }

        oQry = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  ORDER BY article_func_no", (__Array)null);
        if (!oQry.Success) {
            oQry.Close();
        }
        else {
            while (!oQry.EOF) {
                oArticle = new Article(Library.Functions.FromDBToInt(oQry.FieldGetByName("article_id")), oProject, oQry, true);
                if (lUseArticleNumber) {
                    cIdentifier = oArticle.ArticleNumber;
                }
                else if (lUseArticleName) {
                    cIdentifier = oArticle.Name;
                }
                else if (lUseArticleBIMID) {
                    cIdentifier = oArticle.BimID;
                }
                if (oAllArticles.ContainsKey(cIdentifier)) {
                    if (!oDuplicateArticles.ContainsKey(cIdentifier)) {
                        oDuplicateArticles.Add(cIdentifier, oArticle);
                    }
                }
                else {
                    oAllArticles.Add(cIdentifier, oArticle);
                }
                oQry.Skip(1);
            }
            oQry.Close();
        }
    }

    /// <summary>
    /// Loads the project's rooms that are not deleted and keys them by the selected room
    /// identifier, following the same first-wins and duplicate rules as LoadArticleMaps. A failed
    /// query leaves both maps empty.
    /// </summary>
    private void LoadRoomMaps(params Usual[] a) {
        string cSQL = "";
        SQLQuery oQry;
        Room oRoom;
        string cRoomIdentifier = "";
        bool lUseActualRoomNumber = false;
        bool lUseRoomNumber = false;
        bool lUseUserRoomNumber = false;

        oAllRooms = new Dictionary<string, Room>();
        oDuplicateRooms = new Dictionary<string, Room>();
        if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER) {
            lUseActualRoomNumber = true;
        }
        else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER) {
            lUseRoomNumber = true;
        }
        else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER) {
            lUseUserRoomNumber = true;
        }
        cSQL = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, "
                +" r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, "
                +"r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
                +"(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
                +"(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
                +"FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE f.project_id=? AND deleted IS FALSE ORDER BY room_func_no";
        // The single parameter binds the project number to the placeholder in the WHERE clause.
        oQry = new SQLQuery(oProject.Connection, cSQL, new Array(new Usual[] { oProject.Number }), false);
        if (!oQry.Success) {
            oQry.Close();
        }
        else {
            while (!oQry.EOF) {
                oRoom = new Room((int) oQry.FieldGetByName("id"), oProject, oQry, true);
                oRoom.Load(oQry);
                if (lUseActualRoomNumber) {
                    cRoomIdentifier = oRoom.ArcitectNumber;
                }
                else if (lUseRoomNumber) {
                    cRoomIdentifier = oRoom.RoomFunctionNumber;
                }
                else if (lUseUserRoomNumber) {
                    cRoomIdentifier = oRoom.UserRoomNumber;
                }
                if (oAllRooms.ContainsKey(cRoomIdentifier)) {
                    if (!oDuplicateRooms.ContainsKey(cRoomIdentifier)) {
                        oDuplicateRooms.Add(cRoomIdentifier, oRoom);
                    }
                }
                else {
                    oAllRooms.Add(cRoomIdentifier, oRoom);
                }
                oQry.Skip(1);
            }
            oQry.Close();
        }
    }

    /// <summary>
    /// Exactly one of the three article identifier columns is mandatory at a time: the one matching
    /// the selection.
    /// </summary>
    private void SelectedArticleOptionChanged(string cSelectedOption) {
        SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, cSelectedOption == OPTION_ARTICLE_BIM_ID, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, cSelectedOption == OPTION_ARTICLE_NAME, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, cSelectedOption == OPTION_ARTICLE_NUMBER, true);
    }

    /// <summary>
    /// With the empty selection, the equipment list column is enabled and mandatory. With a fixed
    /// list it is made optional and disabled, since ImportRow then uses the selected name instead
    /// of the column.
    /// </summary>
    private void SelectedEquipmentListOptionChanged(string cSelectedOption) {
        string cHeader = "";
        ExcelImportAttribute oAttrib;
        cHeader = oEquipmentListAttribute.Name;
        oAttrib = GetExcelImportAttribute(cHeader);
        if (Library.Functions.StrEquals(cSelectedOption, string.Empty)) {
            oAttrib.CheckBox.Enable();
            oAttrib.TextField.Enable();
            SetMandatoryAttributeStatus(cHeader, true, true);
        }
        else {
            SetMandatoryAttributeStatus(cHeader, false, true);
            oAttrib.CheckBox.Disable();
            oAttrib.TextField.Disable();
        }
    }

    private void SelectedImportOptionChanged(string cSelectedOption) {

    }

    /// <summary>
    /// Exactly one of the three room identifier columns is mandatory at a time: the one matching
    /// the selection.
    /// </summary>
    private void SelectedRoomOptionChanged(string cSelectedOption) {
        SetMandatoryAttributeStatus(OPTION_ROOM_ACTUAL_NUMBER, cSelectedOption == OPTION_ROOM_ACTUAL_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_FUNCTION_NUMBER, cSelectedOption == OPTION_ROOM_FUNCTION_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_USER_NUMBER, cSelectedOption == OPTION_ROOM_USER_NUMBER, true);
    }

    /// <summary>
    /// Identifier, equipment list and occurrence ID attributes are consumed by ImportRow itself, so
    /// the data loop and ContainsRegularAttribute ignore them. The comparison is by reference to
    /// the objects kept in BuildImportAttributes.
    /// </summary>
    private bool SkipImportAttribute(ImportAttribute oAttribute) {
        if ((oAttribute == oArticleNumberAttribute) || (oAttribute == oArticleNameAttribute) || (oAttribute == oArticleBIMIDAttribute)) {
            return true;
        }
        else if ((oAttribute == oRoomActualNumberAttribute) || (oAttribute == oRoomFunctionNumberAttribute) || (oAttribute == oRoomUserNumberAttribute)) {
            return true;
        }
        else if ((oAttribute == oEquipmentListAttribute) || (oAttribute == oQuantityIdAttribute)) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Codeblock that returns the second element (index 1) of its array argument, used with AEvalA
    /// for the priority values.
    /// </summary>
    private sealed class SecondElementBlock : Codeblock {
        internal SecondElementBlock() : base(1) {
        }
        public override Usual Eval(params Usual[] a) {
            return ((Array) Codeblock._BlockArg(a, 0)).__GetElement(1);
        }
    }

    /// <summary>
    /// Codeblock that returns the first element (index 0) of its array argument, used with AEvalA
    /// for the owner values.
    /// </summary>
    private sealed class FirstElementBlock : Codeblock {
        internal FirstElementBlock() : base(1) {
        }
        public override Usual Eval(params Usual[] a) {
            return ((Array) Codeblock._BlockArg(a, 0)).__GetElement(0);
        }
    }

    /// <summary>
    /// Codeblock for AScan in ImportRow. It yields true when the argument is a
    /// DynamicImportAttribute.
    /// </summary>
    private sealed class IsDynamicImportAttributeBlock : Codeblock {
        internal IsDynamicImportAttributeBlock() : base(1) {
        }
        public override Usual Eval(params Usual[] a) {
            return Functions.IsInstanceOf(Usual.ToObject(Codeblock._BlockArg(a, 0)), "DynamicImportAttribute");
        }
    }
}
