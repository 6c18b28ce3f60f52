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
        /// From the shown project window's room module: the room list (given the test's level as the module's tab
        /// window gives it; the shown module cannot load a level's pages, whose area page is WPF) adds a room through
        /// its AddRoom command, which is selected and shown on the room tab window's detail page (its status line with the
        /// time the room was made, its placement line its level); a new name typed there
        /// is confirmed (added to the room names), saved by the save button (clicked through the X server where it shows, the
        /// project window as large as the screen and the Rooms window maximized in it, the room tab window keeping its half of
        /// the room list) and listed; a new description answered No is saved without
        /// being added to the name's descriptions; the page's last field is reached through its scroll bar and typed into; a room description field's and an area name's values saved there are
        /// the room's when it is read again, as is a note typed on the NOTE page (the menu's note, 1125); the list's menu item "copy room" (1294, CopyRoom; count 1) lists a second room, which has the room's area and
        /// description field values;
        /// the two have the level's number and their own (1, 2); with both selected the menu's copy room and reactivate are disabled, and
        /// a row ticked on the rooms' common page is saved into both;
        /// the list's delete (1050) without Shift, asked as one question naming the room, marks the selected room expired and takes it off the list; "show marked rooms" lists it again and
        /// reactivate (1051) makes it active; a room added then, without a name, shows an empty name box. Two of the three
        /// rooms, the first selected and the second pressed with Ctrl, dragged with the mouse onto a second level in the
        /// tree and let go there are moved to it (the question answered "move"): the list keeps the third and the tree
        /// counts the levels' rooms again. The third, deleted by 1050 with Shift held (XTest) after the whole delete question (Yes), leaves the list.
        /// A name typed on the core page through the X server, then another room's row clicked or the Rooms window closed, is asked
        /// about: No keeps the old name, Yes stores it; untouched or saved, nothing asks.
        /// </summary>
        [Fact]
        public void RoomListAddsRenamesCopiesAndMarksARoom()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            var level2 = new RoomLevel(0, "Level 2 " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level2.Save());
            // The user's "do not ask again" of the add-room question.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\galteNix").SetValue("SkipAddRoomVerification", 1);
            Insert(project, "INSERT INTO sqm_name (name) VALUES (?) RETURNING id", "Sqm " + unique);
            Insert(project, "INSERT INTO room_description_field (name, position) VALUES (?, 1) RETURNING id", "Field " + unique);
            Insert(project, "INSERT INTO room_description_field (name, position) VALUES (?, 2) RETURNING id", "Field 2 " + unique);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenRoomViewWindow();
                var module = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                var list = module.RoomListWindow;
                Assert.True(list.Load(level, true));
                list.AddRoom();
                Assert.Equal(1, (int)list.Items.Length);
                var room = (Room)__Usual.ToObject(list.Items[0]);
                list.ListView.SelectItem(1);
                Assert.Same(room, list.GetSelectedRoom());
                var core = (global::RoomCoreDialog)TabPage(list.TabWindow, "DETAIL");
                Assert.Equal(room.ID, core.Item.ID);
                // The project window made as large as the screen, the Rooms window maximized in it: the room tab window's pane
                // keeps its half of the room list.
                window.Form.Bounds = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                module.Form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                Assert.Equal(list.Form.ClientSize.Height / 2, list.TabWindow.Form.Height);
                // Its status line tells when the room was made.
                Assert.Matches("^" + Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED") + @": \d", Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS") + ":").Text);
                // Its placement line names its level.
                Assert.EndsWith(" - Level " + unique, Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_PLACEMENT") + ":").Text);
                var name = Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME") + ":");
                name.Text = "Renamed " + unique;
                ClickSave(list.TabWindow);
                Assert.True(project.RoomPreferencesManager.RoomNameExists("Renamed " + unique));
                Assert.Contains(((System.Windows.Forms.ListView)list.ListView.Surface).Items[0].SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>(), i => i.Text == "Renamed " + unique);
                var q = new SQLQuery(project.Connection, "SELECT name FROM room WHERE id=?", new __Array(new __Usual[] { room.ID }));
                Assert.Equal("Renamed " + unique, q.FieldGetStringByName("name"));
                q.Close();
                // A new description answered No to "add it to the room's descriptions?" is saved with the room only.
                Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_DESCRIPTION") + ":").Text = "Described " + unique;
                VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                ClickSave(list.TabWindow);
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Assert.False(project.RoomPreferencesManager.RoomNameDescriptionExists("Renamed " + unique, "Described " + unique));
                q = new SQLQuery(project.Connection, "SELECT description FROM room WHERE id=?", new __Array(new __Usual[] { room.ID }));
                Assert.Equal("Described " + unique, q.FieldGetStringByName("description"));
                q.Close();
                // The page's last field (the lowest, then rightmost) is reached by dragging the page's vertical scroll bar to its
                // end, and typed into; an area name's field, in the page's right column, by dragging the horizontal one to its end.
                // A room description field's and the area name's values saved (No to adding the description) are the room's when
                // it is read again.
                var last = AllControls(core.Form).Where(c => (c is System.Windows.Forms.TextBox || c is System.Windows.Forms.ComboBox) && c.Visible && c.Enabled).OrderBy(c => c.Bottom).ThenBy(c => c.Right).Last();
                int nBarX = core.Form.ClientSize.Width - 8, nBarY = core.Form.ClientSize.Height - 8;
                DragMouse(core.Form.PointToScreen(new System.Drawing.Point(nBarX, 25)), core.Form.PointToScreen(new System.Drawing.Point(nBarX, nBarY - 20)));
                ClickMouse(last);
                TypeText(last, "3");
                Assert.Equal("3", last.Text);
                Beside(core.Form, "Field 2 " + unique + ":").Text = "Field value " + unique;
                DragMouse(core.Form.PointToScreen(new System.Drawing.Point(25, nBarY)), core.Form.PointToScreen(new System.Drawing.Point(nBarX - 20, nBarY)));
                var sqm = Beside(core.Form, "Sqm " + unique);
                ClickMouse(sqm);
                TypeText(sqm, "12.5");
                VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                ClickSave(list.TabWindow);
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Assert.Equal("Field value " + unique, new Room(room.ID, project).GetRoomDescription("Field 2 " + unique));
                Assert.Equal(12.5, (double)new Room(room.ID, project).GetSqm("Sqm " + unique));
                var menu = (global::_Menu)list.ListView.ContextMenu;
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                // The menu's note (1125) turns to the NOTE page: the note typed into its box is saved with the room.
                menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1125).Caption).PerformClick();
                AllControls(AllControls(list.TabWindow.Form).OfType<System.Windows.Forms.TabPage>().Single(t => t.Name == "NOTE" && t.Parent.Visible)).OfType<System.Windows.Forms.TextBox>().Single().Text = "Note " + unique;
                ClickSave(list.TabWindow);
                Assert.Equal("Note " + unique, new Room(room.ID, project).Note);
                AnswerNextDialog("1");
                menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1294).Caption).PerformClick();
                Assert.Equal(2, (int)list.Items.Length);
                Assert.Equal(level.FullNo + ".2", ((Room)__Usual.ToObject(list.Items[1])).RoomFunctionNumber);
                // The copy has the room's area and description field values.
                var copy = new Room(((Room)__Usual.ToObject(list.Items[1])).ID, project);
                Assert.Equal(12.5, (double)copy.GetSqm("Sqm " + unique));
                Assert.Equal("Field value " + unique, copy.GetRoomDescription("Field 2 " + unique));
                Assert.Equal(level.FullNo + ".1 - Renamed " + unique + ", Described " + unique, room.Label);
                // A name typed on the copy's core page through the X server, the first room's row clicked:
                // asked to save; No keeps the old name, Yes stores the typed one (its description cleared; the name added to the
                // room names); clicked back, nothing asks.
                var rows = (System.Windows.Forms.ListView)list.ListView.Surface;
                Action<int> clickRow = n => DragMouse(rows.PointToScreen(new System.Drawing.Point(rows.Items[n].Bounds.Left + 10, rows.Items[n].Bounds.Top + 5)));
                Func<string> nameStored = () => new Room(copy.ID, project).Name;
                // cLabel's box on the core page (its tab clicked) typed into
                Action<string, string> typeInto = (cLabel, cText) =>
                {
                    var tabs = AllControls(list.TabWindow.Form).OfType<System.Windows.Forms.TabControl>().Single(t => t.Visible);
                    var tab = tabs.GetTabRect(0);
                    DragMouse(tabs.PointToScreen(new System.Drawing.Point(tab.Left + tab.Width / 2, tab.Top + tab.Height / 2)));
                    var box = Beside(core.Form, Torvoza.Galtenix.Language.Language.GetLang(cLabel) + ":");
                    Assert.True(box.Focus());
                    TypeText(box, cText);
                };
                clickRow(1);
                typeInto("LANG_ROOMNAME", "dropped " + unique);
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => clickRow(0), "No"));
                Assert.Equal("Renamed " + unique, nameStored());
                clickRow(1);
                typeInto("LANG_ROOMNAME", "typed " + unique);
                typeInto("LANG_ROOM_DESCRIPTION", "");
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => clickRow(0), "Yes"));
                Assert.Equal("typed " + unique, nameStored());
                Assert.Null(AnswerMessageBox(() => clickRow(1), "Yes"));
                // With both rooms selected the rebuilt menu offers no copy.
                list.ListView.SelectItem(1);
                list.ListView.SelectItem(2);
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                Assert.False(menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1294).Caption).Enabled);
                // Nor reactivate (1051): neither room is marked.
                Assert.False(menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1051).Caption).Enabled);
                // The tab window shows the rooms' common page: a row ticked there (the user room number) is saved into both
                // rooms.
                var common = AllControls(list.TabWindow.Form).OfType<System.Windows.Forms.TabControl>().Select(t => __Usual.ToObject(((Vulcan.VO.TabControl)FromSurface(t)).GetTabPage(new __Symbol("DETAIL"))))
                    .OfType<global::RoomCoreDialog>().Single(d => d.Form.Visible);
                // The row labelled cLabel: its check box and its control.
                Func<string, System.Windows.Forms.Control[]> fnRow = cLabel =>
                {
                    var label = AllControls(common.Form).OfType<System.Windows.Forms.Label>().First(l => l.Text == Torvoza.Galtenix.Language.Language.GetLang(cLabel) + ":");
                    int n = label.Parent.Controls.IndexOf(label);
                    return new[] { label.Parent.Controls[n + 1], label.Parent.Controls[n + 2] };
                };
                // The unticked name and description boxes start empty (their descriptions are tool tips, not values).
                Assert.Equal("", fnRow("LANG_ROOMNAME")[1].Text);
                Assert.Equal("", fnRow("LANG_ROOM_DESCRIPTION")[1].Text);
                ((System.Windows.Forms.CheckBox)fnRow("LANG_USERROOMNO")[0]).Checked = true;
                fnRow("LANG_USERROOMNO")[1].Text = "U" + unique;
                ClickSave(list.TabWindow);
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM room WHERE level=? AND user_room_no=?", level.ID, "U" + unique));
                list.ListView.SelectItem(2, false);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                list.ListView.SelectItem(1);
                var marked = list.GetSelectedRoom();
                // The delete asks one whole question naming the room (Yes).
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                string cAsked = AnswerMessageBox(() => menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1050).Caption).PerformClick(), "Yes");
                Assert.Matches(@"^[^?]+ " + System.Text.RegularExpressions.Regex.Escape(marked.RoomFunctionNumber + " - " + marked.Name) + @"\?$", cAsked);
                Assert.True(marked.IsMarked);
                Assert.Equal(1, (int)list.Items.Length);
                Assert.Equal("Renamed " + unique, name.Text);
                // The tool bar's "show marked rooms" lists the marked room again; its menu's reactivate (1051, confirmed)
                // makes it active.
                list.Form.Controls.OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.OfType<System.Windows.Forms.ToolStripControlHost>()).Select(h => h.Control).OfType<System.Windows.Forms.CheckBox>().Single().Checked = true;
                list.ListView.SelectItem(Enumerable.Range(0, (int)list.Items.Length).Single(i => ((Room)__Usual.ToObject(list.Items[i])).ID == marked.ID) + 1);
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1051).Caption).PerformClick();
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM room WHERE id=? AND deleted", marked.ID));
                list.AddRoom();
                Assert.Equal("", name.Text);
                list.ListView.SelectItem(1);
                list.ListView.SelectItem(2, false);
                list.ListView.SelectItem(3, false);
                var from = rows.PointToScreen(new System.Drawing.Point(rows.Items[1].Bounds.Left + 10, rows.Items[1].Bounds.Top + 5));
                AnswerModal(() => DragMouse(rows, from, new System.Drawing.Point(from.X - 20, from.Y + 20), LevelNodeOnScreen(module, level2)),
                    f => AllControls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text.StartsWith(Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE") + " - ")).PerformClick());
                Assert.Equal(2, Count(project, "SELECT count(*) AS n FROM room WHERE level=?", level2.ID));
                Assert.Equal(1, rows.Items.Count);
                Assert.EndsWith(" (2)", LevelNodeText(module, level2));
                Assert.EndsWith(" (1)", LevelNodeText(module, level));
                // Delete (1050) with Shift held (a room admin) asks the whole delete question; Yes deletes the room off the list.
                list.ListView.SelectItem(1);
                var deleted = list.GetSelectedRoom();
                list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                PressShift(rows, true);
                try { cAsked = AnswerMessageBox(() => menu.Items.Cast<System.Windows.Forms.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1050).Caption).PerformClick(), "Yes"); }
                finally { PressShift(rows, false); }
                Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), cAsked);
                Assert.EndsWith("?", cAsked);
                Assert.True(deleted.IsDeleted);
                Assert.Equal(0, rows.Items.Count);
                // The Rooms window closed with a name typed on the copy (listed in the second level, its row clicked): asked; No keeps its
                // name. Opened again, the copy's core page opened (1041), the same typed and the window closed: Yes stores it (OK to the
                // new name).
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                System.Action clickCopy = () =>
                {
                    Assert.True(list.Load(level2, true));
                    clickRow(rows.Items.Cast<System.Windows.Forms.ListViewItem>().ToList().FindIndex(r => r.SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Any(c => c.Text == "typed " + unique)));
                };
                System.Action<string> closeTyped = cAnswer =>
                {
                    typeInto("LANG_ROOMNAME", "closed " + unique);
                    typeInto("LANG_ROOM_DESCRIPTION", "");
                    Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), AnswerMessageBox(() => module.Form.Close(), cAnswer));
                };
                clickCopy();
                closeTyped("No");
                Assert.Equal("typed " + unique, nameStored());
                window.OpenRoomViewWindow();
                module = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW"));
                list = module.RoomListWindow;
                rows = (System.Windows.Forms.ListView)list.ListView.Surface;
                clickCopy();
                ChooseFromListMenu(list, 1041);
                core = (global::RoomCoreDialog)TabPage(list.TabWindow, "DETAIL");
                closeTyped("Yes");
                Assert.Equal("closed " + unique, nameStored());
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\galteNix").DeleteValue("SkipAddRoomVerification", false);
                Exec(project, "DELETE FROM sqm_name WHERE name=?", "Sqm " + unique);
                Exec(project, "DELETE FROM room_description_field WHERE name IN (?, ?)", "Field " + unique, "Field 2 " + unique);
                Exec(project, "DELETE FROM room_sqm WHERE name=?", "Sqm " + unique);
            }
        }

        /// <summary>
        /// With a zone type and a zone in the database, the room module still opens from the shown project window,
        /// and its zone tree shows the type with its zone; a zone type and two zones made in the zone tree, the type then
        /// renamed (an empty name keeps the old one), are listed again when the module opens again; the type is then
        /// deleted with its zones.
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
                // A zone type made by the zone tree's menu (1338, under the name its factory gives) and two zones under it
                // (1338 on the type; the second made is then the selected node), then the type renamed (1340); the tree is
                // owned by the project window, as selecting a type in the module loads its WPF page. The room module, opened
                // again, shows both zones under the renamed type.
                var tree = new global::ZoneTreeView(window, new __Usual(project));
                ChooseFromTreeMenu(tree, "ZoneRootItem", 1338);
                var made = Assert.IsType<ZoneType>(tree.GetSelectedLevelItem());
                ChooseFromTreeMenu(tree, made.StrId, 1338);
                ChooseFromTreeMenu(tree, made.StrId, 1338);
                Assert.Same(made.ChildrenArray[1], tree.GetSelectedLevelItem());
                // An empty name typed there is no rename: the node keeps the type's name.
                RenameInTree(tree, made.StrId, 1340, "");
                Assert.Equal(made.Label, ((System.Windows.Forms.TreeView)tree.TreeView.Surface).SelectedNode.Text);
                RenameInTree(tree, made.StrId, 1340, "Made type " + unique);
                view.Form.Close();
                window.OpenRoomViewWindow();
                zones = Assert.IsType<global::RoomViewWindow>(window.GetModule("ROOMVIEW")).TreeTab.ZoneTreeView;
                int nMade = Count(project, "SELECT id AS n FROM zone_type WHERE name=?", "Made type " + unique);
                oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(zones.TreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol("ZONETYPE" + nMade)));
                type = (ZoneType)__Usual.ToObject(oItem.Value);
                Assert.Equal(made.ChildrenArray.Select(z => z.Name), type.ChildrenArray.Select(z => z.Name));
                // The type, with its two zones, is deleted (1339).
                ChooseFromTreeMenu(tree, made.StrId, 1339);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM zone_type WHERE name=?", "Made type " + unique));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "DELETE FROM zone WHERE zone_type=?", "Type " + unique);
                Exec(project, "DELETE FROM zone_type WHERE id=?", nType);
                Exec(project, "DELETE FROM zone WHERE zone_type=?", "Made type " + unique);
                Exec(project, "DELETE FROM zone_type WHERE name=?", "Made type " + unique);
            }
        }
    }
}
