extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        /// <summary>
        /// Room data sheet: from the project window's room module, the room list's "room data sheet" command on the
        /// selected room opens its RFP window (with its equipment page, whose requirement definitions hold WPF colours
        /// and dash styles); a value typed into a field of the sheet is saved into rfp_data_room (also by Yes to the question its close box asks); a day picked in its date
        /// picker shows that day's requirements. Its view options list the project's view types (one renamed in the view
        /// filter window keeps its elements), and the field chooser of
        /// its "copy part of RFP from" shows only the fields of the view type chosen there; its one pair of previous/next steps through the list.
        /// </summary>
        [Fact]
        public void RoomDataSheetOpensFromTheRoomListAndSavesARequirement()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cFlag = "RF" + unique;
            AppData appData;
            Project project = OpenProject("1", out appData);
            Action<string, object[]> exec = (sql, args) => new SQLQuery(project.Connection, sql, new __Array(Array.ConvertAll(args, a => a is int ? (__Usual)(int)a : (__Usual)(string)a))).Close();
            exec("INSERT INTO rfp_flag (flag_no, name, flag_position) VALUES (?,?,1)", new object[] { cFlag, "Room flag" });
            exec("INSERT INTO rfp_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", new object[] { cFlag });
            exec("INSERT INTO rfp_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", new object[] { cFlag });
            exec("INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Field','C',1)", new object[] { cFlag });
            // A flag of 35 text fields in two groups, longer than its page.
            exec("INSERT INTO rfp_flag (flag_no, name, flag_position) VALUES (?,?,2)", new object[] { "L" + cFlag, "Long flag" });
            foreach (string g in new[] { "1", "2" })
            {
                exec("INSERT INTO rfp_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,?,'Group',?,1)", new object[] { "L" + cFlag, g, int.Parse(g) });
                exec("INSERT INTO rfp_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,?,'1','Element',1)", new object[] { "L" + cFlag, g });
            }
            for (int n = 1; n <= 35; n++)
                exec("INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,?,'1',?,?,'C',?)", new object[] { "L" + cFlag, n <= 18 ? "1" : "2", n.ToString(), "Long " + n, n });
            // A second and a third element, the two of the view type made below.
            foreach (string n in new[] { "2", "3" })
            {
                exec("INSERT INTO rfp_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1',?,'Element',2)", new object[] { cFlag, n });
                exec("INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1',?,'1',?,'C',1)", new object[] { cFlag, n, "Field " + n });
            }
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            Room room = Room.Create(level);
            room.Name = "Room " + unique;
            Assert.True(room.Save());
            Room room2 = null;
            appData.InvalidateRFPWindowCache();
            appData.SetPreferenceValueAsLogic("show-equipment-in-rfp", true);
            var window = ProjectWindowBehindTheLogin(appData, project);
            VulcanVOGUIClasses.Functions.DialogAnswer = 6;
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                list.Search(unique);
                Assert.NotEqual(IntPtr.Zero, list.ListView.Surface.Handle);
                list.ListView.SelectItem(1);
                list.EditRFP();
                // The sheet is a child window of the shell (its form an MDI child).
                var rds = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                Assert.Equal(room.ID, rds.Room.ID);
                // Its tool bar shows the derived values (1379).
                Assert.Contains(rds.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()), i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_DERIVED_VALUES"));
                var tabs = (global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(rds.GetPaneClient(1));
                __Array aElements = tabs.GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true);
                ((global::GUIElement)__Usual.ToObject(aElements[0])).Value = "room value " + unique;
                // saved with the page's save button, which shows inside its button panel
                var save = AllControls(tabs.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"));
                Assert.True(save.Parent.ClientRectangle.Contains(save.Bounds));
                save.PerformClick();
                var q = new SQLQuery(project.Connection, "SELECT text_data FROM rfp_data_room WHERE room=? AND flag_no=?", new __Array(new __Usual[] { room.ID, cFlag }));
                Assert.Equal("room value " + unique, q.FieldGetStringByName("text_data"));
                q.Close();
                // The sheet at 900x650 (in a larger project window), the long flag's page is scrolled by its scroll bar
                // to its last field, which is typed into and saved by the save button, clicked.
                window.Form.Bounds = new System.Drawing.Rectangle(0, 0, 1200, 900);
                rds.Form.Size = new System.Drawing.Size(900, 650);
                TypeIntoFlagPagesEnd(tabs.GetFlagPage("L" + cFlag).Form, "Long 35", "long35");
                ClickMouse(save);
                q = new SQLQuery(project.Connection, "SELECT text_data FROM rfp_data_room WHERE room=? AND flag_no=?", new __Array(new __Usual[] { room.ID, "L" + cFlag }));
                Assert.Equal("long35", q.FieldGetStringByName("text_data"));
                q.Close();
                // A value typed there, the sheet closed by its close box: asked to save, Yes stores it; the sheet opened again.
                var long34 = Beside(tabs.GetFlagPage("L" + cFlag).Form, "Long 34");
                ClickMouse(long34);
                TypeText(long34, "long34");
                AnswerModal(() => rds.Form.Close(), f => AllControls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM rfp_data_room WHERE room=? AND flag_no=? AND text_data=?", room.ID, "L" + cFlag, "long34"));
                list.EditRFP();
                rds = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                tabs = (global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(rds.GetPaneClient(1));
                // Yesterday picked in its tool bar's date picker shows the requirements of that day: none yet.
                rds.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.OfType<System.Windows.Forms.ToolStripControlHost>()).Select(h => h.Control).OfType<System.Windows.Forms.DateTimePicker>().Single().Value = DateTime.Today.AddDays(-1);
                Assert.True(VulcanRTFuncs.Functions.Empty(((global::GUIElement)__Usual.ToObject(tabs.GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value));
                // View filters: the view options' administrator item opens the view types' admin window: New makes a
                // type, two elements ticked in its tree are saved. The view options list it; chosen, the window shows
                // only its elements. The copy drop-down's "copy part of RFP from" opens the field chooser, whose view
                // filter, the view type chosen, lists only its fields.
                var bar = rds.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).ToList();
                var options = bar.Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_OPTIONS"));
                options.PerformClick();
                DropDownItems(rds).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER") + "...").PerformClick();
                var admin = window.Form.MdiChildren.Select(FromSurface).OfType<global::RfpViewAdminWindow>().Single();
                Func<string, System.Windows.Forms.Button> button = c => AllControls(admin.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang(c));
                AnswerModal(() => button("LANG_NEW").PerformClick(), f =>
                {
                    AllControls(f).OfType<System.Windows.Forms.TextBox>().First().Text = "New " + unique;
                    AllControls(f).OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                var ticks = AllControls(admin.Form).OfType<System.Windows.Forms.TreeView>().Single().Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>())
                    .SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).Where(n => ((GroupElementCache)n.Tag).Group.Flag.FlagNo == cFlag && ((GroupElementCache)n.Tag).GroupElementNo != "1").ToList();
                Assert.Equal(2, ticks.Count);
                ticks.ForEach(n => n.Checked = true);
                button("LANG_SAVE").PerformClick();
                // The type, made as "New ...", is renamed by Edit; it keeps its elements.
                AnswerModal(() => button("LANG_EDIT").PerformClick(), f =>
                {
                    AllControls(f).OfType<System.Windows.Forms.TextBox>().First().Text = "View " + unique;
                    AllControls(f).OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                button("LANG_CLOSE").PerformClick();
                Func<global::RFPWindow, string[]> shown = w => ((global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(w.GetPaneClient(1))).GetFlagPage(cFlag).GUIElementCollection
                    .GetGUIElementsFlatNoFixedText(true).Cast<__Usual>().Select(u => ((global::GUIElement)__Usual.ToObject(u)).FieldCache.Label).ToArray();
                Assert.Equal(3, shown(rds).Length);
                options.PerformClick();
                DropDownItems(rds).Single(i => i.Text == "View " + unique).PerformClick();
                Assert.Equal(new[] { "Field 2", "Field 3" }, shown(rds));
                var aFields = new System.Collections.Generic.List<string>();
                bar.Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY") + "...").PerformClick();
                AnswerModal(() => DropDownItems(rds).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM")).PerformClick(), f =>
                {
                    var controls = AllControls(f).ToList();
                    var views = controls.OfType<System.Windows.Forms.ComboBox>().Single(c => c.Items.Contains("View " + unique));
                    views.SelectedIndex = views.Items.IndexOf("View " + unique);
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    aFields.AddRange(all(controls.OfType<System.Windows.Forms.TreeView>().Single().Nodes).Select(n => n.Text));
                    f.Close();
                });
                Assert.Contains("Field 2", aFields);
                Assert.DoesNotContain("Field", aFields);
                // The next room window opens with the view chosen.
                rds.Form.Close();
                list.EditRFP();
                Assert.Equal(new[] { "Field 2", "Field 3" }, shown(window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single()));
                // Another room's sheet, opened while one is open, is shown in that window.
                room2 = Room.Create(level);
                room2.Name = "Room " + unique + " b";
                Assert.True(room2.Save());
                list.Search(unique);
                ((System.Windows.Forms.ListView)list.ListView.Surface).SelectedItems.Clear();
                list.ListView.SelectItem(((System.Windows.Forms.ListView)list.ListView.Surface).Items.Cast<System.Windows.Forms.ListViewItem>().ToList().FindIndex(i => i.SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Any(x => x.Text == room2.Name)) + 1);
                list.EditRFP();
                var rds2 = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                Assert.Equal(room2.ID, rds2.Room.ID);
                // Its tool bar's one pair of previous/next (1092/1091) steps back to the first room: then only next is enabled.
                Func<string, System.Windows.Forms.ToolStripItem[]> nav = c => rds2.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).Where(i => i.ToolTipText == Torvoza.Galtenix.Language.Language.GetLang(c) || i.Text == (c == "LANG_NEXT" ? ">" : "<")).ToArray();
                nav("LANG_PREVIOUS").Single().PerformClick();
                Assert.Equal(room.ID, rds2.Room.ID);
                Assert.Equal(new[] { false, true }, new[] { nav("LANG_PREVIOUS").Single().Enabled, nav("LANG_NEXT").Single().Enabled });
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                foreach (string cTable in new[] { "rfp_data_room", "rfp_field", "rfp_group_element", "rfp_group", "rfp_flag", "rfp_view" })
                    exec("DELETE FROM " + cTable + " WHERE flag_no IN (?,?)", new object[] { cFlag, "L" + cFlag });
                exec("DELETE FROM rfp_view_type WHERE type=?", new object[] { "View " + unique });
                exec("DELETE FROM room WHERE id=?", new object[] { room.ID });
                if (room2 != null)
                    exec("DELETE FROM room WHERE id=?", new object[] { room2.ID });
                exec("DELETE FROM room_function_structure WHERE id=?", new object[] { level.ID });
            }
        }

        /// <summary>
        /// A flag page's tab clicked, its scroll bar dragged to its end, its field cLabel clicked (it gets the focus) and
        /// cText typed into it, through the X server.
        /// </summary>
        private static void TypeIntoFlagPagesEnd(System.Windows.Forms.Form page, string cLabel, string cText)
        {
            var tabs = (System.Windows.Forms.TabControl)page.Parent.Parent;
            var tab = tabs.GetTabRect(tabs.TabPages.IndexOf((System.Windows.Forms.TabPage)page.Parent));
            DragMouse(tabs.PointToScreen(new System.Drawing.Point(tab.Left + tab.Width / 2, tab.Top + tab.Height / 2)));
            DragMouse(page.PointToScreen(new System.Drawing.Point(page.ClientSize.Width - 8, 25)), page.PointToScreen(new System.Drawing.Point(page.ClientSize.Width - 8, page.ClientSize.Height - 20)));
            var field = Beside(page, cLabel);
            ClickMouse(field);
            Assert.True(field.Focused);
            TypeText(field, cText);
        }

        /// <summary>
        /// A document added on a room's "pictures and documents" page (the room list's tab window, upload with its
        /// progress dialog, so this thread has the WinForms synchronization context) is replaced through the file
        /// service: it downloads, and ReplaceFile gives revision 2. The article document import replaces an article's
        /// documents with all the folder's files named for it.
        /// </summary>
        [Fact]
        public void RoomDocumentAddedOnItsPageIsReplacedAsRevisionTwo()
        {
            using (var service = new FileServiceTests.FileServiceProcess())
            {
                AppData appData;
                Project project = OpenProject("1", out appData);
                appData.SetPreferenceValue("fileservice-url", service.Url);
                string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
                var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
                Assert.True(level.Save());
                Room room = Room.Create(level);
                room.Name = "Room " + unique;
                Assert.True(room.Save());
                string cSource = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(service.Folder).FullName, "plan-" + unique + ".txt");
                System.IO.File.WriteAllText(cSource, "first " + unique);
                var window = ProjectWindowBehindTheLogin(appData, project);
                try
                {
                    window.OnOpen();
                    window.OpenRoomViewWindow();
                    var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                    list.Search(unique);
                    Assert.NotEqual(IntPtr.Zero, list.ListView.Surface.Handle);
                    list.ListView.SelectItem(1);
                    list.EditRoom();
                    var page = (global::PictureAndDocumentsTabPage)TabPage(list.TabWindow, "PICTUREANDDOCUMENT");
                    Assert.True(page.AddDocument(cSource));
                    var file = (FileRecord)__Usual.ToObject(room.GetFiles().__GetElement(0));
                    string cCopy = System.IO.Path.Combine(service.Folder, "copy-" + unique + ".txt");
                    Assert.True(file.SaveAS(cCopy));
                    Assert.Equal("first " + unique, System.IO.File.ReadAllText(cCopy));
                    // Random bytes do not compress: the upload takes many calls.
                    var aContent = new byte[1 << 20];
                    new Random().NextBytes(aContent);
                    System.IO.File.WriteAllBytes(cSource, aContent);
                    Assert.True(file.ReplaceFile(cSource));
                    Assert.Equal(2, file.revision);
                    file.Delete();
                    Assert.True(file.Save());
                    // The room image import (as the File menu makes it) takes a picture named by the room's number from the
                    // folder chosen with its folder button, on Start.
                    string cPictures = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(service.Folder, "pictures")).FullName;
                    using (var bitmap = new System.Drawing.Bitmap(8, 8))
                        bitmap.Save(System.IO.Path.Combine(cPictures, room.RoomFunctionNumber + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                    var import = new global::RoomImageImporterDialog(window, project);
                    import.Form.Show();
                    WhenDialogOpens(form => PickFolder(form, cPictures));
                    AllControls(import.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "...").PerformClick();
                    AllControls(import.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_START")).PerformClick();
                    Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(room.Images));
                    // The article document import, its article's documents deleted first, keeps both files the folder has for
                    // the article (named by its number before the split character) in place of the one it had.
                    int nArticle = Insert(project, "INSERT INTO article (article_func_no, name) VALUES (?, ?) RETURNING article_id AS id", "D" + unique, "Doc " + unique);
                    Assert.True(new Article(nArticle, project).NewFile().UploadFile(cCopy, false));
                    string cDocs = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(service.Folder, "docs")).FullName;
                    foreach (string cPart in new[] { "a", "b" })
                        System.IO.File.WriteAllText(System.IO.Path.Combine(cDocs, "D" + unique + "_" + cPart + ".txt"), cPart);
                    var docs = new global::ArticleDocumentImporterDialog(window, project);
                    docs.Form.Show();
                    WhenDialogOpens(form => PickFolder(form, cDocs));
                    AllControls(docs.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "...").PerformClick();
                    Beside(docs.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_SPLIT_CHAR")).Text = "_";
                    ((System.Windows.Forms.CheckBox)Beside(docs.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EXISTING_DOCUMENTS"))).Checked = true;
                    AllControls(docs.Form).OfType<System.Windows.Forms.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_START")).PerformClick();
                    Assert.Equal(new[] { "D" + unique + "_a.txt", "D" + unique + "_b.txt" }, new Article(nArticle, project).GetFiles().Cast<__Usual>()
                        .Select(u => ((FileRecord)__Usual.ToObject(u)).Name).OrderBy(n => n));
                }
                finally
                {
                    window.Close();
                    window.Form.Close();
                    VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                    new SQLQuery(project.Connection, "DELETE FROM article WHERE article_func_no=?", new __Array(new __Usual[] { "D" + unique })).Close();
                    new SQLQuery(project.Connection, "DELETE FROM room WHERE id=?", new __Array(new __Usual[] { room.ID })).Close();
                    new SQLQuery(project.Connection, "DELETE FROM room_function_structure WHERE id=?", new __Array(new __Usual[] { level.ID })).Close();
                }
            }
        }

        /// <summary>
        /// The room equipment import dialog (RoomEquipmentExcelImportDialog over the shown project window) adds the
        /// sheet's article to the room on the equipment list type the row names; the room's equipment page (the room
        /// list's tab window) lists it; its context menu's 1387 opens the quantity window (its list shows each row's
        /// quantity, with its "sub articles" ticked also a row's sub-article), whose tool bar adds an article
        /// (1077) the page then lists on that list type, copies the list to a room (1213), deletes a row (1078), copies
        /// the list back (1098) and opens the log (1082); its list's context menu splits, moves, deletes all, undeletes,
        /// saves and edits, switches the row to the article's child (its "switch article" sub menu) and registers new
        /// existing equipment on it, which its "assign to existing" (the select dialog, searched) gives another row;
        /// the room's data sheet lists the imported article on its equipment page;
        /// Ctrl+Enter on a row opens its article.
        /// </summary>
        [Fact]
        public void RoomEquipmentPageAddsAnArticleOnTheListTypeOfItsImportedOne()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            Room room = Room.Create(level);
            room.Name = "Room " + unique;
            Assert.True(room.Save());
            int nArticle = Insert(project, "INSERT INTO article (article_func_no, name, level_id) VALUES (?, ?, ?) RETURNING article_id AS id", "A" + unique, "Lamp " + unique,
                Insert(project, "INSERT INTO article_func_structure (name, no) VALUES (?, '1') RETURNING level_id AS id", "Level " + unique));
            int nListType = Insert(project, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", "List " + unique);
            var added = new Article(0, project) { Name = "Chair " + unique, Responsibility = "R" + unique };
            Assert.True(added.Save());
            var child = new Article(0, project) { Name = "Child " + unique, ParentArticle = new Article(nArticle, project) };
            Assert.True(child.Save());
            Room room2 = NewRoom(project, "2" + unique);
            appData.SetPreferenceValueAsLogic("show-equipment-in-rfp", true);
            string cFile = WriteExcelFile(new[,] { { Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO"),
                Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_LIST"), Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY") } },
                new object[,] { { room.RoomFunctionNumber, "A" + unique, "List " + unique, 3 } });
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                var dialog = new global::RoomEquipmentExcelImportDialog(window, project);
                Assert.True(dialog.LoadFile(cFile));
                Assert.True(dialog.DoActions());
                window.OpenRoomViewWindow();
                var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                list.Search(room.Name);
                Assert.NotEqual(IntPtr.Zero, list.ListView.Surface.Handle);
                list.ListView.SelectItem(1);
                list.EditRoom();
                var page = (global::AbstractRoomEquipmentInRFPListWindow)TabPage(list.TabWindow, "EQUIPMENT");
                var occurrences = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Select(FromSurface).OfType<global::OccurrenceListWindow>().Single(o => __Usual.ToObject(o.Owner) == page);
                Assert.Equal(1, (int)occurrences.Items.Count);
                var occurrence = (ArticleOccurrence)__Usual.ToObject(occurrences.Items.__GetElement(0));
                Assert.Equal(nArticle, occurrence.Article.ID);
                Assert.Equal(nListType, occurrence.ListType.Id);
                Assert.Equal(3, (int)occurrence.Quantity);
                // The room's data sheet (made as the user agrees) lists it on its equipment page too.
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                list.EditRFP();
                var rds = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                var rdsRows = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Select(FromSurface).OfType<global::OccurrenceListWindow>().Single(o => __Usual.ToObject(o.Owner) == TabPage(rds, "TAB1")).ListView.Surface;
                Assert.Contains(((System.Windows.Forms.ListView)rdsRows).Items.Cast<System.Windows.Forms.ListViewItem>(), r => r.SubItems[1].Text == "Lamp " + unique && r.SubItems[3].Text == "3");
                rds.Form.Close();
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                occurrences.ListView.SelectItem(1);
                var menu = (global::_Menu)occurrences.ListView.ContextMenu;
                occurrences.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1387).Caption).PerformClick();
                var quantities = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Select(FromSurface).OfType<global::OccurrenceListWindow>().Select(o => __Usual.ToObject(o.Owner)).OfType<global::RoomArticleQuantityWindow>().Single();
                var bar = quantities.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>());
                bar.Single(i => i.Text.EndsWith("...")).PerformClick();
                bar = bar.Concat(DropDownItems(quantities)).ToList();
                // Runs fnClick; its chooser dialog is answered with oChosen's row. choose: the tool bar's nAID.
                Action<System.Action, DBItem> run = (fnClick, oChosen) => AnswerModal(fnClick, f => ChooseInChooser(f, oChosen is Room ? ((Room)oChosen).Name : ((Article)oChosen).Name));
                Action<int, DBItem> choose = (nAID, oChosen) => run(() => bar.First(i => i.Text == ((Vulcan.VO.Menu)__Usual.ToObject(quantities.Menu)).HyperLabel(nAID).Caption).PerformClick(), oChosen);
                choose(1077, added);
                Assert.True(quantities.Save());
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                choose(1213, room2);
                choose(1078, null);
                Assert.True(quantities.Save());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=?", room.ID));
                choose(1098, room2);
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=?", room.ID));
                choose(1082, null);
                Assert.Contains(window.Form.MdiChildren.Select(FromSurface), w => w is global::LogViewWindowItem);
                // The page loads the room again, as the tab window's Load does when the room is shown.
                page.LoadFromItem((AbstractRoom)list.GetSelectedRoom(), true);
                var listed = Enumerable.Range(0, (int)occurrences.Items.Count).Select(i => (ArticleOccurrence)__Usual.ToObject(occurrences.Items.__GetElement(i))).Single(o => o.Article.ID == added.ID);
                Assert.Equal(nListType, listed.ListType.Id);
                // The list's context menu (ArticleQuantityMenu): the imported row of 3 split into single pieces (1381), one
                // moved to room2 (1397; it has the one copied to it), all deleted (1081), one undeleted (1080) and saved
                // (1262); edit (1079) opens its dialog.
                var qlist = (global::OccurrenceListWindow)__Usual.ToObject(quantities.GetPaneClient(2));
                // The list shows the row's quantity in its quantity column.
                var qlv = (System.Windows.Forms.ListView)qlist.ListView.Surface;
                int nQuantityColumn = qlv.Columns.Cast<System.Windows.Forms.ColumnHeader>().ToList().FindIndex(c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY") + ":");
                Assert.Contains(qlv.Items.Cast<System.Windows.Forms.ListViewItem>(), r => r.SubItems.Count > nQuantityColumn && nQuantityColumn >= 0 && r.SubItems[1].Text == "Lamp " + unique && r.SubItems[nQuantityColumn].Text == "3");
                // The imported article gets the chair as its sub-article (2 a piece): with its "sub articles" box ticked the
                // window lists the sub-article under the row (3 x 2).
                var lamp = new Article(nArticle, project);
                var part = lamp.CreateOccurrence(added, lamp, null);
                part.Quantity = 2;
                Assert.True(part.Save());
                var subArticles = AllControls(quantities.Form).OfType<System.Windows.Forms.CheckBox>().Single(c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLES"));
                subArticles.Checked = true;
                Assert.Contains(qlv.Items.Cast<System.Windows.Forms.ListViewItem>(), r => r.SubItems[1].Text == "Chair " + unique && r.SubItems[nQuantityColumn].Text == "6"
                    && r.SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Any(c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLE_FOR") + " A" + unique));
                subArticles.Checked = false;
                // The lamp's row clicked, then the chair's, whose responsibility the user may only read (3, as the login reads
                // it): the list's menu opened on the chair leaves its article (1069) and 1097 disabled.
                project.User.UserResponsibilityGroups = new[] { Tuple.Create("R" + unique, "Responsibility " + unique, 3) };
                foreach (string cName in new[] { "Lamp ", "Chair " })
                {
                    var r = qlv.Items.Cast<System.Windows.Forms.ListViewItem>().First(i => i.SubItems[1].Text == cName + unique);
                    DragMouse(qlv.PointToScreen(new System.Drawing.Point(r.Bounds.Left + 5, r.Bounds.Top + r.Bounds.Height / 2)));
                    var rmenu = (global::_Menu)qlist.ListView.ContextMenu;
                    qlist.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(rmenu) });
                    Assert.Equal(new[] { cName == "Lamp ", cName == "Lamp " }, new[] { rmenu.IsEnabled(1069), rmenu.IsEnabled(1097) });
                }
                project.User.UserResponsibilityGroups = null;
                System.Action select = () => qlist.SelectDbRecord(Enumerable.Range(0, (int)qlist.Items.Count).Select(i => (ArticleOccurrence)__Usual.ToObject(qlist.Items.__GetElement(i))).First(o => o.Article.ID == nArticle));
                select();
                ChooseFromListMenu(qlist, 1381);
                Assert.Equal(3, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=? AND article_id=?", room.ID, nArticle));
                select();
                run(() => ChooseFromListMenu(qlist, 1397), room2);
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=? AND article_id=?", room2.ID, nArticle));
                ChooseFromListMenu(qlist, 1081);
                select();
                ChooseFromListMenu(qlist, 1080);
                ChooseFromListMenu(qlist, 1262);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=?", room.ID));
                // Edit (1079): its dialog shows the row's quantity, priority, owner and comment; the quantity and comment
                // changed there and saved (1262) are the row's when it opens again.
                foreach (int nQuantity in new[] { 4, 2 })
                {
                    select();
                    var row = (AbstractRoomArticleOccurrence)qlist.GetSelectedDBRecord();
                    AnswerModal(() => ChooseFromListMenu(qlist, 1079), f =>
                    {
                        Func<string, System.Windows.Forms.Control> shown = c => Beside(f, Torvoza.Galtenix.Language.Language.GetLang(c));
                        Assert.Equal(new[] { row.Quantity.ToString(), row.Priority + " - ", row.Owner, row.Comment }, new[] { "LANG_QUANTITY", "LANG_PRIORITY", "LANG_OWNER", "LANG_COMMENT" }.Select(c => shown(c).Text));
                        shown("LANG_QUANTITY").Text = nQuantity.ToString();
                        shown("LANG_COMMENT").Text = "Note " + nQuantity;
                        AllControls(f).OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                    });
                    ChooseFromListMenu(qlist, 1262);
                    Assert.Equal(nQuantity, Count(project, "SELECT quantity AS n FROM article_room_quantity WHERE room_id=? AND article_id=? AND comment=?", room.ID, nArticle, "Note " + nQuantity));
                }
                // Ctrl+Enter on the row, typed into the list, opens its article.
                select();
                PressReturn(qlist.ListView.Surface, true);
                Assert.EndsWith(" - Lamp " + unique, window.Form.MdiChildren.Select(FromSurface).OfType<global::ArticleWindow>().Single().Caption);
                // Its "switch article" sub menu, opened as a user opens it (built as it opens), switches the row to the article's child; saved (1262).
                select();
                var qmenu = (global::_Menu)qlist.ListView.ContextMenu;
                qmenu.ShowAsPopup();
                var sw = qmenu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SWITCH_ARTICLE"));
                Assert.True(sw.Enabled);
                sw.ShowDropDown();
                sw.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text.Contains("Child " + unique)).PerformClick();
                Assert.Equal(child.ID, ((ArticleOccurrence)qlist.GetSelectedDBRecord()).Article.ID);
                ChooseFromListMenu(qlist, 1262);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_room_quantity WHERE room_id=? AND article_id=?", room.ID, child.ID));
                // Opened on the row of the article (idArticle) the sub menu offers that row's own parents and children (the
                // chair added by 1077 has none); the texts of the sub menu oItem shows.
                Func<int, System.Windows.Forms.ToolStripMenuItem, string> open = (idArticle, oItem) =>
                {
                    qlist.SelectDbRecord(Enumerable.Range(0, (int)qlist.Items.Count).Select(i => (ArticleOccurrence)__Usual.ToObject(qlist.Items.__GetElement(i))).First(o => o.Article.ID == idArticle));
                    qmenu.ShowAsPopup();
                    oItem.ShowDropDown();
                    string cTexts = string.Join("|", oItem.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text));
                    ((System.Windows.Forms.ToolStripDropDown)oItem.Owner).Close();
                    return cTexts;
                };
                choose(1077, added);
                Assert.Contains("Lamp " + unique, open(child.ID, sw));
                Assert.DoesNotContain(unique, open(added.ID, sw));
                Assert.True(quantities.Save());
                // Its "existing equipment" sub menu's "register new" registers equipment on the row (its window's OK); the sub
                // menu lists it when it opens again.
                var ee = qmenu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"));
                Assert.DoesNotContain("Item " + unique, open(child.ID, ee));
                qmenu.ShowAsPopup();
                ee.ShowDropDown();
                System.Windows.Forms.Form oItemDialog = null;
                AnswerModal(() => ee.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_REGISTER_NEW")).PerformClick(), f =>
                {
                    Assert.IsType<global::ExistingArticleTabWindowWrapper>(FromSurface(f));
                    oItemDialog = f;
                    AllControls(f).OfType<System.Windows.Forms.TextBox>().First().Text = "Item " + unique;
                    f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Contains("Item " + unique, open(child.ID, ee));
                // Its "assign to existing" gives the chair's row that equipment: found by its name typed into the select
                // dialog's search field (Enter), its row picked and OK pressed (the change of article confirmed).
                var chairRow = Enumerable.Range(0, (int)qlist.Items.Count).Select(i => (ArticleOccurrence)__Usual.ToObject(qlist.Items.__GetElement(i))).First(o => o.Article.ID == added.ID);
                qlist.SelectDbRecord(chairRow);
                qmenu.ShowAsPopup();
                ee.ShowDropDown();
                AnswerModal(() => ee.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_ASSIGN_TO_EXISTING")).PerformClick(), f =>
                {
                    var search = AllControls(f).OfType<System.Windows.Forms.TextBox>().Single();
                    search.Text = "Item " + unique;
                    typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(search, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Enter) });
                    AllControls(f).OfType<System.Windows.Forms.ListView>().Single().Items[0].Selected = true;
                    f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                    // (an OK that left the dialog open: it is closed, nothing chosen)
                    if (f.Visible)
                        f.Close();
                });
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_existing_equipment WHERE article_name=? AND article_id=? AND quantity_id=?", "Item " + unique, added.ID, chairRow.ID));
                // The dialog and the window shown in it are disposed now (not by the finalizer at exit).
                foreach (var f in oItemDialog.OwnedForms.Concat(new[] { oItemDialog }).ToArray())
                    f.Dispose();
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                foreach (string cSql in new[] { "article_existing_equipment WHERE room_id", "article_room_quantity WHERE room_id", "room_equipment_type WHERE room_id", "room WHERE id" })
                    Exec(project, "DELETE FROM " + cSql + " IN (?, ?)", room.ID, room2.ID);
                Exec(project, "DELETE FROM room_function_structure WHERE id IN (?, ?)", level.ID, room2.Level);
                Exec(project, "DELETE FROM article_sub_article WHERE parent_id=?", nArticle);
                new SQLQuery(project.Connection, "DELETE FROM article WHERE article_id IN (?, ?, ?)", new __Array(new __Usual[] { nArticle, added.ID, child.ID })).Close();
                new SQLQuery(project.Connection, "DELETE FROM equipment_list_type WHERE id=?", new __Array(new __Usual[] { nListType })).Close();
                System.IO.File.Delete(cFile);
            }
        }
    }
}
