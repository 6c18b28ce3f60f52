extern alias Classes;
using System;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        /// <summary>
        /// Once, at the next idle moment, the modal dialog then open gets the texts aTexts in its text fields (in
        /// order) and its OK button is pressed.
        /// </summary>
        private static void AnswerNextDialog(params string[] aTexts)
        {
            // Each shell window closed before (other tests) ends the thread's message loop (ExitThread): throw-away
            // modal forms take those quits, so that the dialog's own loop runs.
            for (int n = 0; n < 5; n++)
                using (var oAbsorb = new System.Windows.Forms.Form { ShowInTaskbar = false })
                {
                    oAbsorb.Shown += (s, e) => oAbsorb.Close();
                    oAbsorb.ShowDialog();
                }
            EventHandler fnAnswer = null;
            fnAnswer = (s, e) =>
            {
                foreach (System.Windows.Forms.Form oForm in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                {
                    if (!oForm.Modal)
                        continue;
                    System.Windows.Forms.Application.Idle -= fnAnswer;
                    int i = 0;
                    foreach (System.Windows.Forms.Control oControl in oForm.Controls)
                        if (oControl is System.Windows.Forms.TextBox && i < aTexts.Length)
                            oControl.Text = aTexts[i++];
                    foreach (System.Windows.Forms.Control oControl in oForm.Controls)
                        if (oControl is System.Windows.Forms.Button && oControl.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"))
                            ((System.Windows.Forms.Button)oControl).PerformClick();
                }
            };
            System.Windows.Forms.Application.Idle += fnAnswer;
        }

        /// <summary>
        /// C4 from the shown project window's room module: the room list (given the test's level as the module's tab
        /// window gives it; the shown module cannot load a level's pages, whose area page is WPF) adds a room through
        /// its AddRoom command, which is selected and shown on the room tab window's detail page; a name chosen there
        /// is saved by the save button; CopyRoom (count 1) lists a second room; MarkRoom marks the selected room expired
        /// and takes it off the list.
        /// </summary>
        [Fact]
        public void RoomListAddsRenamesCopiesAndMarksARoom()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            project.RoomPreferencesManager.AddRoomName("Renamed " + unique);
            // The user's "do not ask again" of the add-room question.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\galteNix").SetValue("SkipAddRoomVerification", 1);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var list = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW")).RoomListWindow;
                Assert.True(list.Load(level, true));
                list.AddRoom();
                Assert.Equal(1, (int)list.Items.Length);
                var room = (Room)__Usual.ToObject(list.Items[0]);
                list.ListView.SelectItem(1);
                Assert.Same(room, list.GetSelectedRoom());
                var oTabs = (Vulcan.VO.TabControl)typeof(Torvoza.Galtenix.DbItemTabWindow).GetField("oTabControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list.TabWindow);
                var core = (global::RoomCoreDialog)__Usual.ToObject(oTabs.GetTabPage(new __Symbol("DETAIL")));
                Assert.Equal(room.ID, core.Item.ID);
                var name = (Vulcan.VO.ComboBox)typeof(global::RoomCoreDialog).GetField("oDCF_room_name", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(core);
                name.CurrentText = "Renamed " + unique;
                list.TabWindow.ButtonSave();
                var q = new SQLQuery(project.Connection, "SELECT name FROM room WHERE id=?", new __Array(new __Usual[] { room.ID }));
                Assert.Equal("Renamed " + unique, q.FieldGetStringByName("name"));
                q.Close();
                AnswerNextDialog("1");
                list.CopyRoom();
                Assert.Equal(2, (int)list.Items.Length);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                list.ListView.SelectItem(1);
                var marked = list.GetSelectedRoom();
                list.MarkRoom();
                Assert.True(marked.IsMarked);
                Assert.Equal(1, (int)list.Items.Length);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
            }
        }

        /// <summary>
        /// C5: with a zone type and a zone in the database, the room module still opens from the shown project window,
        /// and its zone tree shows the type with its zone.
        /// </summary>
        [Fact]
        public void RoomModuleOpensWithAZoneTypeAndItsZone()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nType = Insert(project, "INSERT INTO zone_type (name) VALUES (?) RETURNING id", "Type " + unique);
            new SQLQuery(project.Connection, "INSERT INTO zone (zone_type, name) VALUES (?, ?)", new __Array(new __Usual[] { "Type " + unique, "Zone " + unique })).Close();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var view = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                var zones = view.TreeTab.ZoneTreeView;
                var oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(zones.TreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(new ZoneType(new __Usual[] { nType, "", new __Usual(project) }).StrId)));
                var type = (ZoneType)__Usual.ToObject(oItem.Value);
                Assert.Equal("Type " + unique, type.Name);
                Assert.Equal("Zone " + unique, ((Zone)__Usual.ToObject(type.Children[0])).Name);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM zone WHERE zone_type=?", new __Array(new __Usual[] { "Type " + unique })).Close();
                new SQLQuery(project.Connection, "DELETE FROM zone_type WHERE id=?", new __Array(new __Usual[] { nType })).Close();
            }
        }

        /// <summary>
        /// C5: the first room level of an empty project: the room level tree's AddLevel on the project's top item asks
        /// the new level's number and name and saves it as a level without parent, shown under the top item. (Owned by a
        /// plain window: a level selected in the room module loads its WPF area page, which Mono lacks.)
        /// </summary>
        [Fact]
        public void RoomLevelTreeMakesTheFirstLevelOfAnEmptyProject()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Project setup = OpenProject("1");
            int nProject = Insert(setup, "INSERT INTO project (name, constructor) VALUES (?, '') RETURNING id", "Empty " + unique);
            new SQLQuery(setup.Connection, "INSERT INTO user_project_map (username, project_id) VALUES (?, ?)", new __Array(new __Usual[] { TestDb.Username, nProject })).Close();
            Project project = OpenProject(nProject.ToString());
            VulcanVOGUIClasses.Functions.SuppressDialogs = true;
            var shell = new Vulcan.VO.ShellWindow();
            try
            {
                var tree = new global::RoomLevelTreeWindow(shell, new __Usual(project));
                var symTop = VulcanRTFuncs.Functions.String2Symbol(tree.TopLevelItem.StrId);
                Assert.True(tree.TreeView.SelectItem(symTop));
                AnswerNextDialog("10", "First " + unique);
                tree.AddLevel();
                var q = new SQLQuery(project.Connection, "SELECT id, parent FROM room_function_structure WHERE project_id=? AND no='10' AND name=?", new __Array(new __Usual[] { nProject, "First " + unique }));
                Assert.False(q.EOF);
                Assert.True(q.FieldGetByName("parent").IsNil);
                var sym = VulcanRTFuncs.Functions.String2Symbol(new RoomLevel(q.FieldGetIntByName("id"), "", project, "", 0).StrId);
                q.Close();
                var oParent = (Vulcan.VO.TreeViewItem)__Usual.ToObject(tree.TreeView.GetParentItem(sym));
                Assert.Equal(symTop, (__Symbol)oParent.NameSym);
            }
            finally
            {
                shell.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(setup.Connection, "DELETE FROM room_function_structure WHERE project_id=?", new __Array(new __Usual[] { nProject })).Close();
            }
        }
    }
}
