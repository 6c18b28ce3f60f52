extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SWF = System.Windows.Forms;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        /// <summary>A right click on the node of strId (the tree view selects it), then the menu's item nAID is chosen.</summary>
        private static void ChooseFromTreeMenu(global::AbstractLevelItemTreeWindow tree, string strId, int nAID)
        {
            var menu = TreeMenu(tree, strId);
            string caption = menu.HyperLabel(nAID).Caption;
            var item = menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == caption);
            Assert.True(item.Enabled, caption);
            SWF.Application.DoEvents();
            item.PerformClick();
        }

        /// <summary>The menu a right click on the node of strId (the tree view selects it) shows.</summary>
        private static Vulcan.VO.ContextMenu TreeMenu(global::AbstractLevelItemTreeWindow tree, string strId)
        {
            var swfTree = (SWF.TreeView)tree.TreeView.Surface;
            Assert.NotEqual(IntPtr.Zero, swfTree.Handle);
            Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(strId)));
            var node = swfTree.SelectedNode;
            var at = new System.Drawing.Point(node.Bounds.Left + 2, node.Bounds.Top + node.Bounds.Height / 2);
            typeof(SWF.Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(swfTree, new object[] { new SWF.MouseEventArgs(SWF.MouseButtons.Right, 1, at.X, at.Y, 0) });
            Assert.Same(node, swfTree.SelectedNode);
            var menu = tree.TreeView.ContextMenu;
            Assert.NotNull(menu);
            return menu;
        }

        /// <summary>The node of strId renamed as the user renames it: its menu's item nAID, then cText typed into the label's edit box, which is
        /// left (Enter); the command returns once the edit has ended.</summary>
        private static void RenameInTree(global::AbstractLevelItemTreeWindow tree, string strId, int nAID, string cText)
        {
            var swfTree = (SWF.TreeView)tree.TreeView.Surface;
            using (var typing = new SWF.Timer { Interval = 10 })
            {
                typing.Tick += (s, e) =>
                {
                    if (swfTree.SelectedNode == null || !swfTree.SelectedNode.IsEditing)
                        return;
                    typing.Stop();
                    swfTree.Controls.OfType<SWF.TextBox>().Single().Text = cText;
                    swfTree.SelectedNode.EndEdit(false);
                };
                typing.Start();
                ChooseFromTreeMenu(tree, strId, nAID);
                Assert.False(typing.Enabled);
            }
        }

        /// <summary>The folder dialog form answered: cDir picked in its tree, its nodes (their tags the paths) opened down to it, OK.</summary>
        private static void PickFolder(SWF.Form form, string cDir)
        {
            var node = AllControls(form).OfType<SWF.TreeView>().Single().Nodes[0];
            while ((string)node.Tag != cDir)
            {
                node.Expand();
                node = node.Nodes.Cast<SWF.TreeNode>().Where(n => (string)n.Tag == "MyComputer://" || (cDir + "/").StartsWith(((string)n.Tag).TrimEnd('/') + "/")).OrderByDescending(n => ((string)n.Tag).Length).First();
            }
            node.TreeView.SelectedNode = node;
            AllControls(form).OfType<SWF.Button>().First(b => b.Text == "OK").PerformClick();
        }

        /// <summary>Answers the next modal dialog the program opens: fill gets its form once it is shown.</summary>
        private static void WhenDialogOpens(Action<SWF.Form> fill)
        {
            SWF.Application.DoEvents();
            EventHandler onIdle = null;
            onIdle = (s, e) =>
            {
                foreach (SWF.Form form in SWF.Application.OpenForms)
                {
                    if (form.Modal && form.Visible)
                    {
                        SWF.Application.Idle -= onIdle;
                        fill(form);
                        return;
                    }
                }
            };
            SWF.Application.Idle += onIdle;
        }

        private static System.Collections.Generic.IEnumerable<SWF.Control> AllControls(SWF.Control parent)
        {
            foreach (SWF.Control c in parent.Controls)
            {
                yield return c;
                foreach (SWF.Control d in AllControls(c))
                    yield return d;
            }
        }

        /// <summary>The next modal dialog gets the texts aTexts in its text fields (in order), then its OK button is pressed.</summary>
        private static void AnswerNextDialog(params string[] aTexts)
        {
            WhenDialogOpens(form =>
            {
                var edits = form.Controls.OfType<SWF.TextBox>().ToArray();
                for (int i = 0; i < aTexts.Length; i++)
                    edits[i].Text = aTexts[i];
                (form.AcceptButton as SWF.Button ?? form.Controls.OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"))).PerformClick();
            });
        }

        private static int Count(Project project, string cSql, params __Usual[] aValues)
        {
            var q = new SQLQuery(project.Connection, cSql, new __Array(aValues));
            int n = q.FieldGetIntByName("n");
            q.Close();
            return n;
        }

        /// <summary>
        /// The room tree's context menu (the room module's RoomLevelTreeWindow, here owned by the project window:
        /// selecting a level in the room module loads its WPF area page, which Mono lacks) makes the first level of an
        /// empty project under its top item and one under that level (number and name asked in the level's properties
        /// dialog), each node showing its full number; renames and renumbers the level, which has a room, in the tree (its
        /// node's text "full number - name": the name saved without the number; the warning answered, the sub level's node
        /// shows the new number), renumbers the sub level there, copies the level onto the top item (the copy
        /// numbered as then asked, its own number being taken there) and deletes the sub level. The level's Reports opens the
        /// room levels report's option dialog, whose Generate runs it.
        /// </summary>
        [Fact]
        public void RoomTreeMenuMakesRenamesAndDeletesLevels()
        {
            // A new project, with no level yet, and its two level kinds, so that a level can have sub levels.
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Project setup = OpenProject("1");
            int nProject = Insert(setup, "INSERT INTO project (name, constructor) VALUES (?, '') RETURNING id", "Empty " + unique);
            Exec(setup, "INSERT INTO user_project_map (username, project_id) VALUES (?, ?)", TestDb.Username, nProject);
            Insert(setup, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 0, ?) RETURNING id", nProject);
            Insert(setup, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES (?, 99, ?) RETURNING id", "Kind " + unique, nProject);
            RoomLevel.RemoveCachedRoomFunctionStructureNames();
            AppData appData;
            Project project = OpenProject(nProject.ToString(), out appData);
            string no = "10";
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                var tree = new global::RoomLevelTreeWindow(window, new __Usual(project));
                AnswerNextDialog(no, "Level " + unique);
                ChooseFromTreeMenu(tree, tree.TopLevelItem.StrId, 1032);
                var level = Assert.IsType<RoomLevel>(tree.GetSelectedLevelItem());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE id=? AND no=? AND parent IS NULL", level.ID, int.Parse(no)));
                // The level's Reports (1090) opens the option dialog of the built-in room levels report; its Generate runs the
                // report (hands its address to the report server) and ends the dialog.
                // The run names the language's country: the client's start sets a culture of one (AppControl.SetLanguage).
                SWF.Form report = null;
                var oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                try
                {
                    AnswerModal(() => ChooseFromTreeMenu(tree, level.StrId, 1090), f =>
                    {
                        report = f;
                        AllControls(f).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATE")).PerformClick();
                    });
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = oCulture;
                }
                Assert.Equal("Room levels", report.Text);
                Assert.False(report.Visible);
                AnswerNextDialog("1", "Sub " + unique);
                ChooseFromTreeMenu(tree, level.StrId, 1032);
                var sub = Assert.IsType<RoomLevel>(tree.GetSelectedLevelItem());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE id=? AND parent=?", sub.ID, level.ID));
                // A new level's node shows its full number, the database's (its parent's number and its own).
                Assert.Equal(no + ".1 - Sub " + unique, ((SWF.TreeView)tree.TreeView.Surface).SelectedNode.Text);
                // Its menu names its kind, the project's second level name.
                Assert.Contains(TreeMenu(tree, sub.StrId).Items.Cast<SWF.ToolStripItem>(), i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT") + " kind " + unique);

                // A room on the level; the tree, read again, counts it.
                Room room = Room.Create(level);
                room.Name = "Room " + unique;
                room.ProgrammedSqm = 20;
                Assert.True(room.Save());
                tree = new global::RoomLevelTreeWindow(window, new __Usual(project));
                // The level read again with its area sums (as the area page reads it) has its room's programmed area as its
                // programmed net and gross area (no gross/net factor set).
                var shown = new RoomLevel(level.ID, "", project, "", 0);
                Assert.True(shown.Load(null));
                Assert.Equal(new[] { 20m, 20m }, new[] { shown.ProgrammedNetArea, shown.ProgrammedGrossArea });
                // The node's text is "full number - name": a renamed level keeps its number out of its name, and a changed
                // number part (the last part of the full number) renumbers it. A level with rooms (within the preference's
                // depth) warns first; renumbered, its sub level's node shows the new full number.
                string cWarning = null;
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                WhenDialogOpens(f => { cWarning = f.Text; AllControls(f).OfType<SWF.Button>().First().PerformClick(); });
                no = "12";
                RenameInTree(tree, level.StrId, 1033, no + " - Renamed " + unique);
                VulcanVOGUIClasses.Functions.SuppressDialogs = true;
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_RENAME_LEVEL"), cWarning);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE id=? AND name=? AND no=?", level.ID, "Renamed " + unique, int.Parse(no)));
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(sub.StrId)));
                Assert.Equal(no + ".1 - Sub " + unique, ((SWF.TreeView)tree.TreeView.Surface).SelectedNode.Text);
                RenameInTree(tree, sub.StrId, 1033, no + ".2 - Sub " + unique);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE id=? AND name=? AND no=2", sub.ID, "Sub " + unique));

                // A copy of the level onto the top item, where its number is taken: the copy gets the number then asked.
                WhenDialogOpens(f =>
                {
                    var chooser = AllControls(f).OfType<SWF.TreeView>().Single();
                    chooser.SelectedNode = chooser.Nodes[0];
                    AnswerNextDialog("11", "Renamed " + unique);
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromTreeMenu(tree, level.StrId, 1394);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE project_id=? AND parent IS NULL AND no=11 AND name=?", nProject, "Renamed " + unique));

                ChooseFromTreeMenu(tree, sub.StrId, 1062);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM room_function_structure WHERE id=?", sub.ID));
                Assert.True(tree.TreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(sub.StrId)).IsNil);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM room WHERE level IN (SELECT id FROM room_function_structure WHERE project_id=?)", nProject);
                Exec(project, "DELETE FROM room_function_structure WHERE name IN (?, ?, ?)", "Sub " + unique, "Level " + unique, "Renamed " + unique);
                Exec(project, "DELETE FROM room_function_structure_name WHERE project_id=?", nProject);
                RoomLevel.RemoveCachedRoomFunctionStructureNames();
            }
        }

        /// <summary>The supplier list dialog is answered with the row of cName.</summary>
        private static void WhenSupplierAsked(string cName)
        {
            WhenDialogOpens(form =>
            {
                var list = AllControls(form).OfType<SWF.ListView>().Single();
                list.Items.Cast<SWF.ListViewItem>().First(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(x => x.Text == cName)).Selected = true;
                AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
            });
        }

        /// <summary>
        /// In the purchase module opened from the project window, the purchase tree's context menu makes a tender
        /// group under the project's item, a subgroup and three tenders in the group (numbered from it), shows the group's
        /// and the tender's log with its making, and deletes the second tender; the next tender gets a number no tender of
        /// the group has.
        /// </summary>
        [Fact]
        public void PurchaseTreeMenuMakesGroupsAndTenders()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var window = ProjectWindowBehindTheLogin(appData, project);
            int nGroup = 0;
            try
            {
                window.OnOpen();
                window.Show();
                window.Form.Bounds = SWF.Screen.PrimaryScreen.WorkingArea;
                window.OpenPurchaseWindow();
                var tree = ((global::PurchaseViewWindow)window.GetModule("PURCHASE")).TreeWindow;
                AnswerNextDialog("81", "Group " + unique);
                ChooseFromTreeMenu(tree, "PurchaseItem", 1141);
                var group = Assert.IsType<TenderGroup>(tree.GetSelectedLevelItem());
                nGroup = group.ID;
                AnswerNextDialog("82", "Subgroup " + unique);
                ChooseFromTreeMenu(tree, group.StrId, 1189);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_tender_structure WHERE parent=? AND type='S'", nGroup));
                ChooseFromTreeMenu(tree, group.StrId, 1139);
                var tender = Assert.IsType<Tender>(tree.GetSelectedLevelItem());
                // The tender made shows its occurrence page at once, its (empty) article list in view.
                var tabs = ((global::PurchaseViewWindow)window.GetModule("PURCHASE")).TabWindow;
                Assert.Empty(ShownRows(tabs.OccurrenceSplitWindow, ((global::TenderOccurrenceSplitWindow)tabs.OccurrenceSplitWindow).ArticleWin, 0));
                ChooseFromTreeMenu(tree, group.StrId, 1139);
                var second = tree.GetSelectedLevelItem();
                ChooseFromTreeMenu(tree, group.StrId, 1139);
                Assert.Equal(3, Count(project, "SELECT count(DISTINCT tender_no) AS n FROM tender WHERE tender_structure_id=? AND tender_no IN ('81.1', '81.2', '81.3')", nGroup));
                // Each log lists its item's rows.
                foreach (var logged in new (LevelItem, string)[] { (group, "LANG_TENDER_GROUP"), (tender, "LANG_TENDER") })
                {
                    ChooseFromTreeMenu(tree, logged.Item1.StrId, 1142);
                    var log = window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"));
                    var first = AllControls(log).OfType<SWF.ListView>().Single().Items[0];
                    Assert.Equal(new[] { Torvoza.Galtenix.Language.Language.GetLang(logged.Item2), " " }, new[] { first.SubItems[2].Text, first.SubItems[3].Text });
                }
                ChooseFromTreeMenu(tree, second.StrId, 1140);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM tender WHERE tender_id=?", second.ID));
                ChooseFromTreeMenu(tree, group.StrId, 1139);
                Assert.Equal(3, Count(project, "SELECT count(DISTINCT tender_no) AS n FROM tender WHERE tender_structure_id=? AND tender_no IN ('81.1', '81.3', '81.4')", nGroup));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                new SQLQuery(project.Connection, "DELETE FROM tender WHERE tender_structure_id=?", new __Array(new __Usual[] { nGroup }), false).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_tender_structure WHERE parent=?", new __Array(new __Usual[] { nGroup }), false).Close();
                new SQLQuery(project.Connection, "DELETE FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nGroup }), false).Close();
            }
        }

        /// <summary>
        /// In the TIDA module opened from the project window, the folder tree's context menu makes a folder under
        /// the tree's top item and one in that folder, renames that one in the tree (1282) and deletes it (1281); the
        /// folder's file is downloaded into the chosen directory (1344), and not again over a changed copy when the overwrite
        /// question is answered No.
        /// </summary>
        [Fact]
        public void TidaFolderTreeMenuMakesFolders()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            var service = new FileServiceTests.FileServiceProcess();
            appData.SetPreferenceValue("fileservice-url", service.Url);
            var window = ProjectWindowBehindTheLogin(appData, project);
            int nFolder = 0;
            try
            {
                window.OnOpen();
                window.OpenTIDA();
                var nav = (Vulcan.VO.Window)__Usual.ToObject(((global::TdbViewWindow)window.GetModule("TIDA")).GetPaneClient(1));
                var tree = (global::TdbFolderTreeWindow)TabPage(nav, "FOLDERTREE");
                ChooseFromTreeMenu(tree, "TopItem", 1280);
                var folder = Assert.IsType<TdbFileFolder>(tree.GetSelectedLevelItem());
                nFolder = folder.ID;
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_file_folder WHERE folder_id=? AND parent_folder IS NULL AND project_id=?", nFolder, project.Number));
                ChooseFromTreeMenu(tree, folder.StrId, 1280);
                var sub = Assert.IsType<TdbFileFolder>(tree.GetSelectedLevelItem());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_file_folder WHERE folder_id=? AND parent_folder=?", sub.ID, nFolder));
                RenameInTree(tree, sub.StrId, 1282, "Renamed");
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tdb_file_folder WHERE folder_id=? AND name='Renamed'", sub.ID));
                ChooseFromTreeMenu(tree, sub.StrId, 1281);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM tdb_file_folder WHERE folder_id=?", sub.ID));
                string cDir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(service.Folder, "out")).FullName, cFile = System.IO.Path.Combine(service.Folder, "plan.txt");
                System.IO.File.WriteAllText(cFile, "plan");
                Assert.True(folder.NewFile().UploadFile(cFile, false));
                // Downloaded twice: the second time the overwrite question is answered No (IDNO), and the file stays.
                foreach (string cText in new[] { "plan", "mine" })
                {
                    WhenDialogOpens(form =>
                    {
                        PickFolder(form, cDir);
                    });
                    ChooseFromTreeMenu(tree, folder.StrId, 1344);
                    Assert.Equal(cText, System.IO.File.ReadAllText(System.IO.Path.Combine(cDir, "plan.txt")));
                    System.IO.File.WriteAllText(System.IO.Path.Combine(cDir, "plan.txt"), "mine");
                    VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                }
            }
            finally
            {
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM tdb_file_folder WHERE folder_id=? OR parent_folder=?", nFolder, nFolder);
                Exec(project, "DELETE FROM tdb_system_file_map WHERE folder_id=?", nFolder);
                service.Dispose();
            }
        }
    }
}
