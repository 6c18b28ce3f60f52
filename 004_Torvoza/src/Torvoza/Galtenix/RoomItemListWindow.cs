/*
 * Builds the room list window's toolbar together with one shared _Menu that the toolbar's buttons
 * and drop-downs register their commands with. The menu is created first and set as the window
 * menu, then passed to most buttons, the open-with items, the search drop-down and the print
 * drop-down. A deleted-rooms checkbox and a quick-search edit are hosted as toolbar bands. The
 * open-with drop-down gets one entry per equipment list type, followed by three fixed commands.
 */
using System;
using System.Collections.Generic;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix;
	/// <summary>
	/// galteNix Room Schedule
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public partial class RoomItemListWindow : RoomListAndTabWindow {
		
	/// <summary>
	/// Read when the search drop-down is built, so that menu receives whatever value this field
	/// holds at that moment.
	/// </summary>
	protected RoomManager oManager;
	protected RoomViewWindow oRoomViewWindow;
	
	protected CheckBox oShowDeletedRoomsCB;
	protected CheckBox oShowIFCDataCB;
	protected SingleLineEdit oQuickSearchSLE;
	
	protected bool lSuspendSelectionChanged;
	protected Torvoza.Galtenix.Classes.LevelItem oCurrentLevel;
	protected Torvoza.Galtenix.Classes.SearchViewWindowResult oCurrentoAdvancedSearch;
	
	protected bool lShowDeletedRooms;
	protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oArchiCadLink;
	protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oRevitLink;

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual void _AddToolBar(params __Usual[] args) {
            _Menu loContextMenuQuickPrint;

            // The same menu instance is both the window menu and the one every later button and
            // menu item is registered with.
            this.Menu = loContextMenuQuickPrint = new _Menu(new __Usual(oProject), 888);
            
            _ToolbarWithIcons oToolbar;
            oToolbar = new _ToolbarWithIcons(oProject, 2);
            oToolbar.AppendItemAID(1059, new Resource_IDT_ADD(), loContextMenuQuickPrint);
            oToolbar.DisableItem(1059);
            
            int fId;
            // The returned button ID is kept so the open-with drop-down can be attached to this
            // button further down.
            fId = oToolbar.AppendItemParams(new __Symbol("OPEN"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OPEN") + "...", "", new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, loContextMenuQuickPrint);
            
            oToolbar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
            
            Torvoza.Galtenix.Library.EDMModelStoreConnectionParameters oEDMConParams;
            oEDMConParams = new Torvoza.Galtenix.Library.EDMModelStoreConnectionParameters(oProject);
            // The IFC button is added only when the connection parameters for this project report
            // that a reconnect is possible.
            if (oEDMConParams.CanReconnect) {
                oToolbar.AppendItemAID(1370, new Resource_IDT_IFC(), loContextMenuQuickPrint);
            }
            this.ToolBar = oToolbar;
            
            this.oShowDeletedRoomsCB = new CheckBox(this, 988, new Point(0, 0), new Dimension(20, 10));

            // The checkbox is placed on the toolbar as a named band with a localized label, not as
            // a normal button.
            oToolbar.AddBand(new __Symbol("DELETEDROOMBAND"), oShowDeletedRoomsCB, -1, 20, 20, Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_MARKED_ROOMS"));
            
            this.oQuickSearchSLE = new SearchSingleLineEdit(this, 777, new Point(0, 0), new Dimension(20, 150));
            oQuickSearchSLE.SetStyle(0x00800000u, false);
            oQuickSearchSLE.SetStyle(0x1000u, false);
            oQuickSearchSLE.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_ENTER_SEARCH_QUERY_PRESS_ENTER_ROOM");
            oQuickSearchSLE.SetCueBanner(Torvoza.Galtenix.Language.Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
            oToolbar.AddBand(new __Symbol("SEARCHBAND"), oQuickSearchSLE, -1, 120, 20, Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH"));
            
            // Counting starts at 1, so the first equipment list type gets "CTRL+1, CTRL+RETURN"
            // and later ones get CTRL+2, CTRL+3 and so on, e.g. the third type named X gets the
            // label "X\tCTRL+3".
            int liCounter;
            liCounter = 1;
            string lcKeyGesture;
            lcKeyGesture = "";


            ContextMenu oContextMenuOpenWith;
            // The same three IDs given here are registered with the shared menu by AID after the
            // loop.
            oContextMenuOpenWith = new ContextMenu(new __Array(new __Usual[] { 1041, 1027, 1166 }), oProject, 2, 3);

            Torvoza.Galtenix.Classes.Action oMenuItem;
            
            foreach (Torvoza.Galtenix.Classes.EquipmentListType oItemCargo in oProject.RoomPreferencesManager.EquipmentListTypes) {
                if (liCounter == 1) {
                    lcKeyGesture = "\tCTRL+1, CTRL+RETURN";
                } else {
                    lcKeyGesture = "\tCTRL+" + VulcanRTFuncs.Functions.AsString(liCounter);
                }
                
                // The tab separates the type name from the gesture text, and the list type object
                // itself is stored as the item's cargo.
                oMenuItem = oContextMenuOpenWith.AddItemWithCargo(oItemCargo.Name + lcKeyGesture, new __Symbol("OPENEQUIPMENTLIST"), 3, true, oItemCargo);
                // Each generated item is registered with the shared menu under its own AID and
                // hyperlabel.
                loContextMenuQuickPrint.RegisterItem(oMenuItem.AID, oMenuItem.HyperLabel);
                
                liCounter++;
            }
            
            loContextMenuQuickPrint.RegisterItemByAID(1041);
            loContextMenuQuickPrint.RegisterItemByAID(1027);
            loContextMenuQuickPrint.RegisterItemByAID(1166);
            
            // Uses the ID saved from the open button, so the filled open-with menu opens from that
            // button.
            oToolbar.EnableButtonDropDown(fId, oContextMenuOpenWith, true);

            int liThisId = 1292;
            oToolbar.AppendItemAID(liThisId, new Resource_IDT_FIND(), loContextMenuQuickPrint);
            // The search button's drop-down receives the room manager and the shared menu.
            oToolbar.EnableButtonDropDown(liThisId, new SearchDropDownMenu(oProject, 2, oManager, loContextMenuQuickPrint), false);

            
            // The print drop-down is offered a single report, the room list as pdf, with ID 2.
            List<Torvoza.Galtenix.Classes.JrxmlReportInfo> oReports = new List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
            oReports.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(2, Torvoza.Galtenix.Language.Language.GetLang("LANG_REPORT_ROOM_LIST") + " (pdf)"));

            oToolbar.EnablePrintDropDown(1090,	loContextMenuQuickPrint,	oReports,	null, true);
        }
	}
