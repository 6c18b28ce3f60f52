/*
 * Lists maintenance routines: all of them, those used in the current project, or those matching a
 * search. It also opens one routine in a tab window for editing. ShowAll, ShowAllInProject and
 * Search all go through _FillListView, which builds the SQL, loads each row into a TdbMaintenance,
 * and replaces aItems before refreshing the view. LoadMaintenance instead shows one given routine.
 * Properties opens TdbMaintenanceTabWindow with this view as its list, so saves there update the
 * rows here.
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
    public class TdbMaintenanceView : ListAndTabWindow
    {
        public TdbMaintenanceView(object oOwner, Project oProject, bool lFill = true) : base(new Usual(oOwner), new Usual(oProject), lFill)
        {
        }

        public virtual void _FillListView(string cSearchQuery, bool lLimitToProject)
        {
            SQLQuery oSQLQuery;
            var oSearchManager = new SearchManager();
            string cSQL = "";
            TdbMaintenance oDBRec;
            string cOrderBy = "";
            this.oPointer = new Pointer(5);
            Array aRet = new Array();
            // used_for comes from a database function for each routine and is the first sort key
            // below.
            cSQL  = "SELECT m.*, tdb_get_maintenance_used(m.id) AS used_for FROM tdb_maintenance m ";
            if (lLimitToProject == true)
            {
                // Single quotes in the project number are doubled because the value is pasted into
                // the SQL text; a number such as A'1 becomes A''1.
                string cProjectNumber = Convert.ToString(oProject.Number).Replace("'", "''");
                // A routine counts as part of the project when at least one linked system or at
                // least one linked component has that project_id.
                cSQL  = string.Concat(cSQL, string.Concat("WHERE (",
                                                           "EXISTS ( ",
                                                               "\tSELECT * FROM tdb_maintenance_system sys_m JOIN tdb_system sys ON (sys.id = sys_m.system_id) ",
                                                               "\tWHERE sys_m.maintenance_id = m.id AND sys.project_id = '", cProjectNumber, "') ",
                                                           "OR EXISTS ( ",
                                                               "\tSELECT * FROM tdb_maintenance_component comp_m JOIN tdb_component comp ON (comp.id = comp_m.component_id) ",
                                                               "\tWHERE comp_m.maintenance_id = m.id AND comp.project_id = '", cProjectNumber, "') ",
                                                           ") "));

            } 
            cOrderBy = "used_for, maintenance_routine, maintenance_interval ";
            if (!Functions.Empty(cSearchQuery))
            {
                // The search condition continues the project WHERE with AND, or starts its own
                // WHERE when there is none.
                if (lLimitToProject == true)
                {
                    cSQL = cSQL + " AND ";
                }
                else
                {
                    cSQL = cSQL + " WHERE ";
                }
                var oParm = oSearchManager;
                string cSQLPart = cSQL;
                int nSearchPhrases = 0;
                Array aFields = new Array("maintenance_routine", "maintenance_description", "responsible_staff");
                // SearchManager builds and runs the search over the routine, description and
                // responsible-staff columns and adds the ordering. An empty result from it ends
                // the fill with the list unchanged.
                oSQLQuery      = oParm.GetSearch(cSQLPart, nSearchPhrases, aFields, cSearchQuery, cOrderBy, oProject, (Vulcan.VO.Window)this, null);
                if (Functions.Empty(oSQLQuery))
                {
                    return;
                }
            }
            else
            {
                cSQL += " ORDER BY " + cOrderBy;
                oSQLQuery = new SQLQuery(oProject.Connection, cSQL, new Array(), false);
                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return;
                }
            }
            while (!oSQLQuery.EOF)
            {
                // Each row is loaded into its own TdbMaintenance, built with the row's id.
                oDBRec = new TdbMaintenance((int)oSQLQuery.FieldGetByName("id"), oProject);
                oDBRec.Load(oSQLQuery);
                aRet.AAdd(oDBRec);
                oSQLQuery.Skip(1);
            }
            oSQLQuery.Close();
            aItems = aRet;
            base.RefreshListView();
            // The search box is cleared after each fill that reaches this point.
            oSLE.TextValue = "";
            this.oPointer = new Pointer(6);
            oListView.SetFocus();
        }

        public virtual void AddMenuCommand()
        {
            var oMaintenance = new TdbMaintenance(0, oProject);
			base.Add(oMaintenance);
        }

        /// <summary>Opens the routine in its tab window (its details, its systems and components), which tells the list of its saves.</summary>
        public override DBRecord Properties(DBRecord oItem)
        {
            var oTabWindow = new TdbMaintenanceTabWindow(new Usual(oProject.ShellWindow), new Usual(oProject), new Usual(this));
            oTabWindow.Load(new Usual(oItem), false);
            oTabWindow.Show();
            // The tab window does the editing, so no record is returned here.
            return null;
        }

        public virtual void OpenLog(params Usual[] args)
        {
            LogViewWindowItem oRapport;
            DBRecord oObj = this.GetSelectedDBRecord();
            // With no selected record, no log window opens.
            if (Functions.Empty(oObj))
            {
                return;
            }
            this.Pointer = new Pointer(5);
            oRapport = new LogViewWindowItem(oProject.ShellWindow, oProject, "ENUM_LOG_VIEW_TYPE_TIDA", oObj);
            oRapport.Show();
            this.Pointer = new Pointer(6);
            return;
        }

        public override void ShowAll(params Usual[] args)
        {
            _FillListView("", false);
        }

        public virtual void ShowAllInProject(params Usual[] args)
        {
            _FillListView("", true);
        }

        public virtual void LoadMaintenance(TdbMaintenance oM)
        {
            this.aItems = new Array(new Usual[] { new Usual(oM) });
            base.RefreshListView();
            oListView.SetFocus();
        }

        public override void Search(string cSearch)
        {
            // Searches cover all routines, not only the current project's.
            _FillListView(cSearch, false);
        }

    }
}
