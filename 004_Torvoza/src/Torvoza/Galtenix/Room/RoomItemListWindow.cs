/*
 * Adds the room list window's commands, key shortcuts and open behaviour. Most commands pass the
 * current selection from GetSelectedRoom or GetSelectedRooms to oManager. When the manager reports
 * a change, CurrentRoomCoreChanged refreshes the dependent views. Ctrl, Shift and F3 modify what
 * key presses and opening an item do, with user rights from oProject gating the actions. IFC
 * spaces are handled next to rooms: they can be linked to a chosen room, deleted, or described
 * through their linked room. Report runs build their parameters from the list contents or from the
 * current level or zone.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using Window = Vulcan.VO.Window;
using WindowsFormsIntegration = System.Windows.Forms.Integration;

using Torvoza.Galtenix;
    public partial class RoomItemListWindow : RoomListAndTabWindow
    {
        // METHODS

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            // Arguments arrive as a Clipper-style params array, so a call with no arguments leaves
            // oControlEvent as the default usual.
            __Usual oControlEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oControlEvent = a[0];
            }

            // The base handler runs first, and the deleted-rooms toggle below is handled after it.
            base.ButtonClick(oControlEvent);
            // Only checkbox controls are examined further, and the identity comparison with
            // oShowDeletedRoomsCB singles out the deleted-rooms filter.
            if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oControlEvent), "Control"), "CHECKBOX"))
            {
                if (IVarGet(__Usual.ToObject(oControlEvent), "Control") == oShowDeletedRoomsCB)
                {
                    // The flag is stored before RefreshListView so the rebuilt list uses the new
                    // filter state. The status bar is then updated from the refreshed Items.
                    lShowDeletedRooms = oShowDeletedRoomsCB.Checked;
                    RefreshListView();
                    oRoomViewWindow.UpdateRoomStatusBarInfo(Items, false);
                }
            }

            // Returns NIL whichever control raised the event.
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateCopiedRoomSurfaceTreatment(params __Usual[] a)
        {
            // This pattern repeats in the create and delete commands below. The manager works on
            // the selected rooms and returns true when it changed something. Only then is
            // CurrentRoomCoreChanged called to refresh the dependent views.
            if (oManager.CreateCopiedRoomSurfaceTreatment(GetSelectedRooms(), this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CopyRoom(params __Usual[] a)
        {
            // Builds a one-field dialog: the owner window, a 1, the caption, then parallel arrays
            // of labels, field types ("I") and default values ("1"), with one entry each.
            var aDialogArgs = new __Usual[]
                    {
                        this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_ROOM"),
                        new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT") }), new __Array(new __Usual[] { "I" }),
                        new __Array(new __Usual[] { "1" })
                    };
            var oRoomCopyDialog = new DynamicGUIDialog(aDialogArgs);
            oRoomCopyDialog.Show(3);
            // Only a dialog result of 1 goes on to copy; any other result leaves the rooms
            // untouched and skips the refresh.
            if (oRoomCopyDialog.Result == 1)
            {
                // The single dialog value is cast to int. A count of 3 runs the loop for i = 1, 2,
                // 3 and makes three copies, while a count of 0 or less makes none.
                int nCopies = (int)oRoomCopyDialog.Values[0];

                Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
                
                // The null test sits in the loop condition. With no resolvable room, for example
                // an IFC space without a linked room, no copies are made, but the list is still
                // refreshed.
                for (int i = 1; oRoom != null && i <= nCopies; i++)
                {
                    // Each copy is placed on the source room's own level, and the same source ID
                    // is used on every pass.
                    oManager.CopyRoom(oRoom.ID, oRoom.Level, false, string.Empty);
                }

                RefreshListView();
            }
        }

        public virtual void CreateCopiedEquipment(EquipmentListType oListType)
        {
            if (oManager.CopyEquipmentFrom(GetSelectedRooms(), this, oListType))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateDerivedRoomSurfaceTreatment(params __Usual[] a)
        {
            if (oManager.CreateDerivedRoomSurfaceTreatment(GetSelectedRooms(), this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateCopiedRFP(params __Usual[] a)
        {
            __Array aRooms = GetSelectedRooms();
            if (oManager.CreateRFPSameAsRoom(aRooms, this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateDerivedRFP(params __Usual[] a)
        {
            if (oManager.CreateDerivedRFP(GetSelectedRooms(), this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] a)
        {
            __Usual oItem = default(__Usual);
            __Usual cDefaultName = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oItem = a[0];
                if (a.Length > 1)
                {
                    cDefaultName = a[1];
                }
            }

            // Items are described by type: rooms directly, IFC spaces through their linked room,
            // and anything else by the base class with the default name.
            if (IsInstanceOf(__Usual.ToObject(oItem), "ROOM"))
            {
                var oRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(oItem);

                return new __Usual(new RoomlistItemDesc(oRoom, oRoom.RoomFunctionNumber, oRoom.RFPType, oRoom.HasAnyEquipmentLists ? 1 : 0, oRoom.RoomSurfaceTreatmentType, 1));
            }
            else if (IsInstanceOf(__Usual.ToObject(oItem), "IFCSPACE"))
            {
                var oIfcSpace = (IfcSpace)__Usual.ToObject(oItem);
                // A space linked to a room gets exactly the same description as that room,
                // including the final 1.
                if (!Empty(oIfcSpace.Room))
                {
                    var oRoom = oIfcSpace.Room;
                    return new __Usual(new RoomlistItemDesc(
                        oRoom,
                        oRoom.RoomFunctionNumber,
                        oRoom.RFPType,
                        oRoom.HasAnyEquipmentLists ? 1 : 0,
                        oRoom.RoomSurfaceTreatmentType,
                        1));
                }
                // An unlinked space gets a description with no room, the ROOMFUNCTIONNUMBER read
                // from the space via IVarGet, and zero in every remaining position.
                return new __Usual(new RoomlistItemDesc((object)null, IVarGet(oIfcSpace, "ROOMFUNCTIONNUMBER"), 0, 0, 0, 0));
            }
            return base.GetListItemDesc(oItem, cDefaultName);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void IfcAssignSpaceToRoom(params __Usual[] a)
        {
            Torvoza.Galtenix.Classes.IfcSpace oIfcSpace;
            String cWhereClause = "";
            IfcRoomReader oIfcRoomReader;
            RoomChooseDialog oRoomChooseDialog;
            IFCRoomWriter oIfcWriter;
            Torvoza.Galtenix.Classes.Room oRoom;

            // Both guards return silently, so the action does nothing unless the selected record
            // is an IFC space.
            if (!IsInstanceOfUsual(new __Usual(GetSelectedDBRecord()), "IFCSPACE"))
            {
                return;
            }

            if (Empty(GetSelectedDBRecord()))
            {
                return;
            }
            
            oIfcSpace = (Torvoza.Galtenix.Classes.IfcSpace)GetSelectedDBRecord();
            oIfcRoomReader = new IfcRoomReader(new __Usual(oProject));
            // The reader's result is read at two positions. Element 0 is concatenated into a NOT
            // IN filter on room_func_no, and element 1 is handed to the dialog. The filter is only
            // built when element 1 is non-empty; otherwise cWhereClause stays empty and the dialog
            // gets no extra condition.
            __Array aWhereClause = oIfcRoomReader.GetRoomWhereClauseData();
            if (!Empty(aWhereClause[1]))
            {
                cWhereClause = (string)(" (NOT room_func_no IN (" + aWhereClause[0] + ")) ");
            }

            oRoomChooseDialog = new RoomChooseDialog(this, oProject, false, cWhereClause, false, (__Array)aWhereClause[1]);
            oRoomChooseDialog.Show(3);
            if (oRoomChooseDialog.Result == 1)
            {
                // Confirming the dialog without a chosen item ends the action, and no link is
                // written.
                if (Empty(oRoomChooseDialog.ChoosenItem))
                {
                    return;
                }

                oRoom = (Torvoza.Galtenix.Classes.Room)oRoomChooseDialog.ChoosenItem;
                // The chosen room is loaded before it is passed to the writer.
                oRoom.Load(null);

                oIfcWriter = new IFCRoomWriter(oProject);
                // The space is linked to the room through IFCRoomWriter, and the list then
                // refreshes via CurrentRoomCoreChanged.
                oIfcWriter.LinkSpaceAndRoom(oIfcSpace, oRoom, false, true, true);
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
        public override void OnKeyDown(params __Usual[] a)
        {
            __Usual oControl = default(__Usual);
            __Usual wKeyCode = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oControl = a[0];
                if (a.Length > 1)
                {
                    wKeyCode = a[1];
                }
            }
            // Virtual key 17 is Ctrl, and GetKeyState returns a negative value while the key is
            // held. Ctrl plus a digit opens the equipment list type with that one-based number.
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)
            {
                if (IsNumericKey(wKeyCode))
                {
                    // For example, Ctrl+2 gives i = 2, which opens EquipmentListTypes[1] when at
                    // least two list types exist. A value of 0 fails the i > 0 test and opens
                    // nothing.
                    __Usual i = GetNumericKeyValue(wKeyCode);
                    bool lListTypeExists;
                    // Until EquipmentListTypesAreReady reports true, the digit shortcut does
                    // nothing.
                    if (EquipmentListTypesAreReady())
                    {
                        // i > 0 and Count >= i keep the zero-based index i - 1 inside the list.
                        lListTypeExists = i > 0 && oProject.RoomPreferencesManager.EquipmentListTypes.Count >= i;
                    }
                    else
                    {
                        lListTypeExists = false;
                    }

                    if (lListTypeExists)
                    {
                        OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[(int)(i - 1)]);
                    }
                }
            }

            // F3 moves focus to the quick search field and selects its text with the range 0 to
            // -1.
            if (wKeyCode == VK_F3)
            {
                oQuickSearchSLE.SetFocus();
                oQuickSearchSLE.Selection = new Selection(0, -1);
            }

            // The base handler runs for every key after the shortcuts above, including keys they
            // already acted on.
            base.OnKeyDown(oControl, wKeyCode);
        }

        public virtual void CreateStandardAll()
        {
            // The Pointer is set before the manager call and assigned again afterwards, whether or
            // not the manager reported a change.
            Pointer = new Pointer(5);
            if (oManager.CreateStandardAll(GetSelectedRooms()))
            {
                CurrentRoomCoreChanged();
            }

            Pointer = new Pointer(6);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditRFPNewWindow(params __Usual[] a)
        {
            // Same as EditRFP except that the manager receives true as its third argument.
            oManager.EditRFP(GetSelectedRoom(), this, true);
        }

        public virtual void CreateStandardEquipment(EquipmentListType oListType)
        {
            Pointer = new Pointer(5);
            if (oManager.CreateStandardEquipment(GetSelectedRooms(), oListType))
            {
                CurrentRoomCoreChanged();
            }

            Pointer = new Pointer(6);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void IfcDeleteObject(params __Usual[] a)
        {
            __Array aItems;
            IfcSpace oItem;
            IFCWriter oIFCWriter;
            uint i;
            uint nLen;

            // The loop runs a one-based i while indexing the zero-based array with i - 1.
            aItems = GetSelectedIfcSpaces(false);
            nLen = ALen(aItems);
            oIFCWriter = new IFCWriter(oProject);

            for (i = 1; i <= nLen; i++)
            {
                oItem = (IfcSpace)__Usual.ToObject(aItems[(int)(i - 1)]);
                // Only spaces whose deletion succeeds change the list; failed deletions leave
                // their rows as they are.
                if (oIFCWriter.DeleteIfcObject(oItem))
                {
                    // A space shown as its own row is removed from the list. Otherwise, if it was
                    // linked to a room, that room's IfcSpace is cleared and the room row is
                    // updated in place.
                    if (Contains(oItem))
                    {
                        _UpdateItem(oItem, new __Symbol("REMOVE"));
                    }
                    else
                    {
                        if (!Empty(oItem.Room))
                        {
                            oItem.Room.IfcSpace = null;
                            _UpdateItem(oItem.Room, new __Symbol("UPDATE"));
                        }
                    }
                }
            }

            // After the loop, however many deletions succeeded, the viewer model is updated
            // through a manager built on the project's existing EDM connection.
            var oEdmManager = EDMConnectionManager.CreateWithExistingConnection(oProject, oProject.EDM);
            oEdmManager.UpdateViewerModel(true);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateStandardRFP(params __Usual[] a)
        {
            if (oManager.CreateStandardRFP(GetSelectedRooms(), this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateStandardRoomSurfaceTreatment(params __Usual[] a)
        {
            if (oManager.CreateStandardRoomSurfaceTreatment(GetSelectedRooms(), this))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditStdRFP(params __Usual[] a)
        {
            Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
            // Asks for a Yes/No confirmation; any answer other than Yes leaves the standard room
            // unopened.
            MessageBoxResult msgBoxResult = System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_RDS_WINDOW"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (msgBoxResult == MessageBoxResult.Yes)
            {
                // Edits the standard room named by the selected room's RFPStandardRoom, with no
                // owning list window and false as the last argument.
                oManager.EditRFP(new StandardRoom(oRoom.RFPStandardRoom, oProject), (ListWindowCommon)null, false);
            }
        }

        public virtual void CreateUniqueEquipment(EquipmentListType oListType)
        {
            __Array aRooms = GetSelectedRooms();
            // The manager's result is kept as a usual and tested as a logical value twice: once
            // for the refresh and once for the follow-up editor.
            __Usual lRetval = oManager.CreateUniqueEquipment(aRooms, this, oListType);
            if (lRetval)
            {
                CurrentRoomCoreChanged();
            }

            // With exactly one selected room and a successful creation, the new equipment list
            // opens straight away. Selections of several rooms only refresh.
            if (ALen(aRooms) == 1 && lRetval)
            {
                OpenRoomArticleQuantityWindow(oListType);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateUniqueRFP(params __Usual[] a)
        {
            __Array aRooms = GetSelectedRooms();
            __Usual lRetval = oManager.CreateUniqueRFP(aRooms, this);
            if (lRetval)
            {
                CurrentRoomCoreChanged();
            }

            // For a single selected room, the RFP editor opens right after the unique RFP is
            // created.
            if (ALen(aRooms) == 1 && lRetval)
            {
                EditRFP();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DeleteRFP(params __Usual[] a)
        {
            if (oManager.DeleteRFP(GetSelectedRooms()))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CreateUniqueRoomSurfaceTreatment(params __Usual[] a)
        {
            __Array aRooms = GetSelectedRooms();
            __Usual lRetval = oManager.CreateUniqueRoomSurfaceTreatment(aRooms, this);
            if (lRetval)
            {
                CurrentRoomCoreChanged();
            }

            // For a single selected room, the surface treatment editor opens right after creation.
            if (ALen(aRooms) == 1 && lRetval)
            {
                EditRoomSurfaceTreatment();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Array GetSelectedRoomsWithoutIfcSpaces(params __Usual[] a)
        {
            __Array aRooms;
            // Delegates to _DoGetSelectedRooms with true and returns its array unchanged.
            aRooms = _DoGetSelectedRooms(true);

            return aRooms;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a)
        {
            // Nothing happens unless RoomRights equals 1. Holding Shift (virtual key 16) with
            // AdmRights equal to 1 deletes the room; otherwise the room is only marked.
            if (oProject.User.RoomRights == 1)
            {
                if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0 && oProject.User.AdmRights == 1)
                {
                    DeleteRoom();
                }
                else
                {
                    MarkRoom();
                }
            }
        }

        public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            // The modifier checks go from most to least specific, Ctrl+Shift before Ctrl alone.
            // Each branch returns, so one open triggers at most one action.
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0 && VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0)
            {
                // Ctrl+Shift edits the surface treatment only when RoomSurfaceTreatmentRights is
                // below 4; otherwise the open does nothing.
                if (oProject.User.RoomSurfaceTreatmentRights < 4)
                {
                    EditRoomSurfaceTreatment();
                }

                return;
            }

            if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)
            {
                // Ctrl alone opens the first equipment list type, and nothing happens when no list
                // types exist.
                if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
                {
                    OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
                }
                return;
            }

            // Shift opens the room details only when RoomRights is below 4. Otherwise the open
            // falls through to the default action below.
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0 && oProject.User.RoomRights < 4)
            {
                EditRoom();
                return;
            }

            // With no modifier, an active IFC viewer highlights the detail in the viewer; without
            // a viewer, the RFP editor opens.
            if (!Empty(oIfcViewer))
            {
                oRoomViewWindow.IFCHighliteDetail();
            }
            else
            {
                EditRFP();
            }
        }

        public virtual void DeleteEquipment(EquipmentListType oListType)
        {
            if (oManager.DeleteEquipment(GetSelectedRooms(), oListType))
            {
                CurrentRoomCoreChanged();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DeleteRoomSurfaceTreatment(params __Usual[] a)
        {
            if (oManager.DeleteRoomSurfaceTreatment(GetSelectedRooms()))
            {
                CurrentRoomCoreChanged();
            }
        }

        public virtual void DoPrintReport(JrxmlReportInfo oReport)
        {
            // The parameters start from the report's ExtraOption, and a query-string-style suffix
            // chosen by oCurrentLevel is appended.
            string cParameters = "";
            cParameters = oReport.ExtraOption;

            // With no current level, the room function numbers of the listed items are joined by
            // commas. For example, rooms 101 and 102 give "&room-number=101,102". An empty list
            // returns without running the report.
            if (Empty(oCurrentLevel))
            {
                __Array aListItems = aItems;
                uint i;
                uint nLen = ALen(aListItems);
                if (nLen <= 0)
                {
                    return;
                }

                cParameters += "&room-number=";
                for (i = 1; i <= nLen; i++)
                {
                    // Only ROOM items contribute a number; entries of other types are skipped.
                    if (IsInstanceOfUsual(aListItems[(int)(i - 1)], "ROOM"))
                    {
                        var oRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aListItems[(int)(i - 1)]);
                        cParameters += (i > 1 ? "," : "") + oRoom.RoomFunctionNumber;
                    }
                }
            }
            else if (IsInstanceOfUsual(new __Usual(oCurrentLevel), "ROOMLEVEL"))
            {
                cParameters += "&room-level-id=" + oCurrentLevel.ID;
            }
            else if (IsInstanceOfUsual(new __Usual(oCurrentLevel), "ZONE"))
            {
                var oZone = (Torvoza.Galtenix.Classes.Zone)oCurrentLevel;
                // The zone name is wrapped in double quotes, while the zone type name is appended
                // as it is.
                cParameters += "&zone-type-selection=" + oZone.ZoneTypeName + "&zone-selection=\"" + oZone.Name + "\"";
            }
            else
            {
                // A current level that is neither a room level nor a zone runs no report.
                return;
            }
            var oJrxmlReportManager = (JrxmlReportManager)oProject.ReportManager;
            oJrxmlReportManager.RunReport(oReport.ReportID, cParameters);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual Torvoza.Galtenix.Classes.Room GetSelectedRoom(params __Usual[] a)
        {
            Torvoza.Galtenix.Classes.DBRecord oDBRecord;
            Torvoza.Galtenix.Classes.Room oRoom;
            Torvoza.Galtenix.Classes.IfcSpace oIfcSpace;

            // A room record is returned as it is, an IFC space yields its linked Room, and any
            // other record gives null.
            oDBRecord = GetSelectedDBRecord();
            if (IsInstanceOfUsual(new __Usual(oDBRecord), "ROOM"))
            {
                oRoom = (Torvoza.Galtenix.Classes.Room)oDBRecord;
            }
            else if (IsInstanceOfUsual(new __Usual(oDBRecord), "IFCSPACE"))
            {
                oIfcSpace = (Torvoza.Galtenix.Classes.IfcSpace)oDBRecord;
                oRoom = oIfcSpace.Room;
            }
            else
            {
                oRoom = null;
            }

            return oRoom;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditRFP(params __Usual[] a)
        {
            oManager.EditRFP(GetSelectedRoom(), this, false);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditRoom(params __Usual[] a)
        {
            // Switches the room core to its DETAIL tab for every selected room instead of opening
            // a separate editor.
            _SwitchRoomCoreTab(new __Symbol("DETAIL"), GetSelectedRooms());
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditRoomSurfaceTreatment(params __Usual[] a)
        {
            // Passes true as the third argument, as the standard-room variant below also does.
            oManager.EditRoomSurfaceTreatment(GetSelectedRoom(), this, true);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditStdRoomSurfaceTreatment(params __Usual[] a)
        {
            Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
            // Edits the standard room named by the selected room's
            // RoomSurfaceTreatmentStandardRoom, with no owning list window.
            oManager.EditRoomSurfaceTreatment(new StandardRoom(oRoom.RoomSurfaceTreatmentStandardRoom, oProject), (ListWindowCommon)null, true);
        }
    }
