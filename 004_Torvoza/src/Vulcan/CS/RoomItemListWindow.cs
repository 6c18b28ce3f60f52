/*
 * Pairs selected IFC spaces with project rooms automatically, and sets which items of the room
 * list's menus are enabled or checked. IfcAssignSpaceToRoomsAutomatic asks for an IFC attribute
 * and a room field. It loads every undeleted room of the project, keyed by that field in upper
 * case, and matches each selected space's attribute value against those keys. For each match it
 * writes the room's function number into the space, then syncs all matched rooms in one call.
 * _EnableDisableMenu reads the current room selection and each room's marked state, RFP type and
 * surface treatment type to set the menu, with separate handling for the RFP and surface treatment
 * creation menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.Library;
using edmiNET.edmiCOM;
using Torvoza.Galtenix.Language;

	public partial class RoomItemListWindow : RoomListAndTabWindow
	{
		/// <summary>
		/// Returns without any change when no space is selected or the dialog does not close with
		/// result 1.
		/// </summary>
		public virtual void IfcAssignSpaceToRoomsAutomatic(params __Usual[] a)
		{
			__Array aryIfcSpaces = GetSelectedIfcSpaces(true);
			uint nSelectedCount = aryIfcSpaces.ALen();
			if (nSelectedCount == 0)
				return;

			EDMIConnection oConn = oProject.EDM;
			IfcConfiguration oIfcConfiguration = oConn.Configuration;

			IFCRoomWriter oIfcRoomWriter = new IFCRoomWriter(oProject);

			RemoteQuery RQ = oConn.Query;
			__Array aIfcTemplateAttributes = (__Array)oIfcConfiguration.GetAttributesByType("IfcSpace").Clone();

			DynamicGUIDrawer oDynamicGUIDrawer = new DynamicGUIDrawer();

			// Each option pairs a label with an SQL expression over the room alias r, and the
			// chosen expression becomes link_key in the room query; for example, the name option
			// yields "name, description" when the description is not empty.
			var ddSearchInAttribute = new GUIElementComboBox(
						new __Array(new __Array(Language.GetLang("LANG_ROOM_FUNC_NO"), "r.room_func_no"),
									new __Array(Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), "r.arcitect_no"),
									new __Array(Language.GetLang("LANG_NAME"), "r.name || case when length(r.description) > 0 then ', ' || r.description else '' end"),
									new __Array(Language.GetLang("LANG_ROOMNAME"), "r.name"),
									new __Array(Language.GetLang("LANG_ROOM_DESCRIPTION"), "r.description"),
									new __Array(Language.GetLang("LANG_USERROOMNO"), "r.user_room_no")
								),
						__Usual._NIL,
						__Usual._NIL,
						__Usual._NIL,
						false
					);
			((GUIElement)ddSearchInAttribute).DefaultVal = "r.room_func_no";

			// Turns each template attribute into a pair of its AttributeName and the attribute
			// itself, so the combo box shows the name and returns the attribute object.
			aIfcTemplateAttributes.AEvalA((_ar) => new __Array(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(_ar), "AttributeName"), _ar));
			var ddIfcAttribute = new GUIElementComboBox(
						aIfcTemplateAttributes,
						4,
						new Dimension(250, 20),
						"Where data is stored in the IFC file",
						true
					);
			((GUIElement)ddIfcAttribute).DefaultVal = aIfcTemplateAttributes[0, 1];

			oDynamicGUIDrawer.Add("IFC:", ddIfcAttribute);
			oDynamicGUIDrawer.Add("galteNix - " + Language.GetLang("LANG_SEARCH_IN"), ddSearchInAttribute);
			oDynamicGUIDrawer.Add("");
			oDynamicGUIDrawer.Add(Language.GetLang("LANG_IFC_UPDATE_ROOM_FROM_MODEL"), new GUIElementLogical());

			var dInput = new DynamicGUIDialog(
							this,
							1,
							Language.GetLang("LANG_IFC_PAIR_ROOM_AUTO"),
							new __Usual(oDynamicGUIDrawer)
						);
			dInput.Show(3);

			if (dInput.Result != 1)
				return;

			// Values are read by position in the order of the input controls: IFC attribute,
			// search expression, then the update-from-model flag.
			var IfcAttribute = (IfcConfigurationAttribute)__Usual.ToObject(dInput.Values[0]);
			string SearchInAttribute = (string)dInput.Values[1];
			bool DoUpdateRoomFromModel = (bool)dInput.Values[2];



			// One step per selected space, plus one for loading rooms and one for syncing; for
			// example, five selected spaces give seven steps.
			uint nSteps = nSelectedCount + 1 + 1;
			ProgressBarDialog ProgDialog = new ProgressBarDialog(this);
			ProgDialog.Range = new Range(0, nSteps);
			ProgDialog.UnitSize = 1;
			ProgDialog.Show(3);

			VulcanVOGUIClasses.Functions.ApplicationExec(1);

			// The chosen search expression is concatenated into the SQL as link_key, while the
			// project number is bound to the single parameter.
			string strQueryAll = "SELECT r.*, "
				+ "room_rfp_type(r.id), "
				+ "room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
				+ "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
				+ "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
				+ ", " + SearchInAttribute + " AS link_key "
				+ "FROM room r, room_function_structure f "
				+ "WHERE deleted = FALSE AND r.level=f.id AND f.project_id=?";

			// A key found on more than one room is removed from dicRooms and kept in
			// hasOccuranceOfSameLinkKey, so an ambiguous key can never be matched; for keys A, B,
			// A only B stays in the dictionary, and any further A is skipped.
			var dicRooms = new Dictionary<string, Room>();
			var hasOccuranceOfSameLinkKey = new HashSet<string>();

			ProgDialog.AdvanceAndProgress("[1/3] " + Language.GetLang("LANG_IFC_PAIR_ROOM_AUTO"));
			SQLQuery r = new SQLQuery(oProject.Connection, strQueryAll, new __Array(oProject.Number), false);
			// If the room query fails, the progress dialog closes and nothing is paired or synced.
			if (!r.Success)
				ProgDialog.EndDialog(1);
			else
			{
				Room oRoom;
				while (!r.EOF)
				{
					// The room is built from the current row before Skip moves to the next one.
					oRoom = new Room((int)r.FieldGetByName("id"), oProject, r, true);
					string strLinkKey =
						global::Library.Functions.FromDBToString(r.FieldGetByName("link_key")).ToUpper();
					r.Skip(1);
					if (hasOccuranceOfSameLinkKey.Contains(strLinkKey))
						continue;
					if (dicRooms.ContainsKey(strLinkKey))
					{
						dicRooms.Remove(strLinkKey);
						hasOccuranceOfSameLinkKey.Add(strLinkKey);
						continue;
					}
					dicRooms.Add(strLinkKey, oRoom);
				}
				r.Close();


				IfcSpace oSelectedIfcSpace;
				var strRoomFunctionNos = new __Array();
				for (uint i = 1; i <= nSelectedCount; i++)
				{
					oSelectedIfcSpace = (IfcSpace)__Usual.ToObject(aryIfcSpaces[(int)i - 1]);
					// The attribute value is trimmed, and spaces with an empty value are skipped
					// further down.
					string sStringIfcSpace = oSelectedIfcSpace.GetProperty(IfcAttribute.AttributeName.String2Symbol()).AsString().AllTrim();
					ProgDialog.AdvanceAndProgress(string.Format("[2/3] {0}: {1}", Language.GetLang("LANG_IFCSPACE"), sStringIfcSpace));

					if (string.IsNullOrEmpty(sStringIfcSpace))
						continue;
					// Single quotes are doubled for the query literal; the space is paired only if
					// exactly one IfcSpace in the model has this value, so a value shared by
					// several spaces is skipped.
					string sMyStatement = IfcAttribute.SelectStatement + " ='" + sStringIfcSpace.Replace("'", "''") + "'";
					QueryResult oTable = ((edmiCOMapi)RQ).SelectInstances("IfcSpace", "GlobalID", sMyStatement, 0L, 0L, "", "", "", 0L);
					if (!oConn.Success())
						continue;
					else if (((edmiNET.edmiTable)oTable).NumberOfRows != 1)
						continue;

					var strLinkKey = sStringIfcSpace.ToUpper();
					//do not proceed if equals to the one in the list of duplicates
					if (hasOccuranceOfSameLinkKey.Contains(strLinkKey))
						continue;

					Room oCurrentRoom = null;
					bool hasDuplicates = false;
					// An exact key match wins; otherwise a key that contains the value is used, so
					// space "101" can match room key "A101".
					if (dicRooms.ContainsKey(strLinkKey))
					{
						oCurrentRoom = dicRooms[strLinkKey];
					}
					else
					{
						foreach (var item in dicRooms)
						{
							if (item.Key.Contains(strLinkKey))
							{
								// A second room key that contains the same value marks the match
								// as ambiguous and leaves this space unpaired.
								if (!oCurrentRoom.Empty())
								{
									hasDuplicates = true;

									break;
								}

								oCurrentRoom = item.Value;
							}
						}
					}

					if (!oCurrentRoom.Empty() && !hasDuplicates)
					{
						// The room is collected only after its function number has been written to
						// the space, so the sync below covers exactly the paired rooms.
						oIfcRoomWriter.WriteFunctionNumberToIfcSpace(oSelectedIfcSpace, oCurrentRoom);
						strRoomFunctionNos.AAdd(oCurrentRoom);
					}

				}//ende for

				ProgDialog.AdvanceAndProgress("[3/3] "+Language.GetLang("LANG_IFC_SYNC")+"...");

				// Syncing runs only when at least one space was paired, and passes on the user's
				// update-from-model choice.
				if(!strRoomFunctionNos.Empty() )
					oIfcRoomWriter._IfcSyncRooms(strRoomFunctionNos, (RoomLevel)null, (ProgressBarDialog)null, true, false, false, false, DoUpdateRoomFromModel, false);


				// Refreshes the window after the rooms may have changed.
				CurrentRoomCoreChanged();

				ProgDialog.EndDialog(1);
			}
		}

		/// <summary>
		/// Room-dependent items are enabled only when a room is selected, and some only when
		/// exactly one room is selected.
		/// </summary>
		public virtual void _EnableDisableMenu(_Menu oMenu)
		{
			bool itemlist_checked = false;
			bool itemlist_unchecked = false;
			Room a_oRoom = GetSelectedRoom();
			if (lShowRoomCore)
				oMenu.CheckItem(1041);
			else
				oMenu.UncheckItem(1041);
			if (!a_oRoom.Empty())
			{
				oMenu.EnableItem(1055);
				oMenu.EnableItem(1041);
				if (this.SelectedCount == 1)
				{
					oMenu.EnableItem(1294);
					if (a_oRoom.RFPType > 0)
					{
						oMenu.EnableItem(1027);
						oMenu.EnableItem(1095);
					}
					if (a_oRoom.RoomSurfaceTreatmentType > 0)
					{
						oMenu.EnableItem(1166);
					}
					if (!a_oRoom.IsMarked)
						oMenu.EnableItem(1125);
				}
				oMenu.EnableItem(1048);
				__Array arySelectedRooms = GetSelectedRooms();
				uint nSelectedRooms = arySelectedRooms.ALen();
				// The scan stops as soon as both a marked and an unmarked room are found; unmarked
				// rooms enable the add and assign entries, and marked rooms enable item 1051.
				for (uint i = 1; i <= nSelectedRooms; i++)
				{
					Room oRoom = (Room)__Usual.ToObject(arySelectedRooms[(int)i - 1]);
					if (oRoom.IsMarked)
						itemlist_checked = true;
					else
						itemlist_unchecked = true;
					if (itemlist_checked && itemlist_unchecked) break;
				}
				if (itemlist_unchecked)
				{
					oMenu.EnableItem(1050);
					oMenu.EnableSubMenu(Language.GetLang("LANG_ADD_TO_ZONE"), true);
					oMenu.EnableSubMenu(Language.GetLang("LANG_RFP"), true);

					foreach (var l in oProject.RoomPreferencesManager.EquipmentListTypes)
						oMenu.EnableSubMenu(l.Name, true);

					oMenu.EnableSubMenu(Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), true);
					oMenu.EnableItem(1190);
				}
				if (itemlist_checked)
					oMenu.EnableItem(1051);
			}
			// The creation menus get extra handling after the general items have been set.
			if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "RFPCREATIONMENU"))
			{
				if (this.SelectedCount == 1)
				{
					if (!a_oRoom.Empty() && a_oRoom.RFPType > 1)
						oMenu.EnableItem(1267);
					EnableRFPMenuSection(oMenu, a_oRoom.RFPType);
					oMenu.EnableItem(1038);
				}
				else if (this.SelectedCount > 1)
				{
					bool allTheSame = true;
					bool hasAnyExtra = false;
					__Array arySelectedRooms = GetSelectedRooms();
					Room oRoom;
					uint nSelectedRooms = arySelectedRooms.ALen();
					// typeToCheck starts as the first room's RFP type and then follows each room,
					// so allTheSame stays true only if all types are equal; types 2, 2, 3 set it
					// to false at the third room.
					int typeToCheck = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(arySelectedRooms[0]), "RFPType");
					for (uint i = 1; i <= nSelectedRooms; i++)
					{
						oRoom = (Room)__Usual.ToObject(arySelectedRooms[(int)i - 1]);
						if (oRoom.RFPType > 0)
							hasAnyExtra = true;
						if (oRoom.RFPType != typeToCheck)
							allTheSame = false;

						typeToCheck = oRoom.RFPType;
					}
					// Item 1039 needs at least one selected room with an RFP type above zero.
					if (hasAnyExtra)
						oMenu.EnableItem(1039);
					else
						oMenu.DisableItem(1039);
					if (allTheSame)
						EnableRFPMenuSection(oMenu, typeToCheck);
					else
					{
						// Mixed RFP types disable the type-specific items instead of choosing one
						// type.
						oMenu.DisableItem(1038);
						oMenu.DisableItem(1035);
						oMenu.DisableItem(1036);
						oMenu.DisableItem(1037);
					}
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "ROOMSURFACETREATMENTCREATIONMENU"))
			{
				if (this.SelectedCount == 1)
				{
					if (!a_oRoom.Empty() && a_oRoom.RoomSurfaceTreatmentType > 1)
						oMenu.EnableItem(1269);
					EnableFinishesMenuSelection(oMenu, a_oRoom.RoomSurfaceTreatmentType);
				}
				else if (this.SelectedCount > 1)
				{
					bool allTheSame = true;
					bool hasAnyExtra = false;
					__Array arySelectedRooms = GetSelectedRooms();
					Room oRoom;
					uint nSelectedRooms = arySelectedRooms.ALen();
					// Same comparison as for RFP types, applied to the surface treatment type.
					int typeToCheck = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(arySelectedRooms[0]), "RoomSurfaceTreatmentType");
					for (uint i = 1; i <= nSelectedRooms; i++)
					{
						oRoom = (Room)__Usual.ToObject(arySelectedRooms[(int)i - 1]);
						if (oRoom.RoomSurfaceTreatmentType > 0)
							hasAnyExtra = true;
						if (oRoom.RoomSurfaceTreatmentType != typeToCheck)
							allTheSame = false;

						typeToCheck = oRoom.RoomSurfaceTreatmentType;
					}

					// Item 1269 is disabled whenever more than one room is selected.
					oMenu.DisableItem(1269);

					if (hasAnyExtra)
						oMenu.EnableItem(1171);
					else
						oMenu.DisableItem(1171);

					// When all types are equal, the section is set from the type of the room
					// returned by GetSelectedRoom.
					if (allTheSame)
						EnableFinishesMenuSelection(oMenu, a_oRoom.RoomSurfaceTreatmentType);
					else
					{
						oMenu.DisableItem(1170);
						oMenu.DisableItem(1167);
						oMenu.DisableItem(1168);
						oMenu.DisableItem(1169);
					}
				}
			}
		}
	}
