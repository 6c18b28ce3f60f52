namespace Torvoza.Galtenix.Classes
{
    public partial class AppData
    {
        /// <summary>
        /// The client's actions the code names by id (menus and tool bars append them by id: slot
        /// nID - 1024): id, permission level needed (1 admin … 3 read), permission group (1 adm, 2 room,
        /// 3 equipment, 4 tender, 5 surface treatment, 6 tdb, 7 consignation; 0: the group of the menu
        /// that shows it), the command (the window method its menu item calls; "" for items the
        /// windows' MenuCommand handles by id) and the language key of its caption and tool tip.
        /// Ids the code does not tie to one command are left out (Action(n) gives null, the item is
        /// not appended).
        /// </summary>
        protected static readonly object[][] aActionTable = new object[][]
        {
            // the room list's "open with" items (RoomItemListWindow, StandardRoomWindow)
            new object[] { 1027, 3, 2, "EditRFP", "LANG_OPEN_RDS_WINDOW" },
            new object[] { 1041, 3, 2, "EditRoom", "LANG_ROOM" },
            new object[] { 1166, 3, 5, "EditRoomSurfaceTreatment", "LANG_ROOM_SURFACE_TREATMENT" },
            // the room list's requirements sub menu (RFPCreationMenu; EnableRFPMenuSection)
            new object[] { 1035, 2, 2, "CreateUniqueRFP", "LANG_CHANGE_RFP_TO_UNIQUE" },
            new object[] { 1036, 2, 2, "CreateStandardRFP", "LANG_CHANGE_RFP_TO_STANDARD_FROM_DERIVED" },
            new object[] { 1037, 2, 2, "CreateDerivedRFP", "LANG_CHANGE_RFP_TO_DERIVED_FROM_STANDARD" },
            new object[] { 1038, 2, 2, "CreateCopiedRFP", "LANG_CHANGE_RFP_TO_SAME_AS_ROOM" },
            new object[] { 1039, 2, 2, "DeleteRFP", "LANG_DELETE_RFP" },
            new object[] { 1267, 3, 2, "EditStdRFP", "LANG_STANDARD_ROOM" },
            // the room list's surface treatment sub menu (RoomSurfaceTreatmentCreationMenu; EnableFinishesMenuSelection)
            new object[] { 1167, 2, 5, "CreateUniqueRoomSurfaceTreatment", "LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_UNIQUE" },
            new object[] { 1168, 2, 5, "CreateStandardRoomSurfaceTreatment", "LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_STANDARD_FROM_DERIVED" },
            new object[] { 1169, 2, 5, "CreateDerivedRoomSurfaceTreatment", "LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_DERIVED_FROM_STANDARD" },
            new object[] { 1170, 2, 5, "CreateCopiedRoomSurfaceTreatment", "LANG_COPY" },
            new object[] { 1171, 2, 5, "DeleteRoomSurfaceTreatment", "LANG_DELETE" },
            new object[] { 1269, 3, 5, "EditStdRoomSurfaceTreatment", "LANG_STANDARD_ROOM" },
            // the room list's menu and tool bar
            new object[] { 1059, 2, 2, "AddRoom", "LANG_ADD_ROOM" },
            new object[] { 1050, 1, 2, "Delete", "LANG_DELETE" },
            new object[] { 1051, 2, 2, "UnmarkRoom", "LANG_REACTIVATE_ROOM" },
            new object[] { 1125, 3, 0, "OpenYellowNote", "LANG_NOTE" },
            new object[] { 1376, 3, 2, "ShowRoomInArchiCAD", "LANG_MODEL" },
            new object[] { 1385, 3, 2, "ShowInRevit", "LANG_MODEL" },
            new object[] { 1313, 2, 2, "IfcCreateRoomFromSpace", "LANG_IFC_CREATE_ROOM" },
            new object[] { 1314, 3, 2, "IfcAssignSpaceToRoom", "LANG_ASSIGN_TO_EXISTING" },
            new object[] { 1337, 3, 2, "IfcAssignSpaceToRoomsAutomatic", "LANG_IFC_PAIR_ROOM_AUTO" },
            new object[] { 1315, 3, 2, "IfcCreateSpaceFromRooms", "LANG_IFC_CREATE_NEW_SPACES_IN_MODEL" },
            new object[] { 1317, 3, 2, "IfcEditObject", "LANG_IFC_EDIT_OBJECT" },
            new object[] { 1318, 3, 2, "IfcDeleteObject", "LANG_IFC_DELETE_OBJECT" },
            // the model store button (TdbViewWindow MenuIdIfc, the room list: shown where the model store can be reconnected; it
            // connects or disconnects) and the model (IFC) view buttons (MenuIdView3D / MenuIdToolSettings)
            new object[] { 1370, 3, 0, "ReconnectIfc", "LANG_MODELSTORE" },
            new object[] { 1186, 3, 0, "SwitchIfcViewer", "LANG_MODEL" },
            new object[] { 1351, 3, 0, "SwitchIfcPropertyWindow", "LANG_DETAILS" },
            // TIDA (TdbViewWindow)
            new object[] { 1230, 2, 6, "AddComponent", "LANG_COMPONENT" },
            new object[] { 1240, 2, 6, "AddSystem", "LANG_SYSTEM" },
            new object[] { 1301, 3, 6, "OpenTdbMaintenanceWindow", "LANG_TIDA_MAINTENANCE" },
            // next / previous record and tab (handled by id: NextPrevContainer, TdbViewWindow.MenuCommand)
            new object[] { 1091, 3, 0, "", "LANG_NEXT" },
            new object[] { 1092, 3, 0, "", "LANG_PREVIOUS" },
            new object[] { 1123, 3, 0, "", "LANG_NEXT" },
            new object[] { 1124, 3, 0, "", "LANG_PREVIOUS" },
            // the room data sheet (RFPWindow, RoomDynamicTabWindow, RfpZoneDataTopWindow) and the equipment lists
            new object[] { 1053, 2, 2, "Save", "LANG_SAVE" },
            new object[] { 1262, 2, 3, "Save", "LANG_SAVE" },
            new object[] { 1040, 3, 2, "ShowRFPLogWindow", "LANG_LOG" },
            new object[] { 1131, 2, 2, "CopyRFPFrom", "LANG_COPY_RFP_FROM" },
            new object[] { 1093, 2, 2, "CopyRFP", "LANG_COPY_TO" },
            new object[] { 1212, 2, 3, "CopyFromRoom", "LANG_COPY_EQUIPMENT_FROM_ROOM" },
            // the room data sheet's equipment page (AbstractRoomEquipmentInRFPListWindow: the selected row's equipment list)
            new object[] { 1387, 3, 3, "OpenEquipmentList", "LANG_EQUIPMENT_LIST" },
            // the standard room module (StandardRoomToolBar, StandardRoomWindow)
            new object[] { 1065, 2, 2, "AddStandardRoom", "LANG_ADD" },
            new object[] { 1043, 2, 2, "Delete", "LANG_DELETE" },
            // the room side: the function program page's tool bar (FunctionProgramTopWindow: the add button
            // opens its field drop-down, log, save, print drop-down); the templates' requirements in a new window (enabled
            // with 1027) and copy template (StandardRoomWindow, the room list); the room list's create standard for all
            // kinds (offered while a kind is missing), purchase summary (also AdditionOrderOIRWin), a room to an existing
            // space, the equipment check of rooms with spaces (the room tree forwards it); IFC sync (room list, room tree,
            // article tree), the article tree's IFC export, the room tree's containment fix (on a model container), the
            // IFC data view (ReconnectIfc); the template RDS's copy from a room; zone tree and report folder items
            // (Zone, ZoneType, ReportLevel); the switch-article menu's switch (ArticleQuantitySwitchSubMenu)
            new object[] { 1223, 2, 2, "", "LANG_ADD" },
            new object[] { 1224, 3, 2, "ShowFunctionProgramLogWindow", "LANG_LOG" },
            new object[] { 1225, 2, 2, "Save", "LANG_SAVE" },
            new object[] { 1226, 3, 2, "PrintReport", "LANG_REPORTS" },
            new object[] { 1095, 3, 2, "EditRFPNewWindow", "LANG_OPEN_RDS_IN_NEW_WINDOW" },
            new object[] { 1377, 2, 2, "CopyRoomTemplate", "LANG_COPY_TEMPLATE" },
            new object[] { 1119, 2, 2, "CreateStandardAll", "LANG_CREATE_STANDARD" },
            new object[] { 1238, 3, 4, "OpenPurchaseSummaryOccurrenceWindow", "LANG_PURCHASE" },
            new object[] { 1316, 3, 2, "IfcAssignRoomToSpace", "LANG_ASSIGN_TO_EXISTING" },
            new object[] { 1188, 3, 0, "IFCCheckEquipment", "LANG_IFC_CHECK_EQUIPMENT" },
            new object[] { 1306, 3, 0, "IfcSync", "LANG_IFC_SYNC" },
            new object[] { 1310, 3, 3, "IfcExport", "LANG_IFC_EXPORT" },
            new object[] { 1354, 3, 0, "FixEquipment", "LANG_EQUIPMENT" },
            new object[] { 1210, 3, 0, "ReconnectIfc", "LANG_SHOW_IFC_DATA" },
            new object[] { 1211, 2, 2, "CopyRFPFromUnique", "LANG_COPY_RFP_FROM_ROOM" },
            new object[] { 1338, 2, 2, "AddLevel", "LANG_NEW" },
            new object[] { 1339, 2, 2, "DeleteLevelItem", "LANG_DELETE" },
            new object[] { 1340, 2, 2, "RenameLevel", "LANG_EDIT" },
            new object[] { 1365, 3, 0, "AddLevel", "LANG_NEW" },
            new object[] { 1389, 2, 3, "SwitchArticle", "LANG_SWITCH_ARTICLE" },
            // the offer's article list (OfferedArticleListWindow: MNI_OPEN, MNI_ADDTO, MNI_OPENOFFEREDARTICLE, MNI_OPENTENDERARTICLE)
            new object[] { 1398, 3, 4, "DoOpenMenuCommand", "LANG_OPEN" },
            new object[] { 1399, 2, 4, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1401, 3, 4, "OpenOfferedArticleSpesification", "LANG_SPESIFICATION" },
            new object[] { 1402, 3, 4, "OpenTenderArticle", "LANG_TENDER_ARTICLE" },
            // the tender's article list (TenderMainAOWin: add articles of rooms, enabled while the tender is not locked)
            new object[] { 1207, 2, 4, "AddMenuCommand", "LANG_ADD" },
            // the tender's article list (TenderMainAOWin): its tender article (the default, a double click's DoOpen) and
            // specification; an individual's edit (IndividualWindow: one selected; Properties); the TIDA system tree's
            // classification (TdbSystemClassification, TdbSystemTopItem): new, delete (empty), rename, all systems (with
            // components); the TIDA list (TdbListWindow): go to system (TdbStandardComponentListWindow's MNU_GOTO_SYSTEM),
            // a standard from one unique component, one component's standard; the maintenance lists' delete
            new object[] { 1198, 3, 4, "OpenTenderArticle", "LANG_TENDER_ARTICLE" },
            new object[] { 1199, 3, 4, "OpenTenderArticleSpesification", "LANG_SPESIFICATION" },
            new object[] { 1153, 3, 4, "PropertiesMenuCommand", "LANG_EDIT" },
            new object[] { 1217, 2, 6, "AddLevel", "LANG_ADD_NEW_SYSTEM_CLASSIFICATION" },
            new object[] { 1219, 2, 6, "DeleteLevelItem", "LANG_DELETE" },
            new object[] { 1235, 2, 6, "RenameLevel", "LANG_RENAME_LEVEL" },
            new object[] { 1236, 3, 6, "ShowAllSystems", "LANG_SHOW_ALL_SYSTEMS" },
            new object[] { 1237, 3, 6, "ShowAllSystemsWithComponents", "LANG_SHOW_ALL_SYSTEMS_WITH_COMPONENTS" },
            new object[] { 1229, 3, 6, "GoTo", "LANG_GOTO" },
            new object[] { 1288, 2, 6, "CreateStandardComponentFromUniqueComponent", "LANG_CREATE_STANDARD" },
            new object[] { 1289, 3, 6, "GoToStandardComponent", "LANG_STANDARD_COMPONENT" },
            new object[] { 1297, 2, 6, "Delete", "LANG_DELETE" },
            // the tender page's export of its articles for the suppliers (TenderMainAOWin, always enabled)
            new object[] { 1265, 3, 4, "ExportArticlesToExcel", "LANG_EXPORT_TO_EXCEL" },
            // the agreement's and the order's article lists (AgreementArticleAggregatedOccurrenceWindow, OrderAOWin and
            // their addition order kinds, AdditionOrderOIRWin): the specification (OrderAOWin's default), open (needs a
            // selection), add the chosen occurrences (agreement 1204, order 1205), a new occurrence (AddOccurrence; the
            // agreement's and 1204 are disabled while it is locked), the addition order room list's default (properties)
            new object[] { 1283, 3, 4, "OpenOfferedArticleSpesification", "LANG_SPESIFICATION" },
            new object[] { 1151, 3, 4, "DoOpenMenuCommand", "LANG_OPEN" },
            new object[] { 1204, 2, 4, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1205, 2, 4, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1206, 2, 4, "AddOccurrence", "LANG_NEW" },
            new object[] { 1246, 2, 4, "PropertiesMenuCommand", "LANG_PROPERTIES" },
            // the level trees' context menus (LevelItem.ContextMenuAIDs; AbstractLevelItemTreeWindow sends a command
            // the tree window lacks to the module window holding it)
            // the room tree (RoomLevelTreeWindow; RoomLevel, RoomLevelTopItem)
            new object[] { 1032, 2, 2, "AddLevel", "LANG_NEW" },
            new object[] { 1033, 2, 2, "RenameLevel", "LANG_RENAME_LEVEL" },
            new object[] { 1062, 2, 2, "DeleteLevelItem", "LANG_DELETE" },
            new object[] { 1393, 2, 2, "MoveLevel", "LANG_MOVE" },
            new object[] { 1394, 2, 2, "CopyLevel", "LANG_COPY" },
            new object[] { 1352, 1, 2, "DeleteAllLevels", "LANG_DELETE_ALL" },
            // the purchase tree (PurchaseViewWindow; PurchaseItem, TenderGroup, Tender, Offer, Agreement, Order)
            new object[] { 1139, 2, 4, "NewTender", "LANG_TENDER" },
            new object[] { 1141, 2, 4, "NewTenderGroup", "LANG_TENDER_GROUP" },
            new object[] { 1189, 2, 4, "NewSubgroup", "LANG_SUBGROUP" },
            new object[] { 1158, 2, 4, "NewOffer", "LANG_ADD_OFFER" },
            new object[] { 1159, 2, 4, "NewAgreement", "LANG_AGREEMENT" },
            new object[] { 1142, 3, 0, "ShowLog", "LANG_LOG" },
            new object[] { 1140, 2, 4, "DeleteLevelItem", "LANG_DELETE" },
            // the TIDA folder tree (TdbFolderTreeWindow; TdbFolderTopItem, TdbFileFolder) and its group trees (TdbGroupByFolder)
            new object[] { 1280, 2, 6, "AddLevel", "LANG_NEW" },
            new object[] { 1271, 3, 6, "BuildTreeView", "LANG_REFRESH" },
            // the report tree (ReportViewWindow; Report, ExcelExport)
            new object[] { 1133, 3, 0, "CreateReportCopy", "LANG_MAKE_COPY" },
            new object[] { 1134, 3, 0, "EditCurrentReport", "LANG_EDIT" },
            new object[] { 1367, 3, 0, "EditExcelExport", "LANG_EDIT" },
            new object[] { 1366, 3, 0, "DeleteLevelItem", "LANG_DELETE" },
            // the consignment's equipment list (ConsignationEquipmentWindow: room placement (its log: 1142 above), quantity received,
            // remove from the consignment, print labels)
            new object[] { 1203, 1, 0, "ChangeRoomPlacement", "LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT" },
            new object[] { 3001, 2, 7, "ChangeQuantity", "LANG_CHANGE_CONSIGNATION_QUANTITY" },
            new object[] { 3002, 1, 7, "RemoveFromConsignation", "LANG_REMOVE_FROM_CONSIGNATION" },
            new object[] { 3003, 3, 7, "PrintLabel", "LANG_PRINT_LABELS" },
            // the room list's copy (enabled on one selected room), the room's log (the room list, StandardRoomToolBar)
            new object[] { 1294, 2, 2, "CopyRoom", "LANG_COPY_ROOM" },
            new object[] { 1055, 3, 2, "ShowRoomLogWindow", "LANG_LOG" },
            // the article's log (ArticleWindow's tool bar; the article menu's 1056)
            new object[] { 1056, 3, 0, "ArticleMenuShowArticleLogWindow", "LANG_LOG" },
            // a room's equipment list (the occurrence lists' 1076), the IFC view's default (ArticleRoomOccurrenceListWindow)
            new object[] { 1076, 3, 3, "OpenRoomArticleQuantityWindow", "LANG_EQUIPMENT_LIST" },
            new object[] { 1353, 3, 3, "IFCHighlightArticleSpaceOccurrences", "LANG_IFC_HIGHLIGHT_ARTICLE_SPACES" },
            // the quantity windows (Room/StdRoom/SubArticleQuantityWindow: tool bar and copy drop-down)
            new object[] { 1077, 2, 3, "ArticleQuantityMenuNewQuantity", "LANG_ADD" },
            new object[] { 1078, 2, 3, "ArticleQuantityMenuDeleteQuantity", "LANG_DELETE" },
            new object[] { 1082, 3, 3, "LogMenuShowQuantityLogWindow", "LANG_LOG" },
            new object[] { 1098, 2, 3, "CopyFrom", "LANG_COPY" },
            new object[] { 1213, 2, 3, "CopyTo", "LANG_COPY_TO" },
            // the equipment lists' context menus (ArticleQuantityMenu, ArticleStdQuantityMenu, SubArticleQuantityMenu; the
            // article's room occurrence list): edit (the rows EditOccurrence edits), undelete (a deleted row), delete all
            // (no selection needed), split (editable, not from a template), move (every selected main row editable)
            new object[] { 1079, 2, 3, "EditOccurrence", "LANG_CHANGE_OCCURRENCE" },
            new object[] { 1080, 2, 3, "ArticleQuantityMenuUndeleteQuantity", "LANG_UNDELETE" },
            new object[] { 1081, 2, 3, "ArticleQuantityMenuDeleteAll", "LANG_DELETE_ALL" },
            new object[] { 1381, 2, 3, "SplitOccurrences", "LANG_SPLIT_OCCURRENCES" },
            new object[] { 1397, 2, 3, "MoveOccurrences", "LANG_MOVE" },
            // the existing equipment module (ExistingArticleViewMenu): add, the Excel import, open one item (its log: 1142)
            new object[] { 1148, 2, 3, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1143, 2, 3, "OpenExistingArticleImportFromExcel", "LANG_IMPORT_EXISTING_EQUIPMENT_FROM_EXCEL" },
            new object[] { 1149, 3, 3, "PropertiesMenuCommand", "LANG_OPEN" },
            // the room data sheet and finish template lists' add (RFPTemplateSelectorWindow,
            // RoomSurfaceTreatmentTemplateSelectorWindow: the one item their MenuInit enables without a selection, as 1137)
            new object[] { 1128, 2, 2, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1181, 2, 5, "AddMenuCommand", "LANG_ADD" },
            // the template lists' items their MenuInit enables on a selection (data sheet, finishes, equipment
            // (EquipmentTemplateSelectorWindow)): delete (the id after add), copy (138x), edit (TemplateWindow.Edit: code
            // and name), the template's dependent rooms (1126, the template windows' OpenDependentRooms)
            new object[] { 1129, 2, 2, "Delete", "LANG_DELETE" },
            new object[] { 1384, 2, 2, "CopyRDSTemplate", "LANG_COPY_TEMPLATE" },
            new object[] { 1164, 2, 2, "Edit", "LANG_EDIT" },
            new object[] { 1182, 2, 5, "Delete", "LANG_DELETE" },
            new object[] { 1382, 2, 5, "CopyCoveringTemplate", "LANG_COPY_TEMPLATE" },
            new object[] { 1183, 2, 5, "Edit", "LANG_EDIT" },
            new object[] { 1138, 2, 0, "Delete", "LANG_DELETE" },
            new object[] { 1383, 2, 0, "CopyEquipmentTemplate", "LANG_COPY_TEMPLATE" },
            new object[] { 1163, 2, 0, "Edit", "LANG_EDIT" },
            new object[] { 1126, 3, 0, "OpenDependentRooms", "LANG_ROOMS" },
            // print (the windows' PrintReport; the tool bars' print button opens its report drop-down), the RFP's derived values (RFPWindow)
            new object[] { 1090, 3, 0, "PrintReport", "LANG_REPORTS" },
            new object[] { 1379, 3, 2, "EditDerivedData", "LANG_DERIVED_VALUES" },
            new object[] { 1378, 3, 3, "EditOverwrittenData", "LANG_OVERWRITTEN_VALUES" },
            // a TIDA folder's edit and delete (TdbFileFolder; TdbFolderTreeWindow)
            new object[] { 1282, 2, 6, "RenameLevel", "LANG_EDIT" },
            new object[] { 1281, 2, 6, "DeleteLevelItem", "LANG_DELETE" },
            // a TIDA folder's (and the folder top item's) download of its files into a chosen directory (TdbFolderTreeWindow)
            new object[] { 1344, 3, 6, "DownloadAllFiles", "LANG_TIDA_DOWNLOAD_ALL_FILES" },
            // the article tree (ArticleLevelTreeWindow; ArticleLevel, ArticleLevelTopItem): a new level (number and name
            // asked in its properties dialog, as the room tree does), rename, delete a level
            new object[] { 1054, 2, 3, "AddLevel", "LANG_NEW" },
            new object[] { 1063, 2, 3, "RenameLevel", "LANG_RENAME_LEVEL" },
            new object[] { 1064, 2, 3, "DeleteLevelItem", "LANG_DELETE" },
            // an occurrence's article (the room equipment page, the tender page), the switch-article menu's new child
            // article, the module windows' find button (SearchDropDownMenu, TdbViewWindow.MenuIdFind)
            new object[] { 1069, 3, 3, "ArticleMenuOpenArticle", "LANG_ARTICLE" },
            new object[] { 1373, 2, 3, "ArticleMenuNewChildArticle", "LANG_NEW_CHILD_ARTICLE" },
            new object[] { 1292, 3, 0, "SearchAdvanced", "LANG_SEARCH" },
            // the article module (ArticleViewWindow: the article menu and its IFC sub menu, the tool bar's new article,
            // occurrences and sub articles panes; ArticleLevel's 1145 assigns a tender group to the level's articles),
            // the article window's tool bar (ArticleToolBar: copy the specification from / to other articles)
            new object[] { 1066, 2, 3, "ArticleMenuNewArticle", "LANG_NEW_ARTICLE" },
            new object[] { 1067, 2, 3, "Delete", "LANG_DELETE" },
            new object[] { 1097, 2, 3, "CombineArticles", "LANG_COMBINE_ARTICLES" },
            new object[] { 1391, 2, 3, "ArticleMenuBecomeChildOfArticle", "LANG_BECOME_CHILD_ARTICLE" },
            new object[] { 1392, 2, 3, "ArticleMenuBecomeParentArticle", "LANG_BECOME_PARENT_ARTICLE" },
            new object[] { 1130, 3, 3, "OpenStdRoomOccurrenceListWindow", "LANG_STD_OCCURENCES" },
            new object[] { 1146, 3, 3, "OpenSubArticleQuantityWindow", "LANG_SUB_ARTICLES" },
            new object[] { 1061, 3, 3, "SwitchArticleOccurrence", "LANG_OCCURRENCES" },
            new object[] { 1096, 3, 3, "SwitchSubArticle", "LANG_SUB_ARTICLES" },
            new object[] { 1185, 3, 3, "IFCHighlightArticleDetails", "LANG_IFC_HIGHLIGHT_ARTICLE" },
            new object[] { 1311, 2, 3, "IfcImportMenu", "LANG_IFC_IMPORT" },
            new object[] { 1145, 2, 3, "AssignTenderGroup", "LANG_TENDER_GROUP" },
            new object[] { 1115, 2, 3, "CopyFrom", "LANG_COPY_FROM_ARTICLE" },
            new object[] { 1116, 2, 3, "CopyTo", "LANG_COPY_TO" },
            // the list windows' default context menu (DBRecordListWindowCommon): add (1296, the TIDA maintenance lists'
            // MenuInit: "matching the checks in AddMenuCommand"), properties (OrderOIRWin's IDM_DEFAULT_MENU_PROPERTIES);
            // the equipment template list's add (EquipmentTemplateContextMenu: the one item enabled without a selection)
            new object[] { 1296, 2, 0, "AddMenuCommand", "LANG_ADD" },
            new object[] { 1202, 2, 0, "PropertiesMenuCommand", "LANG_PROPERTIES" },
            new object[] { 1137, 2, 0, "AddMenuCommand", "LANG_ADD" },
            // the tender's sent list (TenderSendtListWindow: 1296 add, 1138 delete, 1202 properties and its sent date, which
            // no id of the code names: the free slot 1405)
            new object[] { 1405, 2, 4, "EditSendt", "LANG_SENDT" },
        };

        /// <summary>
        /// Sets up the action table (400 slots, grown to hold the highest id; 1-based, read by Action(n)) after the managers are
        /// built: the actions of aActionTable, each in slot nID - 1024; the other slots stay empty.
        /// </summary>
        public virtual void InitActions()
        {
            this.aActions = Vulcan.__Array.__ArrayNew(System.Math.Max(400, System.Linq.Enumerable.Max(aActionTable, r => (int)r[0]) - 1024));
            foreach (object[] aRow in aActionTable)
            {
                int nID = (int)aRow[0];
                string cCaption = Torvoza.Galtenix.Language.Language.GetLang((string)aRow[4]) ?? "";
                var oHyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol((string)aRow[3]), cCaption, cCaption, cCaption);
                // Bitmap 132 and position 0, as the client's other actions (GalteNixMenus).
                this.aActions.__SetElement(new Vulcan.__Usual(new Action(nID, 132, 0, cCaption, (int)aRow[1], (int)aRow[2], new Vulcan.__Usual(oHyperLabel))), nID - 1024 - 1);
            }
        }
    }
}
