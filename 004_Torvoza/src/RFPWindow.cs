/*
 * Shows and edits one room's RFP data in a tabbed child window, and can also show that data as it
 * was on an earlier date. The constructor builds the menu, then the toolbar with its copy, print,
 * view-option and equipment dropdowns, then the tabs and the date picker. Load resolves the room
 * from the item it is given and chooses a current or a history field-data manager from dDate. It
 * then sets read-only state, toolbar and menu items, the date picker's range and the yellow note.
 * DateTimeSelectionChanged, Save, EditDerivedData and the copy commands all reload through Load,
 * so the window's state is always rebuilt in that one place.
 */
#nullable enable
using System;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix;
using Torvoza.Galtenix.View.OverwrittenData;
using Torvoza.Galtenix.ViewModel.OverwrittenData;
using Torvoza.Galtenix.Language;
using Torvoza.Wpf;

[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public class RFPWindow : RoomDynamicTabWindow {

protected DateTimePicker? oDateTimePicker;
/// <summary>
/// Date of the history snapshot to show. A zero date means current data; DateTimeSelectionChanged
/// sets it only for the length of one Load call.
/// </summary>
protected __VODate dDate;
/// <summary>
/// Holds the id returned when the context-menu entry is registered, so that MenuInit can enable or
/// disable that entry later.
/// </summary>
int nCopyPartOfRFPFromMenuId;//Menu Id för Kopiera del av RFP från...
/// <summary>
/// Set only when the project has more than one equipment list type; SetToolbarEquipmentRights uses
/// whether it is empty to choose between the dropdown and the single-button handling.
/// </summary>
protected RoomEquipmentMenu? oEqCM;

public override bool CheckListItemDesc(ListItemDesc oLID) {
	bool Result = oLID.IncludeItem(1);
	return Result;
}

/// <summary>
/// Reloads with force after copying so the tabs show the copied values instead of the cached ones.
/// </summary>
public virtual void CopyPartOfRFPFrom() {
	oRoomManager.CopyPartOfRFPFrom((Room)oRoom!);
	Load(oRoom!, false, true);
}

[ClipperCallingConvention()]
public override void DrawDynamicTabDialog(params __Usual[] a) {
	// The equipment tab is added only when the user's equipment rights are below 4 and the
	// show-equipment-in-rfp preference is on; the relation-requirements tab is always added.
	if (oProject.User.EquipmentRights < 4 && oProject.AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp")) {
		oTabDialog.AppendTab(new RoomEquipmentInRFPListWindow(oTabDialog, new __Usual(oProject), false), Language.GetLang("LANG_EQUIPMENT"));
	}
	oTabDialog.AppendTab(new RelationRequirementsInRFPListWindow(oTabDialog, oProject), Language.GetLang("LANG_RELATION_REQUIREMENTS"));
	base.DrawDynamicTabDialog();
	// Places the note strip 70 pixels above the canvas bottom, 5 pixels in, 60 high and 10
	// narrower than the canvas; for a 400×300 canvas that gives point (5,230) and size 390×60. It
	// needs the canvas laid out by the base call above, and Load uses this window, so this method
	// must run before any Load.
	oNoteWindow = new RoomYellowNoteWindow(oTabDialog, new Point(5, Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Height") - 70), new Dimension(Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Width") - 10, 60));
	oNoteWindow.OwnerAlignment = (Vulcan.__Usual)1152u;
	oNoteWindow.Hide();
	// Building the tabs must not count as a user edit.
	lEdited = false;
}

[ClipperCallingConvention()]
public virtual void CopyRFP(params __Usual[] a) {
	oRoomManager.CopyRFPTo((Room)oRoom!);
}

public override DBItem CreateDbItemFromId(int nId) {
    var item = new Room(nId, oProject);
    return item;
}

[ClipperCallingConvention()]
public virtual void CopyRFPFrom(params __Usual[] a) {
	// Forced reload afterwards so the copied RFP appears in the tabs.
	oRoomManager.CopyRFPFromUnique(oRoom!);
	Load(oRoom!, false, true);
}

public virtual void CopyPartOfRFPTo() {
	oRoomManager.CopyPartOfRFPTo((Room)oRoom!);
}

[ClipperCallingConvention("oDE")]
public override __Usual DateTimeSelectionChanged(params __Usual[] aArgs) {
	__Usual result;
	__Usual oDE = default;
	if (aArgs != null && aArgs.Length > 0) {
		oDE = aArgs[0];
	}
	// The chosen date is stored in dDate only for the following Load call, which switches to
	// history mode. It is then reset to the zero date so that later loads show current data again.
	base.DateTimeSelectionChanged(oDE);
	dDate = (__VODate)Functions.IVarGet(__Usual.ToObject(oDE), "SelectedDate");
	Load(oRoom!, true, true);
	dDate = new __VODate(0L);
	result = __Usual._NIL;
	return result;
}

/// <summary>
/// Accepts an IFC space, any AbstractRoom or a room article occurrence, and uses the room each one
/// points to. Any other item type throws, so callers must pass one of these three kinds.
/// </summary>
public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload) {
	bool result;
	bool lHistory = false;
	if (oItem is IfcSpace) {
		var oIfcSpace = (IfcSpace)oItem;
		oRoom = oIfcSpace.Room;
	}
	else if (oItem is AbstractRoom) {
		oRoom = (AbstractRoom)oItem;
	}
	else if (oItem is RoomArticleOccurrence) {
		var oRoomArticleOccurrence = (RoomArticleOccurrence)oItem;
		oRoom = oRoomArticleOccurrence.Room;
	}
	else {
		throw new ApplicationException("ERROR: Wrong class: " + Functions.AsString(__Usual.op_Implicit(oItem)));
	}
	var oRoomLL = (Room)oRoom;
	// History mode is on only when a date is set and it is not today; picking today's date
	// therefore shows current, editable data.
	lHistory = dDate != Functions.Today() && !Empty((__Usual)dDate);
	if (lHistory) {
		// The history manager gets the date as a DToS string; the current-data manager needs no
		// date.
		oFieldDataManager = new RFPFieldHistoryDataManager(oProject, Functions.DToS(dDate));
	}
	else {
		oFieldDataManager = new RFPFieldDataManager(oProject);
	}
	// Elements are marked when showing history or when the RFP type is 3.
	if (lHistory || Room!.RFPType == 3) {
		oTabDialog.MarkElements = true;
	}
	else {
		oTabDialog.MarkElements = false;
	}
	if (!base.Load(oRoomLL, lSavingFirst, lForceReload)) {
		result = false;
	}
	else {
		Caption = Language.GetLang("LANG_RFP") + ": " + oRoomLL!.RoomFunctionNumber + (Empty((__Usual)oRoomLL.ArcitectNumber) ? "" : (" (" + oRoomLL.ArcitectNumber + ")")) + " - " + oRoomLL.FullName + " (" + oRoomLL.RFPTypeText + ")";
		UpdateInfo(oRoomLL);
		// If the note window saves successfully for the room being left, the shell window is told
		// that the current room changed, with the new room as argument; only after that is the
		// note loaded for the new room.
		if (__Usual.op_Implicit(oNoteWindow.Save()) && !Empty(__Usual.op_Implicit(oProject.ShellWindow))) {
			_ = Functions.Send(__Usual.op_Implicit(oProject.ShellWindow), new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), __Usual.op_Implicit(oRoomLL));
		}
		oNoteWindow.Load(oRoomLL, false);
		// The window becomes read-only when the RFP type is 2, the user's room rights are above 2,
		// the room is marked, or a history snapshot is shown. Toolbar and menu item 1053 follow
		// the save button's visibility.
		if (Room!.RFPType == 2 || Project.User.RoomRights > 2 || oRoomLL.IsMarked || lHistory) {
			oTabDialog.HideSaveButton();
			SetReadOnly(true);
			_ = Functions.Send(((Window)this).Menu, new __Symbol("DISABLEITEM"), 1053);
		}
		else {
			SetReadOnly(false);
			oTabDialog.ShowSaveButton();
			_ = Functions.Send(((Window)this).Menu, new __Symbol("ENABLEITEM"), 1053);
		}
		// Item 1090 (the print dropdown set up in DrawToolbar) is off in history mode. Outside
		// history the picker is reset to today so it matches the data being shown.
		if (lHistory) {
			_ = Functions.Send(((Window)this).Menu, new __Symbol("DISABLEITEM"), 1090);
		}
		else {
			_ = Functions.Send(((Window)this).Menu, new __Symbol("ENABLEITEM"), 1090);
			oDateTimePicker.SelectedDate = (DateTime)Functions.Today();
		}
		// Finds the earliest date in the RFP change log for this room, so the picker lets the user
		// choose only dates for which history exists.
		SQLQuery oSQLQuery = new SQLQuery(oProject.Connection, "SELECT min(to_char(time, 'YYYYMMDD')) FROM log_rfp_data_room WHERE room=?", new __Array(new __Usual[] { oRoom!.ID }), false);
		// If the query fails, Load returns false after the tabs and caption have already been
		// updated, and skips the note, edited-flag and equipment-rights steps below.
		if (!oSQLQuery.Success) {
			oSQLQuery.Close();
			result = false;
		}
		else {
			if (oSQLQuery.FieldGet(1) != __Usual._NIL) {
				_ = oDateTimePicker.Enable();
				// The lower bound is one day before the earliest log date, and the upper bound is
				// today. If the room has no log rows, the picker is disabled.
				oDateTimePicker.DateRange = new DateRange(Functions.SToD((string)oSQLQuery.FieldGet(1)) - 1, Functions.Today());
			}
			else {
				_ = oDateTimePicker.Disable();
			}
			oSQLQuery.Close();
			// Calls OpenYellowNote when the note window's visibility does not match whether the
			// room has note text (visible with an empty note, or hidden with a non-empty note).
			if (Empty(__Usual.op_Implicit(oRoomLL.Note)) && oNoteWindow.IsVisible() || !Empty(__Usual.op_Implicit(oRoomLL.Note)) && !oNoteWindow.IsVisible()) {
				OpenYellowNote();
			}
			lEdited = false;
			SetToolbarEquipmentRights();
			result = true;
		}
	}
	return result;
}

public virtual void CreateRFPSameAsRoom() {
	// Reloads only when the room manager reports that the RFP was created.
	if (oRoomManager.CreateRFPSameAsRoom(new __Array(new __Usual[] { __Usual.op_Implicit(oRoom) }), (Window)this)) {
		Load(oRoom!, false, true);
	}
}

/// <summary>
/// Order matters: the menu must exist before DrawToolbar, which stores the toolbar in the menu and
/// reads it back into ToolBar. The tabs, including the note window, are built before the date
/// picker is added as a band on that toolbar.
/// </summary>
public RFPWindow(Window oOwner, Project oProject) : base(oOwner, oProject, true, true) {
	((ChildAppWindow)this).Menu = (__Usual)new ProgramMenu(oProject, 2);
	DrawToolbar(oProject, (_Menu)__Usual.ToObject(((Window)this).Menu));
	DrawDynamicTabDialog();
	oDateTimePicker = new DateTimePicker(ToolBar, 4711, new Point(0, 0), new Dimension(30L, 30L), 1073741828);
	oDateTimePicker.Format = Library.Functions.DateTimePickerPattern();
	_ = Functions.Send(ToolBar, new __Symbol("ADDBAND"), new __Symbol("FFIND"), __Usual.op_Implicit(oDateTimePicker), -1, 90, 25, "");
}

void DrawToolbar(Project oProject, _Menu oMenu) {
	var oToolBar = new _ToolbarWithIcons(oProject, 2);
	Functions.IVarPut(__Usual.ToObject(((Window)this).Menu), "Toolbar", __Usual.op_Implicit(oToolBar));
	ToolBar = Functions.IVarGet(__Usual.ToObject(((Window)this).Menu), "Toolbar");
	_ = oToolBar.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
	_ = oToolBar.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
	oToolBar.AppendSeperator();
	_ = oToolBar.AppendItemAID(1053, new Resource_IDT_DISC_BLUE(), oMenu);
	int nCopyID = oToolBar.AppendItemParams(new __Symbol("NA"), Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 2, 0, oMenu);
	oToolBar.AppendSeperator();
	_ = oToolBar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
	int nViewOptionsID = oToolBar.AppendItemParams(new __Symbol("NA"), Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), 3, 2, 0, oMenu);
	_ = oToolBar.AppendItemAID(1040, new Resource_IDT_LOG(), oMenu);
	_ = oToolBar.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);
	// The copy dropdown holds the two fixed items 1131 and 1093, the copy-part-of-RFP from/to
	// entries, and an entry that sets the RFP to match the room, each routed through oMenu.
	var oCopyContextMenu = new ContextMenu(new __Array(), oProject, 2, 2);
	_ = oCopyContextMenu.AddAIDAndRegister(1131, oMenu);
	nCopyPartOfRFPFromMenuId = oCopyContextMenu.AddItemAndRegister(Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), new __Symbol("COPYPARTOFRFPFROM"), 2, true, oMenu);
	_ = oCopyContextMenu.AddAIDAndRegister(1093, oMenu);
	_ = oCopyContextMenu.AddItemAndRegister(Language.GetLang("LANG_COPY_PART_OF_RFP_TO"), new __Symbol("COPYPARTOFRFPTO"), 2, true, oMenu);
	_ = oCopyContextMenu.AddSeperator();
	_ = oCopyContextMenu.AddItemAndRegister(Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"), new __Symbol("CREATERFPSAMEASROOM"), 2, true, oMenu);
	_ = oToolBar.EnableButtonDropDown(nCopyID, oCopyContextMenu, true);
	// The print dropdown lists three built-in RFP reports, each with its own query-string options.
	// These are followed by an entry that opens the options dialog and by the project's custom RDS
	// reports.
	var defaultReportInfoList = new System.Collections.Generic.List<JrxmlReportInfo>();
	string openId;
	openId = Language.GetLang("LANG_RFP_REPORT0");
	defaultReportInfoList.Add(new JrxmlReportInfo(4, openId, "&pictures=TRUE"));
	openId = Language.GetLang("LANG_RFP_REPORT1");
	defaultReportInfoList.Add(new JrxmlReportInfo(4, openId, "&rds-not-all-data=TRUE&occurrences=TRUE&subarticle=true&note=TRUE"));
	openId = Language.GetLang("LANG_RFP_REPORT2");
	defaultReportInfoList.Add(new JrxmlReportInfo(4, openId, "&rds-not-all-data=TRUE&pictures=TRUE&subarticle=true&xsl=item-picture"));
	openId = Language.GetLang("LANG_MORE_OPTIONS");
	var showOptionReport = new JrxmlReportInfo(4, openId);
	showOptionReport.ShowOptionsDialog = true;
	defaultReportInfoList.Add(showOptionReport);
	oToolBar.EnablePrintDropDown(1090, oMenu, defaultReportInfoList, JrxmlReportInfo.GetCustomRDSReports(this.oProject), true);
	var oViewOptionsContextMenu = new ContextMenu(new RfpViewFilterMenu(oProject, 2), oProject, 2, 3);
	_ = oToolBar.EnableButtonDropDown(nViewOptionsID, oViewOptionsContextMenu, true);
	// With zero list types no equipment button is added. With one there is a plain button, which
	// MenuCommand maps to list type 0. With two or more the button gets a dropdown built from
	// oEqCM, so oEqCM stays null unless there are at least two types.
	if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0) {
		if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 1) {
			int nEquipmentButtonId = oToolBar.AppendItemParams(new __Symbol("EQUIPMENTINROOMBUTTON"), Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
			oEqCM = new RoomEquipmentMenu(oProject, 2);
			oEqCM.Rebuild(this, oMenu);
			var oEquipmentContextMenu = new ContextMenu(oEqCM, oProject, 2, 3);
			_ = oToolBar.EnableButtonDropDown(nEquipmentButtonId, oEquipmentContextMenu, true);
		}
		else {
			_ = oToolBar.AppendItemParams(new __Symbol("EQUIPMENTINROOMBUTTON"), Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
		}
	}
	_ = oToolBar.AppendItemAID(1379, new Resource_IDT_TEXT_RICH_MARKED(), oMenu);
	_DrawNextPrevMenus(2);
}

[ClipperCallingConvention()]
public override void EnableAccelerators(params __Usual[] a) {
	((Window)this).Accelerator = __Usual.op_Implicit(new _Accelerator(4));
}

public virtual void EditDerivedData() {
	// Aborts if the user cancels the save prompt; otherwise it reloads so the derived values
	// reflect the saved state.
	if (!_QuerySave()) {
		return;
	}
	Load(oRoom!, true, true);
	__Array _arrOdd = oFieldDataManager.GetAllDerivedData();
	if (ALen(_arrOdd) == 0) {
		System.Windows.MessageBox.Show(Language.GetLang("LANG_NO_DERIVED_VALUES"));
		return;
	}
	var oODV = new OverwrittenDataView();
	oODV.Title = Language.GetLang("LANG_DERIVED_VALUES");
	var _viewModel = new OverwrittenDataViewModel(Utils.ObjectArrayToList<DynamicDerivedFieldData>((object[])Library.Functions.ToDotNetArray(_arrOdd)), oProject.RFPWindowCache, false);
	WpfUtil.ShowModalDialog(oODV, _viewModel);
	// After the modal dialog closes, the last-changed info is refreshed and the window reloaded,
	// so values overwritten in the dialog appear in the tabs.
	oRoom.GetLastChangedRFP();
	Load(oRoom!, true, true);
}

/// <summary>
/// Allows a list type when the room already has a non-zero equipment type for it, or when the user
/// holds permission level 1 on every responsibility of the type. For example, with two
/// responsibilities where one is missing, the result is false unless the room's type is non-zero. A
/// type with no responsibilities is always allowed.
/// </summary>
public __Usual EnableEquipmentForListType(AbstractRoom oAbstractRoom, EquipmentListType oListType) {
	__Usual result;
	bool hasPermissonForListtype = true;
	foreach (string responsibilityAPK in oListType.Responsibilities) {
		if (!oProject.User.HasResponsibilityPermission(responsibilityAPK, 1)) {
			hasPermissonForListtype = false;
		}
	}
	result = oAbstractRoom.EquipmentTypeFor(oListType) != 0 || hasPermissonForListtype;
	return result;
}

[ClipperCallingConvention()]
public virtual void SetToolbarEquipmentRights(params __Usual[] a) {
	// With a dropdown menu (more than one list type) each type is enabled or disabled on its own;
	// with a single list type only the plain toolbar button is enabled or disabled.
	if (!Empty(__Usual.op_Implicit(oEqCM))) {
		foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes) {
			if (__Usual.op_Implicit(EnableEquipmentForListType(Room!, oListType))) {
				oEqCM.EnableEquipmentType(oListType);
			}
			else {
				oEqCM.DisableEquipmentType(oListType);
			}
		}
	}
	else if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0) {
		// Single list type: only the toolbar button with symbol EQUIPMENTINROOMBUTTON is switched.
		EquipmentListType? oListType2 = oProject.RoomPreferencesManager.EquipmentListTypes[0];
		if (!__Usual.op_Implicit(EnableEquipmentForListType(Room!, oListType2))) {
			var oToolbarWithIcons = (_ToolbarWithIcons)__Usual.ToObject(((ChildAppWindow)this).ToolBar);
			_ = oToolbarWithIcons.DisableItem(new __Symbol("EQUIPMENTINROOMBUTTON"));
		}
		else {
			var oToolbarWithIcons = (_ToolbarWithIcons)__Usual.ToObject(((ChildAppWindow)this).ToolBar);
			_ = oToolbarWithIcons.EnableItem(new __Symbol("EQUIPMENTINROOMBUTTON"));
		}
	}
}

[ClipperCallingConvention("oEvent")]
public override __Usual MenuCommand(params __Usual[] aArgs) {
	__Usual oEvent = default;
	if (aArgs != null && aArgs.Length > 0) {
		oEvent = aArgs[0];
	}
	if (!Empty(oEvent)) {
		// Only item ids above 2048 are inspected here. A hyperlabel carrying an EquipmentListType
		// opens that type. The plain equipment button opens the first list type. The base handler
		// runs for every event afterwards.
		if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048) {
			if (IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO")) {
				var oHL = (HyperLabelWithCargo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				if (IsInstanceOfUsual(new __Usual(oHL.Cargo), "EQUIPMENTLISTTYPE")) {
					var oListType = (EquipmentListType)__Usual.ToObject(new __Usual(oHL.Cargo));
					OpenRoomArticleQuantityWindow(oListType);
				}
			}
			else if (Functions.IVarGet(__Usual.ToObject(oEvent), "NameSym") == (__Usual)new __Symbol("EQUIPMENTINROOMBUTTON")) {
				OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
			}
		}
	}
	__Usual result = base.MenuCommand(oEvent);
	return result;
}

[ClipperCallingConvention("oEvent")]
public override __Usual MenuInit(params __Usual[] aArgs) {
	__Usual result;
	__Usual oEvent = default;
	if (aArgs != null && aArgs.Length > 0) {
		oEvent = aArgs[0];
	}
	base.MenuInit(oEvent);
	if (Empty(oEvent) || !IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "_MENU")) {
		result = __Usual._NIL;
	}
	else {
		var oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
		// For RFP type 2, item 1131 and the copy-part-of-RFP-from entry are disabled; for other
		// types both are enabled again each time the menu opens.
		if (Room!.RFPType == 2) {
			_ = oMenu.DisableItem(1131);
			_ = oMenu.DisableItem(nCopyPartOfRFPFromMenuId);
		}
		else {
			_ = oMenu.EnableItem(1131);
			_ = oMenu.EnableItem(nCopyPartOfRFPFromMenuId);
		}
		result = __Usual._NIL;
	}
	return result;
}

[ClipperCallingConvention()]
public virtual void MarkRoom(params __Usual[] a) {
	// Marks only the current room and then closes the window.
	oRoomManager.MarkRooms(new __Array(new __Usual[] { __Usual.op_Implicit(oRoom) }));
	_ = EndWindow();
}

public virtual void OpenRoomArticleQuantityWindow(EquipmentListType oListType) {
	oRoomManager.OpenRoomArticleQuantityWindow(oRoom!, ListWindow, oListType, false);
}

public override AbstractRoom? Room => (AbstractRoom)oRoom!;

[ClipperCallingConvention()]
public override bool Save(params __Usual[] a) {
	bool result;
	string? UpdatedBy = "";
	bool lSaveConfirm = true;
	bool lConflictSolving = false;
	// Read-only windows return false without saving.
	if (lIsReadOnly) {
		result = false;
	}
	else {
		// A non-empty result names another user who changed the data. The user is then asked
		// whether to save anyway, and the window is force-reloaded without saving first, whether
		// the answer is yes or no.
		UpdatedBy = oRoom!.TabWindowUpdatedByOtherUser();
		if (!Empty(__Usual.op_Implicit(UpdatedBy))) {
			lSaveConfirm = Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + UpdatedBy + " " + Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
			lConflictSolving = true;
		}
		if (lConflictSolving) {
			if (lSaveConfirm) {
				_ = base.Save();
			}
			_ = Load(oRoom!, false, true);
		}
		else {
			_ = base.Save();
		}
		// Runs after every save attempt, including one the user declined. Save returns true in
		// each of these cases.
		Room!.GetLastChangedRFP();
		UpdateInfo((Room)Room!);
		result = true;
	}
	return result;
}

[ClipperCallingConvention()]
public virtual void ShowRFPLogWindow(params __Usual[] a) {
	oRoomManager.ShowRFPLog(oRoom!);
}

[ClipperCallingConvention()]
public override void ShowRoomLogWindow(params __Usual[] a) {
	oRoomManager.ShowRoomLog(oRoom!);
}

public void UpdateInfo(Room oRoom) {
	// Skips the update when there is no info window or the window has no current room; the checked
	// room is the field, while the values shown come from the argument.
	if (Empty(__Usual.op_Implicit(oInfoWindow)) || Empty(__Usual.op_Implicit(this.oRoom))) {
		return;
	}
	oInfoWindow.CreatedBy = oRoom.RFPCreatedBy;
	oInfoWindow.Created = oRoom.RFPCreated;
	oInfoWindow.ChangedBy = oRoom.RFPChangedBy;
	oInfoWindow.Changed = oRoom.RFPChanged;
	oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.FullName + " : " + oRoom.RFPTypeText;
}
}
