/*
 * Hosts RfpZoneDataWindow in a tab page wrapper and adds its menu and toolbar the first time an
 * item is loaded. Users whose RoomRights is 2 or lower get a save button with a drop-down for
 * plain save, save with change list logging and save with a note. All three go through
 * DoButtonSave, which wraps Save in a begin/commit/rollback sequence on the change list when
 * logging. Printing sends the current zone's type and name to a PDF report, and ShowRFPLogWindow
 * opens a log view for the current zone.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza;
using System.Collections.Generic;

namespace Torvoza.Galtenix
{
    public class RfpZoneDataTopWindow : DynFlatTabPageWrapper
    {
        /// <summary>
        /// Created only when the user may save; otherwise it stays null.
        /// </summary>
        protected SaveDropDownMenu oSaveDDMenu;

        public RfpZoneDataTopWindow(Window oOwner, Project oProject) : base(new __Usual(oOwner))
        {
            this.oProject = oProject;
            // The flat window does the loading and editing, and this wrapper adds toolbar, saving
            // and printing around it.
            this.oFlatWindow = new RfpZoneDataWindow(this, oProject);
            this.SetPaneClient(oFlatWindow, 1);
        }

        [ClipperCallingConventionAttribute( new string[] { })]
        public override void _AddToolbar(params __Usual[] a)
        {
            // Load calls this on every load, so the flag ensures the menu and toolbar are built
            // only once.
            if (base.lToolbarAdded)
                return;

            base.lToolbarAdded = true;
            _Menu oMenu = new _Menu(new __Usual(this.oProject),
            new __Usual(888));
            this.Menu = new __Usual(oMenu);
            
            // Same RoomRights threshold that RfpZoneDataWindow uses, where a value above 2 makes
            // the pane read-only.
            bool lCanOverWrite = this.oProject.User.RoomRights <= 2;
            _DropDownToolBar oTB = new _DropDownToolBar(new __Usual(oProject), new __Usual(2));

            int nSavePos = 0;
            if (lCanOverWrite)
                nSavePos = oTB.AddItem("dummy text", "", new __Symbol("DUMMYMETHOD"), 3, 2, 14);

            oTB.AppendItem(new __Usual(1090));
            oTB.AppendItemAndRegister(1040, oMenu);
            
            this.ToolBar = new __Usual(oTB);

            if (lCanOverWrite)
            {
                this.oSaveDDMenu = new SaveDropDownMenu(oProject, 2, oMenu, oTB, nSavePos, "force-log-to-change-list-rfp");
                oTB.EnableButtonDropDown(nSavePos, this.oSaveDDMenu, false);
                // Applies the default action that the drop-down menu itself reports.
                this.oSaveDDMenu.SetDefaultAction(oSaveDDMenu.GetDefaultActionSym());
            }

            List<JrxmlReportInfo> oPrintFormats = new List<JrxmlReportInfo>();
            JrxmlReportInfo oPrintPDF = new JrxmlReportInfo(67, "PDF");
            oPrintFormats.Add(oPrintPDF);

            // The print button offers a single PDF format.
            oTB.EnablePrintDropDown(1090, oMenu, oPrintFormats, null, true); 

        }

        [ClipperCallingConventionAttribute( new string[] { })]
        public virtual void ButtonSave(params __Usual[] a)
        {
            this.DoButtonSave(false, false);
            return;
        }

        [ClipperCallingConventionAttribute( new string[] { })]
        public virtual void ButtonSaveChangeList(params __Usual[] a)
        {
            this.DoButtonSave(true, false);
            return;
        }

        [ClipperCallingConventionAttribute( new string[] { })]
        public virtual void ButtonSaveNote(params __Usual[] a)
        {
            this.DoButtonSave(false, true);
            return;
        }

        /// <summary>
        /// Flag combinations: (false,false) saves plainly and makes that the default; (true,false)
        /// logs to the change list and makes that the default; (false,true) logs a note and leaves
        /// the default unchanged. Returns false if logging cannot begin or if Save fails.
        /// </summary>
        public virtual bool DoButtonSave(bool lChangeList, bool lLogNote)
        {
            if (lChangeList)
            {
                this.oSaveDDMenu.SetDefaultAction(new __Symbol("BUTTONSAVECHANGELIST"));
            }
            else if (!lLogNote)
            {
                this.oSaveDDMenu.SetDefaultAction(new __Symbol("BUTTONSAVE"));
            }
            bool lReturn;
            bool lChangeListLogged = false;
            if (lChangeList || lLogNote)
            {
                ChangeListManager oChangelistManager = (ChangeListManager)this.oProject.ChangeListManager;
                // Logging begins before the save; if it cannot begin, nothing is saved.
                if (!oChangelistManager.BeginLogToChangeList(lLogNote, this))
                {
                    return false;
                }
                lChangeListLogged = true;
            }
            
            if (!this.Save())
            {
                // A failed save rolls back the log that was begun.
                if (lChangeListLogged)
                {
                    ((ChangeListManager)this.oProject.ChangeListManager).RollbackLogToChangeList();
                }
                lReturn = false;
            }
            else if (lChangeListLogged)
            {
                // The result also depends on the commit, so a successful save followed by a failed
                // commit returns false.
                lReturn = ((ChangeListManager)this.oProject.ChangeListManager).CommitLogToChangeList();
            }
            else
                lReturn = true;
            return lReturn;
        }

        public virtual bool Load(DBItem oItem, bool lForceReload)
        {
            // Calling this here makes the toolbar appear with the first load; its guard makes
            // repeated calls harmless.
            this._AddToolbar();
            bool lReturn;
            // Reference comparison: the same item is not reloaded unless lForceReload is set.
            if (this.oCurrentItem == oItem && !lForceReload)
            {
                lReturn = true;
            }
            else
            {
                this.oCurrentItem = (LevelItem) oItem;
                // Passes true to the flat window's Load, whose second parameter is named
                // lSavingFirst.
                lReturn = this.oFlatWindow.Load(oItem, true);
            }
            return lReturn;
        }

        public override void PrintReport(JrxmlReportInfo oReport)
        {
            string cParams = "";
            JrxmlReportManager oReportManager;
            
            Zone oZone;
            
            oZone = (Zone) this.oCurrentItem;
            // For zone type "A" and zone "B" this builds
            // "&zone-type-selection=A&zone-selection=B".
            cParams = "&zone-type-selection=" + VulcanRTFuncs.Functions.AsString(oZone.ZoneTypeName) + "&zone-selection=" + VulcanRTFuncs.Functions.AsString(oZone.Name);
			oReportManager = (JrxmlReportManager)this.oProject.ReportManager;
			oReportManager.RunReport(oReport.ReportID, cParams);

            return;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void ShowRFPLogWindow(params __Usual[] a)
        {
			// Does nothing when no item has been loaded yet.
			if (!VulcanRTFuncs.Functions.Empty(new __Usual(this.oCurrentItem)))
            {
				LogViewWindowItem oWindow = new LogViewWindowItem(new __Usual(this.oProject.ShellWindow), new __Usual(this.oProject), new __Usual("ENUM_LOG_VIEW_TYPE_ZONE"), new __Usual(this.oCurrentItem));
				oWindow.Show();
			}
			return;
        }
    }
}
