/*
 * Imports room finish (surface treatment) values from Excel rows into the project's existing
 * rooms. The user picks one of three room identifiers in a combo box. Validation then loads every
 * project room, keyed by that identifier, and notes the keys that occur more than once. Each row
 * is matched to one room, given its own unique surface treatment if needed, filled from the
 * non-identifier attributes and saved through the field data manager. BuildImportAttributes must
 * run before ImportRow, because it sets the identifier attributes and the field data manager.
 * _ValidateImportAttributes must also run first, because it builds the room maps. After import, a
 * SQL statement adds logical entries that depend on the imported data.
 */
namespace Torvoza.Galtenix.Import {
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class FinishesForRoomExcelImporterDialog : ExcelUpdaterDialog {

        /// <summary>
        /// These localized labels are the combo box item values and the values stored in
        /// cSelectedRoomIDOption. Each uses the same language key as the matching attribute name in
        /// BuildImportAttributes, so SelectedRoomOptionChanged can address an attribute by its
        /// label.
        /// </summary>
        private string OPTION_ROOM_ACTUAL_NUMBER = Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT");

        private string OPTION_ROOM_FUNCTION_NUMBER = Language.GetLang("LANG_ROOM_FUNC_NO");

        private string OPTION_ROOM_USER_NUMBER = Language.GetLang("LANG_USERROOMNO");

        /// <summary>
        /// ListBoxSelect and _ValidateImportAttributes both read the selected label from this combo
        /// box's CurrentItem.
        /// </summary>
        private GUIElementComboBox oRoomOptions;

		/// <summary>
		/// Stays empty until AddExtraSettings sets the default, and every comparison with the
		/// option labels fails while it is empty.
		/// </summary>
		private string cSelectedRoomIDOption = "";

		/// <summary>
		/// These are set in BuildImportAttributes and compared by reference in SkipImportAttribute.
		/// ImportRow reads their column positions to find the room identifier.
		/// </summary>
		private SimpleImportAttribute oRoomActualNumberAttribute;

		private SimpleImportAttribute oRoomFunctionNumberAttribute;

		private SimpleImportAttribute oRoomUserNumberAttribute;

		/// <summary>
		/// Rooms keyed by the selected identifier; for each key, only the first room the query
		/// returns is kept.
		/// </summary>
		private Dictionary<string, Room> oAllRooms;

		/// <summary>
		/// Holds each key that appears on more than one room. The stored room is the second one
		/// found, and only ContainsKey is ever used on this map.
		/// </summary>
		private Dictionary<string, Room> oDuplicateRooms;

		public FinishesForRoomExcelImporterDialog(Vulcan.VO.Window oOwner, Project oProject) : base (oOwner, oProject, false) {
			/* get this pointer */
			FinishesForRoomExcelImporterDialog self = this;

			lEnableMatchedFields = true;
			this.Caption = Language.GetLang("LANG_IMPORT_FINISHES_FOR_ROOM_FROM_EXCEL");
			// If the option is still empty here, the mandatory check is false for all three
			// identifier attributes.
			self.SelectedRoomOptionChanged(cSelectedRoomIDOption);
		}

		public override void AddExtraSettings(DynamicGUIDrawer oDrawer) {
			// Function number becomes the default each time the extra settings are drawn,
			// replacing any earlier selection.
			cSelectedRoomIDOption = OPTION_ROOM_FUNCTION_NUMBER;

			Vulcan.__Array oRoomOptionsArray = new Vulcan.__Array(new __Usual[] {});
			// Each item is a two-element array holding the same label twice, so the combo box's
			// CurrentItem is read back as that label string.
			VulcanRTFuncs.Functions.AAdd(oRoomOptionsArray, new Vulcan.__Array(new __Usual[] {OPTION_ROOM_FUNCTION_NUMBER, OPTION_ROOM_FUNCTION_NUMBER}));
			VulcanRTFuncs.Functions.AAdd(oRoomOptionsArray, new Vulcan.__Array(new __Usual[] {OPTION_ROOM_ACTUAL_NUMBER, OPTION_ROOM_ACTUAL_NUMBER}));
			VulcanRTFuncs.Functions.AAdd(oRoomOptionsArray, new Vulcan.__Array(new __Usual[] {OPTION_ROOM_USER_NUMBER, OPTION_ROOM_USER_NUMBER}));

			oRoomOptions = new GUIElementComboBox(oRoomOptionsArray, 4, new Dimension(210,20), "", false);
			oRoomOptions.DefaultVal = cSelectedRoomIDOption;
			oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oRoomOptions);
		}

		/// <summary>
		/// Returns true for every row that was handled, including rows skipped with a logged error.
		/// It returns false only for an unknown option, a failed attribute or a failed save.
		/// </summary>
		public override bool ImportRow(Vulcan.__Array aRowData, Vulcan.__Array aAttributes) {
			bool result;
			Room oRoom;
			string cRoomID = "";

			((MsgLoggerBase)oLogger).CurrentRowAffected = false;

			if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER) {
				// DataColInRow counts from 1 and the row array from 0, so a value in column 3 is
				// read from element 2.
				cRoomID = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomActualNumberAttribute).DataColInRow - 1));
			} else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER) {
				cRoomID = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomFunctionNumberAttribute).DataColInRow - 1));
			} else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER) {
				cRoomID = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomUserNumberAttribute).DataColInRow - 1));
			} else {
				((MsgLoggerBase)oLogger).LogErr("Invalid room id option type provided: '" + cSelectedRoomIDOption + "'");
				result = false;
				return result;
			}

			// A row with an empty identifier is skipped silently and counts as handled.
			if (VulcanRTFuncs.Functions.Empty(cRoomID)) {
				result = true;
			} else if (oDuplicateRooms.ContainsKey(cRoomID)) {
				((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ROOM_HAS"), cSelectedRoomIDOption, cRoomID));
				result = true;
			} else {
				// Duplicates are rejected before this lookup because oAllRooms also holds the
				// first room of each duplicated key. Without that check, the row would update an
				// arbitrary one of several matching rooms.
				if (oAllRooms.ContainsKey(cRoomID)) {
					oRoom = oAllRooms[cRoomID];
				} else {
					((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), cSelectedRoomIDOption, cRoomID));
					result = true;
					return result;
				}

				// Rooms marked as deleted are logged and left unchanged.
				if (oRoom.IsMarked) {
					((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_ROOM_IS_MARKED_DELETED"), cRoomID));
					result = true;
				} else {
					// Only None and Unique rooms continue; None first gets its own unique
					// treatment to write into. Template and FromRfpType rooms are logged and
					// skipped, and any other value continues unchanged.
					switch (oRoom.RoomSurfaceTreatmentType) {
						case 0:/*None*/
							oRoom.CreateUniqueRoomSurfaceTreatment();
							break;
						case 1:/*Unique*/
							break;
						case 3:/*FromRfpType*/
							((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_CAN_NOT_IMPORT_FINISHES_DERIVED_FROM_ROOM_TEMPLATE"), oRoom.FullName, oRoom.RoomSurfaceTreatmentTypeText));
							result = true;
							return result;
						case 2:/*Template*/
							((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_CAN_NOT_IMPORT_FINISHES_FROM_ROOM_TEMPLATE"), oRoom.FullName, oRoom.RoomSurfaceTreatmentTypeText));
							result = true;
							return result;
					}

					// The field data manager is pointed at this room before its attributes are
					// applied and saved.
					oFieldDataManager.Item = oRoom;

					int lj = (int)VulcanRTFuncs.Functions.ALen(aAttributes);
					for (int lAttrCounter = 1 ; lAttrCounter <= lj ; lAttrCounter++) {
						ImportAttribute oAttribute = (ImportAttribute)__Usual.ToObject(aAttributes.__GetElement(lAttrCounter - 1));

						//Skip the room identification attributes. They are loaded above and should not be handled as regular room attributes.
						if (SkipImportAttribute(oAttribute)) {
							continue;
						}

						// A single failing attribute ends the row with false before SaveOptimized
						// runs. Attributes applied earlier in this row are therefore not saved by
						// this call.
						if (!oAttribute.ImportData(oRoom, aRowData)) {
							((MsgLoggerBase)oLogger).LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ROOM"), oAttribute.Name, oRoom.Name));
							result = false;
							return result;
						}
					}

					// NO_CHANGES leaves the row unaffected and SAVE_SUCCESS marks it affected. Any
					// other result is a failure.
					switch (oFieldDataManager.SaveOptimized()) {
						case SaveResult.NO_CHANGES:/*NoUpdate*/
							break;
						case SaveResult.SAVE_SUCCESS:/*Updated*/
							((MsgLoggerBase)oLogger).CurrentRowAffected = true;
							break;
						default:
							((MsgLoggerBase)oLogger).LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
							result = false;
							return result;
					}

					// The imported-row count grows only for rows whose save actually changed
					// something.
					if (((MsgLoggerBase)oLogger).CurrentRowAffected) {
						((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
					}
					result = true;
				}
			}

			return result;
		}

		/// <inheritdoc/>
		/// <summary>
		/// Do post import operations. Here rooms affected by room synchronization are updated as well.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override bool AfterImport(params __Usual[] arguments)
		{
			bool result;
			string sql = "";
			SQLQuery oSqlQuery;
			bool lSuccess = true;

			// The SQL runs only when at least one row was affected and dynamic attributes are part
			// of the import.
			if (((MsgLoggerBase)oLogger).AffectedRows > 0 && IncludeDynamicAttributeInImport()) {
				// Field f2's disabled_by array gives a group in element 3, a group element in
				// element 2 and a field in element 1. When these point at a logical field f1 of
				// the same flag, every room with data for f2 gets a true entry for f1, unless that
				// room already has one. DISTINCT keeps one entry when several f2 fields point at
				// the same f1.
				sql = "INSERT INTO room_surface_treatment_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) " +
					  "SELECT DISTINCT " +
					    "f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, " +
						"true, d2.room " +
					  "FROM room_surface_treatment_field f1, room_surface_treatment_field f2, room_surface_treatment_data_room d2 " +
					  "WHERE " +
						"f1.type='l' AND " +
						"f1.flag_no=f2.flag_no AND " +
						"trim(f2.disabled_by[3])=f1.group_no and " +
						"trim(f2.disabled_by[2]) = f1.group_element_no and " +
						"trim(f2.disabled_by[1]) = f1.field_no AND " +
						"d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND " +
						"NOT EXISTS (" +
							"select * from room_surface_treatment_data_room d1 " +
							"WHERE " +
							"d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND " +
							"d1.room=d2.room" +
						")";

				// A null parameter array is passed because the statement has no placeholders.
				oSqlQuery = new SQLQuery(oProject.Connection, sql, (Vulcan.__Array)null);
				lSuccess = oSqlQuery.Success;
				oSqlQuery.Close();
			}

			// The base AfterImport always runs first, and the result is false if either it or the
			// SQL failed.
			result = (base.AfterImport() && lSuccess);
			return result;
		}

		private bool SkipImportAttribute(ImportAttribute oAttribute) {
			bool result;

			// The check is by reference, so only the three attribute instances created in
			// BuildImportAttributes are skipped.
			if(oAttribute == oRoomActualNumberAttribute || oAttribute == oRoomFunctionNumberAttribute || oAttribute == oRoomUserNumberAttribute) {
				result = true;
				return result;
			}

			result = false;
			return result;
		}

		#region ClipperCode
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] arguments) {
			FinishesForRoomExcelImporterDialog self = this;
			__Usual result;
			__Usual oControlEvent = default(__Usual);

			if (arguments != null && arguments.Length > 0) {
				oControlEvent = arguments[0];
			}

			// The base class handles the event first. The room option is then updated only when
			// the event comes from this dialog's combo box.
			base.ListBoxSelect(oControlEvent);

			ControlEvent oEvent = (ControlEvent)__Usual.ToObject(oControlEvent);
			if (oEvent.Control == oRoomOptions.Control) {
				// The mandatory flags are reapplied at once, so the newly chosen identifier
				// becomes the required column.
				cSelectedRoomIDOption = (string)((ListBox)oRoomOptions.Control).CurrentItem;
				self.SelectedRoomOptionChanged(cSelectedRoomIDOption);
			}

			#pragma warning disable 219
			__Usual RetVal = __Usual._NIL;
			#pragma warning restore 219
			result = RetVal;
			return result;
		}

		public override bool _ValidateImportAttributes(Vulcan.__Array aAttribs) {
			FinishesForRoomExcelImporterDialog self = this;
			bool result;

			bool lValidation;

			string cSelectedOption = "";

			lValidation = base._ValidateImportAttributes(aAttribs);

			// The combo box is read again here instead of trusting cSelectedRoomIDOption. An
			// unknown label returns false before any rooms are loaded.
			cSelectedOption = (string)((ListBox)oRoomOptions.Control).CurrentItem;

			if (cSelectedOption == OPTION_ROOM_FUNCTION_NUMBER || cSelectedOption == OPTION_ROOM_ACTUAL_NUMBER || cSelectedOption == OPTION_ROOM_USER_NUMBER) {
				cSelectedRoomIDOption = cSelectedOption;
			} else {
				((MsgLoggerBase)oLogger).LogErr("Invalid room identification option selected: '" + cSelectedOption + "'");
				result = false;
				return result;
			}

			// The maps are rebuilt for the confirmed option, because ImportRow reads oAllRooms and
			// oDuplicateRooms directly. They are loaded even when the base validation failed.
			self.LoadRoomMaps();
			result = lValidation;
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override Vulcan.__Array BuildImportAttributes(params Vulcan.__Usual[] arguments) {
			Vulcan.__Array result;
			Vulcan.__Array aAttributes;
			SimpleImportAttribute iAttribute;

			aAttributes = new Vulcan.__Array(new __Usual[] {});
			// The three identifier attributes are built in the order function number, actual
			// number, user number. Their symbols match the Room properties that LoadRoomMaps
			// reads.
			iAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ROOM_FUNC_NO"), new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"), "C", oProject);
			// All three start as optional; SelectedRoomOptionChanged later makes only the selected
			// one mandatory.
			iAttribute.IsMandatory = false;
			VulcanRTFuncs.Functions.AAdd(aAttributes, iAttribute);
			oRoomFunctionNumberAttribute = iAttribute;

			iAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), new Vulcan.__Symbol("ARCITECTNUMBER"), "C", oProject);
			iAttribute.IsMandatory = false;
			VulcanRTFuncs.Functions.AAdd(aAttributes, iAttribute);
			oRoomActualNumberAttribute = iAttribute;

			iAttribute = new SimpleImportAttribute(Language.GetLang("LANG_USERROOMNO"), new Vulcan.__Symbol("USERROOMNUMBER"), "C", oProject);
			iAttribute.IsMandatory = false;
			VulcanRTFuncs.Functions.AAdd(aAttributes, iAttribute);
			oRoomUserNumberAttribute = iAttribute;

			// The window cache and field data manager set here are what ImportRow writes through.
			oWindowCache = oProject.RoomSurfaceTreatmentWindowCache;
			oFieldDataManager = new RoomSurfaceTreatmentFieldDataManager(oProject);

			cDynDataName = Language.GetLang("LANG_RST");
			result = aAttributes;
			return result;
		}

		#endregion

		/// <inheritdoc/>
		protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
		{
			var messageLogger = new ImportAndUpdateMsgLogger(Language.GetLang("LANG_FINISHES_FOR_ROOMS_WERE_IMPORTED"));
			return messageLogger;
		}

		public override void NotifyImportDone(bool lCommitted) {
			// The notification is sent whether or not the import was committed.
			VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new Vulcan.__Symbol("NOTIFY"), new Vulcan.__Symbol("ROOMCORECHANGED"));
		}

		/// <inheritdoc/>
		protected override void HandleSheetWasRead() 
		{
			FinishesForRoomExcelImporterDialog self = this;
				// Once a sheet is read, the mandatory flags are reapplied for the current option.
				self.SelectedRoomOptionChanged(cSelectedRoomIDOption);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		protected override void InitializeAttributes(params Vulcan.__Usual[] arguments) {
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		private void LoadRoomMaps(params Vulcan.__Usual[] arguments) {
			string cSql = "";
			SQLQuery oSqlQuery;
			Room oRoom;
			string cRoomID = "";
			bool lUseActualNumbers = false;
			bool lUseFunctionNumbers = false;
			bool lUseUserNumbers = false;

			// The maps are created fresh on every call, so keys from an earlier option never mix
			// with the current one.
			oAllRooms = new Dictionary<string, Room>();
			oDuplicateRooms = new Dictionary<string, Room>();

			// If no option matches, cRoomID stays empty for every room. The first room is then
			// filed under the empty key and all the others count as duplicates.
			if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER) {
				lUseActualNumbers = true;
			} else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER) {
				lUseFunctionNumbers = true;
			} else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER) {
				lUseUserNumbers = true;
			}

			// The query reads every room whose function structure belongs to the project, ordered
			// by room_func_no. This order decides which duplicate stays in oAllRooms. For example,
			// if two rooms share user number A1, the one with the lower function number is kept
			// and A1 is recorded as a duplicate.
			cSql = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, " +
			"r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, " +
			"r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  " +
			"r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, " +
			"r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), " +
			"room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
			"(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
			"(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
			"FROM room r JOIN room_function_structure f ON (r.level=f.id) " +
			"WHERE f.project_id=? ORDER BY room_func_no";
			oSqlQuery = new SQLQuery(oProject.Connection, cSql, new Vulcan.__Array(new __Usual[] {oProject.Number}), false);
			// If the query fails, both maps stay empty, so every row later logs that its room
			// could not be found.
			if (!(oSqlQuery.Success)) {
				oSqlQuery.Close();
				return;
			}

			while ((!(oSqlQuery.EOF))) {
				// Each Room is built and loaded from the current query record, which supplies all
				// the selected columns.
				oRoom = new Room((int)oSqlQuery.FieldGetByName("id"), oProject, oSqlQuery, true);
				oRoom.Load(oSqlQuery);

				if (lUseActualNumbers) {
					cRoomID = oRoom.ArcitectNumber;
				} else if (lUseFunctionNumbers) {
					cRoomID = oRoom.RoomFunctionNumber;
				} else if (lUseUserNumbers) {
					cRoomID = oRoom.UserRoomNumber;
				}

				if (oAllRooms.ContainsKey(cRoomID)) {
					if (!(oDuplicateRooms.ContainsKey(cRoomID))) {
						oDuplicateRooms.Add(cRoomID, oRoom);
					}
				} else {
					oAllRooms.Add(cRoomID, oRoom);
				}

				// Moving to the next record is what lets the loop reach EOF.
				oSqlQuery.Skip(1);
			}
			oSqlQuery.Close();
		}

		/// <summary>
		/// Change mandatory status of attributes based on the selected room identification option from the combobox
		/// </summary>
		/// <param name="cSelectedOption"></param>
		private void SelectedRoomOptionChanged(string cSelectedOption) {
			// Only the label equal to the selection gets true, so exactly one identifier attribute
			// becomes mandatory and the other two become optional.
			SetMandatoryAttributeStatus(this.OPTION_ROOM_ACTUAL_NUMBER, cSelectedOption == this.OPTION_ROOM_ACTUAL_NUMBER, true);

			SetMandatoryAttributeStatus(this.OPTION_ROOM_FUNCTION_NUMBER, cSelectedOption == this.OPTION_ROOM_FUNCTION_NUMBER, true);

			SetMandatoryAttributeStatus(this.OPTION_ROOM_USER_NUMBER, cSelectedOption == this.OPTION_ROOM_USER_NUMBER, true);
		}
	}
}
