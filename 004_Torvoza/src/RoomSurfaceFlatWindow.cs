/*
 * Edits a room's surface treatment as a flat form of dynamic fields, either live or as a read-only
 * historical snapshot. Load chooses current or history mode from dDate, which the owning treatment
 * window sets before reloading and clears afterwards. It picks the matching field-data manager and
 * sets button visibility before the base load. After loading it applies read-only state and menu
 * items, and limits the date picker to the span covered by the room's treatment log. MenuInit
 * repeats the same menu rule whenever the menu is initialised.
 */
#region Using
using Vulcan;
using Vulcan.VO;
#endregion
#region Defines
#endregion
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class RoomSurfaceFlatWindow : SurfaceTreatmentFlatWindow{
	public RoomSurfaceFlatWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject){}
	public override void DrawControls(int n){
		// The passed width is ignored. The base always receives this window's own nLabelWidth, and
		// the picture window is added after the base controls.
		base.DrawControls(this.nLabelWidth);
		FlatPictureWindow pictureBox;
		pictureBox = new FlatPictureWindow(this, oProject);
		this._AddPictureWindow(pictureBox);
	}
	public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst){
		bool RetVal;
		Torvoza.Galtenix.Classes.Room oRoomObj;
		oRoomObj = (Torvoza.Galtenix.Classes.Room)oItem;
		oRoom = oRoomObj;
		// History mode needs a non-empty dDate other than today. An empty date (as reset by the
		// owner after each reload) or today's date means live data.
		if (this.dDate != VulcanRTFuncs.Functions.Today() && !VulcanRTFuncs.Functions.Empty(dDate)){
			this.lHistoryRoomSurfaceTreatment = true;
		} else {
			this.lHistoryRoomSurfaceTreatment = false;
		}
		if (this.lHistoryRoomSurfaceTreatment){
			// The history manager gets the date as a DToS string (YYYYMMDD) to select the
			// snapshot.
			oFieldDataManager = new Torvoza.Galtenix.Classes.RoomSurfaceTreatmentHistoryFieldDataManager(oProject, VulcanRTFuncs.Functions.DToS(dDate));
		} else {
			oFieldDataManager = new Torvoza.Galtenix.Classes.RoomSurfaceTreatmentFieldDataManager(oProject);
		}
		// Equivalent to "history mode or treatment type 3": elements are marked in either case.
		if (!lHistoryRoomSurfaceTreatment && base.oRoom.RoomSurfaceTreatmentType == 3 || lHistoryRoomSurfaceTreatment){
			this.MarkElements = true;
		} else {
			this.MarkElements = false;
		}
		// Type 2, user rights above 2, a marked room or history mode all make the form
		// non-editable. The remove and add buttons must be switched off here because base.Load
		// draws the controls from these properties.
		if (base.oRoom.RoomSurfaceTreatmentType == 2 || oProject.User.RoomSurfaceTreatmentRights > 2 || oRoomObj.IsMarked || lHistoryRoomSurfaceTreatment){
			oProperties.lDrawRemoveButton = false;
			oProperties.lDrawSubAddDynamicFieldButton = false;
		} else {
			oProperties.lDrawRemoveButton = true;
			oProperties.lDrawSubAddDynamicFieldButton = true;
		}
		// Starts editable so the base load builds live controls; the read-only rule is applied
		// again after loading.
		this.SetReadOnly(false);
		if (!base.Load(oItem, lSavingFirst)){
			RetVal = false;
		} else {
			this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT") + " - " + oRoom.RoomFunctionNumber;
			this.UpdateInfo((Torvoza.Galtenix.Classes.AbstractRoom)oRoomObj);
			// This is the exact complement of the read-only rule, restricted to type 3. Only
			// editable type-3 rooms get the per-row remove-button pruning.
			if (!lHistoryRoomSurfaceTreatment && base.oRoom.RoomSurfaceTreatmentType == 3 && oProject.User.RoomSurfaceTreatmentRights <= 2 && !oRoomObj.IsMarked){
				int i;
				int j;
				int k;
				FlatFlagSubWindow aFlatFlagSubWindow;
				Vulcan.__Array aGUIElements;
				Vulcan.__Array aRow;
				GUIElement oGUIElement;
				Torvoza.Galtenix.Classes.RoomSurfaceTreatmentFieldData oX;
				bool lHideRemoveButton;
				// hide the remove button of rows that hold no own data without a counterpart in the standard
				for (i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aSubWindows); i++) {
					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aSubWindows.__GetElement(i - 1), "FLATFLAGSUBWINDOW")) {
						aFlatFlagSubWindow = (FlatFlagSubWindow)Vulcan.__Usual.ToObject(aSubWindows.__GetElement(i - 1));
						aGUIElements = aFlatFlagSubWindow.GUIElementCollection.GUIElements;
						for (j = 1; j <= (int)VulcanRTFuncs.Functions.ALen(aGUIElements); j++) {
							aRow = (Vulcan.__Array)aGUIElements.__GetElement(j - 1);
							// Each row starts as "hide". It flips to "keep" once an element with
							// its own editable data and no standard counterpart is seen. Because
							// the test runs element by element, only elements before the remove
							// button in the row count.
							lHideRemoveButton = true;
							for (k = 1; k <= (int)VulcanRTFuncs.Functions.ALen(aRow); k++) {
								oGUIElement = (GUIElement)Vulcan.__Usual.ToObject(aRow.__GetElement(k - 1));
								oX = (Torvoza.Galtenix.Classes.RoomSurfaceTreatmentFieldData)oGUIElement.DynamicFieldData;
								if (oX != null && !oX.DataIsFromStandard && !oGUIElement.IsReadOnly && !oX.DataFromStandardExists) {
									lHideRemoveButton = false;
								}
								if (oGUIElement is GUIElementRemoveButton && lHideRemoveButton) {
									oGUIElement.Hide();
								}
							}
						}
					}
				}
			}
			// Same condition as before base.Load. The form becomes read-only and the same four
			// menu items that MenuInit toggles are disabled.
			if (base.oRoom.RoomSurfaceTreatmentType == 2 || oProject.User.RoomSurfaceTreatmentRights > 2 || oRoomObj.IsMarked || lHistoryRoomSurfaceTreatment){
				this.SetReadOnly(true);
				this.oOwnerMenu.DisableItem(1175);
				this.oOwnerMenu.DisableItem(1173);
				this.oOwnerMenu.DisableItem(1172);
				this.oOwnerMenu.DisableItem(1295);
			} else {
				this.oOwnerMenu.EnableItem(1172);
				this.oOwnerMenu.EnableItem(1175);
				this.oOwnerMenu.EnableItem(1173);
				this.oOwnerMenu.EnableItem(1295);
			}
			if (lHistoryRoomSurfaceTreatment){
				this.oOwnerMenu.DisableItem(1090);
			} else {
				this.oOwnerMenu.EnableItem(1090);
				// In live mode the picker is reset to today so it matches the data shown.
				oDateTimePicker.SelectedDate = (System.DateTime)VulcanRTFuncs.Functions.Today();
			}
			SQLQuery oSQL;
			// Earliest logged change for this room, as a YYYYMMDD string. The result is NIL when
			// the room has no log rows.
			oSQL = new SQLQuery(base.oProject.Connection, "SELECT min(to_char(time, 'YYYYMMDD')) FROM log_room_surface_treatment_data_room WHERE room=?", new Vulcan.__Array(new __Usual[] { oRoom.ID }), false);
			if (!oSQL.Success){
				oSQL.Close();
				// A failed query fails the whole Load even though the form has already been
				// loaded.
				RetVal = false;
			} else {
				if (!VulcanRTFuncs.Functions.IsNil(oSQL.FieldGet(1))) {
					oDateTimePicker.Enable();
					// The range starts one day before the first logged change and ends today. A
					// room first logged on day D can pick D-1 through today.
					oDateTimePicker.DateRange = new Vulcan.VO.DateRange(VulcanRTFuncs.Functions.SToD((string)oSQL.FieldGet(1)) - 1, VulcanRTFuncs.Functions.Today());
				} else {
					// With no log rows there is no history to browse, so the picker is disabled.
					oDateTimePicker.Disable();
				}
				oSQL.Close();
				RetVal = true;
			}
		}
		return RetVal;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] o){
		__Usual MenuInit;
		__Usual oME = default(__Usual);
		if (o != null && o.Length > 0){
			oME = o[0];
		}
		// Without a menu on the event, only the base runs.
		if (VulcanRTFuncs.Functions.Empty(oME) || VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"))){
			MenuInit = base.MenuInit(oME);
		} else {
			bool lHasLock;
			Vulcan.VO.Menu oMenu;
			lHasLock = false;
			// The lock flag comes from IsMarked only when the current room is a Room. Any other
			// room type counts as unlocked.
			if (oRoom is Torvoza.Galtenix.Classes.Room){
				Torvoza.Galtenix.Classes.Room oRoomObj = (Torvoza.Galtenix.Classes.Room)oRoom;
				lHasLock = oRoomObj.IsMarked;
			}
			oMenu = (Vulcan.VO.Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));
			// The same non-editable rule as in Load, so reopening the menu cannot re-enable items
			// that Load disabled.
			if (base.oRoom.RoomSurfaceTreatmentType == 2 || oProject.User.RoomSurfaceTreatmentRights > 2 || lHasLock || lHistoryRoomSurfaceTreatment){
				oMenu.DisableItem(1175);
				oMenu.DisableItem(1173);
				oMenu.DisableItem(1172);
				oMenu.DisableItem(1295);
			} else {
				oMenu.EnableItem(1172);
				oMenu.EnableItem(1175);
				oMenu.EnableItem(1173);
				oMenu.EnableItem(1295);
			}
			MenuInit = base.MenuInit(oME);
		}
		return MenuInit;
	}
	/// <summary>
	/// The parameter must be a Room, since it is cast unchecked for Description and the type text.
	/// Created and changed data come from the treatment fields.
	/// </summary>
	public override void UpdateInfo(Torvoza.Galtenix.Classes.AbstractRoom oRoom){
		Torvoza.Galtenix.Classes.Room innerRoom;
		innerRoom = (Torvoza.Galtenix.Classes.Room)oRoom;
		oInfoWindow.CreatedBy = oRoom.RoomSurfaceTreatmentCreatedBy;
		oInfoWindow.Created = oRoom.RoomSurfaceTreatmentCreated;
		oInfoWindow.ChangedBy = oRoom.RoomSurfaceTreatmentChangedBy;
		oInfoWindow.Changed = oRoom.RoomSurfaceTreatmentChanged;
		if (VulcanRTFuncs.Functions.Empty(innerRoom.Description)){
			// Gives "number - name : type", or "number - name, description : type" when the room
			// has a description.
			oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name + " : " + innerRoom.RoomSurfaceTreatmentTypeText;
		} else {
			oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name + ", " + innerRoom.Description + " : " + innerRoom.RoomSurfaceTreatmentTypeText;
		}
	}
	#region Binary Section
	/// <summary>
	/// Set by Load from dDate; it decides between live and snapshot data for the rest of the
	/// window's logic.
	/// </summary>
	protected bool lHistoryRoomSurfaceTreatment;
	public Vulcan.VO.DateTimePicker oDateTimePicker;
	/// <summary>
	/// Stays empty except during a reload triggered by a date change in the owning window.
	/// </summary>
	public Vulcan.__VODate dDate;
	#endregion Binary Section
}
