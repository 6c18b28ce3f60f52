/*
 * Builds the right-click menu for the room list window from the current selection, the user's
 * rights and which views and CAD links are open. Three flags computed up front drive it all:
 * whether rooms are selected, whether the current level is a room level or an advanced search, and
 * whether IFC spaces are selected. Items are appended by numeric id, then enabled, disabled or
 * checked according to those flags. Some items are left disabled here so that _EnableDisableMenu
 * can enable them later. A default item is picked last from the user's rights.
 */
using Microsoft.VisualBasic;
using System.Collections.Generic;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Microsoft.Win32;
using Torvoza.Galtenix.Language;
using Language = Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Windows;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.WCF;

	public partial class RoomItemListWindow : RoomListAndTabWindow
	{


		public virtual void _DoBuildMenu(DynamicMenu oMenu)
		{
			ZoneTypeSelectMenu a;
			HyperLabel oHL;
			User oUser;
			__Array aRooms;
            bool lExportRFPButton;
			bool lExportT1Button;
			bool lIfcSpaceItemIsSelected;
            bool lSpatialStructureItemIsSelected;
            Room oRoom;
            List<EquipmentListType> aEquipmentListTypes;

            // True whenever at least one room is selected; despite its name it gates most
            // room-specific entries below, not just the RFP submenu.
            lExportRFPButton = this.GetSelectedRooms().Length > 0; 

            lSpatialStructureItemIsSelected = (this.oCurrentLevel is RoomLevel) || (this.oCurrentoAdvancedSearch != null);
			// Passing true to GetSelectedIfcSpaces is part of this count; the flag later decides
			// between space-only, room-only and mixed selection entries.
			lIfcSpaceItemIsSelected = this.GetSelectedIfcSpaces(true).Length > 0;

            if (lExportRFPButton)
			{
                oMenu.AppendItem(new RFPCreationMenu(this.oProject, 2), 3, Language.Language.GetLang("LANG_RFP"));

                lExportT1Button = false;

				// Each equipment list type gets its own creation submenu, and each is handed the
				// current room selection. They appear only for EquipmentRights values 1 to 3.
				if (this.oProject.User.EquipmentRights < 4)
				{

					foreach (EquipmentListType oType in oProject.RoomPreferencesManager.EquipmentListTypes)
					{
						oMenu.AppendItem(new EquipmentCreationMenu(this.oProject, 3, oType, this.GetSelectedRooms()), 3, oType.Name);
					}
				}

				oMenu.AppendItem(1238);
				oMenu.EnableItem(1238);

                oMenu.AppendItem(new RoomSurfaceTreatmentCreationMenu(this.oProject, 5), 3, Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"));
                oUser = this.oProject.User;

				aRooms = GetSelectedRooms();

				// The T1 export entry 1119 needs at least one right at 2 or below. It is then
				// offered for any multi-room selection. For a single room it is offered only if
				// some type on that room is still 0.
				if ((aRooms.ALen() > 0) && ((oUser.RoomRights <= 2 || oUser.RoomSurfaceTreatmentRights <= 2 || oUser.EquipmentRights <= 2)))
				{
					if (aRooms.ALen() > 1)
					{
						lExportT1Button = true;
					}
					else
					{
						oRoom = (Room)__Usual.ToObject(aRooms[0]);

						// Example: with RFPType 3 and RoomSurfaceTreatmentType 0, the single room
						// qualifies at once. The equipment loop below runs only when both are
						// non-zero, and it stops at the first list type that returns 0.
						if (oRoom.RFPType == 0 || oRoom.RoomSurfaceTreatmentType == 0)
						{
							lExportT1Button = true;
						}                       
						else
						{
							aEquipmentListTypes = oProject.RoomPreferencesManager.EquipmentListTypes;

							foreach (EquipmentListType oType in aEquipmentListTypes)
							{
								if (oRoom.EquipmentTypeFor(oType) == 0)
								{
									lExportT1Button = true;
									break;
								}
							}
						}
					}

					if (lExportT1Button)
					{
						oMenu.AppendItem(1119);
						oMenu.EnableItem(1119);
					}
				}

				oMenu.AppendItem(1041);
				oMenu.AppendItem(1055);
				oMenu.AppendItem(-1);  //Separator
			}

            oMenu.AppendItem(1210);
			oMenu.EnableItem(1210);
			
			// The IFC data view toggle 1210 is always present; the IFC entries below it appear
			// only while that view is shown.
			if (this.ShowIfcDataView)
			{

				oMenu.CheckItem(1210);

				if (!(this.oIfcViewer == null))
				{
					oMenu.AppendItem(1186);
					oMenu.EnableItem(1186);
					oMenu.CheckItem(1186);
				}

				if (this.SelectedCount > 0)
				{
					if (oProject.User.IfcRights == 1)
					{
						oMenu.AppendItem(1306);
						oMenu.EnableItem(1306);
					}

					// The selection is split three ways: spaces only (1313, 1314, 1337), rooms
					// only (1315, 1316), or both (1188).
					if (lIfcSpaceItemIsSelected && !lExportRFPButton)
					{
						if (oProject.User.IfcRights == 1)
						{
							if (oProject.User.RoomRights == 1)
							{
								oMenu.AppendItem(1313);
								oMenu.EnableItem(1313);
							}

							if (this.SelectedCount == 1)
							{
								oMenu.AppendItem(1314);
								oMenu.EnableItem(1314);
							}

							oMenu.AppendItem(1337);
							oMenu.EnableItem(1337);
						}
					}

					if (lExportRFPButton && !lIfcSpaceItemIsSelected)
					{
						if (oProject.User.IfcRights == 1)
						{
							if (!lIfcSpaceItemIsSelected)
							{
								// 1315 is always appended here but is enabled only when the model
								// allows geometry changes.
								oMenu.AppendItem(1315);

								if ((oProject.EDM.CanModifyGeometryInModel))
								{
									oMenu.EnableItem(1315);
								}
							}

							oMenu.AppendItem(1316);
							oMenu.EnableItem(1316);
						}
                    }

                    if (lIfcSpaceItemIsSelected && lExportRFPButton)
					{
						oMenu.AppendItem(1188);
						oMenu.EnableItem(1188);
					}

					// Edit and delete get their captions set in code and are re-registered. Edit
					// is offered only for a single selection; delete is disabled when the model
					// forbids geometry changes.
					if (lIfcSpaceItemIsSelected && oProject.User.IfcRights == 1)
					{
						if (this.SelectedCount == 1)
						{
							oMenu.AppendItem(1317);
							oHL = (HyperLabel) (oMenu.HyperLabel(1317));
							oHL.Caption = Language.Language.GetLang("LANG_IFC_EDIT_OBJECT");
							oMenu.RegisterItem(1317, oHL);
						}

						oMenu.AppendItem(1318);
						oHL = (HyperLabel) (oMenu.HyperLabel(1318));
						oHL.Caption = Language.Language.GetLang("LANG_IFC_DELETE_OBJECT");
						oMenu.RegisterItem(1318, oHL);

						if (!this.oProject.EDM.CanModifyGeometryInModel)
						{
							oMenu.DisableItem(1318);
						}
					}

					oMenu.AppendItem(-1);
					oMenu.AppendItem(1160); //--Remove IFC-classes
					oMenu.EnableItem(1160);

					oMenu.AppendItem(1161); //--Connect IFC-Classes
					oMenu.EnableItem(1161);

				}
			}

			if (lExportRFPButton)
			{
                //--Separator
                oMenu.AppendItem(-1, 3);

                if (this.oArchiCadLink != null)
                {
                    // The CAD jump entries need exactly one selected item and a running instance
                    // of that application.
                    if (this.SelectedCount == 1 && this.oArchiCadLink.SingleCadInstanceIsRunning())
                    {
                        oMenu.AppendItem(1376);
                        oMenu.EnableItem(1376);
                        oMenu.AppendItem(-1); //--Separator
                    }
                }

                if (this.oRevitLink != null)
                {
                    if (this.SelectedCount == 1 && this.oRevitLink.SingleCadInstanceIsRunning())
                    {
                        oMenu.AppendItem(1385);
                        oMenu.EnableItem(1385);
                        oMenu.AppendItem(-1); //--Separator
                    }
                }

            }

            if (lSpatialStructureItemIsSelected)
			{
				oMenu.AppendItem(1059);

				// 1059 is added for any room level or search, but it is enabled only on a level
				// that exists and has no children.
				if ((this.oCurrentLevel != null) && ! this.oCurrentLevel.HasChildren)
				{
					oMenu.EnableItem(1059);
				}
				if (lExportRFPButton)
				{
                    a = new ZoneTypeSelectMenu(this.oProject, 2);
                    a.oRoomListWindow = this;
					oMenu.AppendItem(a, 1, Language.Language.GetLang("LANG_ADD_TO_ZONE"));
				}
			}
			
			if ((this.oCurrentLevel is Zone))
			{
				oMenu.Add(Language.Language.GetLang("LANG_ADD_ROOM_TO_ZONE"), new __Symbol("ADDROOMTOZONEFROMMENU"), MP.ALL, true, MF.POPUP);
				// The add entry is passed true, while the remove entry is passed the
				// room-selection flag in the same position, so removing depends on rooms being
				// selected.
				oMenu.Add(Language.Language.GetLang("LANG_REMOVE_ROOM_FROM_ZONE"), new __Symbol("REMOVEROOMFROMZONE"), MP.ALL, lExportRFPButton, MF.POPUP);

			}

            if (lExportRFPButton)
            {
                oMenu.AppendItem(1050);
                oMenu.AppendItem(1051);
                // Delete and reactivate start disabled: _EnableDisableMenu enables them for unmarked / marked rooms.
                oMenu.DisableItem(1050);
                oMenu.DisableItem(1051);

                // Entry 1048 is added only for RoomRights 1.
                if (this.oProject.User.RoomRights == 1)
                {
                    oMenu.AppendItem(1048); //'-Remove Selected From List
                }

                oMenu.AppendItem(1294);  //'--Copy room
                // Copy room starts disabled: _EnableDisableMenu enables it for exactly one selected room.
                oMenu.DisableItem(1294);
                oMenu.AppendItem(1125); //'--EXPAND/COLLAPSE
            }

            oMenu.AppendItem(1292); //'--Search
            oMenu.EnableItem(1292);

            oMenu.AppendItem(1320); //'-Close Window
			oMenu.EnableItem(1320);

            // The default goes to the area whose right is strictly lowest. For example, Equipment
            // 2, Room 3 and Surface 2 is not strictly lowest for equipment, but Surface 2 is below
            // Room 3, so 1166 is chosen. With all rights equal, 1027 is the default.
            if (this.oProject.User.EquipmentRights < this.oProject.User.RoomRights && this.oProject.User.EquipmentRights < this.oProject.User.RoomSurfaceTreatmentRights)
            {
                oMenu.SetDefault(1076);
            }
            else if (this.oProject.User.RoomSurfaceTreatmentRights < this.oProject.User.RoomRights)
            {
                oMenu.SetDefault(1166);
            }
            else
            {
                oMenu.SetDefault(1027);  //'Default: ZOOMSELECTED
            }


        }


	}
