/*
 * Shows and edits the equipment quantities that one standard room template holds for a single
 * equipment list type, and supplies the menu, tool bar, columns, note handling and copy and print
 * actions for it. The constructor builds the menu, sets the report id, draws the tool bar,
 * attaches the context menu and adds the columns before the list view is built. FillData loads a
 * room, syncs its yellow note and applies the user's write rights to the add, remove and save
 * controls. The note is saved before a new room is loaded, before saving and before closing, and a
 * saved note is reported to the owner.
 */
using System;
using System.Collections.Generic;

using Vulcan.Internal;
using Vulcan.Runtime;
using Vulcan.VO;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;


using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using GalteNix;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Works on oItem cast to StandardRoom throughout, so any item loaded into it must be a
    /// StandardRoom.
    /// </summary>
    public class StdRoomArticleQuantityWindow : AbstractRoomArticleQuantityWindow
    {
        /// <summary>
        /// Report id read by the print drop-down in DrawToolbar and by PrintReport, so the
        /// constructor sets it before drawing the tool bar.
        /// </summary>
        private int nEquipmentListReportId;

        [ClipperCallingConvention(new string[] { })]
        public virtual void CopyFromRoom(params __Usual[] a)
        {
            // Passes straight to the inherited _CopyFromRoom.
            this._CopyFromRoom();
        }
        public override void DoMenuInit(_Menu oMenu)
        {
            base.DoMenuInit(oMenu);
            // Item 1125 is enabled only when the menu being set up is the list's
            // ArticleStdQuantityMenu, not the window menu.
            if (!Functions.Empty(oMenu) && Functions.IsInstanceOf((_Menu)oMenu, "ARTICLESTDQUANTITYMENU"))
            {
                ((Menu)oMenu).EnableItem(1125);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            // The guard keeps a window without a note pane from reaching SaveNote, which calls
            // oNoteWindow directly.
            if (!Functions.Empty(this.oNoteWindow))
            {
                this.SaveNote();
            }
            __Usual functionResult = base.QueryClose();
            return functionResult;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void SaveNote(params __Usual[] a)
        {
            // The owner hears about the note only when Save reports success; NOTECHANGED is
            // preferred, and NOTIFY with CURRENTROOMCORECHANGED is used only if the owner lacks
            // it.
            if (this.oNoteWindow.Save())
            {
                if (Functions.IsMethod(__Usual.ToObject(Owner), "NOTECHANGED"))
                {
                    Functions.Send((__Usual)Owner, new __Symbol("NOTECHANGED"));
                }
                else if (Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
                {
                    Functions.Send((__Usual)Owner, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"));
                }
            }
        }
        private void DrawToolbar(Project oProject, _Menu oMenu)
        {
            _ToolbarWithIcons oTB = new _ToolbarWithIcons(oProject, 2);
            // The tool bar is stored on the window's Menu and read back into ToolBar, so Menu must
            // already be set, as the constructor does before calling this.
            Functions.IVarPut(__Usual.ToObject(Menu), "Toolbar", oTB);
            ToolBar = (ToolBar)Functions.IVarGet(__Usual.ToObject(Menu), "Toolbar");
            oTB.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
            oTB.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
            oTB.AppendSeperator();
            // Disk knappen
            oTB.AppendItemAID(1262, new Resource_IDT_DISC_BLUE(), oMenu);
            // The copy drop-down is added only when HasResponsibilityPermission with RespKey.NONE
            // is true for every responsibility; one false result hides it, and an empty list keeps
            // it.
            Boolean bRespHidden = true;
            foreach (String resp in oListType.Responsibilities)
            {
                if (!this.oProject.User.HasResponsibilityPermission(resp, RespKey.NONE))
                {
                    bRespHidden = false;
                }
            }
            if (bRespHidden)
            {
                Int32 nIdx = oTB.AppendItemParams(new __Symbol("NA"), Language.Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 3, 0, oMenu);
                ContextMenu oCM = new ContextMenu(new __Array(new __Usual[0]), oProject, 3, 2);
                oCM.AddAIDAndRegister(1098, oMenu);
                oCM.AddAIDAndRegister(1213, oMenu);
                oCM.AddAIDAndRegister(1212, oMenu);
                oTB.EnableButtonDropDown(nIdx, oCM, true);
            }
            oTB.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
            oTB.AppendSeperator();
            oTB.AppendItemAID(1077, new Resource_IDT_ADD(), oMenu);
            oTB.AppendItemAID(1078, new Resource_IDT_X(), oMenu);
            oTB.AppendItemAID(1082, new Resource_IDT_LOG(), oMenu);
            oTB.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);

            // Two print choices share the same report id: for list type id 7 the first adds
            // "&pictures=TRUE&equipment-list-selection=7", the second omits pictures and opens the
            // options dialog.
            List<JrxmlReportInfo> xReports = new List<JrxmlReportInfo>();

            string sName = "";
            sName = Language.Language.GetLang("LANG_EQUIPMENT_REPORT0");
            xReports.Add(new JrxmlReportInfo(nEquipmentListReportId, sName, "&pictures=TRUE&equipment-list-selection=" + this.oListType.Id.ToString()));
            sName = Language.Language.GetLang("LANG_MORE_OPTIONS");
            JrxmlReportInfo oRI = new JrxmlReportInfo(nEquipmentListReportId, sName, "&equipment-list-selection=" + this.oListType.Id.ToString());
            oRI.ShowOptionsDialog = true;
            xReports.Add(oRI);

            oTB.EnablePrintDropDown(1090, oMenu, xReports, JrxmlReportInfo.GetCustomEquipmentTemplateReports(this.oProject), true);
            this._DrawNextPrevMenus(2);
        }
        public override void FillData(DBItem oItem)
        {
            // An empty item leaves the window unchanged.
            if (Functions.Empty(oItem))
            {
            }
            else
            {
                base.FillData(oItem);
                StandardRoom oRoom = (StandardRoom)oItem;
                
                this.Caption = Language.Language.GetLang("LANG_STANDARD_ROOM") + @" - " + oListType.Name + @" - " + oRoom.RoomFunctionNumber + " - " + oRoom.Name;
                this.UpdateInfo(oRoom);
                // Saves any pending note of the previous room before the new room's note replaces
                // it.
                oNoteWindow.Save();
                oNoteWindow.Load(oRoom, false);

                // OpenYellowNote runs only when the note's presence and the pane's visibility
                // disagree: a note exists and the pane is hidden, or no note exists and the pane
                // is shown.
                if (!Functions.Empty(oRoom.Note) && !oNoteWindow.IsVisible() ||
                    Functions.Empty(oRoom.Note) && oNoteWindow.IsVisible())
                {
                    this.OpenYellowNote();
                }

                // With no responsibilities, editing depends on EquipmentRights ordering below
                // READ_ONLY; otherwise one responsibility with WRITE permission is enough.
                Boolean bAllowed = false;
                if (oListType.Responsibilities.Count == 0)
                {
                    bAllowed = oProject.User.EquipmentRights < RightsKey.READ_ONLY;
                }
                else
                {
                    foreach (String resp in oListType.Responsibilities)
                    {
                        if (oProject.User.HasResponsibilityPermission(resp, RespKey.WRITE))
                        {
                            bAllowed = true;
                        }
                    }
                }

                if (!bAllowed)
                {
                    // Read-only users lose items 1077 and 1078, the same ids as the add and remove
                    // tool bar buttons.
                    this.oMenu.DisableItem(1077);
                    this.oMenu.DisableItem(1078);

                    if (!Functions.Empty(oBD))
                    {
                        oBD.HideSaveButton();
                    }

                }
                else if (this.oListView.ItemCount > 0)
                {
                    // Index 1 selects the first row; it is skipped on an empty list.
                    this.oListView.SelectItem(1, true);
                }


            }
        }
        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] a)
        {
            // The note is saved ahead of the base save, so both are written in one Save call.
            this.SaveNote();
            bool functionResult = base.Save();
            return functionResult;
        }
        public override bool CheckListItemDesc(ListItemDesc oLID)
        {
            // The row filter is left entirely to IncludeItem with 2.
            var functionResult = oLID.IncludeItem(2);
            return functionResult;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void CopyFrom(params __Usual[] a)
        {
            {
                StandardRoom room = (StandardRoom)oItem;

                List<EquipmentListType> responsibilityList = new List<EquipmentListType>();
                responsibilityList.Add(oListType);

                // The selector offers only rooms for this window's list type; a Result of 1 means
                // a room was picked.
                var fsForm = new StandardRoomSelectorDialog (oProject.ShellWindow, oProject, true, true, responsibilityList, false, false);
                fsForm.Show(3);
                if (fsForm.Result == 1)
                {
                    var standardRoom = fsForm.GetSelectedItem;
                    // The ID text is turned into a number with Val, so an ID of "42" gives 42.
                    var standardRoomId = (Int32)Functions.Val(Functions.AsString(standardRoom.GetText(new __Symbol("ID"))));

                    room.CopyEquipmentFrom(standardRoomId,oListType);
                }

            }
            // Reloads the current room even when the dialog was cancelled, so the list shows the
            // copied equipment.
            FillData(oItem);
        }
        [ClipperCallingConvention(new string[] { })]
        public override void CopyTo(params __Usual[] a)
        {
            {
                StandardRoom room = (StandardRoom)oItem;

                List<EquipmentListType> responsibilityList = new List<EquipmentListType>();
                responsibilityList.Add(oListType);

                var fsForm = new StandardRoomSelectorDialog(oProject.ShellWindow, oProject, true, true, responsibilityList, false, false);
                fsForm.Show(3);
                if (fsForm.Result == 1)
                {
                    var standardRoom = fsForm.GetSelectedItem;
                    var standardRoomId = (Int32)Functions.Val(Functions.AsString(standardRoom.GetText(new __Symbol("ID"))));

                    // Copies this room's equipment to the chosen room; the current room is not
                    // reloaded afterwards.
                    room.CopyEquipment(standardRoomId,oListType);
                }

            }
        }

        [ClipperCallingConvention(new string[] { "oItem" })]
        public override __Usual FillDataItemSavingFirst(params __Usual[] a)
        {
            __Usual functionResult;
            __Usual xItem = default(__Usual);
            // With no argument xItem stays NIL.
            if (a != null && a.Length > 0)
            {
                xItem = a[0];
            }
            // Calls the base class's FillDataSavingFirst directly, not the override below.
            functionResult = (__Usual)(base.FillDataSavingFirst(xItem));
            return functionResult;
        }

        public override Boolean FillDataSavingFirst(__Usual xItem)
        {
            Boolean functionResult = false;
            // A numeric id is first made into a StandardRoom, so 42 loads room 42; any other value
            // is passed through unchanged.
            if (Functions.IsNumeric(xItem))
            {
                functionResult = base.FillDataSavingFirst(new __Usual(new StandardRoom((Int32)xItem, this.oProject)));
            }
            else
            {
                functionResult = base.FillDataSavingFirst(xItem);
            }
            return functionResult;
        }
        public override __Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra)
        {
            __Array functionResult;
            StandardRoom oRoom = (StandardRoom)oItem;

            // The sub-articles check box decides whether sub-articles are listed, and results are
            // limited to oListType.
            functionResult = oRoom.GetArticleOccurrences((bool)this.oShowSubArticlesCB.Value, oExtra, this.oListType);
            return functionResult;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            // The image list is filled before the items list is built from the columns.
            this.PopulateImageList();
            this.oItemsListWindow.BuildListView();
        }

        public override void PrintReport()
        {
            // Nothing is printed when no room is loaded.
            if (Functions.Empty(oItem))
            {
                return;
            }
            StandardRoom oRoom = (StandardRoom)oItem;
            JrxmlReportManager reports = (JrxmlReportManager)oProject.ReportManager;
            // The room number is the only parameter, so a room numbered 101 sends
            // "&room-number=101".
            reports.RunReport(this.nEquipmentListReportId, "&room-number=" + oRoom.RoomFunctionNumber);
        }
            /// <summary>
        /// The equipment of a room template for oListType: its menu (equipment group 3) and tool
        /// bar. The caller's last logical (RoomManager passes false) is not read anywhere the
        /// window's code shows; it is kept as lOption.
        /// </summary>
        public StdRoomArticleQuantityWindow(__Usual oOwner, Project oProject, __Usual lUseButtonWindow, EquipmentListType oListType, bool lOption)
            : base(oOwner, new __Usual(oProject), lUseButtonWindow, __Usual._NIL, oListType)
        {
            // The window menu uses equipment group 3, the same group passed to the context menu.
            this.oMenu = new _Menu(new __Usual(oProject), 3);
            this.Menu = this.oMenu;
            // The built-in template equipment report (JrxmlReportManager.RunReportShowDialog's 25: the templates chosen).
            this.nEquipmentListReportId = 25;
            // Needs Menu and nEquipmentListReportId already set, as the lines above do.
            DrawToolbar(this.oProject, this.oMenu);
            // The equipment list's context menu (DoMenuInit enables its items for the selection).
            this.oListView.ContextMenu = new ArticleStdQuantityMenu(new __Usual(oProject), 3);
            // The template's occurrence columns: article number, name and quantity.
            this.oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_ARTICLE_NO") + ":", new __Symbol("ARTICLENUMBER"), 12, "C", 1);
            // Name and quantity columns; the quantity column uses type "I" where the others use
            // "C".
            this.oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_NAME") + ":", new __Symbol("NAME"), 18, "C", 3);
            this.oItemsListWindow.AddSimpleColumn(Language.Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 5, "I", 3);
            // Built last, after every column has been added.
            this.BuildListView();
        }
}
}
