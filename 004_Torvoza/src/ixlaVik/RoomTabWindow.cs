/*
 * Hosts the room detail pages in two tab controls, one for a single room and one for several rooms
 * at once, and points the inherited oTabControl at whichever is active. SetView swaps between
 * them, first running QueryClose so pending edits are settled. Load feeds one item into the single
 * view, and LoadMultiple feeds the unmarked rooms into the multiple view. Save wraps the base save
 * in change-list logging when the save button controller asks for it. When the project's zone item
 * reports a change, ZonesChanged rebuilds the detail tab in both controls and reloads the current
 * selection.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using Lib = Library.Functions;

namespace ixlaVik
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class RoomTabWindow : DbItemTabWindow
    {
        /// <summary>
        /// Tab control for editing one room; oTabControl refers to it while lSingleView is true.
        /// </summary>
        protected MyTabControl oSingleTab;
        /// <summary>
        /// Tab control for editing several rooms; its first page receives LoadMultiple calls.
        /// </summary>
        protected MyTabControl oMultipleTab;
        protected RoomItemListWindow oListWindow;
        protected RoomEquipmentInRFPListWindow oRoomEquipmentInRFPListWindow;
        /// <summary>
        /// True while the single-room tab control is the active one; only SetView changes it.
        /// </summary>
        protected bool lSingleView;
        protected SaveChangeListSplitButtonController oSaveButtonController;
        /// <summary>
        /// Gates whether re-enabling the tabs in Load and LoadMultiple also lifts read-only mode.
        /// </summary>
        protected bool lUserCanEdit = false;
        /// <summary>
        /// Handler attached to the zone top item; kept so Destroy can detach the same delegate.
        /// </summary>
        private PropertyChangedEventHandler oZoneEventHandler;

        public virtual void ChangeSelectionToArticle(IfcRoot oIfcRoot)
        {
            if (oRoomEquipmentInRFPListWindow != null)
            {
                oRoomEquipmentInRFPListWindow.ChangeSelectionToArticle(oIfcRoot);
            }
        }

        private void ZonesChanged(object oSender, PropertyChangedEventArgs e)
        {
            // Reacts only to a ZoneTopItem reporting LastChanged; all other property changes are
            // ignored.
            if (oSender.GetType() != typeof(ZoneTopItem) || e.PropertyName != "LastChanged")
            {
                return;
            }
            // Re-Build both Roomtabs
            RoomCoreDialog oRoomCoreDetailMulti;
            // Despite the variable names, this is the DETAIL page of the single tab, and the next
            // one is the DETAIL page of the multiple tab.
            oRoomCoreDetailMulti = (RoomCoreDialog)__Usual.ToObject(oSingleTab.GetTabPage(new __Symbol("DETAIL")));
            RoomCoreDialog oRoomCoreDetailSingle;
            oRoomCoreDetailSingle = (RoomCoreDialog)__Usual.ToObject(oMultipleTab.GetTabPage(new __Symbol("DETAIL")));

            // Both detail pages are closed through QueryClose before they are deleted, so their
            // pending edits are settled first.
            oRoomCoreDetailMulti.QueryClose();
            oRoomCoreDetailSingle.QueryClose();

            // Remember Selection
            __Usual selection = __Usual._NIL;
            __Symbol selectedTab;
            if (this.lSingleView)
            {
                // In single view the page's one Item is kept; in multiple view its Items array is
                // kept for LoadMultiple.
                selectedTab = (__Symbol)oSingleTab.SelectedTab;
                selection = new __Usual(oRoomCoreDetailMulti.Item);
            }
            else
            {
                selectedTab = (__Symbol)oMultipleTab.SelectedTab;
                selection = oRoomCoreDetailSingle.Items;
            }

            // Re-Create Tabs
            oSingleTab.DeleteTab(new __Symbol("DETAIL"));
            // The new dialog goes back in at position 1. Its third argument is false here and true
            // for the multiple tab, matching each control's mode.
            oSingleTab.InsertTab(1, new __Symbol("DETAIL"), Language.GetLang("LANG_ROOMCORE"),
                new RoomCoreDialog(this, new __Usual(oProject), false, false), 0);

            oSingleTab.SelectTab(selectedTab);

            oMultipleTab.DeleteTab(new __Symbol("DETAIL"));
            oMultipleTab.InsertTab(1, new __Symbol("DETAIL"), Language.GetLang("LANG_ROOMCORE"),
                new RoomCoreDialog(this, new __Usual(oProject), true, false), 0);

            oMultipleTab.SelectTab(selectedTab);

            // Only the control matching the current view stays visible after both have been
            // rebuilt.
            if (lSingleView)
            {
                oMultipleTab.Hide();
            }
            else
            {
                oSingleTab.Hide();
            }

            // Display proper measurements for active tab.
            if (lSingleView)
            {
                if (selection != __Usual._NIL)
                {
                    // Reloading puts the saved item or items into the freshly created detail
                    // pages.
                    this.Load(new __Usual((DBItem)__Usual.ToObject(selection)), false);
                }
            }
            else if (selection != __Usual._NIL)
            {
                this.LoadMultiple((__Array)selection);
            }
        }

        public virtual void ButtonSave(params __Usual[] a)
        {
            // The chosen save variant is recorded before saving, because Save reads
            // SaveUsingChangeList and SaveUsingLogNote from this controller.
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVE"));
            this.Save();
        }

        public virtual void ButtonSaveChangeList(params __Usual[] a)
        {
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVECHANGELIST"));
            this.Save();
        }

        public virtual void ButtonSaveNote(params __Usual[] a)
        {
            oSaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVENOTE"));
            this.Save();
        }

        public virtual void ShowIfcData(bool lShow)
        {
            if (oRoomEquipmentInRFPListWindow != null)
            {
                oRoomEquipmentInRFPListWindow.ShowIfcData(lShow);
            }
        }

        public virtual bool IsSingleView
        {
            get
            {
                return lSingleView;
            }
        }

        public override __Usual Destroy(params __Usual[] a)
        {
            if (oZoneEventHandler != null)
            {
                // Detaching the handler stops the zone item's event from holding a delegate into
                // this destroyed window.
                oProject.RoomPreferencesManager.GetZoneTopItem(true).PropertyChanged -= oZoneEventHandler;
                oZoneEventHandler = null;
            }

            __Usual c = base.Destroy();
            return c;
        }

        public override unsafe bool Load(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            __Usual i = __Usual._NIL;
            if (a != null)
            {
                if (a.Length > 0)
                {
                    e = a[0];
                }

                if (a.Length > 1)
                {
                    i = a[1];
                }
            }

            // Window redraw is frozen until the matching LockWindowUpdate(null) near the end, so
            // the tab and heading changes appear at once.
            Win32.LockWindowUpdate(this.Handle());
            if (RT.Empty(e))
            {
                oTabControl.SelectTab(new __Symbol("DETAIL"));
            }

            // Loading an item always switches to the single-room view first; SetView's result is
            // not checked here.
            this.SetView(false);
            bool l = base.Load(e, i);
            this._LoadPages(e, i);
            if (RT.Empty(e))
            {
                // With no item, the window becomes an inert placeholder: tabs disabled, read-only,
                // empty heading, save hidden.
                oTabControl.Disable();
                this.SetReadOnly(true);
                oHeading.TextValue = "";
                oSaveButtonController.Hide();
            }
            else if (Lib.Control_IsDisabled(oTabControl))
            {
                oSaveButtonController.Show();
                oTabControl.Enable();
                if (lUserCanEdit)
                {
                    this.SetReadOnly(false);
                }
                // The heading shows the room function number, a dash and the name, for example
                // "1.02 - Office".
                oHeading.TextValue = RT.AsString(RT.IVarGet(__Usual.ToObject(e), "RoomFunctionNumber") + (__Usual)" - " + RT.IVarGet(__Usual.ToObject(e), "NAME"));
            }
            else
            {
                oHeading.TextValue = RT.AsString(RT.IVarGet(__Usual.ToObject(e), "RoomFunctionNumber") + (__Usual)" - " + RT.IVarGet(__Usual.ToObject(e), "NAME"));
            }
            Win32.LockWindowUpdate(null);
            return l;
        }

        public virtual unsafe bool LoadMultiple(__Array aItems)
        {
            __Array aUnmarked = new __Array(new __Usual[0]);
            uint nCount = RT.ALen(aItems);
            // Walks the VO array from 1 to ALen and keeps only rooms that are not marked.
            for (uint nIndex = 1u; nIndex <= nCount; nIndex++)
            {
                Room oRoom = (Room)__Usual.ToObject(aItems.__GetElement((int)nIndex - 1));
                if (!oRoom.IsMarked)
                {
                    RT.AAdd(aUnmarked, oRoom);
                }
            }
            // If every room is marked (or none were given), the window is set to the same empty
            // state as Load with no item.
            if (RT.ALen(aUnmarked) == 0u)
            {
                oTabControl.Disable();
                this.SetReadOnly(true);
                oHeading.TextValue = "";
                oSaveButtonController.Hide();
                return false;
            }

            if (Lib.Control_IsDisabled(oTabControl))
            {
                oSaveButtonController.Show();
                oTabControl.Enable();
                if (lUserCanEdit)
                {
                    this.SetReadOnly(false);
                }
            }

            Win32.LockWindowUpdate(this.Handle());
            oHeading.TextValue = Language.GetLang("LANG_EDIT") + " " + RT.AsString(RT.ALen(aUnmarked)) + " "
                + RT.Lower(Language.GetLang("LANG_ROOMS"));
            // The rooms are passed to the first page only if the view switch succeeded. oItem is
            // then cleared, because no single item is current in multiple view.
            if (this.SetView(true))
            {
                RT.__InternalSend(oTabControl.GetTabPage(1), "LoadMultiple", new __Usual[] { aUnmarked });
                oItem = null;
            }
            Win32.LockWindowUpdate(null);
            // Returns false on both paths, whether or not the rooms were loaded.
            return false;
        }

        public virtual void NewItemAdded(DBItem oItem)
        {
            // The parameter hides the field oItem, so this method loads the new item without
            // setting the field.
            if (oTabControl.SelectedTab != (__Usual)new __Symbol("DETAIL"))
            {
                oTabControl.SelectTab(new __Symbol("DETAIL"));
            }
            this.SetView(false);
            if (RT.IsInstanceOfUsual(oTabControl.SelectedTabPage, "DBITEMDETAILWINDOW"))
            {
                DBItemDetailWindow oTSub;
                oTSub = (DBItemDetailWindow)__Usual.ToObject(oTabControl.SelectedTabPage);
                // Loads the new item into the detail page, and moves focus to its default control.
                oTSub.Load(oItem, true);
                oTSub.SetFocusInDefaultControl();
            }
            else
            {
                Lib.DebugOutput("ERROR: Tab window does not have a Detail pane of type DBItemDetailWindow!");
            }
        }

        public override __Usual Notify(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            __Usual i = __Usual._NIL;
            if (a != null)
            {
                if (a.Length > 0)
                {
                    e = a[0];
                }

                if (a.Length > 1)
                {
                    i = a[1];
                }
            }

            // An accompanying object is handled only for ADD, which inserts it into the list.
            // UPDATESELECTED is handled only when no object comes with it.
            if (oListWindow != null && !RT.Empty(i) && RT.IsObject(i))
            {
                if (e == (__Usual)new __Symbol("ADD"))
                {
                    oListWindow._UpdateItem((DBRecord)__Usual.ToObject(i), new __Symbol("ADD"));
                }
            }
            else if (oListWindow != null && e == (__Usual)new __Symbol("UPDATESELECTED"))
            {
                oListWindow.UpdateSelectedItems();
            }
            __Usual c = __Usual._NIL;
            return c;
        }

        public override __Usual QueryClose(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }

            bool lCanClose;
            Window oPage;
            bool lChanged = false;
            if (oTabControl != null)
            {
                int nTabCount = (int)oTabControl.TabCount;
                // Tab pages are numbered from 1; the scan stops at the first page exposing a true
                // HASCHANGED.
                for (int nTab = 1; nTab <= nTabCount; nTab++)
                {
                    oPage = (Window)__Usual.ToObject(oTabControl.GetTabPage(nTab));
                    if (oPage != null && RT.IsAccess(oPage, "HASCHANGED") && (bool)RT.IVarGet(oPage, "HASCHANGED"))
                    {
                        lChanged = true;
                        break;
                    }
                }
            }
            // Recorded before the base QueryClose runs.
            lLastQueryCloseDialogFired = lChanged;
            lCanClose = (bool)base.QueryClose(e);
            // AScanExact returns 0 when the item is not in the list, so only a listed, changed
            // item gets its row refreshed.
            if (lCanClose && lChanged && oItem != null && oListWindow != null
                && RT.AScanExact(oListWindow.Items, oItem) != 0u)
            {
                oListWindow._UpdateItem(oItem, new __Symbol("UPDATE"));
            }

            __Usual c = lCanClose;
            return c;
        }

        public override bool Save(params __Usual[] a)
        {
            ChangeListManager oChangeListManager = null;
            bool lResult;
            bool lLogging = false;
            bool lSaveUsingChangeList = oSaveButtonController.SaveUsingChangeList;
            bool lSaveUsingLogNote = oSaveButtonController.SaveUsingLogNote;
            // Either logging choice opens a change-list log first; if it cannot begin, nothing is
            // saved and false is returned.
            if (lSaveUsingChangeList || lSaveUsingLogNote)
            {
                oChangeListManager = (ChangeListManager)oProject.ChangeListManager;
                if (!oChangeListManager.BeginLogToChangeList(lSaveUsingLogNote, this))
                {
                    lResult = false;
                    return lResult;
                }

                lLogging = true;
            }

            // When the base save fails, the log is rolled back and false is returned.
            if (!base.Save())
            {
                if (lLogging)
                {
                    oChangeListManager.RollbackLogToChangeList();
                }

                lResult = false;
            }
            else if (lLogging)
            {
                // On the logging path the result comes from the commit, and the list rows are not
                // refreshed here.
                lResult = oChangeListManager.CommitLogToChangeList();
            }
            else
            {
                if (oItem != null && oListWindow != null)
                {
                    oListWindow.UpdateSelectedItems();
                }

                lResult = true;
            }
            return lResult;
        }

        public virtual __Symbol SelectedTab
        {
            get
            {
                return (__Symbol)oTabControl.SelectedTab;
            }
        }

        public virtual void SelectTab(__Symbol symName)
        {
            oTabControl.SelectTab(symName);
        }

        public virtual void ShowDropDownButtonMenu(params __Usual[] a)
        {
            oSaveButtonController.ShowDropDownButtonMenu();
        }

        public virtual bool SetView(bool lMultiple)
        {
            // Already in the requested mode: lSingleView true with lMultiple false (or false with
            // true) means no switch is needed.
            if (this.lSingleView != lMultiple)
            {
                return true;
            }

            // A refused QueryClose keeps the current view and reports failure to the caller.
            if (!(bool)this.QueryClose())
            {
                return false;
            }

            if (oTabControl != null)
            {
                oTabControl.Hide();
            }

            if (!lSingleView)
            {
                oTabControl = oSingleTab;
            }
            else
            {
                oTabControl = oMultipleTab;
                // Switching to multiple view sends LoadMultiple a null array to the first page
                // before it is shown.
                RT.__InternalSend(oTabControl.GetTabPage(1), "LoadMultiple", new __Usual[] { (__Array)null });
            }

            oTabControl.Show();
            // The flag is updated only after the swap, because the branch above depends on the old
            // value.
            lSingleView = !lMultiple;
            return true;
        }
    }
}
