extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Npgsql;
using Torvoza.Galtenix.Library;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;
using SWF = System.Windows.Forms;

namespace Galtenix.Tests
{
    [Collection("EDM store")] // the room list's IFC data-view test sets EDMI_STANDIN_HOME, which is process-wide
    public partial class Part004Tests
    {
        /// <summary>The test database (GALTENIX_TEST_DB); every test class uses this one (using static Part004Tests).</summary>
        internal static readonly NpgsqlConnectionStringBuilder TestDb = new NpgsqlConnectionStringBuilder(
            Environment.GetEnvironmentVariable("GALTENIX_TEST_DB") ?? "Host=localhost;Port=5432;Database=galtenix;Username=galtenix_admin;Password=galtenix");

        internal static cSQLConnection Connect()
        {
            var connection = new cSQLConnection();
            Assert.True(connection.ConnectAllParams("tests", TestDb.Username, TestDb.Password, TestDb.Host + ":" + TestDb.Port, TestDb.Database), connection.Error?.Message);
            return connection;
        }

        internal static Project OpenProject(string cNumber)
        {
            AppData appData;
            return OpenProject(cNumber, out appData);
        }

        /// <summary>
        /// Project cNumber joined the way the login does it (014 LoginViewModel.InitAppData, then
        /// ReadPrefsFromDbAndRegistry, AppData.LoadProjects): connection, app data, the user's rights row, preferences, the visible projects.
        /// </summary>
        internal static Project OpenProject(string cNumber, out AppData appData)
        {
            var connection = Connect();
            appData = new AppData(connection, TestDb.Host, TestDb.Database);
            var q = new SQLQuery(connection, "SELECT * FROM users WHERE username=?", new __Array(new __Usual[] { TestDb.Username }));
            Assert.True(q.Success && !q.EOF);
            appData.CurrentUser = new User(TestDb.Username, q.FieldGetIntByName("administrator_rights"), q.FieldGetIntByName("room_rights"),
                q.FieldGetIntByName("equipment_rights"), q.FieldGetIntByName("tender_rights"), q.FieldGetIntByName("room_surface_treatment_rights"),
                q.FieldGetIntByName("tdb_rights"), q.FieldGetIntByName("consignation_rights"), q.FieldGetIntByName("its_rights"),
                q.FieldGetIntByName("condition_rights"), q.FieldGetIntByName("modelstore_rights"), TestDb.Password);
            q.Close();
            appData.ReadPrefsFromDbAndRegistry();
            appData.LoadProjects();
            for (int i = 0; i < (int)appData.Projects.Count; i++)
            {
                var project = (Project)__Usual.ToObject(appData.Projects.__GetElement(i));
                if (project.Number == cNumber)
                    return project;
            }
            return null;
        }

        /// <summary>
        /// The project window as Login leaves it (its WPF window cannot open here): the app data and the user on the
        /// control, then the managers of the chosen project and the actions; dialogs answer DialogAnswer.
        /// </summary>
        private static global::ProjectWindow ProjectWindowBehindTheLogin(AppData appData, Project project)
        {
            ixlaVik.GaltenixAppControl control;
            return ProjectWindowBehindTheLogin(appData, project, out control);
        }

        private static global::ProjectWindow ProjectWindowBehindTheLogin(AppData appData, Project project, out ixlaVik.GaltenixAppControl control)
        {
            control = (ixlaVik.GaltenixAppControl)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ixlaVik.GaltenixAppControl));
            var eFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(ProjectLibrary.AppControl).GetField("oAppData", eFlags).SetValue(control, appData);
            typeof(ProjectLibrary.AppControl).GetField("oLoggedInUser", eFlags).SetValue(control, project.User);
            control.InitManagers(project);
            appData.InitActions();
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            return new TestProjectWindow(control, project);
        }

        /// <summary>The project window, whose close ends the app data (temp folder, connection, registry) as the client's does; the test's connection is then opened again for its clean-up.</summary>
        private class TestProjectWindow : global::ProjectWindow
        {
            public TestProjectWindow(ProjectLibrary.AppControl control, Project project) : base(__Usual._NIL, control, project) { }

            public override __Usual Close(params __Usual[] a)
            {
                __Usual u = base.Close(a);
                if (!Project.Connection.Connected)
                    Project.Connection.Connection.Open();
                return u;
            }
        }

        private static string Description(Project project, int nRoomId)
        {
            var q = new SQLQuery(project.Connection, "SELECT description FROM room WHERE id=?", new __Array(new __Usual[] { nRoomId }));
            string cDescription = q.EOF ? null : q.FieldGetStringByName("description");
            q.Close();
            return cDescription;
        }

        /// <summary>
        /// A room saved "using change list" (ChangeListManager, as RoomTabWindow.Save does it) is undone by a
        /// rollback, kept by a commit, and the commit leaves the trigger's log row of the change; a cancelled
        /// question starts nothing.
        /// </summary>
        [Fact]
        public void RoomSaveUnderChangeListRollsBackOrCommits()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            // The test's own room, on a level of its own.
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nRoomId = NewRoom(project, unique).ID;
            string cOld = Description(project, nRoomId);
            string cNew = "p004 test " + Guid.NewGuid().ToString("N");
            var oManager = new global::Torvoza.Galtenix.Classes.ChangeListManager(project);
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            try
            {
                // Cancel: nothing starts.
                VulcanVOGUIClasses.Functions.DialogAnswer = 2;
                Assert.False(oManager.BeginLogToChangeList(true, null));

                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Assert.True(oManager.BeginLogToChangeList(true, null));
                var room = new Room(nRoomId, project);
                Assert.True(room.Load(null));
                room.Description = cNew;
                Assert.True(room.Save());
                oManager.RollbackLogToChangeList();
                Assert.Equal(cOld, Description(project, nRoomId));

                Assert.True(oManager.BeginLogToChangeList(false, null));
                room = new Room(nRoomId, project);
                Assert.True(room.Load(null));
                room.Description = cNew;
                Assert.True(room.Save());
                Assert.True(oManager.CommitLogToChangeList());
                Assert.Equal(cNew, Description(project, nRoomId));
                var qLog = new SQLQuery(project.Connection, "SELECT count(*) AS n FROM log_room WHERE room=? AND field=? AND new_value=?",
                    new __Array(new __Usual[] { nRoomId, "description", cNew }));
                Assert.Equal(1, qLog.FieldGetIntByName("n"));
                qLog.Close();
            }
            finally
            {
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "UPDATE room SET description=? WHERE id=?", new __Array(new __Usual[] { cOld, nRoomId }), new __Array(new __Usual[] { true, false })).Close();
            }
        }

        /// <summary>
        /// The room module's tool bar opens the room name editor: a name added in its
        /// name list (menu Add) and listed again (refresh, 1271) counts its room, which the room pane lists as the name is
        /// chosen; a description added to the name and renamed there (Edit) is renamed in the rooms having the name and
        /// the old description, not in a room of another name; the name renamed there (Edit) is its room's name, and a
        /// read-only user's Edit asks nothing; the room pane's menu gives the room another name added there, chosen in its dialog.
        /// </summary>
        [Fact]
        public void RoomNameEditorListsANamesRoomsAndRenamesThem()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cName = "Name " + unique, cOld = "Desc " + unique, cNew = "Desc2 " + unique;
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            Room named = Room.Create(level), other = Room.Create(level);
            named.Name = cName;
            other.Name = "Other " + unique;
            named.Description = other.Description = cOld;
            Assert.True(named.Save() && other.Save());
            var window = ProjectWindowBehindTheLogin(appData, project);
            // The list's context menu as it opens, its item cCaption chosen.
            Action<Torvoza.Galtenix.Classes.ListWindowCommon, string> fnChoose = (list, cCaption) =>
            {
                var menu = (global::_Menu)list.ListView.ContextMenu;
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == cCaption).PerformClick();
            };
            Func<Torvoza.Galtenix.Classes.ListWindowCommon, string[][]> fnRows = list => ((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>()
                .Select(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(t => t.Text).ToArray()).ToArray();
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var module = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                var before = window.Form.MdiChildren;
                module.RoomListWindow.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>())
                    .Single(i => i.ToolTipText == Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME")).PerformClick();
                var editor = Assert.IsType<global::RoomNameEditorViewWindow>(FromSurface(window.Form.MdiChildren.Except(before).Single()));
                var names = (global::RoomNameListEditorWindowName)__Usual.ToObject(editor.GetPaneClient(1));
                var descs = (global::RoomNameListEditorWindowDesc)__Usual.ToObject(editor.GetPaneClient(2));
                var rooms = (global::RoomNameOccurrenceListWindow)__Usual.ToObject(editor.GetPaneClient(3));
                AnswerNextDialog(cName);
                fnChoose(names, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"));
                fnChoose(names, ((global::_Menu)names.ListView.ContextMenu).HyperLabel(1271).Caption);
                int nRow = Array.FindIndex(fnRows(names), r => r[0] == cName);
                Assert.Equal("1", fnRows(names)[nRow][2]);
                names.ListView.SelectItem(nRow + 1);
                Assert.Equal(new[] { project.Name, named.RoomFunctionNumber, cName, cOld }, fnRows(rooms).Single());
                AnswerNextDialog(cOld);
                fnChoose(descs, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"));
                descs.ListView.SelectItem(1);
                AnswerNextDialog(cNew);
                fnChoose(descs, Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"));
                Assert.Equal(cNew, Description(project, named.ID));
                Assert.Equal(cOld, Description(project, other.ID));
                names.ListView.SelectItem(nRow + 1);
                AnswerNextDialog("Renamed " + unique);
                fnChoose(names, Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room WHERE id=? AND name=?", named.ID, "Renamed " + unique));
                // A user with read-only room rights is not asked for a new name: Edit renames nothing.
                bool lAsked = false;
                int nRights = project.User.RoomRights;
                EventHandler onAsk = (s, e) =>
                {
                    foreach (SWF.Form f in SWF.Application.OpenForms)
                        if (f.Modal && f.Visible) { lAsked = true; f.Close(); return; }
                };
                project.User.RoomRights = 3;
                SWF.Application.Idle += onAsk;
                try { fnChoose(names, Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT")); }
                finally { SWF.Application.Idle -= onAsk; project.User.RoomRights = nRights; }
                Assert.False(lAsked);
                // The room pane's menu gives the chosen room another listed name (SelectRoomNameDialog).
                AnswerNextDialog("Other " + unique);
                fnChoose(names, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"));
                // The added name is the one selected: the room's name is chosen again.
                names.ListView.SelectItem(Array.FindIndex(fnRows(names), r => r[0] == "Other " + unique) + 1, false);
                names.ListView.SelectItem(Array.FindIndex(fnRows(names), r => r[0] == "Renamed " + unique) + 1);
                rooms.ListView.SelectItem(1);
                WhenDialogOpens(f =>
                {
                    var box = AllControls(f).OfType<SWF.ComboBox>().First();
                    box.SelectedIndex = box.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf("Other " + unique);
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                fnChoose(rooms, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room WHERE id=? AND name=?", named.ID, "Other " + unique));
                // The room module closed (a room's detail page open) and opened again, a name added in the editor is listed.
                Assert.True(module.RoomListWindow.Load(level, true));
                module.RoomListWindow.ListView.SelectItem(1);
                ChooseFromListMenu(module.RoomListWindow, 1041);
                module.Form.Close();
                window.OpenRoomViewWindow();
                Assert.NotSame(module, window.GetModule("ROOMVIEW"));
                AnswerNextDialog("Gallery " + unique);
                fnChoose(names, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"));
                Assert.Contains(fnRows(names), r => r[0] == "Gallery " + unique);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM room_name_description WHERE name IN (?, ?, ?, ?)", cName, "Renamed " + unique, "Other " + unique, "Gallery " + unique);
                Exec(project, "DELETE FROM room_name WHERE name IN (?, ?, ?, ?)", cName, "Renamed " + unique, "Other " + unique, "Gallery " + unique);
            }
        }

        /// <summary>
        /// The log of a room template (RoomManager opens it with ENUM_LOG_VIEW_TYPE_STANDARD_ROOM) lists the
        /// rename its trigger logged, old and new name, and nothing of another template.
        /// </summary>
        [Fact]
        public void RoomTemplateLogListsItsRename()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var other = new StandardRoom(0, project);
            other.Name = "Other " + unique;
            Assert.True(other.Save());
            var template = new StandardRoom(0, project);
            template.Name = "Template " + unique;
            Assert.True(template.Save());
            template.Name = "Renamed " + unique;
            Assert.True(template.Save());
            other.Name = "Other renamed " + unique;
            Assert.True(other.Save());
            var records = LogRecords(project, "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM", template);
            Assert.DoesNotContain(records, r => (r.NewValue ?? "").Contains("Other"));
            Assert.Equal("Template " + unique, records.Last(r => r.What == "name" && r.NewValue == "Renamed " + unique).OldValue);
        }

        /// <summary>The records the log window of that type (LogViewWindowItem) lists for oItem.</summary>
        private static System.Collections.Generic.List<LogRecordNew> LogRecords(Project project, string cType, object oItem)
        {
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                return new global::LogViewWindowItem(shell, project, cType, oItem).Items.Cast<__Usual>().Select(u => (LogRecordNew)__Usual.ToObject(u)).ToList();
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            }
        }

        /// <summary>
        /// The log of one existing equipment (ExistingArticleManager.ShowLog's window) lists the change of
        /// its comment that the table's trigger logged, with the old and new value, and no rows of other equipment.
        /// </summary>
        [Fact]
        public void ExistingEquipmentLogListsItsOwnChanges()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var other = new ExistingArticle(new __Usual(project));
            other.Comment = "other " + unique;
            Assert.True(other.Save());
            var equipment = new ExistingArticle(new __Usual(project));
            equipment.Comment = "before " + unique;
            Assert.True(equipment.Save());
            equipment.Comment = "after " + unique;
            Assert.True(equipment.Save());
            other.Comment = "other changed " + unique;
            Assert.True(other.Save());
            var records = LogRecords(project, "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT", equipment);
            Assert.DoesNotContain(records, r => (r.NewValue ?? "").Contains("other"));
            var change = records.Last(r => r.What == "comment");
            Assert.Equal("before " + unique, change.OldValue);
            Assert.Equal("after " + unique, change.NewValue);
        }

        /// <summary>
        /// An Excel export saved from the report window (NewExcelExportViewModel's OK, as
        /// ReportViewWindow.EditExcelExport runs it) is stored with its export type's name, which
        /// the report tree selects saved exports by; the shell's report window then lists it, and an other export of the
        /// room module (made as the settings dialog's export page saves it) under its level, which shows its export page;
        /// removing it deletes the row.
        /// A report saved anew with the PDF options typed on a report's page shows them when opened again from the tree.
        /// A custom PDF report's copy is listed under the custom reports' level and deleted again; a new folder's Edit
        /// renames it, and the report window opened again shows the new name.
        /// </summary>
        [Fact]
        public void SavedExcelExportIsStoredByTypeAndRemoved()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            Assert.NotNull(project);
            string cName = "Export " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var oConfig = new Classes::Torvoza.Galtenix.Classes.Excel.ExportConfiguration(project, false, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Tender2Excel);
            oConfig.IncludedColumns = new[] { "room_func_no", "name" };   // the columns chosen on the wizard's column page
            var oExport = new global::Torvoza.Galtenix.Classes.Excel.ExcelExport(1, oConfig);
            var oViewModel = new global::Torvoza.Galtenix.ViewModel.NewExcelExportViewModel(oExport) { Name = cName, Description = "p004 test" };
            Assert.True(oViewModel.Ok());
            Assert.True(oViewModel.DialogResult == true);
            Assert.False(oExport.IsNew);

            var q = new SQLQuery(project.Connection, "SELECT type, description FROM excel_export_configuration WHERE id=? AND name=?", new __Array(new __Usual[] { oExport.ID, cName }));
            Assert.False(q.EOF);
            Assert.Equal("Tender2Excel", q.FieldGetStringByName("type"));
            q.Close();
            // The other export's options: a report flag with one text field (the report window cache's flag of its number).
            int nFlag = new Random().Next(100000, 999999);
            Exec(project, "INSERT INTO report_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", nFlag.ToString());
            Exec(project, "INSERT INTO report_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", nFlag.ToString());
            Exec(project, "INSERT INTO report_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", nFlag.ToString());
            Exec(project, "INSERT INTO report_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','rooms','C',1)", nFlag.ToString());
            appData.InvalidateReportWindowCache();
            Exec(project, "INSERT INTO export (name, description, flag_no, module, type, uri) VALUES (?, 'p004 test', ?, 'room', 'URL', ?)", "Other " + cName, nFlag, "xml/rooms?format=xml");
            Exec(project, "INSERT INTO report (name, description, flag_no, module, built_in, shared, static_choices) VALUES (?, 'p004 test', 1, 'room', false, true, '')", "Report " + cName);
            appData.SetPreferenceValueAsLogic("custom-rendering-server", true);
            var window = ProjectWindowBehindTheLogin(appData, project);
            var aFolders = new System.Collections.Generic.List<int>();
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenReportViewWindow();
                var tree = (SWF.TreeView)((global::ReportTreeWindow)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.LEFT))).TreeView.Surface;
                Func<SWF.TreeNodeCollection, System.Collections.Generic.IEnumerable<SWF.TreeNode>> all = null;
                all = c => c.Cast<SWF.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                Assert.Contains(all(tree.Nodes), n => n.Text == cName);
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_OTHER_EXPORTS"), all(tree.Nodes).Single(n => n.Text == "Other " + cName).Parent.Text);
                // The other export, selected, shows its export page with its own option field (not the PDF reports' options).
                // Its Generate is not pressed: it only hands the address to the browser (Process.Start), which fails under Mono (README).
                tree.SelectedNode = all(tree.Nodes).Single(n => n.Text == "Other " + cName);
                var exportPage = (Vulcan.VO.Window)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.RIGHT));
                Assert.IsType<Torvoza.Galtenix.Reporting.ReportViewExportOptionWindow>(exportPage);
                Assert.Contains(AllControls(exportPage.Form), c => c is SWF.Label && c.Text == "rooms");
                Assert.DoesNotContain(AllControls(exportPage.Form), c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_PAPER_SIZE"));
                // A custom PDF report's copy (1133) is listed beside it under the custom reports' level; deleting it (1366) removes its row.
                var reports = (global::ReportTreeWindow)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.LEFT));
                tree.SelectedNode = all(tree.Nodes).Single(n => n.Text == "Report " + cName);
                // Its PDF options typed (title, paper size A3) are saved with a new report of it (the page's New: the copy
                // ReportViewWindow.EditReport makes, its WPF dialog's view model's OK).
                Func<string, SWF.Control> fnOption = cKey => Beside(((Vulcan.VO.Window)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.RIGHT))).Form, Torvoza.Galtenix.Language.Language.GetLang(cKey));
                // With the custom rendering server on, the Format list names its further formats too.
                var formats = (SWF.ComboBox)Beside(((Vulcan.VO.Window)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.RIGHT))).Form, "Format");
                Assert.Equal(new[] { "DOCX", "HTML", "PPTX", "WordML" }, formats.Items.Cast<object>().Skip(4).Select(formats.GetItemText));
                fnOption("LANG_USERDEFINED_TITLE").Text = "Title " + cName;
                ((SWF.ComboBox)fnOption("LANG_PAPER_SIZE")).SelectedIndex = ((SWF.ComboBox)fnOption("LANG_PAPER_SIZE")).FindStringExact("A3");
                var pdf = (Torvoza.Galtenix.PDFOptionWindow)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.RIGHT));
                var saved = pdf.CurrentReport.NewBasedOnThis();
                saved.StaticChoices += ((global::ReportManager)project.ReportManager).ExtractOptionsFromFlagWindow(pdf);
                Assert.True(new global::Torvoza.Galtenix.ViewModel.NewReportViewModel(saved, null) { Name = "Saved " + cName }.Ok());
                ChooseFromTreeMenu(reports, reports.GetSelectedLevelItem().StrId, 1133);
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_CUSTOM_PDF_REPORTS"), tree.SelectedNode.Parent?.Text);
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM report WHERE name=?", "Report " + cName));
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                ChooseFromTreeMenu(reports, reports.GetSelectedLevelItem().StrId, 1366);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM report WHERE name=?", "Report " + cName));
                // The fixed levels are not stored: only the custom reports' level has a menu, its New (1365).
                Assert.Equal(new[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") }, TreeMenu(reports, "PDFCUSTOM").Items.Cast<SWF.ToolStripItem>().Select(i => i.Text));
                Assert.Throws<Xunit.Sdk.NotNullException>(() => TreeMenu(reports, "STATIC_EXCEL_EXPORT_LEVEL"));
                // New (1365) on the custom reports' level stores a folder there, on that folder one inside it.
                ChooseFromTreeMenu(reports, "PDFCUSTOM", 1365);
                aFolders.Add(reports.GetSelectedLevelItem().ID);
                ChooseFromTreeMenu(reports, reports.GetSelectedLevelItem().StrId, 1365);
                aFolders.Add(reports.GetSelectedLevelItem().ID);
                Assert.Equal("PDFCUSTOM", tree.SelectedNode.Parent.Parent.Name);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM report_level WHERE level_id=? AND parent IS NULL AND name=?", aFolders[0], Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW")));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM report_level WHERE level_id=? AND parent=?", aFolders[1], aFolders[0]));
                // The folder's Edit (1367) renames it in the tree, saved with it.
                RenameInTree(reports, "PDFCUSTOM" + aFolders[0], 1367, "Folder " + cName);
                Assert.Equal("Folder " + cName, tree.SelectedNode.Text);
                var heading = ((global::ReportLevelWindow)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.RIGHT))).Form.Controls.Cast<SWF.Control>();
                Assert.Contains("Folder " + cName, heading.Select(c => c.Text));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM report_level WHERE level_id=? AND name=?", aFolders[0], "Folder " + cName));
                // A report in the folder (as its WPF edit dialog stores it), its copy (1133) shown under the same folder.
                Exec(project, "UPDATE report SET parent=? WHERE name=?", aFolders[0], "Report " + cName);
                window.GetModule("REPORTVIEW").Form.Close();
                window.OpenReportViewWindow();
                reports = (global::ReportTreeWindow)__Usual.ToObject(((global::ReportViewWindow)window.GetModule("REPORTVIEW")).GetPaneClient(PANE.LEFT));
                tree = (SWF.TreeView)reports.TreeView.Surface;
                // The saved report opened again from the tree shows its options on its page.
                tree.SelectedNode = all(tree.Nodes).Single(n => n.Text == "Saved " + cName);
                Assert.Equal(new[] { "Title " + cName, "A3" }, new[] { fnOption("LANG_USERDEFINED_TITLE").Text, fnOption("LANG_PAPER_SIZE").Text });
                var inFolder = all(tree.Nodes).Single(n => n.Text == "Report " + cName);
                tree.SelectedNode = inFolder;
                ChooseFromTreeMenu(reports, reports.GetSelectedLevelItem().StrId, 1133);
                Assert.NotSame(inFolder, tree.SelectedNode);
                Assert.Same(inFolder.Parent, tree.SelectedNode.Parent);
                Assert.Equal(aFolders[0], ((ReportLevel)__Usual.ToObject(((Vulcan.VO.TreeViewItem)inFolder.Parent.Tag).Value)).ID);
                Assert.Equal("Folder " + cName, inFolder.Parent.Text);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                appData.SetPreferenceValueAsLogic("custom-rendering-server", false);
                Exec(project, "DELETE FROM export WHERE name=?", "Other " + cName);
                foreach (string cTable in new[] { "report_field", "report_group_element", "report_group", "report_flag" })
                    Exec(project, "DELETE FROM " + cTable + " WHERE flag_no=?", nFlag.ToString());
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Exec(project, "DELETE FROM report WHERE name IN (?, ?)", "Report " + cName, "Saved " + cName);
                foreach (int nFolder in aFolders)
                    Exec(project, "DELETE FROM report_level WHERE level_id=?", nFolder);
            }

            Assert.True(oExport.Remove());
            q = new SQLQuery(project.Connection, "SELECT count(*) AS n FROM excel_export_configuration WHERE name=?", new __Array(new __Usual[] { cName }));
            Assert.Equal(0, q.FieldGetIntByName("n"));
            q.Close();
        }

        /// <summary>
        /// A maintenance routine connected to a TIDA system (TdbMaintenanceConnection saves the link
        /// by the item's kind) lists the system among its occurrences; removing the connection unlinks it.
        /// </summary>
        [Fact]
        public void MaintenanceRoutineListsTheSystemItIsConnectedTo()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            var manager = (Classes::TdbManager)project.TdbManager;
            string number = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var q = new SQLQuery(project.Connection, "INSERT INTO tdb_system_classification (name, system_number) VALUES (?, ?) RETURNING id", new __Array(new __Usual[] { "Test class", number }));
            int classificationId = q.FieldGetIntByName("id");
            q.Close();
            var maintenance = new global::TdbMaintenance(0, project) { Name = "Routine " + number };
            try
            {
                TdbSystem system = manager.CreateNewSystem("Heating " + number, null, classificationId);
                Assert.True(maintenance.Save());
                var connection = new global::TdbMaintenanceConnection(system, maintenance, project);
                Assert.True(connection.Save());

                var occurrences = maintenance.Occurrences;
                Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(occurrences));
                var listed = (global::TdbMaintenanceConnection)__Usual.ToObject(occurrences.__GetElement(0));
                Assert.Equal(system.ID, listed.Item.ID);

                listed.Delete();
                Assert.True(listed.Save());
                Assert.Equal(0u, VulcanRTFuncs.Functions.ALen(maintenance.Occurrences));
            }
            finally
            {
                Exec(project, "DELETE FROM tdb_maintenance_system WHERE maintenance_id = ?", maintenance.ID);
                Exec(project, "DELETE FROM tdb_maintenance WHERE id = ?", maintenance.ID);
                Exec(project, "DELETE FROM tdb_system WHERE classification_id = ?", classificationId);
                Exec(project, "DELETE FROM tdb_system_classification WHERE id = ?", classificationId);
            }
        }
    

        /// <summary>
        /// The purchase module window (ProjectWindow.OpenPurchaseWindow) shows each tender of the project under its
        /// tender group, and no tender of another project.
        /// </summary>
        [Fact]
        public void PurchaseViewWindowShowsTheProjectsTendersUnderTheirGroup()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nGroup = Insert(project, "INSERT INTO article_tender_structure (name, no) VALUES (?, 1) RETURNING level_id AS id", "Group " + unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id, tender_structure_id) VALUES (?, '1', 1, ?) RETURNING tender_id AS id", "Tender " + unique, nGroup);
            int nOther = Insert(project, "INSERT INTO tender (name, tender_no, project_id, tender_structure_id) VALUES (?, '2', -1, ?) RETURNING tender_id AS id", "Other " + unique, nGroup);
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                shell.Show();
                var view = new global::PurchaseViewWindow(shell, new __Usual(project));
                view.Show();
                var oParent = (Vulcan.VO.TreeViewItem)__Usual.ToObject(view.TreeWindow.TreeView.GetParentItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)));
                Assert.Equal("TENDERGROUP" + nGroup, oParent.NameSym.ToString().ToUpperInvariant());
                Assert.True(view.TreeWindow.TreeView.GetParentItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nOther)).IsNil);
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM tender WHERE tender_id IN (?, ?)", new __Array(new __Usual[] { nTender, nOther })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nGroup })).Close();
            }
        }

        private static int Insert(Project project, string cSql, params __Usual[] aValues)
        {
            var q = new SQLQuery(project.Connection, cSql, new __Array(aValues));
            Assert.True(q.Success && !q.EOF);
            int nId = q.FieldGetIntByName("id");
            q.Close();
            return nId;
        }
        /// <summary>
        /// The article window ArticleManager opens (ArticleWindow) shows an article of project 1, in a new root
        /// level ArticleManager adds (no parent), (caption, core pane) and saves a name changed in its core pane to the database; a name typed there is asked
        /// about when the window is closed.
        /// </summary>
        [Fact]
        public void ArticleWindowShowsAndSavesAnArticle()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            appData.SetPreferenceValueAsLogic("enable-ns3420-article-page", true);
            Assert.NotNull(project);
            var manager = new global::Torvoza.Galtenix.Classes.ArticleManager(project);
            project.ArticleManager = manager;
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nLevel = manager.AddLevelToDB("0", "Level " + unique, "1");
            Assert.True(nLevel > 0);
            var ql = new SQLQuery(project.Connection, "SELECT count(*) AS n FROM article_func_structure WHERE level_id = ? AND parent IS NULL AND no = '1'", new __Array(new __Usual[] { nLevel }));
            Assert.Equal(1, ql.FieldGetIntByName("n"));
            ql.Close();
            var article = new Article(0, project);
            article.ArticleFuncLevel = nLevel;
            article.Name = "Article " + unique;
            Assert.True(article.Save());
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                var window = new global::ArticleWindow(shell, new __Usual(project));
                Assert.True(window.Load(article, false, true));
                Assert.Equal(article.ArticleNumber + " - Article " + unique, window.Caption);
                var core = (global::Torvoza.Galtenix.GUI.ArticleCoreWindow)__Usual.ToObject(window.GetPaneClient(1));
                Assert.Equal("Article " + unique, core.GetArticleName());
                // its name box is in its pane's view
                Assert.InRange(Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME")).Bottom, 0, core.Form.ClientSize.Height);
                core.SetArticleName("Renamed " + unique);
                Assert.True(window.Save());
                var q = new SQLQuery(project.Connection, "SELECT name FROM article WHERE article_id=?", new __Array(new __Usual[] { article.ID }));
                Assert.Equal("Renamed " + unique, q.FieldGetStringByName("name"));
                q.Close();
                // A name typed into the name box, then the window closed by its close box: asked to save, Yes stores the name;
                // in the window opened again, No leaves it.
                shell.Show();
                foreach (string cAnswer in new[] { "Yes", "No" })
                {
                    window.Show();
                    var name = Beside(((global::Torvoza.Galtenix.GUI.ArticleCoreWindow)__Usual.ToObject(window.GetPaneClient(1))).Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"));
                    ClickMouse(name);
                    TypeText(name, cAnswer.ToLower() + " " + unique);
                    Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => window.Form.Close(), cAnswer));
                    Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article WHERE article_id=? AND name=?", article.ID, "yes " + unique));
                    window = new global::ArticleWindow(shell, new __Usual(project));
                    Assert.True(window.Load(article, false, true));
                }
                // Its NS 3420 page (ArticleNS3420TabPage, the preference on): a code and text saved with the article, whose
                // name becomes the text's first line as the user agrees.
                var page = AllControls(window.Form).OfType<SWF.TabPage>().Single(t => t.Text == "NS 3420");
                Beside(page, Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE")).Text = "AB" + unique;
                Beside(page, Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_TEXT")).Text = "Wall " + unique + "\r\nof bricks";
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                Assert.True(window.Save());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article WHERE article_id=? AND ns3420_code=? AND name=?", article.ID, "AB" + unique, "Wall " + unique));
            }
            finally
            {
                appData.SetPreferenceValueAsLogic("enable-ns3420-article-page", false);
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            }
        }

        /// <summary>
        /// From the shown project window's room module: a room level's function program page (FunctionProgramTopWindow,
        /// made and loaded as the room tab window's level layout makes it; the shown module cannot load a level's pages,
        /// whose area page is WPF) adds a field through its tool bar's add drop-down (1223, its sub menu built as it opens
        /// with the elements the level has no data for), values typed into it are saved by the save button (1225) into function_program_data_function_structure,
        /// the log button (1224) opens the level's log listing each with its old and new value, a picture file added on the element's picture panel
        /// (its pictures button, the panel's Add and its file dialog) is shown on the panel again, a note typed on its note panel is saved, and the delete button removes the element with the level's data.
        /// The page opened again loads the level with its note (on no other element); the project's own page (the tree's top item) saves a note too.
        /// A note typed on an element's panel through the X server is asked about when the page is closed (Yes stores it); a note shown is no edit.
        /// </summary>
        [Fact]
        public void FunctionProgramElementIsSavedAndRemoved()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cFlag = "F" + unique;
            Exec(project, "INSERT INTO function_program_flag (flag_no, name, flag_position) VALUES (?, 'Flag', 1)", cFlag);
            Exec(project, "INSERT INTO function_program_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?, 'G1', 'Group', 1, 1)", cFlag);
            Exec(project, "INSERT INTO function_program_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?, 'G1', 'E1', ?, 1)", cFlag, "Element " + unique);
            Exec(project, "INSERT INTO function_program_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?, 'G1', 'E1', '1', 'Field', 'C', 1)", cFlag);
            // An element numbered before it.
            Exec(project, "INSERT INTO function_program_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?, 'G1', 'E0', ?, 2)", cFlag, "Other " + unique);
            Exec(project, "INSERT INTO function_program_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?, 'G1', 'E0', '1', 'Field', 'C', 1)", cFlag);
            appData.InvalidateFunctionProgramWindowCache();
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var page = new global::FunctionProgramTopWindow(((global::RoomViewWindow)window.GetModule("ROOMVIEW")).TabWindow, project);
                Assert.True(page.Load(level, true));
                Func<string, System.Windows.Forms.ToolStripItem> button = cKey => page.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang(cKey));
                Func<string, global::FunctionProgramElementFlatWindow> addElement = cLabel =>
                {
                    button("LANG_ADD").PerformClick();
                    // The drop-down's sub menu is built as it opens (MenuInit); its item adds the element.
                    var bar = (Vulcan.VO.ToolBar)__Usual.ToObject(page.ToolBar);
                    var add = ((Vulcan.VO.Menu)__Usual.ToObject(bar.__GetButtonDropDownMenu(new __Usual(bar.Surface.Handle), 1223))).Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == "AddMenu");
                    add.ShowDropDown();
                    var items = add.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().ToList();
                    while (!items.Any(i => i.Text == cLabel))
                        items = items.OfType<System.Windows.Forms.ToolStripMenuItem>().SelectMany(i => i.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>()).ToList();
                    items.Single(i => i.Text == cLabel).PerformClick();
                    return (global::FunctionProgramElementFlatWindow)__Usual.ToObject(page.GetPaneClient(2));
                };
                // The element's note panel (the note button), its text typed and saved.
                Func<global::FunctionProgramElementFlatWindow, System.Collections.Generic.List<System.Windows.Forms.TextBox>> notes = w => AllControls(w.Form).OfType<System.Windows.Forms.TextBox>().Where(t => t.Multiline).ToList();
                System.Action showNote = () => page.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE").ToLower()).PerformClick();
                Action<global::FunctionProgramElementFlatWindow> writeNote = w =>
                {
                    showNote();
                    notes(w).Single().Text = "Note " + unique;
                    button("LANG_SAVE").PerformClick();
                };
                var win = addElement("Element " + unique);
                var oSub = (global::FlatFlagSubWindow)__Usual.ToObject(win._GetSubWinForFlag(cFlag));
                // Three values typed and saved one after the other.
                foreach (string cValue in new[] { "one ", "two ", "text " })
                {
                    ((global::GUIElement)__Usual.ToObject(oSub.GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = cValue + unique;
                    Assert.True(win.HasChanged);
                    button("LANG_SAVE").PerformClick();
                }
                var q = new SQLQuery(project.Connection, "SELECT text_data FROM function_program_data_function_structure WHERE level_id=? AND flag_no=?", new __Array(new __Usual[] { level.ID, cFlag }));
                Assert.Equal("text " + unique, q.EOF ? null : q.FieldGetStringByName("text_data"));
                q.Close();
                button("LANG_LOG").PerformClick();
                // The level's log lists the three changes of the field, newest first, with old and new values, after the add's empty row.
                var log = (global::LogViewWindowItem)window.Form.MdiChildren.Select(FromSurface).Single(w => w is global::LogViewWindowItem);
                var aRows = log.Items.Cast<__Usual>().Select(u => (LogRecordNew)__Usual.ToObject(u)).Select(r => r.What + ": " + r.OldValue + " > " + r.NewValue).ToList();
                Assert.Equal(new[] { "Field: two " + unique + " > text " + unique, "Field: one " + unique + " > two " + unique, "Field:  > one " + unique, "Field:  > " }, aRows);
                string cPicture = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "picture-" + unique)).FullName, "picture.jpg");
                using (var bitmap = new System.Drawing.Bitmap(24, 12))
                    bitmap.Save(cPicture, System.Drawing.Imaging.ImageFormat.Jpeg);
                page.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_OR_HIDE") + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES").ToLower()).PerformClick();
                // The page shown (a child window takes clicks only in a shown window).
                page.Show();
                var panel = AllControls(win.Form).OfType<System.Windows.Forms.FlowLayoutPanel>().Single(p => p.Controls.OfType<System.Windows.Forms.Button>().Any());
                // The picture panel's Add: in the file dialog the file's folder (of its own) typed in and opened, then, once
                // the dialog lists it, the file's name, Open.
                AnswerModal(() => panel.Controls.OfType<System.Windows.Forms.Button>().First().PerformClick(), f =>
                {
                    var name = AllControls(f).OfType<System.Windows.Forms.ComboBox>().Single(c => c.Text == "");
                    name.Text = System.IO.Path.GetDirectoryName(cPicture);
                    f.AcceptButton.PerformClick();
                    var next = new System.Windows.Forms.Timer { Interval = 500 };
                    next.Tick += (s, e) => { next.Stop(); name.Text = System.IO.Path.GetFileName(cPicture); f.AcceptButton.PerformClick(); };
                    next.Start();
                });
                Assert.Equal(24, AllControls(win.Form).OfType<System.Windows.Forms.PictureBox>().Single().Image.Width);
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(cPicture), true);
                // The element's panels (its fields, its pictures) stand in its canvas, one above the other.
                var aPanels = win.Form.Controls.OfType<System.Windows.Forms.Form>().Where(f => f.Visible).Select(f => f.Bounds).OrderBy(r => r.Top).ToList();
                Assert.True(aPanels.Count == 2 && aPanels[0].Top >= 0 && aPanels[0].Bottom <= aPanels[1].Top && aPanels[1].Bottom <= win.Form.ClientSize.Height, string.Join(" ", aPanels) + " in " + win.Form.ClientSize);
                writeNote(win);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM function_program_function_structure_element_note WHERE level_id=? AND note=?", level.ID, "Note " + unique));
                // The element's node clicked in the page's tree (the shown tree selected its top node), then Delete.
                var tv = AllControls(page.Form).OfType<System.Windows.Forms.TreeView>().First();
                Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> nodes = null;
                nodes = c => c.Cast<System.Windows.Forms.TreeNode>().SelectMany(x => new[] { x }.Concat(nodes(x.Nodes)));
                tv.SelectedNode = nodes(tv.Nodes).Single(x => x.Text.Contains("Element " + unique));
                button("LANG_DELETE").PerformClick();
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM function_program_data_function_structure WHERE level_id=?", level.ID));
                // The page opened again loads the level with its note; the element numbered before the noted one, added
                // there, shows no note.
                page.Form.Close();
                page = new global::FunctionProgramTopWindow(((global::RoomViewWindow)window.GetModule("ROOMVIEW")).TabWindow, project);
                Assert.True(page.Load(level, true));
                var other = addElement("Other " + unique);
                Assert.DoesNotContain(notes(other), t => t.Text == "Note " + unique);
                // A note typed on its note panel through the X server, the page then closed by its close box: asked, Yes stores the note.
                showNote();
                page.Show();
                var note = notes(other).Single();
                Assert.True(note.Focus());
                TypeText(note, "typed " + unique);
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => page.Form.Close(), "Yes"));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM function_program_function_structure_element_note WHERE level_id=? AND note=?", level.ID, "typed " + unique));
                // The project's own function program (the room tree's top item, as RoomManager makes it) keeps a note too.
                page = new global::FunctionProgramTopWindow(((global::RoomViewWindow)window.GetModule("ROOMVIEW")).TabWindow, project);
                Assert.True(page.Load(new RoomLevelTopItem(0, "", project), true));
                writeNote(addElement("Element " + unique));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM function_program_project_element_note WHERE flag_no=? AND note=?", cFlag, "Note " + unique));
                // Another element opened, its empty note shown (over the one shown before): no edit.
                addElement("Other " + unique);
                showNote();
                Assert.False(page.HasChanged);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                foreach (string cTable in new[] { "function_program_field", "function_program_group_element", "function_program_group", "function_program_flag",
                    "function_program_function_structure_element_note", "function_program_project_element_note", "function_program_data_project" })
                    Exec(project, "DELETE FROM " + cTable + " WHERE flag_no=?", cFlag);
                appData.InvalidateFunctionProgramWindowCache();
            }
        }
        /// <summary>
        /// Mark expired: RoomManager.MarkRooms asks first (No leaves the room as it is), Yes marks the room
        /// deleted in the database; a room already marked is not asked about again.
        /// </summary>
        [Fact]
        public void RoomManagerMarksRoomsExpiredOnlyWhenConfirmed()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            var manager = new global::RoomManager(project);
            var rooms = new __Array(new __Usual[] { new __Usual(room) });
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            try
            {
                VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                Assert.False(manager.MarkRooms(rooms));
                Assert.False(room.IsMarked);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                Assert.True(manager.MarkRooms(rooms));
                Assert.True(room.IsMarked);
                var q = new SQLQuery(project.Connection, "SELECT deleted FROM room WHERE id=?", new __Array(new __Usual[] { room.ID }));
                Assert.True(q.FieldGetBoolByName("deleted"));
                q.Close();
                Assert.False(manager.MarkRooms(rooms));
            }
            finally
            {
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
            }
        }

        /// <summary>
        /// The room list's quick search (RoomItemListWindow.Search, loaded through the room module's LoadSearch):
        /// it lists the project's rooms whose name (number, description …) contains the text, on every level,
        /// and leaves out rooms marked deleted. Editing a listed room (EditRoom) opens the room tab window under
        /// the list with that room, shown on its detail page.
        /// </summary>
        [Fact]
        public void RoomListQuickSearchFindsTheProjectsRoomsNotMarkedDeleted()
        {
            Project project = OpenProject("1");
            project.AppData.InitActions();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var aFound = new System.Collections.Generic.List<int>();
            RoomLevel level = null;
            for (int i = 0; i < 2; i++)
            {
                level = new RoomLevel(0, "Level " + i + " " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
                Assert.True(level.Save());
                Room room = Room.Create(level);
                room.Name = "Room " + i + " " + unique;
                Assert.True(room.Save());
                aFound.Add(room.ID);
            }
            Room marked = Room.Create(level);
            marked.Name = "Marked " + unique;
            Assert.True(marked.Save());
            Exec(project, "UPDATE room SET deleted=TRUE WHERE id=?", marked.ID);
            // The managers the login gives the project (GaltenixAppControl.InitManagers).
            project.RoomManager = new global::RoomManager(project);
            project.ArticleManager = new Torvoza.Galtenix.Classes.ArticleManager(project);
            project.ChangeListManager = new Torvoza.Galtenix.Classes.ChangeListManager(project);
            project.ReportManager = new global::JrxmlReportManager(project);
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                // Not shown: a shown room module selects the project's top level, whose pages include the WPF area page.
                var view = new global::RoomViewWindow(shell, new __Usual(project));
                view.RoomListWindow.Search(unique);
                var aListed = new System.Collections.Generic.List<int>();
                foreach (__Usual uRoom in view.RoomListWindow.Items)
                    aListed.Add(((Room)__Usual.ToObject(uRoom)).ID);
                Assert.Equal(2, aListed.Count);
                Assert.Contains(aFound[0], aListed);
                Assert.Contains(aFound[1], aListed);
                Assert.DoesNotContain(marked.ID, aListed);
                view.RoomListWindow.ListView.SelectItem(1);
                view.RoomListWindow.EditRoom();
                Assert.NotNull(view.RoomListWindow.TabWindow);
                Assert.Equal(((Room)__Usual.ToObject(view.RoomListWindow.Items[0])).ID, view.RoomListWindow.TabWindow.Item.ID);
                // The tab window's detail page (RoomCoreDialog) shows that room.
                var core = (global::RoomCoreDialog)TabPage(view.RoomListWindow.TabWindow, "DETAIL");
                Assert.Equal(view.RoomListWindow.TabWindow.Item.ID, core.Item.ID);
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            }
        }

        /// <summary>
        /// Writes a header row and data rows with 002's Excel helper and lets it show them as Excel does (the stand-in
        /// saves an .xlsx in the temp folder); gives that file. Other tests may write workbooks at the same time, so it is
        /// the new file whose second row starts with aData[0, 0].
        /// </summary>
        private static string WriteExcelFile(string[,] aHeader, object[,] aData)
        {
            string cTemp = System.IO.Path.GetTempPath();
            var aBefore = new System.Collections.Generic.HashSet<string>(System.IO.Directory.GetFiles(cTemp, "Book*.xlsx"));
            var excel = new ExcelWrapperBase();
            excel.StartExcel();
            excel.HeaderRowStart = 1;
            int nDataRow = excel.FillHeader(aHeader);
            Assert.Equal(2, nDataRow);
            excel.FormatColumns(new[] { "C" }, 0, nDataRow, aData.GetLength(0)); // the first column as text, as the exports write codes
            excel.FillData(aData, nDataRow);
            excel.ShowExcel();
            foreach (string cFile in System.IO.Directory.GetFiles(cTemp, "Book*.xlsx"))
            {
                var reader = new ExcelWrapperBase();
                if (!aBefore.Contains(cFile) && reader.SetFilePathToOpen(cFile, true))
                {
                    reader.StartExcel();
                    if (Equals(reader.ReadOneRow(2, 1, 2)[0], aData[0, 0]))
                        return cFile;
                }
            }
            throw new Xunit.Sdk.XunitException("the workbook was not saved");
        }

        /// <summary>
        /// Room Excel import: an .xlsx written with 002's Excel helper (header: the project's level name, room
        /// name, room count) is read by RoomExcelImporterDialog (as the project window's File menu makes it) as the
        /// user's Start runs it (columns matched by their headers); each row makes its count of rooms on the level the
        /// row names, a level the project does not have made first, in one committed transaction; opened from the shell's File
        /// menu, its rooms show in the open room module's list of their level. The article import
        /// (ArticleExcelImporterDialog) likewise makes its row's article on a new article level; the article updater
        /// (ArticleExcelUpdaterDialog), its identification option set to BIM id, renames it.
        /// </summary>
        [Fact]
        public void RoomExcelImportMakesTheRowsRoomsOnTheirLevel()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            string cFile = WriteExcelFile(new[,] { { RoomLevel.GetRoomFunctionStructureNames(project)[0],
                Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT_ROOM") } },
                new object[,] { { level.Name, "Office " + unique, 2 }, { level.Name, "Lab " + unique, 1 }, { "New " + unique, "Store " + unique, 1 } });
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                // The room module's list shows the level (as the module's tab window gives it), still empty.
                window.OpenRoomViewWindow();
                var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                Assert.True(list.Load(level, true));
                Assert.Equal(0, (int)list.Items.Length);
                bool lImported = false;
                AnswerModal(() => ShellMenuItem(window, "LANG_IMPORT_ROOMS_FROM_EXCEL").PerformClick(), f =>
                {
                    var dialog = (global::RoomExcelImporterDialog)FromSurface(f);
                    lImported = dialog.LoadFile(cFile) && dialog.DoActions();
                    f.Close();
                });
                Assert.True(lImported);
                // The open room list shows the level's imported rooms (the shell hands the import's #ROOMCORECHANGED on).
                Assert.Equal(new[] { "Lab " + unique, "Office " + unique, "Office " + unique }, ((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>()
                    .Select(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(x => x.Text).Single(t => t.EndsWith(unique))).OrderBy(t => t));
                var q = new SQLQuery(project.Connection, "SELECT name FROM room WHERE level=? ORDER BY id", new __Array(new __Usual[] { level.ID }));
                var names = new System.Collections.Generic.List<string>();
                while (!q.EOF)
                {
                    names.Add(q.FieldGetStringByName("name"));
                    q.Skip(1);
                }
                q.Close();
                Assert.Equal(new[] { "Office " + unique, "Office " + unique, "Lab " + unique }, names);
                // A level the project does not have is made (under the top) with its row's rooms.
                q = new SQLQuery(project.Connection, "SELECT r.name FROM room r JOIN room_function_structure f ON f.id=r.level WHERE f.name=? AND f.project_id=?", new __Array(new __Usual[] { "New " + unique, project.Number }));
                Assert.Equal("Store " + unique, q.FieldGetStringByName("name"));
                q.Close();
                string cBimId = Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID");
                string cArticles = WriteExcelFile(new[,] { { (string)((Torvoza.Galtenix.Classes.ArticleManager)project.ArticleManager).LevelNames[0],
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), cBimId } }, new object[,] { { "Group " + unique, "Article " + unique, "B" + unique } });
                var articles = new global::ArticleExcelImporterDialog(window, project);
                Assert.True(articles.LoadFile(cArticles) && articles.DoActions());
                System.IO.File.Delete(cArticles);
                // The article updater renames it, the user identifying the articles by their BIM id.
                string cUpdate = WriteExcelFile(new[,] { { cBimId, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") } }, new object[,] { { "B" + unique, "Renamed " + unique } });
                var updater = new global::ArticleExcelUpdaterDialog(window, project);
                Assert.True(updater.LoadFile(cUpdate));
                var options = AllControls(updater.Form).OfType<SWF.ComboBox>().Single(c => c.Items.Contains(cBimId));
                options.SelectedIndex = options.Items.IndexOf(cBimId);
                Assert.True(updater.DoActions());
                System.IO.File.Delete(cUpdate);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article a JOIN article_func_structure f ON f.level_id=a.level_id WHERE a.name=? AND f.name=?", "Renamed " + unique, "Group " + unique));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM article WHERE bim_id=?", "B" + unique);
                Exec(project, "DELETE FROM article_func_structure WHERE name=?", "Group " + unique);
                Exec(project, "DELETE FROM room WHERE level=?", level.ID);
                Exec(project, "DELETE FROM room WHERE level IN (SELECT id FROM room_function_structure WHERE name=?)", "New " + unique);
                Exec(project, "DELETE FROM room_function_structure WHERE id=? OR name=?", level.ID, "New " + unique);
                System.IO.File.Delete(cFile);
            }
        }

        /// <summary>
        /// Standard room import (StandardRoomExcelImporterDialog, as the project window's File menu makes it), left at
        /// import-and-update by code: two rows with the same new code make one standard room, and a row with a new code
        /// but no name makes none.
        /// </summary>
        [Fact]
        public void StandardRoomExcelImportMakesOneRoomPerNewCode()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cFile = WriteExcelFile(new[,] { { Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARDROOMNAME") } },
                new object[,] { { "S" + unique, "Office " + unique }, { "S" + unique, "Lab " + unique }, { "N" + unique, "" } });
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                bool lImported = false;
                AnswerModal(() => ShellMenuItem(window, "LANG_IMPORT_OR_UPDATE_STANDARD_ROOMS_FROM_EXCEL").PerformClick(), f =>
                {
                    var dialog = (ixlaVik.StandardRoomExcelImporterDialog)FromSurface(f);
                    lImported = dialog.LoadFile(cFile) && dialog.DoActions();
                    f.Close();
                });
                Assert.True(lImported);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM standard_room WHERE room_func_no=?", "S" + unique));
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM standard_room WHERE room_func_no=?", "N" + unique));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM standard_room WHERE room_func_no IN (?, ?)", "S" + unique, "N" + unique);
                Exec(project, "DELETE FROM room_name WHERE name IN (?, ?)", "Office " + unique, "Lab " + unique);
                System.IO.File.Delete(cFile);
            }
        }

        /// <summary>
        /// The dialog an offer adds tender articles from (OfferChooseOccurrencesDialog, as the offer's article
        /// list opens it) lists the tender's articles the supplier has not offered yet, ticked; OK gives the ticked ones,
        /// and an article unticked is left out.
        /// </summary>
        [Fact]
        public void OfferChooseDialogListsTheTenderArticlesNotYetOffered()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nSupplier = Insert(project, "INSERT INTO supplier (name) VALUES (?) RETURNING supplier_id AS id", "Supplier " + unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id) VALUES (?, '1', 1) RETURNING tender_id AS id", "Tender " + unique);
            var aArticles = new int[3];
            for (int i = 0; i < 3; i++)
            {
                aArticles[i] = Insert(project, "INSERT INTO article (article_func_no, name) VALUES (?, ?) RETURNING article_id AS id", unique + "." + i, "Article " + i);
                Insert(project, "INSERT INTO tender_article (article_id, tender_id, name, price) VALUES (?, ?, ?, 10) RETURNING id", aArticles[i], nTender, "Tender article " + i);
            }
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                shell.Show();
                var tender = new Tender(nTender, "Tender " + unique, 0, project, "1");
                var offer = new Offer(nSupplier, nTender, "Offer " + unique, project, false);
                tender.AppendChild(offer);
                // The first article offered as the offer's Add saves the articles its dialog gives.
                Assert.True(new OfferedArticle(0, project, offer, new TenderArticle(project, aArticles[0], tender, true)).Save());
                var dialog = new global::OfferChooseOccurrencesDialog(shell, project, offer);
                var articleWin = (global::OfferChooseAOWin)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(dialog, "oArticleWin"));
                var list = (System.Windows.Forms.ListView)articleWin.ListView.Surface;
                Assert.Equal(2, list.Items.Count);
                Assert.True(list.Items[0].Checked && list.Items[1].Checked);
                list.Items[1].Checked = false;
                dialog.OK();
                Assert.Equal(1, dialog.Result);
                Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(dialog.Occurrences));
                Assert.Equal(aArticles[1], ((TenderArticle)__Usual.ToObject(dialog.Occurrences.__GetElement(0))).ID);
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM offered_article WHERE tender_id = ?", new __Array(new __Usual[] { nTender })).Close();
                new SQLQuery(project.Connection, "DELETE FROM tender_article WHERE tender_id = ?", new __Array(new __Usual[] { nTender })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article WHERE article_id IN (?, ?, ?)", new __Array(new __Usual[] { aArticles[0], aArticles[1], aArticles[2] })).Close();
                new SQLQuery(project.Connection, "DELETE FROM tender WHERE tender_id = ?", new __Array(new __Usual[] { nTender })).Close();
                new SQLQuery(project.Connection, "DELETE FROM supplier WHERE supplier_id = ?", new __Array(new __Usual[] { nSupplier })).Close();
            }
        }

        /// <summary>
        /// In the TIDA module opened from the project window, the system tree's menu makes a classification under
        /// the tree's top item (1217: its number and name asked) and a system in it (1240), its node showing its number; the
        /// classification renamed in the tree (1235) takes the new name; the
        /// quick search finds the system: the list shows it, and its menu's go to system (1229) selects it in the tree, where two
        /// components added (1230) show their numbers, listed in number order. With
        /// tida-show-maintenance-routines on, the maintenance view (1301) adds a routine (1296), whose row a double click opens
        /// in its tab window, where it is named and saved, and listed again; its systems and components page connects it to
        /// the system (1296) and shows the system's name, the system's page shows the routine's name and removes the link (1297).
        /// A component's log lists its making, and once it is made a standard (1288) its standard component's making too;
        /// that standard component (1289), chosen in the standard components' page, lists its making in its log. The standard
        /// components' tab lists them, its tool bar adds one (saved) and deletes it.
        /// A value typed in a specification field on the system's SPEC page is saved and shown again. The system dragged with
        /// the mouse from the list onto another classification is moved there after the question, its node and row showing its
        /// new number; dragged onto its own classification, nothing asks. Two systems selected together in the list (a click, then
        /// Ctrl and a click) show the field they share; a value typed there and saved (Save pressed with the mouse) is stored on
        /// both, and two components' shared number saved twice is stored on both as a number. The advanced search (1292) on
        /// that flag's number, and on technical data (a SPEC field typed on a component), lists the components that match.
        /// A value typed through the X server on a flag page (of one component or of two selected), then another row clicked or the
        /// window closed, is asked about: No drops it, Yes stores it; a page untouched or saved asks nothing.
        /// </summary>
        [Fact]
        public void TdbViewWindowQuickSearchListsTheSystem()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string number = "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
            appData.SetPreferenceValueAsLogic("tida-show-maintenance-routines", true);
            appData.SetPreferenceValueAsLogic("tida-enable-dv", true);
            var window = ProjectWindowBehindTheLogin(appData, project);
            int classificationId = 0, classificationId2 = 0;
            // A specification field (no window of the program defines TIDA fields: rows as the RFP tests make them).
            Exec(project, "INSERT INTO tdb_flag (flag_no, name, flag_position, placement) VALUES (?,'Spec',1,'spec')", number);
            Exec(project, "INSERT INTO tdb_group (flag_no, group_no, group_label) VALUES (?,'1','Group')", number);
            Exec(project, "INSERT INTO tdb_group_element (flag_no, group_no, group_element_no, group_element_label) VALUES (?,'1','1','Element')", number);
            Exec(project, "INSERT INTO tdb_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1',?,'C',1)", number, "Airflow " + number);
            // A field that systems and components share (placement comp_and_sys).
            Exec(project, "INSERT INTO tdb_flag (flag_no, name, flag_position, placement) VALUES (?,'Common',9,'comp_and_sys')", "C" + number);
            Exec(project, "INSERT INTO tdb_group (flag_no, group_no, group_label) VALUES (?,'1','Group')", "C" + number);
            Exec(project, "INSERT INTO tdb_group_element (flag_no, group_no, group_element_no, group_element_label) VALUES (?,'1','1','Element')", "C" + number);
            Exec(project, "INSERT INTO tdb_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1',?,'C',1)", "C" + number, "Colour " + number);
            Exec(project, "INSERT INTO tdb_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','2',?,'N',2)", "C" + number, "Interval " + number);
            // A component flag of 35 text fields in two groups, longer than its page.
            Exec(project, "INSERT INTO tdb_flag (flag_no, name, flag_position, placement) VALUES (?,'Parts',10,'component')", "P" + number);
            foreach (string cGroup in new[] { "1", "2" })
            {
                Exec(project, "INSERT INTO tdb_group (flag_no, group_no, group_label) VALUES (?,?,'Group')", "P" + number, cGroup);
                Exec(project, "INSERT INTO tdb_group_element (flag_no, group_no, group_element_no, group_element_label) VALUES (?,?,'1','Element')", "P" + number, cGroup);
            }
            for (int nField = 1; nField <= 35; nField++)
                Exec(project, "INSERT INTO tdb_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,?,'1',?,?,'C',?)", "P" + number, nField <= 18 ? "1" : "2", nField.ToString(), "Part " + nField + " " + number, nField);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenTIDA();
                var view = (global::TdbViewWindow)window.GetModule("TIDA");
                var tree = (global::TdbSystemTreeWindow)TabPage((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(1)), "SYSTEMTREE");
                AnswerNextDialog(number, "Ventilation " + number);
                ChooseFromTreeMenu(tree, "TdbRootItem", 1217);
                classificationId = Assert.IsType<TdbSystemClassification>(tree.GetSelectedLevelItem()).ID;
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_system_classification WHERE id=? AND system_number=? AND parent IS NULL", classificationId, number));
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId, 1240);
                TdbSystem system = Assert.IsType<TdbSystem>(tree.GetSelectedLevelItem());
                // The system's number: its classification's number and its run number, shown in its node.
                Assert.Equal(number + ".1 - " + system.Name, ((SWF.TreeView)tree.TreeView.Surface).SelectedNode.Text);
                // The classification renamed in the tree (1235, its node's "number - name" edited) keeps its number and takes the new name.
                RenameInTree(tree, "TdbSystemClassification" + classificationId, 1235, number + " - Air " + number);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_system_classification WHERE id=? AND system_number=? AND name=?", classificationId, number, "Air " + number));
                view.Search("Ventilation " + number);
                var list = (global::AbstractTdbListWindow)__Usual.ToObject(view.GetPaneClient(2));
                Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(list.Items));
                Assert.Equal(system.ID, ((TdbSystem)__Usual.ToObject(list.Items.__GetElement(0))).ID);
                Exec(project, "INSERT INTO tdb_component_classification (classification) VALUES (?)", "T" + number);
                Exec(project, "INSERT INTO tdb_system_component_classification_suggestion (component_classification, component_name, system_classification) VALUES (?,?,?)", "T" + number, "Damper " + number, classificationId);
                // The list's go to system (1229) selects the found system in the tree (the search's node was selected).
                list.ListView.SelectItem(1);
                ChooseFromListMenu(list, 1229);
                Assert.Equal(system.ID, Assert.IsType<TdbSystem>(tree.GetSelectedLevelItem()).ID);
                // Two components added to the system (1230, the suggested type chosen) are numbered by the system's number,
                // their type and their run number, and listed in number order after the system.
                for (int nAdd = 0; nAdd < 2; nAdd++)
                {
                    list.ListView.SelectItem(1);
                    AnswerModal(() => ClickToolBarItem(view, 1230), f =>
                    {
                        AllControls(f).OfType<SWF.ListView>().Single().Items[0].Selected = true;
                        AllControls(f).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                    });
                }
                Assert.Equal(new[] { number + ".1", number + ".1-T" + number + "1", number + ".1-T" + number + "2" },
                    ((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>().Select(i => i.Text));
                // The system's details page shows its name and run number, its SPEC page its number and name; a room chosen
                // on the details page and saved lists the system on the room's TIDA page (below). A component shows its details.
                Func<string, string> lang = Torvoza.Galtenix.Language.Language.GetLang;
                var level = new RoomLevel(0, "Level " + number, project, new Random().Next(1000, 999999).ToString(), 0);
                Assert.True(level.Save());
                Room room = Room.Create(level);
                room.Name = "Room " + number;
                Assert.True(room.Save());
                list.ListView.SelectItem(1);
                var tab = (Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3));
                // The mark of an item that cannot be edited (hidden) stands in the heading's row.
                Assert.Equal(tab.Form.Controls.OfType<SWF.Label>().First().Top, tab.Form.Controls.OfType<SWF.PictureBox>().Single().Top);
                var detail = (global::TdbComponentDetailWindow)TabPage(tab, "DETAIL");
                Assert.Equal("Ventilation " + number, Beside(detail.Form, lang("LANG_NAME")).Text);
                Assert.Equal("1", Beside(detail.Form, lang("LANG_TIDA_SYSTEM_RUN_NO")).Text);
                Assert.Equal(number + ".1 - Ventilation " + number, ((global::TdbSystemDataWindow)TabPage(tab, "SPEC")).Caption);
                // A value typed in the SPEC page's field and saved is stored and shown again when the system is shown again.
                var spec = (global::TdbSystemDataWindow)TabPage(tab, "SPEC");
                Beside(spec.Form, "Airflow " + number).Text = "120 l/s";
                AllControls(tab.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_data_system WHERE system_id=? AND flag_no=? AND text_data='120 l/s'", system.ID, number));
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(2);
                Beside(spec.Form, "Airflow " + number).Text = "";
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(1);
                Assert.Equal("120 l/s", Beside(spec.Form, "Airflow " + number).Text);
                var roomBox = Beside(detail.Form, lang("LANG_ROOM"));
                AnswerModal(() => ((SWF.Button)roomBox.Parent.Controls[roomBox.Parent.Controls.IndexOf(roomBox) + 1]).PerformClick(), f => ChooseInChooser(f, room.Name));
                AllControls(tab.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_system WHERE id=? AND room_id=?", system.ID, room.ID));
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(2);
                var compTab = (Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3));
                Assert.Equal(((SWF.ListView)list.ListView.Surface).Items[1].SubItems[1].Text, Beside(((global::TdbComponentDetailWindow)TabPage(compTab, "DETAIL")).Form, lang("LANG_NAME")).Text);
                // A component's log (its tab window's Log button) lists its making; made a standard (1288), also its
                // standard component's making.
                Func<string[][]> logRows = () =>
                {
                    ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                    list.ListView.SelectItem(2);
                    AllControls(((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3))).Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG")).PerformClick();
                    var log = window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"));
                    return AllControls(log).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Select(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(x => x.Text).ToArray()).ToArray();
                };
                Assert.Equal(new[] { TestDb.Username, Torvoza.Galtenix.Language.Language.GetLang("LANG_COMPONENT"), " " }, logRows().Single().Skip(1).Take(3));
                // The menu's Create standard (1288), on for the unique component, is off on the system's row (components only).
                var listMenu = (global::_Menu)list.ListView.ContextMenu;
                Func<int, bool> createStandardOn = nRow =>
                {
                    ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                    list.ListView.SelectItem(nRow);
                    list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(listMenu) });
                    return listMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == listMenu.HyperLabel(1288).Caption).Enabled;
                };
                Assert.True(createStandardOn(2));
                Assert.False(createStandardOn(1));
                createStandardOn(2);
                WhenDialogOpens(form => AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick());
                ChooseFromListMenu(list, 1288);
                Assert.Equal(2, logRows().Count(r => r[3] == " "));
                // The TIDA export, run as the export wizard's Generate runs it (its WPF column page cannot open here),
                // writes the system's row with its number (the classification's row has the same name and no project).
                Assert.Contains(number + ".1|Ventilation " + number + "|" + project.Number, Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Tida2Excel,
                    x => new Torvoza.Galtenix.Excel.TidaExcelExporter(project, x), "tfm_no", "item_name", "project_id"));
                // The system's run number typed on its details page (7, then 1 again) gives it its number, shown at once in
                // its heading, node and row; a component's run number (5, then 1 again) likewise in its heading and row.
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(1);
                System.Action<string> saveRunNo = cNo =>
                {
                    Beside(detail.Form, lang("LANG_TIDA_SYSTEM_RUN_NO")).Text = cNo;
                    AllControls(tab.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                };
                saveRunNo("7");
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_system WHERE id=? AND system_number=?", system.ID, number + ".7"));
                Assert.Contains(lang("LANG_SYSTEM") + ": " + number + ".7 - Ventilation " + number, AllControls(tab.Form).Select(c => c.Text));
                Assert.Equal(number + ".7 - Ventilation " + number, ((SWF.TreeView)tree.TreeView.Surface).Nodes.Find(VulcanRTFuncs.Functions.String2Symbol("TdbSystem" + system.ID).ToString(), true).Single().Text);
                Assert.Equal(number + ".7", ((SWF.ListView)list.ListView.Surface).Items[0].Text);
                saveRunNo("1");
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(2);
                System.Action<string> saveCompRunNo = cNo =>
                {
                    Beside(((global::TdbComponentDetailWindow)TabPage(compTab, "DETAIL")).Form, lang("LANG_TIDA_COMPONENT_RUN_NO")).Text = cNo;
                    AllControls(compTab.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                };
                saveCompRunNo("5");
                Assert.Contains(lang("LANG_COMPONENT") + ": " + number + ".1-T" + number + "5 - " + ((SWF.ListView)list.ListView.Surface).Items[1].SubItems[1].Text, AllControls(compTab.Form).Select(c => c.Text));
                Assert.Equal(number + ".1-T" + number + "5", ((SWF.ListView)list.ListView.Surface).Items[1].Text);
                saveCompRunNo("1");

                Func<Torvoza.Galtenix.DbItemTabWindow, string, object> page = TabPage;
                System.Action maintenance = () => ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(view.ToolBar)).Surface).Items.OfType<SWF.ToolStripButton>()
                    .Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_MAINTENANCE")).PerformClick();
                maintenance();
                var routineList = (global::up_sync.TdbMaintenanceView)FromSurface(window.Form.ActiveMdiChild);
                ChooseFromListMenu(routineList, 1296);
                // 1296 lists the new routine, selected; a double click on it opens it in its tab window.
                typeof(SWF.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(routineList.ListView.Surface, new object[] { EventArgs.Empty });
                var routine = (global::up_sync.TdbMaintenanceTabWindow)FromSurface(window.Form.ActiveMdiChild);
                AllControls(((global::TdbMaintenanceDetailDialog)page(routine, "DETAIL")).Form).OfType<SWF.TextBox>().First().Text = "Routine " + number;
                AllControls(routine.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE")).PerformClick();
                maintenance();
                var listed = ((global::up_sync.TdbMaintenanceView)FromSurface(window.Form.ActiveMdiChild)).Items.Cast<__Usual>().Select(u => (global::TdbMaintenance)__Usual.ToObject(u)).Single(m => m.Name == "Routine " + number);
                WhenDialogOpens(form =>
                {
                    AllControls(form).OfType<SWF.TextBox>().First().Text = "Ventilation " + number;
                    AllControls(form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH")).PerformClick();
                    AllControls(form).OfType<SWF.ListView>().Single().Items[0].Selected = true;
                    AllControls(form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromListMenu((global::up_sync.TdbMaintenanceOccurrenceListWindow)page(routine, "OCCURRENCES"), 1296);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_maintenance_system WHERE maintenance_id=? AND system_id=?", listed.ID, system.ID));
                Assert.Equal("Ventilation " + number, ((SWF.ListView)((global::up_sync.TdbMaintenanceOccurrenceListWindow)page(routine, "OCCURRENCES")).ListView.Surface).Items[0].SubItems[1].Text);
                view.Search("Ventilation " + number);
                list.ListView.SelectItem(1);
                var routines = (global::up_sync.TdbMaintenanceOccurrenceInSysCompListWindow)page((Torvoza.Galtenix.DbItemTabWindow)__Usual.ToObject(view.GetPaneClient(3)), "MAINTENANCE");
                Assert.Equal(listed.ID, ((global::TdbMaintenanceConnection)__Usual.ToObject(routines.Items.Cast<__Usual>().Single())).Maintenance.ID);
                Assert.Equal("Routine " + number, ((SWF.ListView)routines.ListView.Surface).Items[0].Text);
                routines.ListView.SelectItem(1);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                ChooseFromListMenu(routines, 1297);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM tdb_maintenance_system WHERE maintenance_id=?", listed.ID));
                // The component's standard (1289), chosen in the standard components' page, lists its own making in its log.
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId, 1237);
                ((SWF.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>().ToList().FindIndex(i => i.Text == number + ".1-T" + number + "1") + 1);
                ChooseFromListMenu(list, 1289);
                var standards = (global::Torvoza.Galtenix.Classes.TdbStandardComponentListWindow)__Usual.ToObject(view.GetPaneClient(2));
                standards.ListView.SelectItem(1);
                var standard = (Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3));
                AllControls(standard.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG")).PerformClick();
                var stdLog = window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"));
                Assert.Equal(new[] { TestDb.Username, Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_COMPONENT"), " " },
                    AllControls(stdLog).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Single().SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Skip(1).Take(3).Select(x => x.Text));
                // Its SPEC page is captioned with its name, it lists its component type and the component based on it, whose go
                // to system (1229) selects the system in the tree.
                Assert.Equal(((SWF.ListView)standards.ListView.Surface).Items[0].Text, ((global::TdbStandardComponentDataWindow)TabPage(standard, "SPEC")).Caption);
                Assert.Equal("T" + number, ((SWF.ListView)((global::Torvoza.Galtenix.Classes.TdbStandardComponentClassificationListWindow)TabPage(standard, "CLASSIFICATIONS")).ListView.Surface).Items.Cast<SWF.ListViewItem>().Single().Text);
                var users = (global::Torvoza.Galtenix.Classes.TdbStandardComponentOccurrenceListWindow)TabPage(standard, "OCCURRENCES");
                Assert.Equal(number + ".1-T" + number + "1", ((SWF.ListView)users.ListView.Surface).Items.Cast<SWF.ListViewItem>().Single().Text);
                users.ListView.SelectItem(1);
                ChooseFromListMenu(users, 1229);
                Assert.Equal(system.ID, Assert.IsType<TdbSystem>(tree.GetSelectedLevelItem()).ID);
                // The standard components' tab chosen in the navigation pane lists them; its tool bar (in place of the systems' one) adds a standard component,
                // saved with Save, and deletes it (confirmed). The system tab chosen again shows the systems' list.
                var nav = (global::TdbSystemNavigationWindows)__Usual.ToObject(view.GetPaneClient(1));
                AllControls(nav.Form).OfType<SWF.TabControl>().First().SelectedIndex = 1;
                Assert.Same(standards, __Usual.ToObject(view.GetPaneClient(2)));
                int nStandards = Count(project, "SELECT count(*) AS n FROM tdb_standard_component");
                Func<string, SWF.ToolStripItem> stdTool = cTip => view.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.ToolTipText == lang(cTip));
                stdTool("LANG_STANDARD_COMPONENT").PerformClick();
                AllControls(standard.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                Assert.Equal(nStandards + 1, Count(project, "SELECT count(*) AS n FROM tdb_standard_component"));
                // The delete asks Yes/No: after No the standard component stays, after Yes it is deleted.
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Action<string> delete = cReply => AnswerModal(() => stdTool("LANG_DELETE").PerformClick(), f => AllControls(f).OfType<SWF.Button>().Single(b => b.Text.Replace("&", "") == cReply).PerformClick());
                delete("No");
                Assert.Equal(nStandards + 1, Count(project, "SELECT count(*) AS n FROM tdb_standard_component"));
                delete("Yes");
                VulcanVOGUIClasses.Functions.SuppressDialogs = true;
                Assert.Equal(nStandards, Count(project, "SELECT count(*) AS n FROM tdb_standard_component"));
                AllControls(nav.Form).OfType<SWF.TabControl>().First().SelectedIndex = 0;
                Assert.IsType<global::TdbListWindow>(__Usual.ToObject(view.GetPaneClient(2)));
                // The system, dragged with the mouse from its row in the list (1236: the classification's systems) over a second
                // classification's node in the system tree (the cursor shows the drop allowed) and let go there (the move
                // confirmed), is stored and numbered under it, its components too; its node and the list (the classification's
                // systems, selected by the drop) show its new number. Dragged onto that classification again, nothing asks.
                AnswerNextDialog("R" + number, "Heating " + number);
                ChooseFromTreeMenu(tree, "TdbRootItem", 1217);
                classificationId2 = tree.GetSelectedLevelItem().ID;
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId, 1236);
                // The TIDA window brought to the front (its menu item) and made larger, the project window too (moved into the
                // screen's corner), as the user does to see the list and the tab window's buttons.
                window.OpenTIDA();
                window.Form.Bounds = new System.Drawing.Rectangle(0, 0, 1200, 900);
                view.Form.Size = new System.Drawing.Size(1100, 800);
                list = (global::AbstractTdbListWindow)__Usual.ToObject(view.GetPaneClient(2));
                var swfList = (SWF.ListView)list.ListView.Surface;
                var swfTree = (SWF.TreeView)tree.TreeView.Surface;
                Func<string, SWF.TreeNode> node = cId => swfTree.Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(cId).ToString(), true).Single();
                System.Action drag = () =>
                {
                    var row = swfList.PointToScreen(new System.Drawing.Point(swfList.Items[0].Bounds.Left + 10, swfList.Items[0].Bounds.Top + swfList.Items[0].Bounds.Height / 2));
                    var target = node("TdbSystemClassification" + classificationId2).Bounds;
                    var over = swfTree.PointToScreen(new System.Drawing.Point(target.Left + target.Width / 2, target.Top + target.Height / 2));
                    DragMouse(row, new System.Drawing.Point(row.X + 8, row.Y + 8), new System.Drawing.Point(over.X + 2, over.Y), over);
                };
                drag();
                Assert.Equal(SWF.Cursors.Default, SWF.Cursor.Current);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_system WHERE id=? AND classification_id=? AND system_number=?", system.ID, classificationId2, "R" + number + ".1"));
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM tdb_component WHERE system=? AND component_number LIKE ?", system.ID, "R" + number + ".1-T%"));
                Assert.Equal("R" + number + ".1 - Ventilation " + number, node("TdbSystem" + system.ID).Text);
                Assert.Equal("R" + number + ".1", swfList.Items[0].Text);
                string cAsked = null;
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                SWF.Cursor.Current = SWF.Cursors.No;
                AnswerModal(drag, f => { cAsked = f.Text; f.Close(); });
                VulcanVOGUIClasses.Functions.SuppressDialogs = true;
                Assert.Null(cAsked);
                // It reached the tree (the drop allowed over the node).
                Assert.Equal(SWF.Cursors.Default, SWF.Cursor.Current);
                // A second system added to that classification (1240) and both listed (1236), one row clicked and the
                // other pressed with Ctrl: the tab window of several items names both and shows the field they share, empty; a
                // value typed there and saved (Save pressed with the mouse) is stored on both, and each shown alone again shows it.
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId2, 1240);
                TdbSystem system2 = Assert.IsType<TdbSystem>(tree.GetSelectedLevelItem());
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId2, 1236);
                list = (global::AbstractTdbListWindow)__Usual.ToObject(view.GetPaneClient(2));
                swfList = (SWF.ListView)list.ListView.Surface;
                Func<DBItem, SWF.ListViewItem> rowOf = oItem => swfList.Items[list.Items.Cast<__Usual>().ToList().FindIndex(u => __Usual.ToObject(u) is DBItem o && o.GetType() == oItem.GetType() && o.ID == oItem.ID)];
                Func<DBItem, System.Drawing.Point> at = oItem => swfList.PointToScreen(new System.Drawing.Point(rowOf(oItem).Bounds.Left + 10, rowOf(oItem).Bounds.Top + rowOf(oItem).Bounds.Height / 2));
                DragMouse(at(system));
                DragMouse(swfList, at(system2));
                var several = Assert.IsType<global::TdbMultipleElementsTabWindow>(__Usual.ToObject(view.GetPaneClient(3)));
                Assert.Contains(rowOf(system).Text + ", " + rowOf(system2).Text, AllControls(several.Form).Select(c => c.Text));
                Func<Vulcan.VO.Window, string, SWF.Control> field = (w, cLabel) => Beside(((Vulcan.VO.Window)TabPage(w, "DynTab_C" + number)).Form, cLabel + " " + number);
                System.Action clickSave = () =>
                {
                    var save = AllControls(several.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE"));
                    DragMouse(save.PointToScreen(new System.Drawing.Point(save.Width / 2, save.Height / 2)));
                };
                Assert.Equal("", field(several, "Colour").Text);
                field(several, "Colour").Text = "Blue";
                clickSave();
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM tdb_data_system WHERE system_id IN (?, ?) AND flag_no=? AND text_data='Blue'", system.ID, system2.ID, "C" + number));
                foreach (TdbSystem oSys in new[] { system, system2 })
                {
                    // saved: shown alone, nothing asks
                    Assert.Null(AnswerMessageBox(() => DragMouse(at(oSys)), "Yes"));
                    Assert.Equal("Blue", field((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3)), "Colour").Text);
                }
                // Likewise the system's two components (listed with it, 1237): their shared number typed and saved twice is stored
                // on both as a number (no text), and each shown alone shows it.
                ChooseFromTreeMenu(tree, "TdbSystemClassification" + classificationId2, 1237);
                list = (global::AbstractTdbListWindow)__Usual.ToObject(view.GetPaneClient(2));
                swfList = (SWF.ListView)list.ListView.Surface;
                TdbComponent[] aComps = list.Items.Cast<__Usual>().Select(u => __Usual.ToObject(u)).OfType<TdbComponent>().ToArray();
                Assert.Equal(2, aComps.Length);
                DragMouse(at(aComps[0]));
                DragMouse(swfList, at(aComps[1]));
                several = Assert.IsType<global::TdbMultipleElementsTabWindow>(__Usual.ToObject(view.GetPaneClient(3)));
                field(several, "Interval").Text = "6";
                clickSave();
                clickSave();
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM tdb_data_component WHERE component_id IN (?, ?) AND flag_no=? AND numeric_data=6 AND text_data IS NULL", aComps[0].ID, aComps[1].ID, "C" + number));
                foreach (TdbComponent oComp in aComps)
                {
                    DragMouse(at(oComp));
                    Assert.Equal("6", field((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3)), "Interval").Text);
                }
                // Both selected again (Ctrl and a click on one), then that one clicked: untouched, nothing asks; a colour typed there
                // (its tab clicked), asked: Yes stores it on both.
                for (int n = 0; n < 2; n++)
                {
                    DragMouse(swfList, at(aComps[n]));
                    if (n == 1)
                        TypeIntoFlagPagesEnd(((Vulcan.VO.Window)TabPage(several, "DynTab_C" + number)).Form, "Colour " + number, "grey");
                    Assert.Equal(n == 0 ? null : lang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => DragMouse(at(aComps[n])), "Yes"));
                }
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM tdb_data_component WHERE component_id IN (?, ?) AND flag_no=? AND text_data='grey'", aComps[0].ID, aComps[1].ID, "C" + number));
                // The advanced search (the menu's find, 1292): its row's entry chosen (a flag, or technical data: the
                // SPEC flags), the field picked in the tree that opens, operator and value given, lists the components that
                // match: the shared Interval = 6 both; technical data's Airflow, typed on the first one's SPEC page, that one.
                var tdbMenu = (global::_Menu)__Usual.ToObject(view.Menu);
                Func<string, string, string, string, string[]> searched = (cEntry, cField, cOperator, cValue) =>
                {
                    SearchAdvancedFor(() => tdbMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == tdbMenu.HyperLabel(1292).Caption).PerformClick(), cEntry, cField, cOperator, cValue);
                    return swfList.Items.Cast<SWF.ListViewItem>().Select(i => i.Text).OrderBy(n => n).ToArray();
                };
                DragMouse(at(aComps[0]));
                Beside(((Vulcan.VO.Window)TabPage((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3)), "SPEC")).Form, "Airflow " + number).Text = "90 l/s";
                AllControls(((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3))).Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")).PerformClick();
                // A value typed on the component's shared flag's page (its tab clicked), the other component's row clicked: asked; No drops it,
                // Yes stores it; clicked back, nothing asks.
                foreach (string cAnswer in new[] { "No", "Yes" })
                {
                    TypeIntoFlagPagesEnd(((Vulcan.VO.Window)TabPage((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3)), "DynTab_C" + number)).Form, "Colour " + number, "green");
                    Assert.Equal(lang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => DragMouse(at(aComps[1])), cAnswer));
                    Assert.Equal(cAnswer == "Yes" ? 1 : 0, Count(project, "SELECT count(*) AS n FROM tdb_data_component WHERE component_id=? AND flag_no=? AND text_data='green'", aComps[0].ID, "C" + number));
                    Assert.Null(AnswerMessageBox(() => DragMouse(at(aComps[0])), "Yes"));
                }
                // In the TIDA window at 900x650 the component's long flag page, its tab clicked, is scrolled by dragging
                // its scroll bar to the end: its last field, clicked and typed into, is saved by the window's Save, clicked.
                view.Form.Size = new System.Drawing.Size(900, 650);
                var compWin = (Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3));
                TypeIntoFlagPagesEnd(((Vulcan.VO.Window)TabPage(compWin, "DynTab_P" + number)).Form, "Part 35 " + number, "part35");
                ClickMouse(AllControls(compWin.Form).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_SAVE")));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_data_component WHERE component_id=? AND flag_no=? AND text_data='part35'", aComps[0].ID, "P" + number));
                string[] aNumbers = aComps.Select(c => rowOf(c).Text).ToArray();
                Assert.Equal(aNumbers.OrderBy(n => n), searched("Common", "Interval " + number, "LANG_SEARCH_EQUALS", "6"));
                Assert.Equal(new[] { aNumbers[0] }, searched(lang("LANG_TECHNICAL_DATA"), "Airflow " + number, "LANG_SEARCH_CONTAINS", "90"));
                // A value typed on the component found (shown) on its shared flag's page, the TIDA window closed: asked, Yes stores it.
                TypeIntoFlagPagesEnd(((Vulcan.VO.Window)TabPage((Vulcan.VO.Window)__Usual.ToObject(view.GetPaneClient(3)), "DynTab_C" + number)).Form, "Colour " + number, "red");
                Assert.Equal(lang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => view.Form.Close(), "Yes"));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_data_component WHERE component_id=? AND flag_no=? AND text_data='red'", aComps[0].ID, "C" + number));
                // The room module: the room's TIDA page (its tab window opened by the list's 1041) lists the system.
                window.OpenRoomViewWindow();
                var rooms = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW")).RoomListWindow;
                Assert.True(rooms.Load(level, true));
                rooms.ListView.SelectItem(1);
                ChooseFromListMenu(rooms, 1041);
                Assert.Equal("R" + number + ".1", ((SWF.ListView)((global::up_sync.TdbRoomListWindow)TabPage(rooms.TabWindow, "TDB")).ListView.Surface).Items.Cast<SWF.ListViewItem>().Single().Text);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                foreach (string cTable in new[] { "tdb_data_system", "tdb_data_component", "tdb_field", "tdb_group_element", "tdb_group", "tdb_flag" })
                    Exec(project, "DELETE FROM " + cTable + " WHERE flag_no IN (?, ?, ?)", number, "C" + number, "P" + number);
                Exec(project, "UPDATE tdb_system SET classification_id = ? WHERE classification_id = ?", classificationId, classificationId2);
                Exec(project, "DELETE FROM tdb_maintenance_system WHERE system_id IN (SELECT id FROM tdb_system WHERE classification_id = ?)", classificationId);
                Exec(project, "DELETE FROM tdb_maintenance WHERE maintenance_routine = ?", "Routine " + number);
                Exec(project, "DELETE FROM tdb_standard_component WHERE id IN (SELECT standard_component_id FROM tdb_component WHERE classification = ?)", "T" + number);
                Exec(project, "DELETE FROM tdb_standard_component_classification WHERE classification = ?", "T" + number);
                Exec(project, "DELETE FROM tdb_component WHERE classification = ?", "T" + number);
                Exec(project, "DELETE FROM tdb_component_classification WHERE classification = ?", "T" + number);
                Exec(project, "DELETE FROM tdb_system WHERE classification_id = ?", classificationId);
                Exec(project, "DELETE FROM tdb_system_classification WHERE id IN (?, ?)", classificationId, classificationId2);
            }
        }


        /// <summary>
        /// Zone requirements: a zone type and its zone made in the zone tree (1338), the zone selected in the shown
        /// project window's room module: its RFP page (RfpZoneDataTopWindow's RfpZoneDataWindow) shows only the RFP group
        /// elements its zone type has in rfp_zone_view (RfpZoneAdminWindow's rows), and a value typed there is saved
        /// (the page's save button) into rfp_data_zone under the zone type and zone names, and listed in the page's Log (1040). Zone and type renamed (1340),
        /// the zone, selected in the module opened again, still shows the value (its Log the change before, no empty one), also after another zone shown on the page
        /// is deleted there (1339). A room added to the zone (its room list's menu) shows the zone's value, read-only, in
        /// its data sheet; added to another zone of that type, it is asked about (No) and stays. The zone type's page sums the room's programmed area into the zone's row.
        /// </summary>
        [Fact]
        public void ZoneRequirementsShowTheZoneTypesElementsAndSave()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cFlag = "ZF" + unique, cType = "ZT" + unique, cZone = "Z" + unique;
            AppData appData;
            Project project = OpenProject("1", out appData);
            Action<string, object[]> exec = (sql, args) => new SQLQuery(project.Connection, sql, new __Array(Array.ConvertAll(args, a => a is int ? (__Usual)(int)a : (__Usual)(string)a))).Close();
            exec("INSERT INTO rfp_flag (flag_no, name, flag_position) VALUES (?,?,1)", new object[] { cFlag, "Zone flag" });
            exec("INSERT INTO rfp_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", new object[] { cFlag });
            foreach (string cElement in new[] { "1", "2" })
            {
                exec("INSERT INTO rfp_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1',?,?,?)", new object[] { cFlag, cElement, "Element " + cElement, int.Parse(cElement) });
                exec("INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1',?,'1',?,'C',1)", new object[] { cFlag, cElement, "Field " + cElement });
            }
            appData.InvalidateRFPWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            ZoneType zoneType = null;
            Room room = null;
            try
            {
                window.OnOpen();
                window.Show();
                // The tree is owned by the project window, as selecting a type in the module loads its WPF page.
                var tree = new global::ZoneTreeView(window, new __Usual(project));
                ChooseFromTreeMenu(tree, "ZoneRootItem", 1338);
                zoneType = Assert.IsType<ZoneType>(tree.GetSelectedLevelItem());
                ChooseFromTreeMenu(tree, zoneType.StrId, 1338);
                var zone = Assert.IsType<Zone>(tree.GetSelectedLevelItem());
                exec("INSERT INTO rfp_zone_view (type, flag_no, group_no, group_element_no) VALUES (?,?,'1','1')", new object[] { zoneType.Name, cFlag });
                // The room module opened, the zone selected in its zone tree: the elements of its RFP page.
                global::RoomViewWindow view = null;
                global::Torvoza.Galtenix.RfpZoneDataTopWindow page = null;
                Func<string, __Array> elements = cName =>
                {
                    window.OpenRoomViewWindow();
                    view = (global::RoomViewWindow)window.GetModule("ROOMVIEW");
                    var zones = view.TreeTab.ZoneTreeView;
                    zones.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(zones.Zones.Cast<__Usual>().Select(u => (Zone)__Usual.ToObject(u)).Single(z => z.Name == cName).StrId));
                    page = (global::Torvoza.Galtenix.RfpZoneDataTopWindow)TabPage(view.TabWindow, "RFPZONEDATA");
                    var oSub = (global::FlatFlagSubWindow)__Usual.ToObject(((global::FlatFlagWindow)__Usual.ToObject(page.GetPaneClient(1)))._GetSubWinForFlag(cFlag));
                    return oSub.GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
                };
                __Array aElements = elements(zone.Name);
                Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(aElements));
                ((global::GUIElement)__Usual.ToObject(aElements[0])).Value = "zone value " + unique;
                ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(page.ToolBar)).Surface).Items.OfType<SWF.ToolStripSplitButton>().Single().PerformButtonClick();
                var q = new SQLQuery(project.Connection, "SELECT group_element_no, text_data FROM rfp_data_zone WHERE zone_type=? AND zone=? AND flag_no=?", new __Array(new __Usual[] { zoneType.Name, zone.Name, cFlag }));
                Assert.False(q.EOF);
                Assert.Equal("1", q.FieldGetStringByName("group_element_no"));
                Assert.Equal("zone value " + unique, q.FieldGetStringByName("text_data"));
                q.Close();
                // The page's Log (1040) lists the value saved first (newest first; the log is by zone type and zone name, so
                // also a deleted zone's of that name): date, user, the log, the field, the new value.
                ClickToolBarItem(page, 1040);
                var logged = AllControls(window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"))).OfType<SWF.ListView>().Single().Items[0];
                Assert.Equal(new[] { TestDb.Username, Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP"), "Field 1", "zone value " + unique }, new[] { 1, 2, 3, 5 }.Select(c => logged.SubItems[c].Text));
                Assert.NotEqual("", logged.Text.Trim());
                RenameInTree(tree, zone.StrId, 1340, cZone);
                RenameInTree(tree, zoneType.StrId, 1340, cType);
                view.Form.Close();
                Assert.Equal("zone value " + unique, (string)((global::GUIElement)__Usual.ToObject(elements(cZone)[0])).Value);
                // The renamed zone's Log (1040) still lists the value saved before, and no row for the renames (old and new value alike).
                ClickToolBarItem(page, 1040);
                var renamedLog = AllControls(window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"))).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>();
                Assert.Equal(new[] { " > zone value " + unique }, renamedLog.Select(i => i.SubItems[4].Text.Trim() + " > " + i.SubItems[5].Text));
                // A room added to the zone (the zone's room list menu "add room to zone", the room chosen) shows the zone's
                // value in its data sheet, read-only (its other element's field is empty and editable).
                room = NewRoom(project, unique);
                room.CreateUniqueRFP();
                var list = view.RoomListWindow;
                var menu = (global::_Menu)list.ListView.ContextMenu;
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                AnswerModal(() => menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_ROOM_TO_ZONE")).PerformClick(), f => ChooseInChooser(f, room.Name));
                list.ListView.SelectItem(1);
                Assert.Equal(room.ID, list.GetSelectedRoom().ID);
                list.EditRFP();
                var rds = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                var fields = ((global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(rds.GetPaneClient(1))).GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true).Cast<__Usual>().Select(u => (global::GUIElement)__Usual.ToObject(u)).ToList();
                Assert.Equal(new[] { "zone value " + unique, "" }, fields.Select(g => VulcanRTFuncs.Functions.AsString(g.Value)));
                Assert.Equal(new[] { false, true }, fields.Select(g => g.Enabled));
                rds.Form.Close();
                // The zone type's page (its view model, as the module's zone type page loads it; the page is WPF) sums the
                // zone's rooms: the room's programmed area, its level's gross/net factor not set, also as the programmed gross area.
                room.ProgrammedSqm = 20;
                Assert.True(room.Save());
                var zoneTypePage = new global::ZoneTypeDetailViewModel(project, null, view);
                zoneTypePage.Load(zoneType);
                var zoneRow = zoneTypePage.LevelItemVMs.OfType<global::galteNix.ZoneViewModel>().Single(z => z.Zone.Name == cZone);
                Assert.Equal(new[] { 20m, 20m }, new[] { zoneRow.ProgrammedNetArea, zoneRow.ProgrammedGrossArea });
                // A zone made (1338) is selected in the module opened again, so its page shows it, and deleted
                // (1339) in the module's zone tree; the zone selected next shows its own value, without an error.
                ChooseFromTreeMenu(tree, zoneType.StrId, 1338);
                string cMade = tree.GetSelectedLevelItem().Name;
                view.Form.Close();
                elements(cMade);
                // The room, added to that zone too (its room list's menu), is in a zone of that type: asked first
                // (answered No), it stays in its zone.
                menu = (global::_Menu)view.RoomListWindow.ListView.ContextMenu;
                view.RoomListWindow.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                AnswerModal(() => menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_ROOM_TO_ZONE")).PerformClick(), f => ChooseInChooser(f, room.Name));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM zone_room_map WHERE room=? AND zone=?", room.ID, cZone));
                var moduleZones = view.TreeTab.ZoneTreeView;
                ChooseFromTreeMenu(moduleZones, moduleZones.Zones.Cast<__Usual>().Select(u => (Zone)__Usual.ToObject(u)).Single(z => z.Name == cMade).StrId, 1339);
                Assert.Equal("zone value " + unique, (string)((global::GUIElement)__Usual.ToObject(elements(cZone)[0])).Value);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                if (zoneType != null)
                    exec("DELETE FROM zone_type WHERE name=?", new object[] { zoneType.Name });
                foreach (string cTable in new[] { "rfp_data_zone", "rfp_field", "rfp_group_element", "rfp_group", "rfp_flag", "rfp_zone_view" })
                    exec("DELETE FROM " + cTable + " WHERE flag_no=?", new object[] { cFlag });
                if (room != null)
                    exec("DELETE FROM room WHERE id=?", new object[] { room.ID });
            }
        }

        /// <summary>
        /// Article tree and search (and occurrences): the articles module (ArticleViewWindow, opened as ProjectWindow
        /// opens it): its tree's menu makes a new level (1054; number and name asked), saved, whose first article the
        /// tool bar's new-article button makes (1066; the module's menu bar, each item clicked through the X server, as its MenuInit
        /// rules, offers it only for a selected article, and then makes the next, which its Delete (1067, asked) deletes), and renames
        /// it (1063); its IFC import (1311, the bar's IFC sub menu) of a model file makes an article of each element type in it, none
        /// of a type relation; the bar's Reports (1226) run; it
        /// lists the articles of the level selected in its tree, not those of another level; the selected
        /// article's occurrences pane lists the room it is planned in (its name and quantity), whose menu opens the room's equipment list (1076); a quick search lists the matching articles under a
        /// temporary SEARCH node, which goes when a level is selected again. The level's articles have numbers under
        /// its number; the menu bar opens an article (1069) and its standard room occurrences (1130), adds it to a chosen room (its "Add: list type" item) and
        /// makes a child article (1373) with its parent's and its child number; a specification value saved in the article window that opens is listed in the article log
        /// that window's tool bar opens, that tool bar's overwritten values (1378) run their command, and its rename is in the log of the bar's Log (1056). The bar's sub articles (1146) window
        /// lists a sub-article added (1077) and saved (1262) there with its number, name and quantity; the child article's
        /// copies it from that article (1098, the chooser offering the articles with sub-articles). A child made a parent again (1392) and a child of
        /// the article chosen (1391) is numbered under its level, then under that article. The tool bar's find (1292) on
        /// an article specification field lists the article given that value; an article combined (1097) into another leaves the list. A level's menu offers IFC data (1210), IFC export
        /// (1310) and View filter, whose view type (article_view) leaves the pages and fields not in it out of the level's article windows.
        /// </summary>
        [Fact]
        public void ArticleModuleListsTheArticlesOfTheSelectedLevelAndSearches()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            var manager = new global::Torvoza.Galtenix.Classes.ArticleManager(project);
            project.ArticleManager = manager;
            project.RoomManager = new global::RoomManager(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nLevel = manager.AddLevelToDB("0", "Level " + unique, "1");
            int nOther = manager.AddLevelToDB("0", "Other " + unique, "2");
            var aArticles = new Article[3];
            for (int i = 0; i < 3; i++)
            {
                aArticles[i] = new Article(0, project);
                aArticles[i].ArticleFuncLevel = i < 2 ? nLevel : nOther;
                aArticles[i].Name = (i == 1 ? "Chair " : "Table ") + unique;
                Assert.True(aArticles[i].Save());
            }
            var roomLevel = new RoomLevel(0, "Rooms " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(roomLevel.Save());
            Room room = Room.Create(roomLevel);
            room.Name = "Room " + unique;
            Assert.True(room.Save());
            var qList = new SQLQuery(project.Connection, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", new __Array(new __Usual[] { "List " + unique }));
            int nListType = qList.FieldGetIntByName("id");
            qList.Close();
            // The room has its own equipment list of that type (the room chooser of "Add: list type" offers such rooms).
            Assert.True(room.CreateUniqueEquipment(project.RoomPreferencesManager.EquipmentListTypeByName("List " + unique)));
            var occurrence = (RoomArticleOccurrence)room.CreateOccurrence(aArticles[1], room, project.RoomPreferencesManager.EquipmentListTypeByName("List " + unique));
            occurrence.Quantity = 2;
            Assert.True(occurrence.Save());
            // An article specification field (a type field of its own flag).
            string cFlag = "AL" + unique;
            Exec(project, "INSERT INTO article_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", cFlag);
            Exec(project, "INSERT INTO article_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", cFlag);
            Exec(project, "INSERT INTO article_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, element_type) VALUES (?,'1','1','Element',1,'T')", cFlag);
            Exec(project, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Colour','C',1)", cFlag);
            // The flag's second element (Size), a second flag (its page), and a view type showing only Colour (put in as tdb_field
            // is: no window writes article_view_type / article_view).
            string cFlag2 = "AM" + unique, cView = "View " + unique;
            Exec(project, "INSERT INTO article_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, element_type) VALUES (?,'1','2','Size',2,'T')", cFlag);
            Exec(project, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','2','1','Size','C',1)", cFlag);
            Exec(project, "INSERT INTO article_flag (flag_no, name, flag_position) VALUES (?,'Other',2)", cFlag2);
            Exec(project, "INSERT INTO article_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", cFlag2);
            Exec(project, "INSERT INTO article_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, element_type) VALUES (?,'1','1','Element',1,'T')", cFlag2);
            Exec(project, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Weight','C',1)", cFlag2);
            Exec(project, "INSERT INTO article_view_type (type) VALUES (?)", cView);
            Exec(project, "INSERT INTO article_view (type, flag_no, group_no, group_element_no) VALUES (?,?,'1','1')", cView, cFlag);
            appData.InvalidateArticleWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            // the client's start sets a culture of a country (AppControl.SetLanguage), which the report's address names
            var oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                window.OnOpen();
                window.Show();
                window.Form.Bounds = SWF.Screen.PrimaryScreen.WorkingArea;
                window.OpenArticleViewWindow();
                var view = (global::ArticleViewWindow)window.GetModule("ARTICLEVIEW");
                var levels = (global::ArticleLevelTreeWindow)__Usual.ToObject(view.GetPaneClient(1));
                var tree = levels.TreeView;
                var list = (global::ArticleListWindow)__Usual.ToObject(view.GetPaneClient(2));
                AnswerNextDialog("9", "New " + unique);
                ChooseFromTreeMenu(levels, "ArtcleRootItem", 1054);
                var level = Assert.IsType<ArticleLevel>(levels.GetSelectedLevelItem());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_func_structure WHERE level_id=? AND no='9' AND name=? AND parent IS NULL", level.ID, "New " + unique));
                // the empty level's first article: the menu bar's New article (nothing selected), clicked, stays disabled (its
                // MenuInit); the tool bar's button makes it. The windows the commands open are closed before the next click on
                // the module's menu bar (they open over it).
                var menu = (global::ArticleMenu)__Usual.ToObject(view.Menu);
                System.Action fnCloseOthers = () => { foreach (SWF.Form f in window.Form.MdiChildren.Where(f => f != view.Form)) f.Close(); };
                ClickMenuBarItem(view, 1066);
                Assert.False(menu.IsEnabled(1066));
                ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(view.ToolBar)).Surface).Items.OfType<SWF.ToolStripSplitButton>().First().PerformButtonClick();
                Assert.Equal("9.1 - ", ((global::ArticleWindow)FromSurface(window.Form.ActiveMdiChild)).Caption);
                fnCloseOthers();
                list.ChangeSelectionTo((Article)__Usual.ToObject(list.Items[0]));
                ClickMenuBarItem(view, 1066);
                Assert.Equal("9.2 - ", ((global::ArticleWindow)FromSurface(window.Form.ActiveMdiChild)).Caption);
                fnCloseOthers();
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM article WHERE level_id=?", level.ID));
                // Delete (1067) asks, Yes deletes the selected (new) article
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_SELECTED_ITEMS"), AnswerMessageBox(() => ClickMenuBarItem(view, 1067), "Yes"));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article WHERE level_id=?", level.ID));
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                RenameInTree(levels, level.StrId, 1063, "Renamed " + unique);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_func_structure WHERE level_id=? AND name=?", level.ID, "Renamed " + unique));
                // The list's IFC import (1311, its IFC sub menu; the level has no sub levels) of a model file with a typed element (in the
                // file dialog its folder typed in and opened, then its name) makes an article of the element type (its name, its GlobalId the BIM
                // id) and none of the type relation
                string cIfcFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "types-" + unique + ".ifc");
                System.IO.File.WriteAllText(cIfcFile, "ISO-10303-21;\nHEADER;\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n#1=IFCOWNERHISTORY($,$,$,.ADDED.,$,$,$,1217620436);\n" +
                    "#30=IFCFURNITURETYPE('2Tb4Cd5Ef6Gh7Ij8Kl9Mn0',#1,'Table type',$,$,$,$,$,$,.NOTDEFINED.);\n#31=IFCFURNISHINGELEMENT('5aB2cD3eF4gH5iJ6kL7mN8',#1,'Table',$,$,$,$,$);\n" +
                    "#32=IFCRELDEFINESBYTYPE('0Hq1Ab2Cd3Ef4Gh5Ij6K32',#1,$,$,(#31),#30);\nENDSEC;\nEND-ISO-10303-21;\n");
                AnswerModal(() => ClickMenuBarItem(view, 1311, menu.IfcMenu), f =>
                {
                    var name = AllControls(f).OfType<SWF.ComboBox>().Single(c => c.DropDownStyle == SWF.ComboBoxStyle.DropDown);
                    name.Text = System.IO.Path.GetDirectoryName(cIfcFile);
                    f.AcceptButton.PerformClick();
                    var next = new SWF.Timer { Interval = 500 };
                    next.Tick += (s, e) => { next.Stop(); name.Text = System.IO.Path.GetFileName(cIfcFile); f.AcceptButton.PerformClick(); };
                    next.Start();
                });
                System.IO.File.Delete(cIfcFile);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article WHERE level_id=? AND name=? AND bim_id=?", level.ID, "Table type", "2Tb4Cd5Ef6Gh7Ij8Kl9Mn0"));
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM article WHERE level_id=? AND (name=? OR bim_id=?)", level.ID, "0Hq1Ab2Cd3Ef4Gh5Ij6K32", "0Hq1Ab2Cd3Ef4Gh5Ij6K32"));
                // a level made and deleted again (1064): the tree selects the item beside it (here its parent), as Win32's does, and
                // the menu bar works there (its Reports, 1226, clicked, runs the articles report)
                AnswerNextDialog("8", "Gone " + unique);
                ChooseFromTreeMenu(levels, "ArtcleRootItem", 1054);
                var gone = levels.GetSelectedLevelItem();
                ChooseFromTreeMenu(levels, gone.StrId, 1064);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM article_func_structure WHERE level_id=?", gone.ID));
                ClickMenuBarItem(view, 1226);
                Assert.Equal("ArtcleRootItem", levels.GetSelectedLevelItem().StrId);
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol("ArticleLevel" + nLevel)));
                Assert.Equal(new[] { "Chair " + unique, "Table " + unique }, Names(list));
                // The level's menu, as it opens, offers IFC data, IFC export and View filter; the view type picked in the View
                // filter dialog (OK) is the level's, and its article windows (1069 below) leave out the Size field and the second flag's page.
                var levelMenu = TreeMenu(levels, "ArticleLevel" + nLevel);
                levelMenu.ShowAsPopup();
                var aLevelItems = levelMenu.Items.Cast<SWF.ToolStripItem>().Select(i => i.Text).ToArray();
                Assert.Superset(new System.Collections.Generic.HashSet<string>(new[] { "LANG_SHOW_IFC_DATA", "LANG_IFC_EXPORT", "LANG_VIEW_FILTER" }.Select(Torvoza.Galtenix.Language.Language.GetLang)), new System.Collections.Generic.HashSet<string>(aLevelItems));
                AnswerModal(() => levelMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER")).PerformClick(), f =>
                {
                    var combo = AllControls(f).OfType<SWF.ComboBox>().Single();
                    combo.SelectedIndex = combo.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(cView);
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_func_structure WHERE level_id=? AND view_type=?", nLevel, cView));
                list.ChangeSelectionTo(aArticles[1]);
                var occurrences = (global::ArticleRoomOccurrenceListWindow)__Usual.ToObject(view.GetPaneClient(5));
                Assert.Equal(room.ID, ((RoomArticleOccurrence)__Usual.ToObject(occurrences.Items.__GetElement(0))).Room.ID);
                var occurrenceRow = ((SWF.ListView)occurrences.ListView.Surface).Items[0].SubItems;
                Assert.Equal("Room " + unique + " 2", occurrenceRow[2].Text + " " + occurrenceRow[3].Text);
                occurrences.ListView.SelectItem(1);
                ChooseFromListMenu(occurrences, 1076);
                Assert.Equal("List " + unique + " - " + room.RoomFunctionNumber + " - Room " + unique, window.Form.ActiveMdiChild.Text);
                fnCloseOthers();
                view.Search("chair " + unique);
                Assert.Equal(new[] { "Chair " + unique }, Names(list));
                Assert.False(tree.GetItemAttributes(new __Symbol("SEARCH")).IsNil);
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol("ArticleLevel" + nOther)));
                Assert.Equal(new[] { "Table " + unique }, Names(list));
                Assert.True(tree.GetItemAttributes(new __Symbol("SEARCH")).IsNil);
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol("ArticleLevel" + nLevel)));
                Assert.Equal("1.1 1.2", ((Article)__Usual.ToObject(list.Items[0])).ArticleNumber + " " + ((Article)__Usual.ToObject(list.Items[1])).ArticleNumber);
                list.ChangeSelectionTo(aArticles[0]);
                ClickMenuBarItem(view, 1069);
                var tableWindow = (global::ArticleWindow)FromSurface(window.Form.ActiveMdiChild);
                Assert.Equal("1.1 - Table " + unique, tableWindow.Caption);
                var tablePages = (global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(tableWindow.GetPaneClient(2));
                Assert.Null(tablePages.GetFlagPage(cFlag2));
                Assert.Equal(1, (int)tablePages.GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true).Length);
                // its standard room occurrences (1130) open; its "Add: <list type>" item adds the article to the room chosen
                fnCloseOthers();
                ClickMenuBarItem(view, 1130);
                Assert.Equal("Standard occurrences, Article: 1.1", window.Form.ActiveMdiChild.Text);
                fnCloseOthers();
                int nAdd = menu.EquipmentTypeItems.Cast<__Usual>().Select(u => (int)((__Array)__Usual.ToObject(u)).__GetElement(0)).Single(n => menu.HyperLabel(n).Caption.EndsWith(": List " + unique));
                AnswerModal(() => ClickMenuBarItem(view, nAdd), r => ChooseInChooser(r, room.Name));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=? AND article_id=? AND equipment_list_type_id=?", room.ID, aArticles[0].ID, nListType));
                list.ChangeSelectionTo(aArticles[1]);
                ClickMenuBarItem(view, 1373);
                var article = (global::ArticleWindow)FromSurface(window.Form.ActiveMdiChild);
                Assert.Equal("1.2.1 - Chair " + unique, article.Caption);
                ((global::Torvoza.Galtenix.GUI.ArticleCoreWindow)__Usual.ToObject(article.GetPaneClient(1))).SetArticleName("Stool " + unique);
                Assert.True(article.Save());
                // A specification value typed there and saved is listed under its field in the log its tool bar opens.
                ((global::GUIElement)__Usual.ToObject(((global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(article.GetPaneClient(2))).GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = "Red";
                Assert.True(article.Save());
                ClickToolBarItem(article, 1056);
                var spec = (LogRecordNew)__Usual.ToObject(((global::LogViewWindowItem)FromSurface(window.Form.ActiveMdiChild)).Items[0]);
                Assert.Equal("Flag - Group - Element - Colour: Red", spec.What + ": " + spec.NewValue);
                var overwritten = ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(article.ToolBar)).Surface).Items.OfType<SWF.ToolStripButton>()
                    .Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OVERWRITTEN_VALUES"));
                // the child's overwritten values (1378, enabled for an article with a parent): EditOverwrittenData shows them
                // in a WPF dialog (a WPF message box when there are none), so under Mono the command stops at PresentationFramework
                Assert.True(overwritten.Enabled);
                Assert.Contains("PresentationFramework", Assert.Throws<System.IO.FileNotFoundException>(() => overwritten.PerformClick()).Message);
                // the module's Log (1056) of the child, selected, lists its rename
                fnCloseOthers();
                ClickMenuBarItem(view, 1056);
                var rename = (LogRecordNew)__Usual.ToObject(((global::LogViewWindowItem)FromSurface(window.Form.ActiveMdiChild)).Items[1]);
                Assert.Equal("update - name: Chair " + unique + " > Stool " + unique, rename.What + ": " + rename.OldValue + " > " + rename.NewValue);
                fnCloseOthers();
                list.ChangeSelectionTo(aArticles[0]);
                ClickMenuBarItem(view, 1146);
                var subArticles = (global::SubArticleQuantityWindow)FromSurface(window.Form.ActiveMdiChild);
                AnswerModal(() => ClickToolBarItem(subArticles, 1077), f => ChooseInChooser(f, aArticles[1].Name));
                ClickToolBarItem(subArticles, 1262);
                var subRow = AllControls(subArticles.Form).OfType<SWF.ListView>().Single().Items[0].SubItems;
                Assert.Equal("1.2 Chair " + unique + " 1", subRow[0].Text + " " + subRow[1].Text + " " + subRow[2].Text);
                // The child's sub articles window copies them (its tool bar's copy drop-down, 1098) from the article chosen
                // among those that have sub-articles.
                fnCloseOthers();
                list.ChangeSelectionTo(Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Single(x => x.Name == "Stool " + unique));
                ClickMenuBarItem(view, 1146);
                var childSubArticles = (global::SubArticleQuantityWindow)FromSurface(window.Form.ActiveMdiChild);
                childSubArticles.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text.EndsWith("...")).PerformClick();
                AnswerModal(() => DropDownItems(childSubArticles).Single(i => i.Text == ((Vulcan.VO.Menu)__Usual.ToObject(childSubArticles.Menu)).HyperLabel(1098).Caption).PerformClick(), f => ChooseInChooser(f, "Table " + unique));
                subRow = AllControls(childSubArticles.Form).OfType<SWF.ListView>().Single().Items[0].SubItems;
                Assert.Equal("1.2 Chair " + unique + " 1", subRow[0].Text + " " + subRow[1].Text + " " + subRow[2].Text);
                // Stool's own child (1373); Stool made a parent again (1392) takes its level's next number, and its child's number
                // follows it; made a child of the Chair chosen (1391) again, it is numbered under the Chair again
                fnCloseOthers();
                list.ChangeSelectionTo(Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Single(x => x.Name == "Stool " + unique));
                ClickMenuBarItem(view, 1373);
                Assert.Equal("1.2.1.1 - Stool " + unique, ((global::ArticleWindow)FromSurface(window.Form.ActiveMdiChild)).Caption);
                fnCloseOthers();
                list.ChangeSelectionTo(Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Single(x => x.ArticleNumber == "1.2.1"));
                ClickMenuBarItem(view, 1392);
                Assert.Equal(new[] { "1.3", "1.3.1" }, Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Where(x => x.Name == "Stool " + unique).Select(x => x.ArticleNumber).OrderBy(n => n, StringComparer.Ordinal));
                list.ChangeSelectionTo(Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Single(x => x.ArticleNumber == "1.3"));
                AnswerModal(() => ClickMenuBarItem(view, 1391), f => ChooseInChooser(f, "Chair " + unique));
                Assert.Equal(new[] { "1.2.1", "1.2.1.1" }, Enumerable.Range(0, (int)list.Items.Count).Select(i => (Article)__Usual.ToObject(list.Items.__GetElement(i))).Where(x => x.Name == "Stool " + unique).Select(x => x.ArticleNumber).OrderBy(n => n, StringComparer.Ordinal));
                // The tool bar's find (1292): the article specification's Colour containing Red lists the article given it.
                SearchAdvancedFor(() => ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(view.ToolBar)).Surface).Items.OfType<SWF.ToolStripSplitButton>()
                    .Single(b => b.Text == ((Vulcan.VO.Menu)__Usual.ToObject(view.Menu)).HyperLabel(1292).Caption).PerformButtonClick(), Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_ARTICLE_SPESIFICATION"), "Colour", "LANG_SEARCH_CONTAINS", "Red");
                Assert.Equal(new[] { "Stool " + unique }, Names(list));
                // The other level's article combined (1097) into the Chair chosen leaves the level's list.
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol("ArticleLevel" + nOther)));
                list.ChangeSelectionTo(aArticles[2]);
                AnswerModal(() => ClickMenuBarItem(view, 1097), f => ChooseInChooser(f, "Chair " + unique));
                Assert.Empty(Names(list));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = oCulture;
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM article_room_quantity WHERE room_id=?", new __Array(new __Usual[] { room.ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_sub_article WHERE sub_id=?", new __Array(new __Usual[] { aArticles[1].ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM room_equipment_type WHERE room_id=?", new __Array(new __Usual[] { room.ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM room WHERE level=?", new __Array(new __Usual[] { roomLevel.ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM room_function_structure WHERE id=?", new __Array(new __Usual[] { roomLevel.ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article WHERE level_id IN (SELECT level_id FROM article_func_structure WHERE name LIKE ?)", new __Array(new __Usual[] { "%" + unique })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_func_structure WHERE name LIKE ?", new __Array(new __Usual[] { "%" + unique })).Close();
                new SQLQuery(project.Connection, "DELETE FROM equipment_list_type WHERE id=?", new __Array(new __Usual[] { nListType })).Close();
                foreach (string cTable in new[] { "article_data", "article_field", "article_group_element", "article_group", "article_flag", "article_view" })
                    Exec(project, "DELETE FROM " + cTable + " WHERE flag_no IN (?, ?)", cFlag, cFlag2);
                Exec(project, "DELETE FROM article_view_type WHERE type=?", cView);
            }
        }

        private static string[] Names(global::ArticleListWindow list)
        {
            var aNames = new System.Collections.Generic.List<string>();
            foreach (__Usual uItem in list.Items)
                aNames.Add(((Article)__Usual.ToObject(uItem)).Name);
            aNames.Sort(StringComparer.Ordinal);
            return aNames.ToArray();
        }

        /// <summary>
        /// Room updater: RoomExcelUpdaterDialog does not start without its mandatory function number column; with
        /// the columns chosen it finds the room of each row by its function number and renames it; a row whose number no
        /// room has is logged and skipped, and the run is still committed; a drawing number column is written as text.
        /// </summary>
        [Fact]
        public void RoomExcelUpdaterRenamesTheRoomOfTheFunctionNumber()
        {
            Project project = OpenProject("1");
            Assert.NotNull(project);
            project.RoomManager = new global::RoomManager(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            Room room = Room.Create(level);
            room.Name = "Old " + unique;
            Assert.True(room.Save());
            string cFile = WriteExcelFile(new[,] { { Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DRAWING_NO") } },
                new object[,] { { "NONE" + unique, "Other " + unique, "A-0" }, { room.RoomFunctionNumber, "New " + unique, "A-101" } });
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            project.ShellWindow = shell;
            try
            {
                var dialog = new global::RoomExcelUpdaterDialog(shell, project);
                Assert.True(dialog.LoadFile(cFile));
                // the updater matches no headers: the user picks the columns
                Assert.False(dialog.DoActions());
                foreach (var mapping in new[] { Tuple.Create("LANG_ROOM_FUNC_NO", "A"), Tuple.Create("LANG_ROOMNAME", "B"), Tuple.Create("LANG_DRAWING_NO", "C") })
                {
                    var row = dialog.GetExcelImportAttribute(Torvoza.Galtenix.Language.Language.GetLang(mapping.Item1));
                    row.CheckBox.Value = true;
                    row.TextField.Value = mapping.Item2;
                }
                Assert.True(dialog.DoActions());
                var q = new SQLQuery(project.Connection, "SELECT name, drawing_no FROM room WHERE level=?", new __Array(new __Usual[] { level.ID }));
                Assert.Equal(1, q.RowCount);
                Assert.Equal("New " + unique, q.FieldGetStringByName("name"));
                // a drawing number (text, as the room page has it) is taken too
                Assert.Equal("A-101", q.FieldGetStringByName("drawing_no"));
                q.Close();
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM room WHERE level=?", level.ID);
                Exec(project, "DELETE FROM room WHERE level IN (SELECT id FROM room_function_structure WHERE name=?)", "New " + unique);
                Exec(project, "DELETE FROM room_function_structure WHERE id=? OR name=?", level.ID, "New " + unique);
                System.IO.File.Delete(cFile);
            }
        }

        /// <summary>
        /// Behind the login — project 1 of the test database and its user as AppControl.Login
        /// leaves them — the client's managers and its project window: opening the room view from the project window
        /// (as its welcome menu does) shows the room module once, listing the rooms of a selected level.
        /// </summary>
        [Fact]
        public void ProjectWindowOpensTheRoomListBehindTheLogin()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room created = NewRoom(project, unique);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                // The shell is not shown: a shown room module's tree takes the focus and selects the project's top
                // level, whose room-level pages include the WPF area page (no WPF under Mono).
                window.OnOpen();
                Assert.Same(window, project.ShellWindow);
                window.OpenRoomViewWindow();
                var view = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                window.OpenRoomViewWindow();
                Assert.Same(view, window.GetModule("ROOMVIEW"));
                // A closing module tells the shell, which then opens a new one.
                window.OpenArticleViewWindow();
                var articles = window.GetModule("ARTICLEVIEW");
                Assert.True((bool)articles.QueryClose());
                window.OpenArticleViewWindow();
                Assert.NotSame(articles, window.GetModule("ARTICLEVIEW"));
                // The existing equipment of the project opens as a module of its own.
                window.OpenExistingEquipmentView();
                Assert.IsType<Torvoza.Galtenix.ExistingEquipmentView>(window.GetModule("EXISTINGEQUIPMENT"));
                view.RoomListWindow.Search(unique);
                Assert.Equal(1, (int)view.RoomListWindow.Items.Length);
                Assert.Equal(created.ID, ((Room)__Usual.ToObject(view.RoomListWindow.Items[0])).ID);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            }
        }
    

        /// <summary>
        /// The client's side: once the project window is open it hosts the pipe service the plug-ins call
        /// (RoomWindowManager at their address); a room that is not in the open project is refused with the message
        /// for the plug-in and this client's process id; a standard room opens its data sheet.
        /// </summary>
        [Fact]
        public void RoomWindowManagerRefusesARoomOutsideTheProject()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            var template = new StandardRoom(0, project);
            template.Name = "Template " + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(template.Save());
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.Show();
                window.OnOpen();
                Assert.NotNull(window.WcfServiceHost);
                Assert.Equal("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager", window.WcfServiceHost.Description.Endpoints[0].Address.Uri.ToString());
                var service = new ixlaVik.RoomWindowManager(window);
                int nProcessId;
                string cError;
                Assert.False(service.TryOpenRDSByRoomId(-1, out nProcessId, out cError));
                Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id, nProcessId);
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_NOT_FOUND"), cError);
                // A standard room (shared by the projects) linked in the model opens its data sheet.
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                Assert.True(service.TryOpenRDSByStandardRoomId(template.ID, out nProcessId, out cError), cError);
                Assert.Equal(template.ID, window.Form.MdiChildren.Select(FromSurface).OfType<Torvoza.Galtenix.RFPStandardWindow>().Single().Room.ID);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
            }
        }

        /// <summary>The model store (EDMI_STANDIN_HOME, process-wide) in cStore: model Workspace/Model, the IFC text cIfc merged in as spaces.ifc.</summary>
        internal static edmiNET.edmiCOM.RemoteQuery ModelStore(string cStore, string cIfc)
        {
        Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", cStore);
        var oQuery = new edmiNET.edmiCOM.RemoteQuery();
        oQuery.InitialiseForTCP("galtenix_admin", "galtenix", "galtenix", 9090, "localhost", "galteNix");
        var oAdmin = new edmiNET.edmiCOM.RemoteAdmin();
        oAdmin.UseRemoteQuerySettings(oQuery);
        oAdmin.CreateRepository("Workspace");
        oQuery.CreateModel("Workspace", "Model", "IFC2X3");
        string cFile = System.IO.Path.Combine(cStore, "spaces.ifc");
        System.IO.File.WriteAllText(cFile, cIfc);
        oQuery.SetQueryArgumentString(1, "Workspace", edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);
        oQuery.SetQueryArgumentString(2, "Model", edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);
        oQuery.SetQueryArgumentString(3, cFile, edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);
        Assert.Equal(0, oQuery.ExecuteQuery("IFCSegmentFunctions", "MergeSegments", "", 0, "", 0, 0).GetLastError);
        oQuery.Repository = "Workspace";
        oQuery.Model = "Model";
            return oQuery;
        }

        /// <summary>
        /// The room module's room list in the IFC data view (the list's menu "show IFC data", 1210: the module connects to the
        /// model store of the project's preferences, with the configuration the README's SQL makes, and the connection turns the view on, with no
        /// message) on a room level: the level's rooms are listed
        /// linked to the model spaces with their function number, followed by the model's spaces no room carries whose
        /// number is under the level's number (not those of other levels); the row images tell a linked room (8), a room
        /// without a space (its requirement type + 1) and a space without a room (7). The two spaces without rooms, the
        /// first selected and the second pressed with Ctrl, dragged with the mouse onto the level in the tree and let go
        /// there become rooms of the level linked to them (the question answered yes): the list and the tree's count show them.
        /// The tree's model levels: storeys made there (New on the building, twice under one name: one node; a storey's menu offers no New)
        /// stay after a room is dragged onto one (its space moved there), a node deleted from its menu is gone from tree and model, the
        /// equipment fix moves the model's desk; the module opened again on the open model connection shows the model's levels on 1210.
        /// The article tree's IFC export (1310) of a level, the temporary model's local database refused (no EDM licence), shows that
        /// error and leaves the model store's model files byte for byte as they were.
        /// The article module opened and closed before is not told of the connection (1210) nor of its end; opened on the open connection, its 1210 shows its IFC data. The list's IFC sync (1306,
        /// its options answered) gives the room without a space its space; the tree's "rooms only in model" lists the space no room
        /// carries, which "IFC create room" (1313, the level chosen in its dialog) makes a room of the level: these on the model server of the
        /// project's registry preferences (spaces are made only there), to which 1210 connects after it disconnected the model store.
        /// </summary>
        [Fact]
        public void RoomListIfcDataViewListsTheLevelsRoomsWithTheirSpacesAndTheLevelsSpacesWithoutRooms()
        {
            // the configuration, its entries and the model store's preferences made by the README's psql line (the settings dialog's,
            // WPF), its SQL run as written with the test's configuration in place of 'Default', read as the project opens
            string cConfig = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string cReadme = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Part004Tests).Assembly.Location), "..", "..", "README.md"))
                .Single(l => l.Contains("INSERT INTO ifc_configuration ("));
            string cReadmeSql = cReadme.Substring(cReadme.IndexOf("-c \"") + 4).TrimEnd().TrimEnd('"');
            Exec(OpenProject("1"), cReadmeSql.Replace("'Default'", "?"), Enumerable.Repeat((__Usual)cConfig, cReadmeSql.Split(new[] { "'Default'" }, StringSplitOptions.None).Length - 1).ToArray());
            AppData appData;
            Project project = OpenProject("1", out appData);
            string cNo = new Random().Next(100000, 999999).ToString();
            var level = new RoomLevel(0, "Level " + cNo, project, cNo, 0);
            Assert.True(level.Save());
            int nLinked = Insert(project, "INSERT INTO room (level, room_func_no, name) VALUES (?, ?, ?) RETURNING id", level.ID, cNo + "01", "Lab");
            int nAlone = Insert(project, "INSERT INTO room (level, room_func_no, name) VALUES (?, ?, ?) RETURNING id", level.ID, cNo + "02", "Office");
            string cIfc = "ISO-10303-21;\nHEADER;\nFILE_DESCRIPTION((''),'2;1');\nFILE_NAME('m.ifc','2020-01-01T00:00:00',(''),(''),'','','');\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n" +
                "#1=IFCOWNERHISTORY($,$,$,.ADDED.,$,$,$,1217620436);\n#2=IFCPROJECT('0aB2cD3eF4gH5iJ6kL7mN8',#1,'P',$,$,$,$,$,$);\n" +
                "#10=IFCSPACE('1aB2cD3eF4gH5iJ6kL7mN8',#1,'" + cNo + "01',$,$,$,$,'Lab space',.ELEMENT.,.INTERNAL.,$);\n" +
                "#11=IFCSPACE('2aB2cD3eF4gH5iJ6kL7mN8',#1,'" + cNo + "99',$,$,$,#43,'Store',.ELEMENT.,.INTERNAL.,$);\n" +
                "#40=IFCCARTESIANPOINT((0.,0.,0.));\n#41=IFCBOUNDINGBOX(#40,10.,10.,3.);\n#42=IFCSHAPEREPRESENTATION($,'Box','BoundingBox',(#41));\n#43=IFCPRODUCTDEFINITIONSHAPE($,$,(#42));\n" +
                "#20=IFCBUILDING('6aB2cD3eF4gH5iJ6kL7mN8',#1,'B',$,$,$,$,$,.ELEMENT.,$,$,$);\n#21=IFCRELAGGREGATES('7aB2cD3eF4gH5iJ6kL7mN8',#1,$,$,#2,(#20));\n" +
                "#31=IFCCARTESIANPOINT((5.,5.,0.));\n#33=IFCAXIS2PLACEMENT3D(#31,$,$);\n#32=IFCLOCALPLACEMENT($,#33);\n#30=IFCFURNISHINGELEMENT('5aB2cD3eF4gH5iJ6kL7mN8',#1,'Desk',$,$,#32,$,$);\n" +
                "#22=IFCRELCONTAINEDINSPATIALSTRUCTURE('8aB2cD3eF4gH5iJ6kL7mN8',#1,$,$,(#30),#20);\n" +
                "#13=IFCSPACE('4aB2cD3eF4gH5iJ6kL7mN8',#1,'" + cNo + "98',$,$,$,$,'Archive',.ELEMENT.,.INTERNAL.,$);\n" +
                "#12=IFCSPACE('3aB2cD3eF4gH5iJ6kL7mN8',#1,'X" + cNo + "',$,$,$,$,'Elsewhere',.ELEMENT.,.INTERNAL.,$);\nENDSEC;\nEND-ISO-10303-21;\n";
            string cStore = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p004ifc-" + Guid.NewGuid().ToString("N"));
            // a model server in the project's registry preferences, as the settings' connection to it (WPF) leaves them
            string[] aSettings = { "EDM_ModelServer_Host", "localhost", "EDM_ModelServer_Port", "9090", "EDM_ModelServer_User", "galtenix_admin", "EDM_ModelServer_Group", "galtenix",
                "EDM_ModelServer_Password", "galtenix", "EDM_ModelServer_Workspace", "Workspace", "EDM_ModelServer_Model", "Model", "IfcLastUsedConfiguration", cConfig, "IfcLastConnectionType", ((int)EDMConnectionType.ModelServer).ToString() };
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                // A model with the four spaces in the model store of the preferences; the README's configuration reads a space's
                // function number from its Name and its name from its LongName.
                ModelStore(cStore, cIfc);

                window.OnOpen();
                window.Show();
                window.Form.Controls.OfType<SWF.FlowLayoutPanel>().Single().Controls.OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_ARITCLEWINDOW")).PerformClick();
                window.GetModule("ARTICLEVIEW").Form.Close();
                window.OpenRoomViewWindow();
                var module = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                var list = module.RoomListWindow;
                var menu = (global::_Menu)list.ListView.ContextMenu;
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                // 1210 and the level in its IFC data view show no message (each one shown is read and closed)
                var aMessages = new System.Collections.Generic.List<string>();
                var messages = new SWF.Timer { Interval = 100 };
                messages.Tick += (s, e) =>
                {
                    var f = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(x => x.Modal);
                    if (f == null) return;
                    aMessages.Add(f.GetType().Name == "MessageBoxForm" ? (string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f) : f.Text);
                    f.Close();
                };
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                messages.Start();
                try
                {
                    menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1210).Caption).PerformClick();
                    Assert.True(list.Load(new RoomLevel(level.ID, "", project, "", 0), true));
                }
                finally { messages.Dispose(); VulcanVOGUIClasses.Functions.SuppressDialogs = true; }
                Assert.Empty(aMessages);
                Assert.Equal(EDMConnectionType.ModelStore, project.EDM?.ConnectionType);
                Assert.True(list.ShowIfcDataView);
                Assert.Equal(4, (int)list.Items.Length);
                var oLab = (Room)__Usual.ToObject(list.Items[0]);
                var oOffice = (Room)__Usual.ToObject(list.Items[1]);
                var oStore = list.Items.Cast<__Usual>().Select(u => __Usual.ToObject(u)).OfType<IfcSpace>().Single(x => x.Name == "Store");
                Assert.Equal(nLinked, oLab.ID);
                Assert.Equal("Lab space", oLab.IfcSpace.Name);
                Assert.Equal(nAlone, oOffice.ID);
                Assert.Null(oOffice.IfcSpace);
                Assert.Equal("Store", oStore.Name);
                Assert.Null(oStore.Room);
                Assert.Equal(8, list.GetImageIndex(oLab));
                Assert.Equal(oOffice.RFPType + 1, list.GetImageIndex(oOffice));
                Assert.Equal(7, list.GetImageIndex(oStore));
                var rows = (SWF.ListView)list.ListView.Surface;
                list.ListView.SelectItem(3);
                list.ListView.SelectItem(1, false);
                var from = rows.PointToScreen(new System.Drawing.Point(rows.Items[3].Bounds.Left + 10, rows.Items[3].Bounds.Top + 5));
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                DragMouse(rows, from, new System.Drawing.Point(from.X - 20, from.Y + 20), LevelNodeOnScreen(module, level));
                Assert.Equal(4, Count(project, "SELECT count(*) AS n FROM room WHERE level=?", level.ID));
                // the two spaces' new rooms, linked to them, and the tree counts the level's four rooms
                Assert.Equal(4, rows.Items.Count);
                Assert.Equal(new[] { "Archive", "Store" }, list.Items.Cast<__Usual>().Select(u => (Room)__Usual.ToObject(u)).Where(r => r.ID != nLinked && r.ID != nAlone).Select(r => r.IfcSpace.Name).OrderBy(n => n));
                Assert.EndsWith(" (4)", LevelNodeText(module, level));

                // the room tree's model levels: storeys made below the model's building (its node's menu, New, named in the dialog; a
                // second of the same name joins its node; a storey's menu offers no New), one node deleted from its menu (gone from tree and model), the
                // Store room dragged onto another storey (its space moved there; the tree read again keeps the storeys made), the desk standing
                // in the Store's footprint but held by the building put into the Store by the tool bar's equipment fix (1354) on the building, read back
                var tree = module.TreeWindow;
                var oBuilding = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(((global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(tree.IfcProjects[0])).Children.Cast<__Usual>().Single());
                Func<string, SWF.TreeNode> node = cStrId => ((SWF.TreeView)tree.TreeView.Surface).Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(cStrId).ToString(), true).Single();
                Func<SWF.TreeNode, string> strId = n => ((LevelItem)__Usual.ToObject(((Vulcan.VO.TreeViewItem)n.Tag).Value)).StrId;
                Func<SWF.TreeNode, string[]> below = n => n.Nodes.Cast<SWF.TreeNode>().Select(c => c.Text).ToArray();
                Action<string, string> newLevel = (cStrId, cName) => AnswerModal(() => ChooseFromTreeMenu(tree, cStrId, 1032), f => { AllControls(f).OfType<SWF.TextBox>().First().Text = cName; AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick(); });
                Func<string[]> storeys = () => { var q = project.EDM.Query.SelectInstances("IfcBuildingStorey", "Name", "", 0, 0, "", "", "", 0); return Enumerable.Range(0, q.NumberOfRows).Select(i => q.CellText(i, 0)).OrderBy(x => x).ToArray(); };
                newLevel(oBuilding.StrId, "Plan " + cNo);
                newLevel(oBuilding.StrId, "Deck " + cNo);
                newLevel(oBuilding.StrId, "Deck " + cNo);
                Assert.Equal(new[] { "Plan " + cNo, "Deck " + cNo }, below(node(oBuilding.StrId)));
                var plan = node(oBuilding.StrId).Nodes.Cast<SWF.TreeNode>().Single(n => n.Text == "Plan " + cNo);
                Assert.DoesNotContain(Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW"), TreeMenu(tree, strId(plan)).Items.Cast<SWF.ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Deck " + cNo, "Deck " + cNo, "Plan " + cNo }, storeys());
                ChooseFromTreeMenu(tree, strId(node(oBuilding.StrId).Nodes.Cast<SWF.TreeNode>().Single(n => n.Text == "Deck " + cNo)), 1062);
                Assert.Equal(new[] { "Plan " + cNo }, below(node(oBuilding.StrId)));
                Assert.Equal(new[] { "Plan " + cNo }, storeys());
                Assert.True(list.Load(new RoomLevel(level.ID, "", project, "", 0), true));
                var store = rows.Items.Cast<SWF.ListViewItem>().Single(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == "Store"));
                from = rows.PointToScreen(new System.Drawing.Point(store.Bounds.Left + 10, store.Bounds.Top + 5));
                foreach (int n in rows.SelectedIndices.Cast<int>().ToList())
                    list.ListView.SelectItem(n + 1, false);
                DragMouse(rows, from, new System.Drawing.Point(from.X - 20, from.Y + 20), plan.TreeView.PointToScreen(new System.Drawing.Point(plan.Bounds.Left + 5, plan.Bounds.Top + plan.Bounds.Height / 2)));
                Assert.Equal(new[] { "Plan " + cNo }, below(node(oBuilding.StrId)));
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(oBuilding.StrId)));
                tree.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text == ((Vulcan.VO.Menu)__Usual.ToObject(window.Menu)).HyperLabel(1354).Caption).PerformClick();
                var oReader = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(new __Usual(project));
                var oTop = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReaderRoomTree.GetSpatialStructure(oReader)[0]);
                var oRead = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)__Usual.ToObject(((global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(((LevelItem)__Usual.ToObject(oTop.Children.Cast<__Usual>().Single())).Children.Cast<__Usual>().Single())).ChildElements[0]);
                Assert.Equal(("IfcBuildingStorey", "Plan " + cNo, "Store"), (oRead.GetType().Name, oRead.Label, ((IfcSpace)__Usual.ToObject(oRead.Spaces.Cast<__Usual>().Single())).Name));
                var oDesk = project.EDM.Query.SelectInstances("IfcFurnishingElement", "Name, ContainedInStructure[1].RelatingStructure.LongName->space", "", 0, 0, "", "", "", 0);
                Assert.Equal("Desk|Store", oDesk.CellText(0, 0) + "|" + oDesk.CellText(0, 1));

                // the module closed and opened again on the open model connection: 1210 from the list's menu shows the model's levels
                module.Form.Close();
                window.OpenRoomViewWindow();
                module = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                tree = module.TreeWindow;
                Assert.False(module.ShowIfcDataView);
                menu = (global::_Menu)module.RoomListWindow.ListView.ContextMenu;
                module.RoomListWindow.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1210).Caption).PerformClick();
                Assert.True(module.ShowIfcDataView);
                oBuilding = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(((global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)__Usual.ToObject(tree.IfcProjects[0])).Children.Cast<__Usual>().Single());
                Assert.Equal(new[] { "Plan " + cNo }, below(node(oBuilding.StrId)));

                // The article tree's IFC export (1310) of a level made there (1054), the file named in its dialog: the temporary
                // model's local database is refused, so the error is shown and the model store's model stays byte for byte as it was
                window.OpenArticleViewWindow();
                var artTree = (global::ArticleLevelTreeWindow)__Usual.ToObject(((global::ArticleViewWindow)window.GetModule("ARTICLEVIEW")).GetPaneClient(1));
                AnswerNextDialog("7", "Export " + cNo);
                ChooseFromTreeMenu(artTree, "ArtcleRootItem", 1054);
                Func<byte[][]> modelFiles = () => System.IO.Directory.GetFiles(System.IO.Path.Combine(cStore, "Workspace", "Model")).OrderBy(f => f).Select(System.IO.File.ReadAllBytes).ToArray();
                var aBefore = modelFiles();
                // the messages shown are read and closed; the file dialog (which opens on the user's desktop, here made) is given the file's path
                System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                var aShown = new System.Collections.Generic.List<string>();
                int nStep = 0;
                var boxes = new SWF.Timer { Interval = 300 };
                boxes.Tick += (s, e) =>
                {
                    var f = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(x => x.Modal);
                    if (f != null && f.GetType().Name == "MessageBoxForm")
                    {
                        aShown.Add((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                    else if (f != null && nStep > 0)
                        f.Close(); // the dialog did not take the file: the run ends and the asserts tell
                    else if (f != null && AllControls(f).OfType<SWF.ComboBox>().Count(c => c.DropDownStyle == SWF.ComboBoxStyle.DropDown) == 1)
                    {
                        AllControls(f).OfType<SWF.ComboBox>().Single(c => c.DropDownStyle == SWF.ComboBoxStyle.DropDown).Text = System.IO.Path.Combine(cStore, "export.ifc" + nStep++);
                        f.BeginInvoke((System.Action)(() => f.AcceptButton.PerformClick())); // after the tick: a message it shows is read by the next
                    }
                };
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                var exportMenu = TreeMenu(artTree, artTree.GetSelectedLevelItem().StrId);
                exportMenu.ShowAsPopup();
                boxes.Start();
                try { exportMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == exportMenu.HyperLabel(1310).Caption).PerformClick(); }
                finally { boxes.Dispose(); VulcanVOGUIClasses.Functions.SuppressDialogs = true; }
                window.GetModule("ARTICLEVIEW").Form.Close();
                Assert.Equal(new[] { "No valid EDM license." }, aShown);
                Assert.Equal(aBefore, modelFiles());

                // The list's IFC sync (1306) of the room without a space, its options' "create new spaces" ticked, gives it its space
                // in the model; the tree's "rooms only in model" lists the one space no room carries, whose "IFC create room" (1313, the
                // level chosen in the tree dialog) makes it a room of the level
                list = module.RoomListWindow;
                rows = (SWF.ListView)list.ListView.Surface;
                menu = (global::_Menu)list.ListView.ContextMenu;
                // spaces are made only on a writable model server connection (a model store holds uploaded files): with the model server's
                // preferences set, the list's 1210 disconnects, and connects again to the model server
                for (int i = 0; i < aSettings.Length; i += 2)
                    project.WriteRegistryProjectPreference(aSettings[i], aSettings[i + 1]);
                for (int n = 0; n < 2; n++)
                {
                    list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                    menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1210).Caption).PerformClick();
                }
                Assert.Equal(EDMConnectionType.ModelServer, project.EDM?.ConnectionType);
                System.Action<string, int, Action<SWF.Form>> rowMenu = (cText, nAID, fnAnswer) =>
                {
                    foreach (int n in rows.SelectedIndices.Cast<int>().ToList())
                        list.ListView.SelectItem(n + 1, false);
                    list.ListView.SelectItem(1 + rows.Items.Cast<SWF.ListViewItem>().ToList().FindIndex(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == cText)));
                    list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                    AnswerModal(() => menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(nAID).Caption).PerformClick(), fnAnswer);
                };
                Func<string[]> spaces = () => { var q = project.EDM.Query.SelectInstances("IfcSpace", "Name", "", 0, 0, "", "", "", 0); return Enumerable.Range(0, q.NumberOfRows).Select(i => q.CellText(i, 0)).ToArray(); };
                Assert.True(list.Load(new RoomLevel(level.ID, "", project, "", 0), true));
                rowMenu("Office", 1306, f =>
                {
                    ((SWF.CheckBox)Beside(f, Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_CREATE_NEW_SPACES_IN_MODEL"))).Checked = true;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Contains(cNo + "02", spaces());
                Assert.True(list.Load((LevelItem)__Usual.ToObject(((Vulcan.VO.TreeViewItem)node("SpacesInModelNotInDb").Tag).Value), true));
                Assert.Equal(new[] { "Elsewhere" }, list.Items.Cast<__Usual>().Select(u => ((IfcSpace)__Usual.ToObject(u)).Name));
                rowMenu("Elsewhere", 1313, f =>
                {
                    var levels = AllControls(f).OfType<SWF.TreeView>().Single();
                    levels.SelectedNode = levels.Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(level.StrId).ToString(), true).Single();
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal(5, Count(project, "SELECT count(*) AS n FROM room WHERE level=?", level.ID));
                // the room is named by the space's long name, and the model's spaces keep their long names
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room WHERE level=? AND name=?", level.ID, "Elsewhere"));
                var oLong = project.EDM.Query.SelectInstances("IfcSpace", "LongName", "", 0, 0, "", "", "", 0);
                Assert.Equal(new[] { "Archive", "Elsewhere", "Lab space", "Office", "Store" }, Enumerable.Range(0, oLong.NumberOfRows).Select(i => oLong.CellText(i, 0)).OrderBy(x => x));

                // the article module opened on the open connection: its tree's 1210 switches its IFC data view on
                window.OpenArticleViewWindow();
                var articles = (global::ArticleViewWindow)window.GetModule("ARTICLEVIEW");
                var artMenu = TreeMenu((global::ArticleLevelTreeWindow)__Usual.ToObject(articles.GetPaneClient(1)), "ArtcleRootItem");
                artMenu.ShowAsPopup();
                artMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == artMenu.HyperLabel(1210).Caption).PerformClick();
                Assert.True(articles.ShowIfcDataView);

                // the connection closed, TIDA's model store button (1370) connects it again
                project.EDM = null;
                window.OpenTIDA();
                ((Vulcan.VO.Window)window.GetModule("TIDA")).Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>())
                    .Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_MODELSTORE")).PerformClick();
                Assert.NotNull(project.EDM);
            }
            finally
            {
                project.EDM = null;
                Exec(project, "DELETE FROM preferences WHERE name LIKE 'edm_ms_%'");
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", null);
                if (System.IO.Directory.Exists(cStore)) System.IO.Directory.Delete(cStore, true);
                IfcConfiguration.DeleteConfiguration(cConfig, project.Connection);
                using (var oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\galteNix\Projects\" + appData.ServerName + "\\" + appData.DatabaseName + "\\" + project.Number, true))
                    for (int i = 0; i < aSettings.Length && oKey != null; i += 2)
                        oKey.DeleteValue(aSettings[i], false);
            }
        }

        /// <summary>
        /// The project window opens the standard room module once; its list finds the
        /// test's standard room by the quick search (its row shows number and name), choosing it shows it in the tab window, its equipment row's edit (1079)
        /// changes the quantity, a template description field shows on its detail page, a value typed there is saved as the
        /// module closes (Yes) and shows when it is opened again, and closing the module tells the project window it is gone
        /// (StandardRoomWindowIsActive). Its copy (1377) takes its data and gets a number of its own.
        /// </summary>
        [Fact]
        public void StandardRoomModuleListsAndShowsTheTemplate()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var room = new StandardRoom(0, project);
            room.RoomFunctionNumber = "S" + unique;
            room.Name = "Template " + unique;
            Assert.True(room.Save());
            Insert(project, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", "List " + unique);
            var article = new Article(0, project) { Name = "Article " + unique };
            Assert.True(article.Save());
            string cFlag = "F" + unique;
            NewFlag(project, cFlag);
            // A template description field (its editor is the WPF settings dialog).
            Insert(project, "INSERT INTO standard_room_description_field (name, position) VALUES (?, 1) RETURNING id", "Field " + unique);
            appData.InvalidateRFPWindowCache();
            appData.InvalidateRoomSurfaceTreatmentWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenStandardRoomWindow();
                var module = Assert.IsType<global::StandardRoomWindow>(window.GetModule("STANDARDROOM"));
                Assert.True(window.StandardRoomWindowIsActive);
                module.Search(unique);
                var list = (global::StandardRoomSelectorWindow)__Usual.ToObject(module.GetPaneClient(3));
                Assert.Equal(1, (int)list.Items.Length);
                var listed = (StandardRoom)__Usual.ToObject(list.Items[0]);
                Assert.Equal(room.ID, listed.ID);
                // its row shows the template's number and name
                Assert.Equal(new[] { "S" + unique, "Template " + unique }, ((SWF.ListView)list.ListView.Surface).Items[0].SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Take(2).Select(c => c.Text));
                module.ChangeRoom(listed);
                Assert.Same(listed, ((global::StandardRoomTabWindow)__Usual.ToObject(module.GetPaneClient(4))).Item);
                // Its detail page shows the description field, its row in the page's view (rows are drawn from the top).
                Func<global::StandardRoomWindow, SWF.Control> fnField = m => Beside(((Vulcan.VO.Window)TabPage((Vulcan.VO.Window)__Usual.ToObject(m.GetPaneClient(4)), "DETAIL")).Form, "Field " + unique + ":");
                Assert.Equal("", fnField(module).Text);
                Assert.InRange(fnField(module).Bottom, 0, fnField(module).Parent.ClientSize.Height);
                // Its equipment list (the module's equipment button) gets a row (1077, saved with the save button); edit (1079)
                // shows the row's quantity, and a changed one is saved.
                list.ListView.SelectItem(1);
                OpenTemplateEquipmentList(module, "List " + unique);
                var quantities = (GalteNix.AbstractRoomArticleQuantityWindow)FromSurface(window.Form.ActiveMdiChild);
                var qlist = (global::OccurrenceListWindow)__Usual.ToObject(quantities.GetPaneClient(2));
                // Its save button needs edit rights on a list type without responsibilities: shown for full rights (1),
                // hidden when the template is shown again to a read-only user (3).
                Func<bool> fnSaveShown = () => AllControls(quantities.Form).OfType<SWF.Button>().Single(b => b.Text == "\u25BE").Visible;
                Assert.True(fnSaveShown());
                project.User.EquipmentRights = 3;
                quantities.FillDataSavingFirst(new __Usual(listed));
                Assert.False(fnSaveShown());
                project.User.EquipmentRights = 1;
                quantities.FillDataSavingFirst(new __Usual(listed));
                Assert.True(fnSaveShown());
                AnswerModal(() => ChooseFromListMenu(qlist, 1077), f => ChooseInChooser(f, article.Name));
                ClickToolBarItem(quantities, 1262);
                qlist.ListView.SelectItem(1);
                AnswerModal(() => ChooseFromListMenu(qlist, 1079), f =>
                {
                    var quantity = AllControls(f).OfType<System.Windows.Forms.TextBox>().First();
                    Assert.Equal(((ArticleOccurrence)qlist.GetSelectedDBRecord()).Quantity.ToString(), quantity.Text);
                    quantity.Text = "3";
                    AllControls(f).OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ClickToolBarItem(quantities, 1262);
                Assert.Equal(3, Count(project, "SELECT quantity AS n FROM article_std_room_quantity WHERE room_id=?", room.ID));
                // A value typed into the description field is saved as the module closes (Yes to saving).
                fnField(module).Text = "Field value " + unique;
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                module.Form.Close();
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                System.Windows.Forms.Application.DoEvents();
                Assert.False(window.StandardRoomWindowIsActive);

                // Copy template (1377, the module's menu bar) of the template with its equipment row, a requirement and a finish
                // (typed into its data sheet and finishes, opened by the menu bar's 1027 and 1166, each saved with its save
                // button 1053): the copy has them in the template tables, no room rows, and a number of its own.
                window.OpenStandardRoomWindow();
                module = Assert.IsType<global::StandardRoomWindow>(window.GetModule("STANDARDROOM"));
                module.Search(unique);
                list = (global::StandardRoomSelectorWindow)__Usual.ToObject(module.GetPaneClient(3));
                // The project window made as large as the screen, the module shows whole; its menu bar lists its actions on two rows.
                window.Form.Bounds = SWF.Screen.PrimaryScreen.WorkingArea;
                var bar = module.Form.Controls.OfType<SWF.MenuStrip>().Single().Items.Cast<SWF.ToolStripItem>();
                Assert.Equal(new[] { "LANG_ADD", "LANG_DELETE", "LANG_OPEN_RDS_WINDOW", "LANG_OPEN_RDS_IN_NEW_WINDOW", "LANG_ROOM_SURFACE_TREATMENT", "LANG_COPY_TEMPLATE", "LANG_REPORTS", "LANG_LOG" }.Select(Torvoza.Galtenix.Language.Language.GetLang), bar.Select(i => i.Text));
                // With no template selected, clicked into, it disables the items that need one (MenuInit): 1027 opens nothing.
                ClickMenuBarItem(module, 1027);
                Assert.Equal(new[] { true, true, false, false, false, true, true, false }, bar.Select(i => i.Enabled));
                Assert.Same(module.Form, window.Form.ActiveMdiChild);
                // a template chosen as the user chooses it: a click on its row (its number)
                Action<string> fnSelect = cNo =>
                {
                    var row = ((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>().Single(r => r.Text == cNo);
                    DragMouse(row.ListView.PointToScreen(new System.Drawing.Point(row.Bounds.Left + 5, row.Bounds.Top + row.Bounds.Height / 2)));
                };
                fnSelect("S" + unique);
                // reopened, the template's detail page shows the saved description value
                Assert.Equal("Field value " + unique, fnField(module).Text);
                ClickMenuBarItem(module, 1027);
                var rds = (global::RoomDynamicTabWindow)FromSurface(window.Form.ActiveMdiChild);
                ((global::GUIElement)__Usual.ToObject(((global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(rds.GetPaneClient(1))).GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = "Value " + unique;
                ClickToolBarItem(rds, 1053);
                ClickMenuBarItem(module, 1166);
                var finishes = (global::SurfaceTreatmentWindow)FromSurface(window.Form.ActiveMdiChild);
                ((global::GUIElement)__Usual.ToObject(((global::FlatFlagWindow)__Usual.ToObject(finishes.GetPaneClient(2)))._GetSubWinForFlag(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = "Value " + unique;
                ClickToolBarItem(finishes, 1053);
                ClickMenuBarItem(module, 1377);
                int nCopy = list.Items.Cast<__Usual>().Select(u => ((StandardRoom)__Usual.ToObject(u)).ID).Single(n => n != room.ID);
                // the copy's row shows the number the database gives a template saved without one (no prefix set): its id
                Assert.Equal(new[] { "S" + unique, nCopy.ToString() }, ((SWF.ListView)list.ListView.Surface).Items.Cast<SWF.ListViewItem>().Select(i => i.Text).OrderByDescending(c => c));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_std_room_quantity WHERE room_id=? AND article_id=? AND quantity=3", nCopy, article.ID));
                Assert.Equal(2, Count(project, "SELECT (SELECT count(*) FROM rfp_data_std_room WHERE room=? AND text_data=?) + (SELECT count(*) FROM room_surface_treatment_data_std_room WHERE room=? AND text_data=?) AS n", nCopy, "Value " + unique, nCopy, "Value " + unique));
                Assert.Equal(0, Count(project, "SELECT (SELECT count(*) FROM article_room_quantity WHERE room_id=?) + (SELECT count(*) FROM room_equipment_type WHERE room_id=?) + (SELECT count(*) FROM rfp_data_room WHERE room=?) + (SELECT count(*) FROM room_surface_treatment_data_room WHERE room=?) AS n", nCopy, nCopy, nCopy, nCopy));
                // A template added (1065, made in standard_room) takes the requirement from the first through its data sheet's
                // "copy part of RFP from" (the field ticked, the template chosen, overwriting confirmed), the data sheet opened
                // by 1095 in a window of its own: its own requirement rows have it.
                ClickMenuBarItem(module, 1065);
                int nAdded = ((StandardRoom)list.GetSelectedDBRecord()).ID;
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM standard_room WHERE id=?", nAdded));
                ClickMenuBarItem(module, 1095);
                Assert.NotSame(rds, rds = (global::RoomDynamicTabWindow)FromSurface(window.Form.ActiveMdiChild));
                rds.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY") + "...").PerformClick();
                // its copy drop-down tells the whole RFP's copies apart: 1131 from another template, 1211 from a room
                Assert.Equal(new[] { "LANG_COPY_RFP_FROM", "LANG_COPY_PART_OF_RFP_FROM", "LANG_COPY_RFP_FROM_ROOM" }.Select(Torvoza.Galtenix.Language.Language.GetLang),
                    DropDownItems(rds).Select(i => i.Text).Where(c => c.StartsWith(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY"))));
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                AnswerModal(() => DropDownItems(rds).First(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM")).PerformClick(), f =>
                {
                    Func<SWF.TreeNodeCollection, System.Collections.Generic.IEnumerable<SWF.TreeNode>> all = null;
                    all = nodes => nodes.Cast<SWF.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    all(AllControls(f).OfType<SWF.TreeView>().Single().Nodes).First(n => (__Usual.ToObject(((Vulcan.VO.TreeViewItem)n.Tag).Value) as FieldCache)?.FlagNo == cFlag).Checked = true;
                    WhenDialogOpens(g =>
                    {
                        AllControls(g).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Single(r => r.SubItems[2].Text == room.ID.ToString()).Selected = true;
                        AllControls(g).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                    });
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM rfp_data_std_room WHERE room=? AND text_data=?", nAdded, "Value " + unique));
                // The first template's logs (the Log sub menu): its own (made), its data sheet's and its finishes' (the values)
                fnSelect("S" + unique);
                var menu = (global::_Menu)__Usual.ToObject(module.Menu);
                var aLogs = new[] { "SHOWROOMLOGWINDOW", "SHOWRFPLOGWINDOW", "SHOWROOMSURFACETREATMENTLOGWINDOW" }.Select(c => Enumerable.Range(2049, global::Library.Functions.MenuIDCounter - 2048).Single(n => menu.HyperLabel(n) != null && menu.HyperLabel(n).NameSym == c));
                Assert.Equal(new[] { "LANG_STANDARD_ROOM", "LANG_RFP", "LANG_ROOM_SURFACE_TREATMENT" }.Select(Torvoza.Galtenix.Language.Language.GetLang).Zip(new[] { "", "Value " + unique, "Value " + unique }, (c, v) => c + ": " + v), aLogs.Select(n =>
                {
                    ClickMenuBarItem(module, n);
                    return string.Join(" | ", ((global::LogViewWindowItem)FromSurface(window.Form.ActiveMdiChild)).Items.Cast<__Usual>().Select(u => (LogRecordNew)__Usual.ToObject(u)).Select(r => r.LogName + ": " + r.NewValue));
                }).ToList());
                // Reports (1090) runs the report (the client's start sets a culture with a country, AppControl.SetLanguage)
                var oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                try { ClickMenuBarItem(module, 1090); } finally { System.Threading.Thread.CurrentThread.CurrentCulture = oCulture; }
                // Delete (1043) asks, and the added template answered Yes is gone; the program stays open.
                fnSelect(nAdded.ToString());
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_SELECTED_ITEMS"), AnswerMessageBox(() => ClickMenuBarItem(module, 1043), "Yes"));
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM standard_room WHERE id=?", nAdded));
                Assert.True(module.Form.Visible && window.Form.Visible);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM article_std_room_quantity WHERE room_id=?", room.ID);
                Exec(project, "DELETE FROM standard_room WHERE id=?", room.ID);
                Exec(project, "DELETE FROM standard_room_description WHERE name=?", "Field " + unique);
                Exec(project, "DELETE FROM standard_room_description_field WHERE name=?", "Field " + unique);
                foreach (string k in new[] { "rfp", "room_surface_treatment" })
                    foreach (string t in new[] { "_field", "_group_element", "_group", "_flag" })
                        Exec(project, "DELETE FROM " + k + t + " WHERE flag_no=?", cFlag);
            }
        }

        /// <summary>
        /// Rule edit: in the integrity rule window (IntegretyRuleEditWindow, IntegrityRuleListWindow's Add) the
        /// room requirement field and the equipment field are chosen in the two field trees, then operator and
        /// severity; OK stores the rule in rfp_article_constraint.
        /// </summary>
        [Fact]
        public void IntegrityRuleIsMadeFromTheTwoChosenFields()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cRfpFlag = "RF" + unique, cArticleFlag = "AF" + unique;
            AppData appData;
            Project project = OpenProject("1", out appData);
            Action<string, string> exec = (sql, flag) => new SQLQuery(project.Connection, sql, new __Array(new __Usual[] { flag })).Close();
            foreach (var pair in new[] { new[] { "rfp", cRfpFlag }, new[] { "article", cArticleFlag } })
            {
                exec("INSERT INTO " + pair[0] + "_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", pair[1]);
                exec("INSERT INTO " + pair[0] + "_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", pair[1]);
                exec("INSERT INTO " + pair[0] + "_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", pair[1]);
                exec("INSERT INTO " + pair[0] + "_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Count','N',1)", pair[1]);
            }
            // The article's field a type field (its picker lists the article type fields).
            exec("UPDATE article_group_element SET element_type='T' WHERE flag_no=?", cArticleFlag);
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            try
            {
                appData.InvalidateRFPWindowCache();
                appData.InvalidateArticleWindowCache();
                var win = new global::IntegretyRuleEditWindow(new __Usual(new Vulcan.VO.ShellWindow()), new __Usual(project));
                var trees = new System.Collections.Generic.List<System.Windows.Forms.TreeView>();
                Action<System.Windows.Forms.Control> find = null;
                find = c => { if (c is System.Windows.Forms.TreeView) trees.Add((System.Windows.Forms.TreeView)c); foreach (System.Windows.Forms.Control child in c.Controls) find(child); };
                win.Show();
                find(win.Form);
                Assert.Equal(2, trees.Count);
                // The room requirement tree first, the equipment tree second; the window reads the chosen nodes.
                foreach (var pick in new[] { Tuple.Create(trees[0], cRfpFlag), Tuple.Create(trees[1], cArticleFlag) })
                    pick.Item1.SelectedNode = System.Linq.Enumerable.Single(System.Linq.Enumerable.Cast<System.Windows.Forms.TreeNode>(pick.Item1.Nodes), n => ((FlagCache)__Usual.ToObject(((Vulcan.VO.TreeViewItem)n.Tag).Value)).FlagNo == pick.Item2).Nodes[0].Nodes[0].Nodes[0];
                win.RFPFieldChoosen();
                win.ArticleFieldChoosen();
                win.F_operator = "<=";
                win.FIELDPUT(new __Symbol("CB_SEVERITY"), "2");
                win.PB_Ok();
                var q = new SQLQuery(project.Connection, "SELECT rfp_field_no, article_flag_no, operator, severity FROM rfp_article_constraint WHERE rfp_flag_no=?", new __Array(new __Usual[] { cRfpFlag }));
                Assert.False(q.EOF);
                Assert.Equal(cArticleFlag, q.FieldGetStringByName("article_flag_no"));
                Assert.Equal("<=", q.FieldGetStringByName("operator"));
                Assert.Equal(2, q.FieldGetIntByName("severity"));
                q.Close();
            }
            finally
            {
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                exec("DELETE FROM rfp_article_constraint WHERE rfp_flag_no=?", cRfpFlag);
                foreach (var pair in new[] { new[] { "rfp", cRfpFlag }, new[] { "article", cArticleFlag } })
                    foreach (string cTable in new[] { "_field", "_group_element", "_group", "_flag" })
                        exec("DELETE FROM " + pair[0] + cTable + " WHERE flag_no=?", pair[1]);
            }
        }


        /// <summary>
        /// Search: a room search the user saves (type "Room", shared as the admin answers yes) is among the room
        /// manager's saved searches, which the room list's find drop-down lists.
        /// </summary>
        [Fact]
        public void SavedRoomSearchIsListedByTheRoomManager()
        {
            Project project = OpenProject("1");
            var manager = new global::RoomManager(project);
            var search = new SearchViewWindowResult(0, project);
            search.Name = "Search " + Guid.NewGuid().ToString("N").Substring(0, 8);
            search.SavedReportType = "Room";
            search.AddWhereCondition("AND", "r.name LIKE ?", new __Array(new __Usual[] { "%x%" }), "name", "LIKE", "x");
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            VulcanVOGUIClasses.Functions.DialogAnswer = 6;
            try
            {
                Assert.True(search.Save());
                var aNames = new System.Collections.Generic.List<string>();
                foreach (__Usual uSearch in manager.SavedSearches)
                    aNames.Add(((SearchViewWindowResult)__Usual.ToObject(uSearch)).Name);
                Assert.Contains(search.Name, aNames);
            }
            finally
            {
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Exec(project, "DELETE FROM report_saved WHERE id=?", search.ID);
            }
        }

        /// <summary>
        /// The project window opens the supplier module; the quick search lists the test's supplier, choosing it
        /// shows it on the detail page and its tender group on the tender group page, a name typed there is saved to the
        /// database by the page's Save (the list row too), the list's Add (1296) makes a supplier that is saved and found
        /// by search, its tender group page relates a chosen group once (chosen again, not twice), and closing the module
        /// tells the project window it is gone (SupplierViewIsActive).
        /// </summary>
        [Fact]
        public void SupplierModuleSavesTheEditedSupplier()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            Assert.NotNull(project);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var supplier = new Supplier(new __Usual[] { new __Usual(project) });
            supplier.Name = "Supplier " + unique;
            Assert.True(supplier.Save());
            var group = new SQLQuery(project.Connection, "INSERT INTO article_tender_structure (name, depth, parent, no, type) VALUES (?, 1, 0, 1, 'T') RETURNING level_id", new __Array(new __Usual[] { "Group " + unique }));
            int nGroup = group.FieldGetIntByName("level_id");
            group.Close();
            new SQLQuery(project.Connection, "INSERT INTO supplier_tendergroup_map (supplier_id, tender_group_id, supplier_contact) VALUES (?, ?, 0)", new __Array(new __Usual[] { supplier.ID, nGroup })).Close();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.OpenSupplierViewWindow();
                var view = Assert.IsType<global::SupplierViewWindow>(window.GetModule("SUPPLIERVIEW"));
                view.oSLE.TextValue = unique;
                view.Search(unique);
                var list = (global::SupplierListWindow)__Usual.ToObject(view.GetPaneClient(1));
                Assert.Equal(1, (int)list.Items.Length);
                var listed = (Supplier)__Usual.ToObject(list.Items[0]);
                Assert.Equal(supplier.ID, listed.ID);
                // What choosing the row does (the list's selection under Mono needs a shown list).
                Assert.True(view.Load(listed));
                var detail = (global::SupplierDetailTabWindow)__Usual.ToObject(view.GetPaneClient(2));
                Assert.Same(listed, detail.Supplier);
                var groups = (global::SupplierTenderGroupRelationListWndow)__Usual.ToObject(detail.TabControl.GetTabPage(new __Symbol("TENDERGROUPS")));
                Assert.Equal(1, groups.ListView.ItemCount);
                Assert.Equal("Group " + unique, ((Vulcan.VO.ListViewItem)__Usual.ToObject(groups.ListView.GetItemAttributes(1))).GetText(new __Symbol("TENDERGROUP_NAME")));
                var name = Beside(detail.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") + ":");
                Assert.Equal("Supplier " + unique, name.Text);
                name.Text = "Edited " + unique;
                Assert.True(detail.Save());
                var q = new SQLQuery(project.Connection, "SELECT name FROM supplier WHERE supplier_id=?", new __Array(new __Usual[] { supplier.ID }));
                Assert.Equal("Edited " + unique, q.FieldGetStringByName("name"));
                q.Close();
                Assert.Equal("Edited " + unique, ((Vulcan.VO.ListViewItem)__Usual.ToObject(list.ListView.GetItemAttributes(1))).GetText(new __Symbol("NAME")));
                // The list's Add (1296): a new supplier on the detail page, named there and saved, is found by search.
                ChooseFromListMenu(list, 1296);
                Assert.True(detail.Supplier.IsNew);
                name.Text = "Added " + unique;
                Assert.True(detail.Save());
                view.oSLE.TextValue = "Added " + unique;
                view.Search("Added " + unique);
                Assert.Equal("Added " + unique, ((Supplier)__Usual.ToObject(Assert.Single(list.Items.Cast<__Usual>()))).Name);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM supplier WHERE name=?", "Added " + unique));
                // Its tender group page's add (1296) relates the group chosen in the tender group chooser; choosing
                // that group again relates it no second time (one row, one list entry).
                for (int nTimes = 0; nTimes < 2; nTimes++)
                {
                    WhenDialogOpens(form =>
                    {
                        var tree = AllControls(form).OfType<SWF.TreeView>().Single();
                        System.Collections.Generic.IEnumerable<SWF.TreeNode> Nodes(SWF.TreeNodeCollection c) => c.Cast<SWF.TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
                        tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Text.EndsWith("Group " + unique));
                        AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                    });
                    ChooseFromListMenu(groups, 1296);
                    Assert.Equal(1, groups.ListView.ItemCount);
                    Assert.Equal("Group " + unique, ((Vulcan.VO.ListViewItem)__Usual.ToObject(groups.ListView.GetItemAttributes(1))).GetText(new __Symbol("TENDERGROUP_NAME")));
                    Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM supplier_tendergroup_map m JOIN supplier s USING (supplier_id) WHERE s.name=? AND m.tender_group_id=?", "Added " + unique, nGroup));
                }
                Assert.True((bool)view.QueryClose());
                Assert.False(window.SupplierViewIsActive);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM supplier_tendergroup_map WHERE tender_group_id=?", new __Array(new __Usual[] { nGroup })).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nGroup })).Close();
                new SQLQuery(project.Connection, "DELETE FROM supplier WHERE supplier_id=? OR name=?", new __Array(new __Usual[] { supplier.ID, "Added " + unique })).Close();
            }
        }
    }
}
