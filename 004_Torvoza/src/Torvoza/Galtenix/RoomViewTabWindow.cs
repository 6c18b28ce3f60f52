/*
 * Shows a room-related item (room level, zone, zone top item, zone type, search result or IFC
 * object) and rebuilds its tab control to suit the kind of item. Load checks the item's runtime
 * type, picks a layout method, then sets the header and fixed icon and loads the room list, either
 * through the base load or directly from a search result. Each layout method first calls
 * _NeedToChangeLayout, which records the layout name and deletes every tab except ROOMLIST, so
 * tabs are rebuilt only when the layout changes. The standard-room actions read the selected
 * record from the selector tab that the zone layout creates and pass it to the project's
 * RoomManager. Focus, tab-key and IFC selection calls are passed on to the owning view window.
 */
using System.Windows.Forms;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using Vulcan.VO;
using Library;
using ProjectLibrary;
using Vulcan;
using System.Drawing;
using System.ServiceModel;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Windows;
namespace Torvoza.Galtenix
{
	// VIEW Window**
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public partial class RoomViewTabWindow : DbItemTabWindow
    {
        /// <summary>
        /// Owning view window that receives the focus, tab-key, IFC selection and status bar calls
        /// from this tab window.
        /// </summary>
        protected RoomViewWindow oViewWindow;
        /// <summary>
        /// Name of the last layout applied, compared by exact string equality in
        /// _NeedToChangeLayout; the shown values are "RoomListOnly", "RoomLevel", "zone" and
        /// "zonetype".
        /// </summary>
        protected string cCurrentLayout;
        protected RoomItemListWindow oRoomListWindow;
        /// <summary>
        /// Assigned only by _SetRoomLevelLayout when RoomRights is below 4; stays null otherwise,
        /// which is why NotifyShowIfcPropertiesChanged checks it.
        /// </summary>
        private RoomLevelAreaWindow oRoomLevelArea;
        /// <summary>
        /// Assigned only in _SetZoneLayout; every standard-room action below reads its selected
        /// record, so those actions depend on the zone layout having been built.
        /// </summary>
        private StandardRoomSelectorWindow oStdRoomListWindow;

        public virtual RoomItemListWindow RoomListWindow {
            get {
                return oRoomListWindow;
            }
        }

        public virtual string CurrentLayout {
            get {
                return cCurrentLayout;
            }
        }


        /// <summary>
        /// Used for search results and IFC items; after a layout change no tabs are appended, so
        /// only the ROOMLIST tab remains.
        /// </summary>
        public virtual void _SetRoomListOnlyLayout(params __Usual [] args)
        {
           // Alla skärmvyer ska stänga allt i Tabcontrollen som inte styrs via ZoneTypeTagList, RoomTypeTagList och RoomTagList
	        if (_NeedToChangeLayout("RoomListOnly"))
            {
                
            }
        }

        public virtual void ChildGotFocus(__Symbol symChildInFocus, object oSelectedObject)
        {
            oViewWindow.ChildGotFocus(symChildInFocus, oSelectedObject);
        }

        /// <summary>
        /// Passes true for the new-window argument, where EditRFP passes false.
        /// </summary>
        public virtual void  EditRFPNewWindow(params __Usual [] args)
        {
            var oRoomMgr = (RoomManager)(oProject.RoomManager);
            oRoomMgr.EditRFP((AbstractRoom)(oStdRoomListWindow.GetSelectedDBRecord()), oStdRoomListWindow, true); // New window
        } // EditRFPNewWindow



        /// <summary>
        /// Does nothing unless a standard room is selected and its equipment type for the given
        /// list type is greater than zero; the window then opens editable.
        /// </summary>
        public virtual void OpenRoomArticleQuantityWindow(EquipmentListType oListType)
        {
            var oRoomMgr = (RoomManager)(oProject.RoomManager);
            var oStdRoom = (StandardRoom)(oStdRoomListWindow.GetSelectedDBRecord());

            if (!(VulcanRTFuncs.Functions.Empty(oStdRoom)))
            {
                if (oStdRoom.EquipmentTypeFor(oListType) > 0)
                    oRoomMgr.OpenRoomArticleQuantityWindow((AbstractRoom)oStdRoom, oStdRoomListWindow, oListType, false); // Not read only
            }

        } // OpenRoomArticleQuantityWindow

        public virtual void SelectIfcArticles(__Array oIfcArticles)
        {
            oViewWindow.SelectIfcArticles(oIfcArticles);
        }

        /// <summary>
        /// Returns false and leaves the tabs as they are when the layout is already active.
        /// Otherwise it stores the new name, removes all other tabs and returns true, so each
        /// caller appends its tabs only on a real change.
        /// </summary>
        public virtual bool _NeedToChangeLayout(string cLayout)
        {
            if ((cCurrentLayout == cLayout))
            {
                return false;
            }
            else
            {
                cCurrentLayout = cLayout;

                // Tab indices are 1-based and the loop runs backwards so deleting a tab does not
                // shift the pages still to be visited. With ROOMLIST, A, B (count 3), it deletes B
                // at 3 and A at 2, then keeps ROOMLIST at 1.
                for (var iTabPage = oTabControl.TabCount; iTabPage >= 1; iTabPage -= 1)
                {
                    var cTabName = oTabControl.GetTabPageSymName(iTabPage);
                    if (cTabName != new __Symbol("ROOMLIST"))
                        oTabControl.DeleteTab(cTabName);
                }

                return true;
            }
        } // _NeedToChangeLayout

        public virtual void _SetRoomLevelLayout(params __Usual [] args)
        {
            // Alla skärmvyer ska stänga allt i Tabcontrollen som inte styrs via ZoneTypeTagList, RoomTypeTagList och RoomTagList
            if (!(_NeedToChangeLayout("RoomLevel")))
            {
            }
            else
            {
                // Tabs are added only for RoomRights below 4. With rights 3 all three tabs are
                // added but pictures and documents are read-only. With rights 4 or more only
                // ROOMLIST remains.
                if (oProject.User.RoomRights < 4)
                {
                    var oFunctionProgram = new FunctionProgramTopWindow(this, (Project)(oProject));
                    oTabControl.AppendTab(new __Symbol("FUNCTIONPROGRAM"), Language.Language.GetLang("LANG_FUNCTION_PROGRAM"), oFunctionProgram, 0);

                    var oPictureAndDocument = new PictureAndDocumentsTabPage(this, (Project)(oProject));

                    if (oProject.User.RoomRights > 2)
                    {
                        oPictureAndDocument.SetReadOnly(true);
                    }

                    oTabControl.AppendTab(new __Symbol("ROOMLEVELPICTUREANDDOCUMENT"), Language.Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), oPictureAndDocument, 0);

                    oRoomLevelArea = new RoomLevelAreaWindow(this, oProject, oViewWindow);
                    oTabControl.AppendTab(new __Symbol("ROOMLEVELAREA"), Language.Language.GetLang("LANG_AREA"), oRoomLevelArea, 0);

                    oTabControl.SelectAll();
                }

                // Then select tab on RoomList
                oTabControl.SelectTab(new __Symbol("ROOMLIST"));
            }
        } // _SetRoomLevelLayout




        /// <summary>
        /// When the layout is unchanged the empty branch runs and nothing else happens. On a change
        /// the rights check forms the else branch, and with RoomRights below 4 it adds the standard
        /// room selector and RFP tabs and then selects ROOMLIST.
        /// </summary>
        public virtual void _SetZoneLayout(params __Usual [] args)
        {
            // Alla skärmvyer ska stänga allt i Tabcontrollen som inte styrs via ZoneTypeTagList, RoomTypeTagList och RoomTagList
            if (!(_NeedToChangeLayout("zone")))
            {
            }
            else

            if (oProject.User.RoomRights < 4)
            {
                var oRFPZoneData = new RfpZoneDataTopWindow(this, (Project)(oProject));                
                oStdRoomListWindow = new StandardRoomSelectorWindow(this, new __Usual(oProject), true);
                oTabControl.AppendTab(new __Symbol("STANDARDROOMLIST"), Language.Language.GetLang("LANG_STANDARD_ROOMS"), oStdRoomListWindow, 0);
                oTabControl.AppendTab(new __Symbol("RFPZONEDATA"), Language.Language.GetLang("LANG_RFP"), oRFPZoneData, 0);

                // Then select tab on RoomList
                oTabControl.SelectTab(new __Symbol("ROOMLIST"));
            }
        }
        
        /// <summary>
        /// Hands the selected standard room to the view window for removal from its group.
        /// </summary>
        public virtual void RemoveStandardRoomFromGroup(params __Usual [] args)
        {
            var oRoom = (StandardRoom)oStdRoomListWindow.GetSelectedDBRecord();

            oViewWindow.RemoveStandardRoomFromGroup(oRoom);
        }
        
        /// <summary>
        /// Same as EditRFPNewWindow but passes false for the new-window argument.
        /// </summary>
        public virtual void EditRFP(params __Usual [] args)
        {
            var oRoomMgr = (RoomManager)(oProject.RoomManager);

            var oRoom = (AbstractRoom)oStdRoomListWindow.GetSelectedDBRecord();
            oRoomMgr.EditRFP(oRoom, oStdRoomListWindow, false);
        }
        
        public virtual void EditRoomSurfaceTreatment(params __Usual [] args)
        {
            var oRoomMgr = (RoomManager)(oProject.RoomManager);

            var oRoom = (AbstractRoom)oStdRoomListWindow.GetSelectedDBRecord();
            oRoomMgr.EditRoomSurfaceTreatment(oRoom, oStdRoomListWindow, true); // New window
        }

        /// <summary>
        /// Unlike the other layouts, the zone type layout adds its tab without a rights check. It
        /// inserts the tab at position 1 instead of appending it, and then leaves the new detail
        /// tab selected and repainted instead of ROOMLIST.
        /// </summary>
        public virtual void _SetZoneTypeLayout(params __Usual [] args)
        {
            // Alla skärmvyer ska stänga allt i Tabcontrollen som inte styrs via ZoneTypeTagList, RoomTypeTagList och RoomTagList
            if (!(_NeedToChangeLayout("zonetype")))
            {
            }
            else
            {

                var oZoneTypeDetail = new ZoneTypeDetailWindow(this, (Project)(oProject), oViewWindow);
                oTabControl.InsertTab(1, new __Symbol("ZONETYPEDETAIL"), Language.Language.GetLang("LANG_ZONE_TYPE"), oZoneTypeDetail, 0);

                oTabControl.SelectTab(new __Symbol("ZONETYPEDETAIL"));
                oZoneTypeDetail.RePaint();
            }
        }

        /// <summary>
        /// args are the item and an optional force-reload flag; missing entries stay NIL. An
        /// unknown item type shows an error, dumps the call stack and returns false before the
        /// tabs, header or icon are touched.
        /// </summary>
        public override bool Load(params __Usual [] args)
        {
            __Usual oItem = default(__Usual);
            __Usual lForceReload = default(__Usual);
            if (args != null)
            {
                if (args.Length > 0)
                    oItem = args[0];
                if (args.Length > 1)
                    lForceReload = args[1];
            }

            bool lReturn = false;
            SearchViewWindowResult oSearchResult = null;
            Vulcan.VO.Icon oIcon = null;

            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "SEARCHLEVELITEM"))
            {
                // Control has only one type of search controller
                return false; // Should not be possible to reach as SearchLevelItem cant have a child item
            }
            else
            {
                bool lStandardList = true;
                string cHeader = "";

                // Level items get the header "TypeText: Label", or just the label when TypeText is
                // empty; for example type "Zone" with label "A1" gives "Zone: A1". Other items
                // keep an empty header unless they are search results.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "LEVELITEM"))
                {
                    LevelItem oLevelItem = (LevelItem)__Usual.ToObject(oItem);
                    if (!(VulcanRTFuncs.Functions.Empty(oLevelItem.TypeText)))
                        cHeader = oLevelItem.TypeText + ": " + oLevelItem.Label;
                    else
                        cHeader = oLevelItem.Label;
                }

                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ABSTRACTROOMLEVEL"))
                {
                    _SetRoomLevelLayout();
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONE"))
                {
                    oIcon = new Vulcan.VO.Icon(new Resource_IDT_ZONES(), __Usual._NIL, 32, 32);
                    _SetZoneLayout();
                }

                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETOPITEM"))
                {
                    // A zone top item hides the tab control and skips loading the list, so Load
                    // returns false for it.
                    oTabControl.Hide();
                    lStandardList = false;
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETYPE"))
                {
                    oIcon = new Vulcan.VO.Icon(new Resource_IDT_ZONES(), __Usual._NIL, 32, 32);
                    _SetZoneTypeLayout();
                }
                
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "SEARCHVIEWWINDOWRESULT"))
                {
                    oSearchResult = (SearchViewWindowResult)__Usual.ToObject(oItem);
                    cHeader = Language.Language.GetLang("LANG_SEARCH") + ": " + oSearchResult.WhereConditionDescription;
                    // Set Icon
                    oIcon = new Vulcan.VO.Icon(new Resource_IDT_FIND(), __Usual._NIL, 32, 32);
                    // Set tabcontrol to SearchListWindow
                    _SetRoomListOnlyLayout();
                }

                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "IFCOBJECT") ||
                        VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "IFCINFOLEVELITEM") ||
                        VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
                {
                    oIcon = new Vulcan.VO.Icon(new Resource_IDT_IFC(), __Usual._NIL, 32, 32);
                    _SetRoomListOnlyLayout();
                }

                else
                {
                    new ErrorBox(__Usual._NIL, "Load with unknown item in RoomViewTabWindow:Load()" + VulcanRTFuncs.Functions.AsString(oItem)).Show();
                    global::Library.Functions.DebugCallStack();
                    return false;
                }

                if (!(VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETOPITEM")))
                    oTabControl.Show();

                if (lStandardList)
                {
                    if (VulcanRTFuncs.Functions.Empty(oSearchResult))
                    {
                        // Ordinary items go through the base load and then _LoadPages with the
                        // same arguments.
                        lReturn = base.Load(oItem, lForceReload);
                        this._LoadPages(oItem, lForceReload);
                    }
                    else
                    {
                        // A NIL force-reload flag counts as false here.
                        lReturn = oRoomListWindow.Load(oSearchResult, !lForceReload.IsNil && (bool)lForceReload);
                        // Empty oItem so reload works later
                        this.oItem = null;
                    }
                }

                // The status bar gets the list items only while ROOMLIST is the selected tab;
                // otherwise it gets null.
                if (oTabControl.SelectedTab == new __Symbol("ROOMLIST"))
                {
                    oViewWindow.UpdateRoomStatusBarInfo(oRoomListWindow.Items, false);
                }
                else
                {
                    oViewWindow.UpdateRoomStatusBarInfo(null, false);
                }

                oHeading.TextValue = cHeader;

                // Show FixedIcon
                if (VulcanRTFuncs.Functions.Empty(oIcon))
                    oFixedIcon.Hide();
                else
                {
                    oFixedIcon.SetIcon(oIcon);
                    oFixedIcon.Show();
                }

                return lReturn;
            }
        }

        public virtual __Symbol CurrentTab{
            get {
                return (__Symbol) (oTabControl.SelectedTab);
            }
        } // CurrentTab

        /// <summary>
        /// Sends SetFocus by name to the selected page only when both the tab control and its
        /// selected page are non-empty; always returns a NIL usual.
        /// </summary>
        public override __Usual SetFocus(params __Usual [] args)
        {
            // Dont use base, as manual and IFC standard child windows knows how to set focus
            if ((!(VulcanRTFuncs.Functions.Empty(oTabControl))) && (!(VulcanRTFuncs.Functions.Empty(oTabControl.SelectedTabPage))))
                VulcanRTFuncs.Functions.__InternalSend(oTabControl.SelectedTabPage, "SetFocus");

            return new __Usual();

        } // SetFocus

        /// <summary>
        /// args are the control and the direction flag, both NIL when missing, and they are passed
        /// unchanged to the view window.
        /// </summary>
        public virtual __Usual OnTabKey(params __Usual [] args)
        {
            __Usual oControl = default(__Usual);
            __Usual lNext = default(__Usual);
            if (args != null) {
			
                if (args.Length > 0)
                        oControl = args[0];
                if (args.Length > 1)
                        lNext = args[1];
                }

            oViewWindow.OnTabKey(oControl, lNext);
            
            return new __Usual();

        } // OnTabKey

        public virtual void SelectTabPage(string cTabName)
        {
            oTabControl.SelectTab(cTabName);
        }

        /// <summary>
        /// Visits every page (indices 1 to TabCount) and sets IFCVIEWER only on pages where that
        /// member can be assigned; other pages are skipped.
        /// </summary>
        public virtual void SetIfcViewer(IfcViewerWindow oViewer)
        {
            for (int i = 1; i <= oTabControl.TabCount; ++i)
            {
                Window oTabPage = (Window)__Usual.ToObject(oTabControl.GetTabPage(i));
          
                if ((VulcanRTFuncs.Functions.IsAssign((object) oTabPage, "IFCVIEWER")))
                    VulcanRTFuncs.Functions.IVarPut((object) oTabPage, "IFCVIEWER", new __Usual(oViewer));
   
            }
        }

        /// <summary>
        /// Same walk as SetIfcViewer, setting SHOWIFCDATA on the pages that accept it.
        /// </summary>
        public virtual void ShowIfcData(bool lShow)
        {
            for (int i = 1; i <= oTabControl.TabCount; ++i)
            {
                Window oTabPage = (Window)__Usual.ToObject(oTabControl.GetTabPage(i));
       
                if ((VulcanRTFuncs.Functions.IsAssign((object) oTabPage, "SHOWIFCDATA")))
                    VulcanRTFuncs.Functions.IVarPut((object) oTabPage, "SHOWIFCDATA", lShow);
     
            }
        }

        public override unsafe __Usual TabSelect(params __Usual [] args)
        {
            __Usual oCNE = default(__Usual);
            if (args != null) {
			
                if (args.Length > 0)
                        oCNE = args[0];
                }

            // Locks drawing of this window while the base class switches pages, and the call with
            // null releases the lock afterwards.
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

            base.TabSelect(oCNE);

            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

            return new __Usual();
        }

        /// <summary>
        /// Only the room level area tab is told about the change, and only when the room level
        /// layout has created it.
        /// </summary>
        public virtual void NotifyShowIfcPropertiesChanged()
        {
            if (oRoomLevelArea != null)
                oRoomLevelArea.NotifyShowIfcPropertiesChanged();
        }
    }
}
