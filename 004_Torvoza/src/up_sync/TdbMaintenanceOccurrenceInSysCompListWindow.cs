/*
 * Lists the maintenance routines linked to one system or component and lets the user link, unlink
 * and open them. Load stores the item in oItem, picks the join table by the item's runtime type,
 * and wraps each returned routine in a TdbMaintenanceConnection that becomes a row in Items.
 * AddMenuCommand, Delete and MenuInit all read oItem, so Load must run before them. MenuInit
 * enables adding and deleting only while oItem is set and editable.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;

namespace up_sync
{
    public class TdbMaintenanceOccurrenceInSysCompListWindow : DBRecordListWindow
    {
        /// <summary>
        /// The system or component whose routines are listed; Load sets it, and it is empty when
        /// Load was given an empty item.
        /// </summary>
        protected DBItem oItem;

        /// <summary>(oOwner, oProject); the context menu adds (1296) and deletes (1297) connections, as MenuInit enables them.</summary>
        public TdbMaintenanceOccurrenceInSysCompListWindow(params Usual[] a) : base(a)
        {
            oListView.ContextMenu = new global::ContextMenu(new Array(new Usual[] { 1296, 1297 }), oProject, 6, 2);
            // the routine of each connection row
            AddAccessColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new Vulcan.__Symbol("Maintenance"), new Vulcan.__Symbol("Name"), 250, "C", 1);
            BuildListView();
        }

        public virtual void AddMenuCommand()
        {
            // Without a loaded item there is nothing to link a routine to, so only a debug message
            // is written.
            if (Functions.Empty(oItem))
            {
                Library.Functions.DebugOutput((Usual)"ERROR: Empty item - nothing to add to");
            }
            else
            {
                // Column 2 is maintenance_routine, so the picker lists every routine sorted by its
                // routine text.
                var cSQL = "SELECT id, maintenance_routine FROM tdb_maintenance ORDER BY 2";
                var sq = new SQLQuery(oProject.Connection, cSQL, new Array());
                if (sq.Success)
                {
                    var pickDlg = new SelectMaintenanceDialog(this, oProject);
                    pickDlg.FillListView(sq);
                    pickDlg.Show(3);
                    // The query is closed only after FillListView has read its rows into the
                    // dialog.
                    sq.Close();
                    // Only a Result of 1 goes on to create a link; any other result leaves the
                    // list as it was.
                    if (pickDlg.Result == 1)
                    {
                        var nId = pickDlg.GetSelectedId();
                        if (!Functions.Empty(nId))
                        {
                            var maintenance = new TdbMaintenance(nId, oProject);
                            // The routine is loaded by its id before the link is built; a failed
                            // load, like a failed save of the connection, leaves the list
                            // unchanged.
                            if (maintenance.Load(null))
                            {
                                var oConn = new TdbMaintenanceConnection(oItem, maintenance, oProject);
                                if (oConn.Save())
                                {
                                    // The row is added only once the connection has been saved, so
                                    // the list shows only stored links.
                                    this.Add(oConn);
                               }
                            }
                        }
                    } 
                }
            }
        }

        public override void Delete(params Usual[] args)
        {
            // Users whose TdbRights value is above 2 cannot delete here, whatever the item's
            // state; for example, a value of 3 returns at once.
            if ((oProject.User.TdbRights > 2))
            {
                return;
            }
            // Connections are removed only while the loaded system or component is editable.
            if (oItem.Editable)
            {
                base.Delete();
            }
        }

        public virtual void OpenMenuCommand(params Usual[] args)
        {
            var oObj = this.GetSelectedDBRecord();
            // Only connection rows are opened; with no selection, or with another record type,
            // nothing happens.
            if (oObj is TdbMaintenanceConnection)
            {
                var oConn = (TdbMaintenanceConnection)oObj;
                TdbMaintenanceView oForm;
                var mgr = (TdbManager)oProject.TdbManager;
                // Under the Tida executable, the Tida variant of the view is used and centred over
                // the Tida application window; otherwise the plain view opens.
                if (mgr.RunningAsTidaExe)
                {
                    oForm = new TidaTdbMaintenanceView(oProject.ShellWindow, oProject, false);
                    Library.Functions.CenterWin(oForm, Usual._NIL, Usual._NIL, Usual._NIL, Usual._NIL, mgr.TidaAppWindow);
                }
                else
                {
                    oForm = new TdbMaintenanceView(oProject.ShellWindow, oProject, false);
                }
                // The view is filled with just this one routine rather than a search result.
                oForm.LoadMaintenance(oConn.Maintenance);
                oForm.Show();
            }
        }

        public virtual bool Load(DBItem oItem, bool lSavingFirst)
        {
            bool lRet;
            this.oItem = oItem;
            var aRet = new Array(); 
            if (Functions.Empty(oItem))
            {
                this.Items = new Array();
                lRet = true;
            }
            else
            {
                oPointer = new Pointer(5);
                // used_for is computed for each routine by a database function and is read along
                // with the routine's own columns.
                string cSQL =   "SELECT m.*, tdb_get_maintenance_used(m.id) AS used_for FROM tdb_maintenance m ";
                // The join table depends on the item's class: systems go through
                // tdb_maintenance_system and components through tdb_maintenance_component. Any
                // other class clears the list and fails.
                if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
                {
                    cSQL += " JOIN tdb_maintenance_system sys_m ON (m.id = sys_m.maintenance_id) WHERE sys_m.system_id = ? ";
                }
                else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
                {
                    cSQL += " JOIN tdb_maintenance_component comp_m ON (m.id = comp_m.maintenance_id) WHERE comp_m.component_id = ? ";
                }
                else
                {
                    Library.Functions.DebugOutput((Usual)"ERROR - wrong item: ", new __Usual(oItem));
                    this.Items = new Array();
                    return  false;
                }
                cSQL += " ORDER BY maintenance_interval, maintenance_routine ";
                // The single ? placeholder, in whichever join was chosen, is bound to the item's
                // ID.
                var sq = new SQLQuery(oProject.Connection, cSQL, new Array(new Usual[] { oItem.ID }), false);
                if (!sq.Success)
                {
                    sq.Close();
                    lRet = false;
                }
                else
                {
                    while (!sq.EOF)
                    {
                        TdbMaintenance oDBRec = new TdbMaintenance((int)sq.FieldGetByName("id"), oProject);
                        // Each routine is filled from the current row rather than by its own
                        // query.
                        oDBRec.Load(sq);
                        var oConn = new TdbMaintenanceConnection(oItem, oDBRec, oProject);
                        // Each row comes from an existing link in the join table, so each
                        // connection is marked as not new.
                        oConn.IsNew = false;
                        aRet.AAdd(oConn);
                        sq.Skip(1);
                    }
                    sq.Close();
                    this.Items = aRet;
                    oPointer = new Pointer(6);
                    lRet = true;
                }
            }
            return lRet;
        }

        public override Usual MenuInit(params Usual[] args)
        {
            Usual oMenuInitEvent = (args != null && args.Length > 0) ? args[0] : default(Usual);
            Usual uRet;
            if (!Functions.IsInstanceOfUsual(Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"), "_MENU"))
            {
                uRet = base.MenuInit(oMenuInitEvent);
            }
            else
            {
                var menu = (_Menu)Usual.ToObject(Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"));
                if (!Functions.Empty(oItem) && oItem.Editable)
                {
                    menu.EnableItem(1296);
                    menu.EnableItem(1297);
                }
                else
                {
                    menu.DisableItem(1296);
                    menu.DisableItem(1297);
                }
                uRet = base.MenuInit(oMenuInitEvent);
            }
            return uRet;
        }

    }
}
