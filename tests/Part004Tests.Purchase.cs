extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;
using SWF = System.Windows.Forms;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        /// <summary>
        /// In the shown purchase module, the new tender's page (made in the tree) adds the articles of rooms (its
        /// article list's add command opens the dialog of the equipment still to buy; the row ticked and OK) as tender
        /// articles named as the articles, lists them and opens one by a double click (a click through the X server hits its
        /// flag page's Save); next (1091) there shows the next row's.
        /// </summary>
        [Fact]
        public void PurchaseModuleAddsArticlesOfRoomsToTheChosenTender()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            int nLevel = Insert(project, "INSERT INTO article_func_structure (name, no) VALUES (?, '955') RETURNING level_id AS id", "Level " + unique);
            int nGroup = 0, nTender = 0, nMain = 0, nArticle = Insert(project, "INSERT INTO article (article_func_no, name, price, level_id) VALUES (?, ?, 10, ?) RETURNING article_id AS id", unique, "Article " + unique, nLevel);
            Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 2) RETURNING quantity_id AS id", nArticle, room.ID);
            int nNext = Insert(project, "INSERT INTO article (article_func_no, name, price, level_id) VALUES (?, ?, 10, ?) RETURNING article_id AS id", unique + "b", "Next " + unique, nLevel);
            int nSubLevel = Insert(project, "INSERT INTO article_func_structure (name, no) VALUES (?, '954') RETURNING level_id AS id", "Level " + unique);
            Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 2) RETURNING quantity_id AS id", nNext, room.ID);
            Exec(project, "INSERT INTO purchase_flag (flag_no, name, flag_position, placement) VALUES (?,'Flag',1,'tender_article')", "TA" + unique);
            Exec(project, "INSERT INTO purchase_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", "TA" + unique);
            Exec(project, "INSERT INTO purchase_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", "TA" + unique);
            Exec(project, "INSERT INTO purchase_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Field','C',1),(?,'1','1','2','Field 2','C',2)", "TA" + unique, "TA" + unique);
            appData.InvalidateTenderWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenPurchaseWindow();
                var view = (global::PurchaseViewWindow)window.GetModule("PURCHASE");
                // The group is made at the tree's root (1141), its tender in it (1139); the articles' level is put in the group (1145).
                AnswerNextDialog("97", "Group " + unique);
                ChooseFromTreeMenu(view.TreeWindow, "PurchaseItem", 1141);
                nGroup = Assert.IsType<TenderGroup>(view.TreeWindow.GetSelectedLevelItem()).ID;
                ChooseFromTreeMenu(view.TreeWindow, "TenderGroup" + nGroup, 1139);
                nTender = Assert.IsType<Tender>(view.TreeWindow.GetSelectedLevelItem()).ID;
                AssignTenderGroup(window, "ArticleLevel" + nLevel, "TenderGroup" + nGroup);
                var page = Assert.IsType<global::TenderOccurrenceSplitWindow>(view.TabWindow.OccurrenceSplitWindow).ArticleWin;
                Assert.Empty(page.Items);
                var menu = (global::_Menu)page.ListView.ContextMenu;
                page.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                var add = menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1207).Caption);
                Assert.True(add.Enabled);
                WhenDialogOpens(form =>
                {
                    var list = AllControls(form).OfType<SWF.ListView>().Single(l => l.Items.Count > 0 && l.Items[0].Text == unique);
                    foreach (SWF.ListViewItem row in list.Items)
                        row.Checked = row.Text.StartsWith(unique);
                    AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                add.PerformClick();
                Assert.Equal(1, Insert(project, "SELECT count(*) AS id FROM tender_article WHERE tender_id=? AND article_id=? AND name=?", nTender, nArticle, "Article " + unique));
                Assert.Equal(2, page.ListView.ItemCount);
                // On the tender's budget page the budget and the option typed give their sum; saved with the tender.
                var budget = AllControls(((Vulcan.VO.Window)TabPage(view.TabWindow, "BUDGET")).Form).OfType<SWF.TextBox>().ToArray();
                budget[0].Text = "1000";
                budget[1].Text = "250";
                Assert.Equal("1250", budget[2].Text);
                Assert.True(view.TabWindow.Save());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tender WHERE tender_id=? AND budget_price=1000 AND budget_price_option=250", nTender));
                // A double click on the row opens its tender article (the list's default, 1198).
                page.ListView.SelectItem(1);
                var listed = Assert.IsType<TenderOccurrenceAccumulated>(page.GetSelectedDBRecord());
                Assert.Equal("Article " + unique, listed.TenderArticle.Name);
                typeof(SWF.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page.ListView.Surface, new object[] { EventArgs.Empty });
                var opened = window.Form.MdiChildren.Select(FromSurface).OfType<global::TenderArticleViewWindow>().Single();
                Func<DBItem> shown = () => (DBItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(opened, "oTabWindow")), "Item"));
                Assert.Equal(listed.TenderArticle.ID, shown().ID);
                // Its flag page (placement tender_article): Save, clicked through the X server where it shows, is hit, not the field rows.
                window.Form.Bounds = SWF.Screen.PrimaryScreen.WorkingArea;
                var flagPage = ((Vulcan.VO.Window)TabPage(opened, "DynTab_TA" + unique)).Form;
                ((SWF.TabControl)flagPage.Parent.Parent).SelectedTab = (SWF.TabPage)flagPage.Parent;
                var save = AllControls(flagPage).OfType<SWF.Button>().Single();
                bool lHit = false;
                save.Click += (s, e) => lHit = true;
                ClickMouse(save);
                Assert.True(lHit);
                // Next (1091, as its accelerator sends it) shows the next row's tender article; the list selects that row's occurrence.
                opened.MenuCommand(new Vulcan.VO.MenuCommandEvent { ItemID = 1091 });
                Assert.Equal(("Next " + unique, "Next " + unique), (((TenderArticle)shown()).Name, Assert.IsType<TenderOccurrenceAccumulated>(page.GetSelectedDBRecord()).TenderArticle.Name));
                // The tender article's details page opens its evaluation matrix, which takes a new criterion.
                AddEvaluationCriterion(opened, "Criteria " + unique, f => Assert.Equal("Criteria " + unique, AllControls(f).OfType<SWF.ListView>().Single().Items[0].Text));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tender_article_evaluation_matrix_criteria WHERE tender_id=? AND criteria=?", nTender, "Criteria " + unique));
                // The group's statistics page counts its 2 articles, both in the tender; a group made at the root
                // (1141) with a group made in it (1141) is a main group, whose page counts the articles by sub group (a level's
                // articles put in the sub group by the article tree's 1145).
                Func<string[]> statistics = () => ((SWF.ListView)((global::ListWindow)TabPage(view.TabWindow, "STATISTICS")).ListView.Surface).Items[0].SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray();
                Assert.True(view.TreeWindow.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("TenderGroup" + nGroup)));
                Assert.Equal(new[] { "2", "2", "0", "0", "4.00", "40.00" }, statistics().Skip(2));
                AnswerNextDialog("96", "Main " + unique);
                ChooseFromTreeMenu(view.TreeWindow, "PurchaseItem", 1141);
                var main = view.TreeWindow.GetSelectedLevelItem();
                nMain = main.ID;
                AnswerNextDialog("2", "Sub " + unique);
                ChooseFromTreeMenu(view.TreeWindow, main.StrId, 1141);
                Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 3) RETURNING quantity_id AS id",
                    Insert(project, "INSERT INTO article (article_func_no, name, price, level_id) VALUES (?, ?, 10, ?) RETURNING article_id AS id", unique + "c", "Sub " + unique, nSubLevel), room.ID);
                AssignTenderGroup(window, "ArticleLevel" + nSubLevel, view.TreeWindow.GetSelectedLevelItem().StrId);
                Assert.True(view.TreeWindow.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(main.StrId)));
                Assert.Equal(new[] { "96.2 Sub " + unique, "1" }, new[] { statistics()[0], statistics()[3] });
                // The tender chosen by a click on its node, after its group's (the module brought up from the shell's menu), shows its occurrence page at once, its rows in view.
                window.OpenPurchaseWindow();
                ClickTreeNode(view.TreeWindow, "TenderGroup" + nGroup);
                ClickTreeNode(view.TreeWindow, "Tender" + nTender);
                Assert.Equal(new[] { "Article " + unique, "Next " + unique }, ShownRows(view.TabWindow.OccurrenceSplitWindow, ((global::TenderOccurrenceSplitWindow)view.TabWindow.OccurrenceSplitWindow).ArticleWin, 1));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                foreach (string cSql in new[] { "DELETE FROM tender_occurrence WHERE tender_id=?", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Exec(project, cSql, nTender);
                Exec(project, "DELETE FROM article_room_quantity WHERE room_id=?", room.ID);
                Exec(project, "DELETE FROM article WHERE tender_id=?", nGroup);
                Exec(project, "DELETE FROM tender_article_evaluation_matrix_criteria WHERE tender_id=?", nTender);
                Exec(project, "DELETE FROM article WHERE tender_id IN (SELECT level_id FROM article_tender_structure WHERE parent=?)", nMain);
                Exec(project, "DELETE FROM article_tender_structure WHERE level_id IN (?, ?) OR parent=?", nGroup, nMain, nMain);
                Exec(project, "DELETE FROM article_func_structure WHERE level_id IN (?, ?)", nLevel, nSubLevel);
                Exec(project, "DELETE FROM room WHERE id=?", room.ID);
                Exec(project, "DELETE FROM room_function_structure WHERE id=?", room.Level);
                foreach (string k in new[] { "flag", "group", "group_element", "field" })
                    Exec(project, "DELETE FROM purchase_" + k + " WHERE flag_no=?", "TA" + unique);
            }
        }

        /// <summary>The node of strId clicked through the X server (scrolled into view); the tree selects it.</summary>
        private static void ClickTreeNode(global::AbstractLevelItemTreeWindow tree, string strId)
        {
            var node = ((SWF.TreeView)tree.TreeView.Surface).Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(strId).ToString(), true).Single();
            node.EnsureVisible();
            DragMouse(node.TreeView.PointToScreen(new System.Drawing.Point(node.Bounds.Left + 5, node.Bounds.Top + node.Bounds.Height / 2)));
            Assert.Equal(strId, tree.GetSelectedLevelItem().StrId);
        }

        /// <summary>Page shows (its window shown) with list in view (a click through the X server in its middle reaches it); the texts of list's column nColumn.</summary>
        private static string[] ShownRows(Vulcan.VO.Window page, Torvoza.Galtenix.Classes.ListWindowCommon list, int nColumn)
        {
            var rows = (SWF.ListView)list.ListView.Surface;
            bool lHit = false;
            foreach (var c in new[] { rows }.Concat(AllControls(rows)))
                c.MouseDown += (s, e) => lHit = true;
            ClickMouse(rows);
            Assert.True(page.Form.Visible && lHit, page.Form.Visible + " " + lHit);
            return rows.Items.Cast<SWF.ListViewItem>().Select(r => r.SubItems[nColumn].Text).ToArray();
        }

        /// <summary>The list window's context menu as it opens (MenuInit), its item nAID chosen.</summary>
        private static void ChooseFromListMenu(Torvoza.Galtenix.Classes.ListWindowCommon list, int nAID)
        {
            var menu = (global::_Menu)list.ListView.ContextMenu;
            list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
            var item = menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(nAID).Caption);
            Assert.True(item.Enabled);
            item.PerformClick();
        }

        /// <summary>
        /// The tender article window's details page opens its evaluation matrix, whose New adds criterion cCriterion (weight 1)
        /// in its dialog; then the matrix dialog (checked by check) is closed.
        /// </summary>
        private static void AddEvaluationCriterion(Vulcan.VO.Window tenderArticleWindow, string cCriterion, Action<SWF.Form> check)
        {
            Action<SWF.Control> click = c => typeof(SWF.Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
            Func<SWF.Form, string, SWF.Button> button = (f, cLang) => AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang(cLang));
            AnswerModal(() => click(AllControls(((Vulcan.VO.Window)TabPage(tenderArticleWindow, "DETAILS")).Form).OfType<SWF.Button>().Single()), f =>
            {
                AnswerModal(() => click(button(f, "LANG_NEW")), g =>
                {
                    var boxes = AllControls(g).OfType<SWF.TextBox>().ToArray();
                    boxes[0].Text = cCriterion;
                    boxes[1].Text = "1";
                    button(g, "LANG_OK").PerformClick();
                });
                check(f);
                button(f, "LANG_CLOSE").PerformClick();
            });
        }

        /// <summary>In the article module, the level's articles put in the tender group (its 1145, the group chosen in its dialog).</summary>
        private static void AssignTenderGroup(global::ProjectWindow window, string cLevel, string cGroup)
        {
            window.OpenArticleViewWindow();
            var levels = (global::ArticleLevelTreeWindow)__Usual.ToObject(((global::ArticleViewWindow)window.GetModule("ARTICLEVIEW")).GetPaneClient(1));
            AnswerModal(() => ChooseFromTreeMenu(levels, cLevel, 1145), f =>
            {
                var tree = AllControls(f).OfType<SWF.TreeView>().Single();
                tree.SelectedNode = tree.Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(cGroup).ToString(), true).Single();
                AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
            });
        }

        /// <summary>The next modal dialog gets all rows of its first filled list ticked, then OK.</summary>
        private static void WhenDialogOpensTickAll()
        {
            WhenDialogOpens(form =>
            {
                foreach (SWF.ListViewItem row in AllControls(form).OfType<SWF.ListView>().First(l => l.Items.Count > 0).Items)
                    row.Checked = true;
                AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
            });
        }

        /// <summary>
        /// Offer to consignment in the shown purchase module: in a tender group made at the tree's root, the tender page lists its articles (the chosen
        /// one's room below: a field of its occurrence edited in the room's equipment list, 1076, is listed in the row's
        /// log, 1142) and exports them for the suppliers (1265); the supplier's file, priced, dropped on the page
        /// of the offer (made in the tree) fills it, the row opened (1398) gets a price correction from its list's menu
        /// (the row's corrected price), a row's tender article (1402) opens its evaluation page; the
        /// agreement page's add (1204) takes the offered articles' tendered occurrences (its individuals page, turned to, lists
        /// them), the order page's add (1205)
        /// orders them, its individuals page makes one individual per ordered piece; the locked order's consignment
        /// page (the shell's consignment module) sets an article's equipment received through its status menu, edits its comment and its quantity received (3001; its menu offers 3002/3003 too), and its bar's Edit gives all the order's equipment a comment.
        /// The agreement's and the order's 1283, the order row's double click and the addition order's 1151 show the
        /// offered article's specification; the individuals delivered, the room's equipment list shows the row received.
        /// The orders deleted (1140) take their occurrences and consignment with them; the agreement deleted, one made again adds its occurrences (1204).
        /// The file dropped on the offer's page again adds an alternative to each offered article, no box shown but its question. The tender article's evaluation
        /// value typed for a criterion added on its details page is saved as its window closes.
        /// </summary>
        [Fact]
        public void PurchaseModuleTakesTheSuppliersFileOnToTheConsignment()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            int nGroup = 0, nTender = 0;
            int nLevel = Insert(project, "INSERT INTO article_func_structure (name, no) VALUES (?, '953') RETURNING level_id AS id", "Level " + unique);
            int nListType = Insert(project, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", "List " + unique);
            var aOccurrences = new int[2];
            for (int i = 1; i <= 2; i++)
            {
                int nArticle = Insert(project, "INSERT INTO article (level_id, name, price) VALUES (?, ?, 10) RETURNING article_id AS id", nLevel, "Article " + unique);
                aOccurrences[i - 1] = Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity, equipment_list_type_id) VALUES (?, ?, ?, ?) RETURNING quantity_id AS id", nArticle, room.ID, i, nListType);
            }
            int nSupplier = Insert(project, "INSERT INTO supplier (name) VALUES (?) RETURNING supplier_id AS id", "Supplier " + unique);
            int nStatus = Insert(project, "INSERT INTO consignation_equipment_status_option (position, status) VALUES (1, ?) RETURNING id", "Delivered " + unique);
            // An occurrence field (an article flag's instance element), typed on the occurrence in its room's equipment list.
            string cSpecFlag = "OS" + unique;
            Exec(project, "INSERT INTO article_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", cSpecFlag);
            Exec(project, "INSERT INTO article_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", cSpecFlag);
            Exec(project, "INSERT INTO article_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, element_type) VALUES (?,'1','1','Element',1,'I')", cSpecFlag);
            Exec(project, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1',?,'C',1)", cSpecFlag, "Colour " + unique);
            // and an article type field beside it
            Exec(project, "INSERT INTO article_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, element_type) VALUES (?,'1','2','Kind',2,'T')", cSpecFlag);
            Exec(project, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','2','1','Kind','C',1)", cSpecFlag);
            appData.InvalidateArticleWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.Show();
                window.OpenPurchaseWindow();
                var view = (global::PurchaseViewWindow)window.GetModule("PURCHASE");
                var tree = view.TreeWindow;
                Assert.NotEqual(IntPtr.Zero, tree.TreeView.Surface.Handle);
                // The tender group is made at the tree's root (1141), its tender in it (1139); the articles' level is then put
                // in the group (the article tree's 1145), and the tender's article page adds (1207) their room equipment ticked in its dialog.
                AnswerNextDialog("95", "Group " + unique);
                ChooseFromTreeMenu(tree, "PurchaseItem", 1141);
                var group = Assert.IsType<TenderGroup>(tree.GetSelectedLevelItem());
                nGroup = group.ID;
                // The group's supplier page adds (1296) the supplier ticked in its dialog, whose empty fields show no text.
                string[] aDialogRow = null;
                WhenDialogOpens(form =>
                {
                    var row = AllControls(form).OfType<SWF.ListView>().SelectMany(l => l.Items.Cast<SWF.ListViewItem>()).Single(r => r.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == "Supplier " + unique));
                    aDialogRow = row.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray();
                    row.Checked = true;
                    AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromListMenu(view.TabWindow.SupplierWindow, 1296);
                Assert.Equal(("Supplier " + unique, false), (((SWF.ListView)view.TabWindow.SupplierWindow.ListView.Surface).Items[0].Text, aDialogRow.Contains("NIL")));
                ChooseFromTreeMenu(tree, group.StrId, 1139);
                var tender = Assert.IsType<Tender>(tree.GetSelectedLevelItem());
                nTender = tender.ID;
                AssignTenderGroup(window, "ArticleLevel" + nLevel, group.StrId);
                var tenderSplit = (global::TenderOccurrenceSplitWindow)view.TabWindow.OccurrenceSplitWindow;
                var tenderPage = tenderSplit.ArticleWin;
                Assert.NotEqual(IntPtr.Zero, tenderPage.ListView.Surface.Handle);
                WhenDialogOpensTickAll();
                ChooseFromListMenu(tenderPage, 1207);
                tenderPage.ListView.SelectItem(2);
                Assert.Equal(2, (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(tenderPage.Items[1]), "Quantity"));
                Assert.Equal(room.ID, ((DBRecord)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Assert.Single(tenderSplit.OccurrenceWin.Items)), "Room"))).ID);
                // The tendered occurrence's field typed in its room's equipment list (the rooms list's 1076, its question to
                // make the room's list answered Yes; the row's edit 1079, saved 1262) is listed in its log (the rooms list's 1142):
                // date, user, the log, the field, the new value.
                var roomsList = tenderSplit.OccurrenceWin;
                roomsList.ListView.SelectItem(1);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                ChooseFromListMenu(roomsList, 1076);
                var quantityWindow = Shown<global::RoomArticleQuantityWindow>();
                var specList = (global::OccurrenceListWindow)__Usual.ToObject(quantityWindow.GetPaneClient(2));
                specList.SelectDbRecord(specList.Items.Cast<__Usual>().Select(u => (RoomArticleOccurrence)__Usual.ToObject(u)).Single(o => o.Quantity == 2));
                AnswerModal(() => ChooseFromListMenu(specList, 1079), f =>
                {
                    Beside(f, "Colour " + unique).Text = "Blue";
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromListMenu(specList, 1262);
                quantityWindow.Form.Close();
                ChooseFromListMenu(roomsList, 1142);
                var specLog = AllControls(window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"))).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Single();
                Assert.Equal(new[] { TestDb.Username, Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_SPECIFICATION"), "Colour " + unique, "Blue" }, new[] { 1, 2, 3, 5 }.Select(c => specLog.SubItems[c].Text));
                Assert.NotEqual("", specLog.Text.Trim());
                // The room equipment export (as the wizard's Generate runs it) writes the occurrence field typed.
                Assert.Contains("Room " + unique + "|Blue", Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.RoomEquipment2Excel,
                    x => new Torvoza.Galtenix.Excel.RoomEquipmentExcelExporter(project, x, project.ArticleInstanceWindowCache), "room_name", "aod" + cSpecFlag + "111"));
                // The export asks for a template (No: a new workbook), which the Excel stand-in saves in the temp folder.
                var aBefore = System.IO.Directory.GetFiles(System.IO.Path.GetTempPath(), "Book*.xlsx");
                VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                ChooseFromListMenu(tenderPage, 1265);
                var excel = new Microsoft.Office.Interop.Excel.Application();
                var book = System.IO.Directory.GetFiles(System.IO.Path.GetTempPath(), "Book*.xlsx").Except(aBefore).Select(f => excel.Workbooks.Open(f))
                    .Single(b => Equals(((Microsoft.Office.Interop.Excel._Worksheet)b.Sheets[1]).Range["C3"].Value, tender.Name));
                var sheet = (Microsoft.Office.Interop.Excel._Worksheet)book.Sheets[1];
                Assert.Equal("953.2", sheet.Range["B7"].Value);
                // The supplier's prices, then the file dropped on the offer's page (its question answered Yes).
                sheet.Range["K6", "K7"].Value = new object[,] { { 8.5 }, { 9 } };
                book.Save();
                WhenSupplierAsked("Supplier " + unique);
                window.Form.Bounds = SWF.Screen.PrimaryScreen.WorkingArea;
                window.OpenPurchaseWindow();
                ChooseFromTreeMenu(tree, "Tender" + nTender, 1158);
                var offers = view.TabWindow.OfferedArticleWindow;
                Assert.Empty(ShownRows(offers, offers, 0));
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                Assert.NotEqual(IntPtr.Zero, offers.ListView.Surface.Handle);
                typeof(SWF.Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(offers.ListView.Surface,
                    new object[] { new SWF.DragEventArgs(new SWF.DataObject(SWF.DataFormats.FileDrop, new[] { book.FullName }), 0, 0, 0, SWF.DragDropEffects.Copy, SWF.DragDropEffects.Copy) });
                Assert.Equal(new[] { 8.5, 9.0 }, offers.Items.Cast<__Usual>().Select(u => (double)((OfferedArticle)__Usual.ToObject(u)).Price));
                var offered = (OfferedArticle)__Usual.ToObject(offers.Items[0]);
                Assert.Equal("953.1", offered.TenderArticleNumber);
                offers.ListView.SelectItem(1);
                T Shown<T>() => SWF.Application.OpenForms.Cast<SWF.Form>().ToArray().SelectMany(f => new[] { f }.Concat(AllControls(f))).Where(c => !c.IsDisposed)
                    .Select(c => VulcanVOGUIClasses.Functions.__WCGetControlByHandle((int)c.Handle)).OfType<T>().First();
                // fnOpen shows the offered article's specification window holding oArticle.
                void ShowsSpecification(System.Action fnOpen, OfferedArticle oArticle)
                {
                    fnOpen();
                    var spec = window.Form.MdiChildren.Select(FromSurface).OfType<Torvoza.Galtenix.OfferedArticleSpesificationWindow>().Single();
                    Assert.Equal((true, oArticle.ID), (spec.Form.Visible, spec.Item.ID));
                    spec.Form.Close();
                }
                Action<SWF.Control> doubleClick = c => typeof(SWF.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
                // The row opened (1398), no box shown: its price corrections' menu adds (1296) one of 5, listed with its amount; the row's corrected
                // price is 13.5, its lifetime cost (no lifetime costs) the same.
                string cBox = null;
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                AnswerModal(() => ChooseFromListMenu(offers, 1398), f => { cBox = f.Text; f.Close(); });
                VulcanVOGUIClasses.Functions.SuppressDialogs = true;
                Assert.Null(cBox);
                // Its details' currency box shows the offer's currency, the default NOK; its supplier box the offer's supplier.
                Assert.Equal("NOK", AllControls(Shown<global::OfferedArticleDetailWindow>().Form).OfType<SWF.ComboBox>().Single().Text);
                Assert.Equal("Supplier " + unique, Beside(Shown<global::OfferedArticleDetailWindow>().Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER")).Text);
                AnswerNextDialog("5");
                ChooseFromListMenu(Shown<Torvoza.Galtenix.PriceCorrectionListWindow>(), 1296);
                Assert.Equal(Library.Functions.FormatPriceString(5), ((SWF.ListView)Shown<Torvoza.Galtenix.PriceCorrectionListWindow>().ListView.Surface).Items[0].Text);
                Assert.Equal((13.5, 13.5), ((double)offered.CorrectedPrice, (double)offered.LifetimeCostPrice));
                Assert.Contains(((SWF.ListView)offers.ListView.Surface).Items[0].SubItems.Cast<SWF.ListViewItem.ListViewSubItem>(), c => c.Text == Library.Functions.FormatPriceString(13.5));
                ChooseFromListMenu(offers, 1402);
                var evaluation = Shown<global::TenderArticleOfferedArticlesEvaluationWindow>();
                var evaluated = (OfferedArticle)__Usual.ToObject(Assert.Single(evaluation.OfferedArticleWindow.Items));
                Assert.Equal(new[] { offered.ID, 13.5 }, new[] { evaluated.ID, (double)evaluated.CorrectedPrice });
                Assert.Same(evaluated, Assert.IsType<global::OfferedArticleEvaluationMatrixWindow>(evaluation.EvaluationWindow).Item);
                // A criterion added on its details page, the tender article opened again (1402): the value typed in its evaluation
                // matrix is saved as the window closes (its question answered Yes).
                var tenderArticleWindow = window.Form.MdiChildren.Select(FromSurface).OfType<global::TenderArticleViewWindow>().Single();
                AddEvaluationCriterion(tenderArticleWindow, "Criteria " + unique, f => { });
                tenderArticleWindow.Form.Close();
                ChooseFromListMenu(offers, 1402);
                tenderArticleWindow = window.Form.MdiChildren.Select(FromSurface).OfType<global::TenderArticleViewWindow>().Single();
                var matrix = (global::OfferedArticleEvaluationMatrixWindow)((global::TenderArticleOfferedArticlesEvaluationWindow)TabPage(tenderArticleWindow, "EVALUATION")).EvaluationWindow;
                AllControls(matrix.Form).OfType<SWF.TextBox>().First().Text = "4";
                tenderArticleWindow.Form.Close();
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM evaluation_matrix WHERE offered_article=? AND criteria=? AND value=4", offered.ID, "Criteria " + unique));
                ChooseFromTreeMenu(tree, tree.GetSelectedLevelItem().StrId, 1159);
                var agreement = tree.GetSelectedLevelItem();
                var agreementPage = ((Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow)view.TabWindow.OccurrenceSplitWindow).ArticleWin;
                // Its add's dialog shows its two lists in it, the articles above the occurrences; the first article (all come
                // ticked) unticked with the mouse (a click on its row's check box) is left out by OK, the second added.
                System.Drawing.Rectangle[] aLists = null;
                string[] aArticles = null;
                WhenDialogOpens(form =>
                {
                    try
                    {
                        var lists = form.Controls.OfType<SWF.Form>().OrderBy(f => f.Top).ToList();
                        aLists = lists.Select(f => f.Bounds).Concat(new[] { form.ClientRectangle }).ToArray();
                        var articles = AllControls(lists[0]).OfType<SWF.ListView>().Single();
                        aArticles = articles.Items.Cast<SWF.ListViewItem>().Select(r => r.Text).ToArray();
                        var row = articles.Items[0].Bounds;
                        DragMouse(articles.PointToScreen(new System.Drawing.Point(row.Left + 8, row.Top + row.Height / 2)));
                    }
                    finally { AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick(); }
                });
                ChooseFromListMenu(agreementPage, 1204);
                Assert.True(aLists.Length == 3 && aLists[0].Bottom <= aLists[1].Top && aLists[2].Contains(aLists[0]) && aLists[2].Contains(aLists[1]), string.Join(" ", aLists));
                Assert.Equal(aArticles[1], ((AgreementOccurrenceAccumulated)__Usual.ToObject(Assert.Single(agreementPage.Items))).OfferedArticle.TenderArticleNumber);
                WhenDialogOpensTickAll();
                ChooseFromListMenu(agreementPage, 1204);
                Assert.Equal(2, agreementPage.Items.Count);
                // Its room list has no command of the lists' default menu (add, properties), so its menu offers neither.
                Assert.Empty(((global::_Menu)((global::AgreementOIRWin)__Usual.ToObject(view.TabWindow.OccurrenceSplitWindow.GetPaneClient(2))).ListView.ContextMenu).Items);
                // Its individuals page, turned to, lists them.
                var pages = AllControls(view.TabWindow.Form).OfType<SWF.TabControl>().First();
                pages.SelectedTab = pages.TabPages["INDIVIDUALS"];
                Assert.Equal(2, view.TabWindow.IndividualWindow.ArticleWin.Items.Count);
                pages.SelectedTab = pages.TabPages["OCCURRENCES"];
                agreementPage.ListView.SelectItem(1);
                ShowsSpecification(() => ChooseFromListMenu(agreementPage, 1283), ((AgreementOccurrenceAccumulated)agreementPage.GetSelectedDBRecord()).OfferedArticle);
                // An export as the export wizard's Generate runs its exporter, the chosen columns included (the wizard's
                // WPF column page cannot open here); its sheet's rows (read through its Excel wrapper), the chosen columns' cells.
                // The agreements' export has the agreement's row, the tenders' export the tender's (locked by the agreement),
                // the offers' export the offer's, each under the group made at the root.
                Assert.Contains("95 - Group " + unique + "|" + ((Agreement)agreement).No + "|" + agreement.Name + "|Supplier " + unique, Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Agreement2Excel,
                    x => new Torvoza.Galtenix.Excel.AgreementExcelExporter(project, x, project.TenderWindowCache), "sa1name", "agreement_no", "name", "supplier_name"));
                Assert.Contains("95 - Group " + unique + "|" + tender.No + "|" + tender.Name + "|" + Torvoza.Galtenix.Language.Language.GetLang("LANG_YES"), Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Tender2Excel,
                    x => new Torvoza.Galtenix.Excel.TenderExcelExporter(project, x, project.TenderWindowCache), "sa1name", "tender_no", "name", "locked"));
                Assert.Contains("95 - Group " + unique + "|" + tender.No + "|Supplier " + unique, Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Offer2Excel,
                    x => new Torvoza.Galtenix.Excel.OfferExcelExporter(project, x, project.TenderWindowCache), "sa1name", "tender_no", "offer_name"));
                // The articles' export: the tendered article's room equipment is in a tender.
                Assert.Contains("953.2|2|True", Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Article2Excel,
                    x => new Torvoza.Galtenix.Excel.ArticleExcelExporter(project, x), "article_func_no", "ao_gross", "ao_to_tender"));
                ChooseFromTreeMenu(tree, agreement.StrId, 1141);
                var order = tree.GetSelectedLevelItem();
                var orderPage = (Torvoza.Galtenix.PurchaseArticleOccurrenceChooser.OrderAOWin)__Usual.ToObject(Assert.IsType<global::OrderOccurrenceSplitWindow>(view.TabWindow.OccurrenceSplitWindow).GetPaneClient(1));
                WhenDialogOpensTickAll();
                ChooseFromListMenu(orderPage, 1205);
                Assert.Equal(2, orderPage.Items.Count);
                orderPage.ListView.SelectItem(2);
                var ordered = ((OrderOccurrenceAccumulated)orderPage.GetSelectedDBRecord()).OfferedArticle;
                Assert.Contains("95 - Group " + unique + "|" + ((Order)order).No + "|" + order.Name, Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Order2Excel,
                    x => new Torvoza.Galtenix.Excel.OrderExcelExporter(project, x, project.TenderWindowCache), "sa1name", "order_no", "order_name"));
                ShowsSpecification(() => ChooseFromListMenu(orderPage, 1283), ordered);
                ShowsSpecification(() => doubleClick(orderPage.ListView.Surface), ordered);
                // The tender's sent page lists the supplier of the offer by its name, its empty e-mail and sent date with no text.
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)));
                Assert.Equal(new[] { "Supplier " + unique, "", "" }, ((SWF.ListView)view.TabWindow.AnnouncementWindow.SentToWin.ListView.Surface).Items[0].SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Select(c => c.Text).Take(3));
                // The sent list's menu adds the supplier ticked in its dialog (1296), sets its sent date (1405) and deletes it (1138).
                var sent = view.TabWindow.AnnouncementWindow.SentToWin;
                WhenDialogOpens(form =>
                {
                    foreach (var row in AllControls(form).OfType<SWF.ListView>().SelectMany(l => l.Items.Cast<SWF.ListViewItem>()))
                        row.Checked = row.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == "Supplier " + unique);
                    AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromListMenu(sent, 1296);
                sent.ListView.SelectItem(1);
                AnswerNextDialog("2024-05-02");
                ChooseFromListMenu(sent, 1405);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tender_sendt_to WHERE tender_id=? AND supplier_id=? AND sendt=?", nTender, nSupplier, "2024-05-02"));
                ChooseFromListMenu(sent, 1138);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM tender_sendt_to WHERE tender_id=?", nTender));
                // An announcement added on the page (1296) and edited (1202) is saved.
                var announcements = view.TabWindow.AnnouncementWindow.AnnouncementWin;
                void Announce(int nAID, string cReference) => AnswerModal(() => ChooseFromListMenu(announcements, nAID), f =>
                {
                    AllControls(f).OfType<SWF.ComboBox>().Single().Text = "Announcer " + unique;
                    AllControls(f).OfType<SWF.TextBox>().Last().Text = cReference;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Announce(1296, "Ref " + unique);
                announcements.ListView.SelectItem(1);
                Announce(1202, "Edited " + unique);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM tender_announcement WHERE tender_id=? AND announcer=? AND reference=?", nTender, "Announcer " + unique, "Edited " + unique));
                Assert.Equal("Edited " + unique, ((SWF.ListView)announcements.ListView.Surface).Items[0].SubItems[2].Text);
                // Each log (1142) lists its item's rows; the tender and the agreement were locked by the agreement and the order.
                foreach (var logged in new[] { ("Tender" + nTender, "LANG_TENDER", "locked"), ("Offer" + nTender + "Supplier" + nSupplier, "LANG_OFFER", " "), (agreement.StrId, "LANG_AGREEMENT", "locked"), (order.StrId, "LANG_ORDER", " ") })
                {
                    ChooseFromTreeMenu(tree, logged.Item1, 1142);
                    var first = AllControls(window.Form.MdiChildren.Last(f => f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"))).OfType<SWF.ListView>().Single().Items[0];
                    Assert.Equal(new[] { Torvoza.Galtenix.Language.Language.GetLang(logged.Item2), logged.Item3 }, new[] { first.SubItems[2].Text, first.SubItems[3].Text });
                }
                // The offer's contact person, chosen on its page from the supplier's contacts, is saved by the tab window's
                // Save (which its pages' Save buttons send).
                int nContact = Insert(project, "INSERT INTO supplier_contact (supplier_id, first_name, last_name) VALUES (?, 'Ann', ?) RETURNING id", nSupplier, "Contact " + unique);
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Offer" + nTender + "Supplier" + nSupplier)));
                var contacts = AllControls(((Vulcan.VO.Window)TabPage(view.TabWindow, "OFFER")).Form).OfType<SWF.ComboBox>().Single();
                contacts.SelectedIndex = contacts.Items.Count - 1;
                Assert.True(view.TabWindow.Save());
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM offer WHERE tender_id=? AND supplier_contact_id=?", nTender, nContact));
                // The tender's contacts page lists the offer's supplier with that contact, its offered articles' page their prices.
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)));
                Func<string, SWF.ListView> list = cPage => (SWF.ListView)((Torvoza.Galtenix.Classes.ListWindowCommon)TabPage(view.TabWindow, cPage)).ListView.Surface;
                Assert.Equal(new[] { "Supplier " + unique, "Ann Contact " + unique }, new[] { list("CONTACTS").Items[0].Text, list("CONTACTS").Items[0].SubItems[2].Text });
                double[] Column(int nColumn) => list("OFFEREDPRICES").Items.Cast<SWF.ListViewItem>().Select(r => double.Parse(r.SubItems[nColumn].Text, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(new[] { 8.5, 9.0 }, Column(5));
                // Its option "price x quantity" shows each price times the quantity in the tender (1 and 2) after it.
                AllControls(((Vulcan.VO.Window)TabPage(view.TabWindow, "OFFEREDPRICES")).Form).OfType<SWF.RadioButton>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_ONLY_PRICE_X_QUANTITY")).PerformClick();
                Assert.Equal(new[] { 8.5, 18.0 }, Column(7));
                // On the agreement's cost page the purchase and the option typed give their sum; saved, shown again.
                SWF.TextBox[] CostSum() => AllControls(((Vulcan.VO.Window)TabPage(view.TabWindow, "COSTSUM")).Form).OfType<SWF.TextBox>().ToArray();
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(agreement.StrId)));
                CostSum()[0].Text = "1200";
                CostSum()[1].Text = "300";
                Assert.Equal("1500", CostSum()[2].Text);
                Assert.True(view.TabWindow.Save());
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)) && tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(agreement.StrId)));
                Assert.Equal(new[] { "1200", "300", "1500" }, CostSum().Select(t => t.Text));
                // Its individuals page shows an article's fields under the headers its article page shows them under.
                System.Collections.Generic.IEnumerable<string> FirstRow(Torvoza.Galtenix.Classes.ListWindowCommon l) => ((SWF.ListView)l.ListView.Surface).Columns.Cast<SWF.ColumnHeader>().Select(c => c.Text + ((SWF.ListView)l.ListView.Surface).Items[0].SubItems[c.Index].Text);
                var agreedRow = FirstRow(((Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow)view.TabWindow.OccurrenceSplitWindow).ArticleWin).ToList();
                Assert.Equal(10, FirstRow(view.TabWindow.IndividualWindow.ArticleWin).Count(agreedRow.Contains));
                // The cost page's load (Agreement.LoadValues) gives the agreement its ordered value: its ordered articles at 8.5 x 1 and 9 x 2.
                Assert.Equal(26.5, (double)((Agreement)agreement).OrderValue);
                // The order chosen again (from the agreement's sum page): its individuals page lists the ordered articles.
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(agreement.StrId)));
                pages.SelectedTab = pages.TabPages["COSTSUM"];
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(order.StrId)));
                var individuals = view.TabWindow.IndividualWindow.ArticleWin;
                Assert.NotEqual(IntPtr.Zero, individuals.ListView.Surface.Handle);
                individuals.ListView.SelectItem(2);
                ((global::AggregatedIndividualWindow)individuals).GenerateIndividuals();
                Assert.Equal(2, Insert(project, "SELECT count(*) AS id FROM article_individual i JOIN article_room_quantity q ON q.quantity_id = i.occurrence_id WHERE q.room_id=?", room.ID));
                // The article chosen again, its first individual edited (1153: alternative id and serial number) is saved; its
                // individuals removed from the individuals' menu, the article's row shows its 2 pieces and no individual; then
                // they are generated again from the article's menu.
                void ChooseNamed(Torvoza.Galtenix.Classes.ListWindowCommon list, string cLang)
                {
                    var named = (global::_Menu)list.ListView.ContextMenu;
                    list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(named) });
                    named.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text.StartsWith(Torvoza.Galtenix.Language.Language.GetLang(cLang))).PerformClick();
                }
                individuals.ListView.SelectItem(2);
                var pieces = view.TabWindow.IndividualWindow.OccurrenceWin;
                pieces.ListView.SelectItem(1);
                WhenDialogOpens(f =>
                {
                    var boxes = AllControls(f).OfType<SWF.TextBox>().ToArray();
                    boxes[0].Text = "Alt " + unique;
                    boxes[1].Text = "Serial " + unique;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                ChooseFromListMenu(pieces, 1153);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_individual WHERE alt_id=? AND serial_no=?", "Alt " + unique, "Serial " + unique));
                ChooseNamed(pieces, "LANG_REMOVE_INDIVIDUALS");
                Assert.Equal(new[] { "953.2", "2", "0" }, new[] { 0, 7, 8 }.Select(c => ((SWF.ListView)individuals.ListView.Surface).Items[1].SubItems[c].Text));
                ChooseNamed(individuals, "LANG_GENERATE_INDIVIDUALS");
                Assert.Equal(2, Insert(project, "SELECT count(*) AS id FROM article_individual i JOIN article_room_quantity q ON q.quantity_id = i.occurrence_id WHERE q.room_id=?", room.ID));
                // An addition order (1139): its page's new occurrence (1206) is listed.
                ChooseFromTreeMenu(tree, agreement.StrId, 1139);
                var additionOrder = tree.GetSelectedLevelItem();
                var addition = (Torvoza.Galtenix.AdditionOrderAOWin)__Usual.ToObject(view.TabWindow.OccurrenceSplitWindow.GetPaneClient(1));
                AnswerModal(() => ChooseFromListMenu(addition, 1206), f =>
                {
                    var dlg = (Torvoza.Galtenix.NewPurchaseOccurrenceDialog)FromSurface(f);
                    AnswerModal(() => dlg.ChooseRoom(), r => ChooseInChooser(r, room.Name));
                    AnswerModal(() => dlg.ChooseOfferedArticle(), o => { AllControls(o).OfType<SWF.ListView>().Single().Items[0].Selected = true; ((OfferedArticleChooseDialog)FromSurface(o)).OK(); });
                    AllControls(f).OfType<SWF.TextBox>().Last().Text = "3";
                    dlg.Ok();
                    foreach (var x in f.OwnedForms) x.Dispose();
                });
                Assert.Equal(3, ((OrderOccurrenceAccumulated)__Usual.ToObject(Assert.Single(addition.Items))).Quantity);
                // no owner chosen: stored empty, not "NIL"
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM addition_order_occurrence WHERE tender_id=? AND coalesce(owner, '')=''", nTender));
                addition.ListView.SelectItem(1);
                ShowsSpecification(() => ChooseFromListMenu(addition, 1151), ((OrderOccurrenceAccumulated)addition.GetSelectedDBRecord()).OfferedArticle);
                // The order locked (as its sending does), the shell's consignment entry (clicked as its click event)
                // lists it; on its page the first article's equipment gets a status from its menu.
                Exec(project, "UPDATE tender_order SET locked=true WHERE order_id=?", order.ID);
                var button = AllControls(window.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_CONSIGNATION"));
                typeof(SWF.Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
                var consignation = (global::ConsignationViewWindow)window.GetModule("CONSIGNATION");
                var orders = consignation.OrderWindow;
                Assert.NotEqual(IntPtr.Zero, orders.ListView.Surface.Handle);
                orders.ListView.SelectItem(1 + orders.Items.Cast<__Usual>().ToList().FindIndex(u => ((Order)__Usual.ToObject(u)).ID == order.ID));
                var split = consignation.TabWindow.OccurrenceSplitWindow;
                var articles = (global::ConsignationArticleWindow)__Usual.ToObject(split.GetPaneClient(1));
                var equipment = (global::Torvoza.Galtenix.Classes.ConsignationEquipmentWindow)__Usual.ToObject(split.GetPaneClient(2));
                Assert.NotEqual(IntPtr.Zero, articles.ListView.Surface.Handle);
                Assert.NotEqual(IntPtr.Zero, equipment.ListView.Surface.Handle);
                Assert.Equal(offered.ID, ((ConsignationOrderEquipmentAccumulated)__Usual.ToObject(articles.Items[0])).OfferedArticle.ID);
                articles.ListView.SelectItem(1);
                Assert.False(Assert.IsType<ConsignationOrderEquipment>(__Usual.ToObject(Assert.Single(equipment.Items.Cast<__Usual>()))).Received);
                equipment.ListView.SelectItem(1);
                var menu = (global::_Menu)equipment.ListView.ContextMenu;
                equipment.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                string cStatusItem = Torvoza.Galtenix.Language.Language.GetLang("LANG_SET_STATUS_TO") + ": Delivered " + unique + "\t";
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text.StartsWith(cStatusItem)).PerformClick();
                Assert.Equal(1, Insert(project, "SELECT quantity AS id FROM consignation_equipment WHERE status=?", "Delivered " + unique));
                Assert.Equal("Delivered " + unique, ((ConsignationOrderEquipmentAccumulated)__Usual.ToObject(articles.Items[0])).CommonStatus);
                // The equipment row's double click edits it: a comment typed, OK, is stored.
                AnswerModal(() => doubleClick(equipment.ListView.Surface), f =>
                {
                    Beside(f, Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT")).Text = "Comment " + unique;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM consignation_equipment WHERE status=? AND comment=?", "Delivered " + unique, "Comment " + unique));
                // Its menu offers the quantity received (3001), print labels (3003) and remove from the consignment (3002); the
                // quantity typed in 3001's dialog, OK, is stored and listed.
                equipment.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                var aCaptions = new[] { "LANG_CHANGE_CONSIGNATION_QUANTITY", "LANG_PRINT_LABELS", "LANG_REMOVE_FROM_CONSIGNATION" }.Select(Torvoza.Galtenix.Language.Language.GetLang).ToArray();
                Assert.Equal(aCaptions, menu.Items.Cast<SWF.ToolStripItem>().Select(i => i.Text).Where(aCaptions.Contains));
                AnswerModal(() => ChooseFromListMenu(equipment, 3001), f =>
                {
                    Beside(f, Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY_RECEIVED")).Text = "2";
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal(("2", 1), (((SWF.ListView)equipment.ListView.Surface).Items[0].SubItems[9].Text, Count(project, "SELECT count(*) AS n FROM consignation_equipment WHERE comment=? AND quantity=2", "Comment " + unique)));
                // The order chosen again, its detail page shows the quantity (2) in the status and received, its supplier page the
                // supplier and the offer's contact; the module's search (1292) finds the order's equipment by its supplier.
                int nRow = 1 + orders.Items.Cast<__Usual>().ToList().FindIndex(u => ((Order)__Usual.ToObject(u)).ID == order.ID);
                orders.ListView.SelectItem(nRow, false);
                orders.ListView.SelectItem(nRow);
                var detail = ((Vulcan.VO.Window)TabPage(consignation.TabWindow, "DETAIL")).Form;
                Assert.Equal(("2", "2"), (Beside(detail, "Delivered " + unique + ":").Text, Beside(detail, Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY_RECEIVED") + ":").Text));
                var supplierPage = ((Vulcan.VO.Window)TabPage(consignation.TabWindow, "SUPPLIER")).Form;
                Assert.Equal(("Supplier " + unique, "Ann"), (Beside(supplierPage, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER") + ":").Text, Beside(supplierPage, Torvoza.Galtenix.Language.Language.GetLang("LANG_FIRSTNAME") + ":").Text));
                var moduleMenu = (global::_Menu)__Usual.ToObject(consignation.Menu);
                moduleMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == moduleMenu.HyperLabel(1292).Caption).PerformClick();
                var search = Shown<global::ConsignationEquipmentSearchWindow>();
                var options = search.Form.OwnedForms.Single();
                Beside(options, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER")).Text = "Supplier " + unique;
                AllControls(options).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH")).PerformClick();
                Assert.Equal(new[] { "Supplier " + unique }, ((SWF.ListView)search.ListView.Surface).Items.Cast<SWF.ListViewItem>().Select(r => r.SubItems[21].Text).Distinct());
                // The second article's two individuals delivered, the order's room row opens the room's
                // equipment list (1076), where the occurrence is received (10) and read-only.
                articles.ListView.SelectItem(1, false);
                articles.ListView.SelectItem(2);
                equipment.ListView.SelectAll();
                equipment.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text.StartsWith(cStatusItem)).PerformClick();
                // The bar's Edit above the articles edits all the order's equipment at once: its comment ticked and typed, OK, goes to each.
                var editAll = AllControls(consignation.TabWindow.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"));
                AnswerModal(() => typeof(SWF.Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(editAll, new object[] { EventArgs.Empty }), f =>
                {
                    var row = AllControls(f).OfType<SWF.Label>().First(l => l.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT"));
                    var after = row.Parent.Controls.Cast<SWF.Control>().Skip(row.Parent.Controls.IndexOf(row)).ToList();
                    after.OfType<SWF.CheckBox>().First().Checked = true;
                    after.OfType<SWF.TextBox>().First().Text = "All " + unique;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal(3, Count(project, "SELECT count(*) AS n FROM consignation_equipment WHERE status=? AND comment=?", "Delivered " + unique, "All " + unique));
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(agreement.StrId)) && tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(order.StrId)));
                orderPage = (Torvoza.Galtenix.PurchaseArticleOccurrenceChooser.OrderAOWin)__Usual.ToObject(view.TabWindow.OccurrenceSplitWindow.GetPaneClient(1));
                orderPage.ListView.SelectItem(2);
                var rooms = (global::OrderOIRWin)__Usual.ToObject(view.TabWindow.OccurrenceSplitWindow.GetPaneClient(2));
                rooms.ListView.SelectItem(1);
                ChooseFromListMenu(rooms, 1076);
                var qlist = (global::OccurrenceListWindow)__Usual.ToObject(Shown<global::RoomArticleQuantityWindow>().GetPaneClient(2));
                var received = qlist.Items.Cast<__Usual>().Select(u => (RoomArticleOccurrence)__Usual.ToObject(u)).Single(o => o.Quantity == 2);
                Assert.Equal((10, false), (received.StatusIndex, received.Editable));
                // The row's article (1069) opens its offered article's specification, the supplier shown.
                qlist.SelectDbRecord(received);
                ChooseFromListMenu(qlist, 1069);
                var specification = window.Form.MdiChildren.Select(FromSurface).OfType<Torvoza.Galtenix.OfferedArticleSpesificationWindow>().Single();
                Assert.Contains(AllControls(specification.Form).OfType<SWF.TextBox>(), t => t.Text == "Supplier " + unique);
                // the offered article is in the agreement, so its print (1090), the tool bar's one button, is shown
                Assert.True(specification.Form.Controls.OfType<SWF.ToolStrip>().Where(t => !(t is SWF.MenuStrip)).SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single().Available);
                // The addition order and the order deleted from the tree (1140) take their occurrences and their consignment with them: the agreement's articles are no longer ordered.
                ChooseFromTreeMenu(tree, additionOrder.StrId, 1140);
                ChooseFromTreeMenu(tree, order.StrId, 1140);
                Assert.Equal(0, Count(project, "SELECT (SELECT count(*) FROM order_occurrence WHERE tender_id=?) + (SELECT count(*) FROM addition_order_occurrence WHERE tender_id=?) + (SELECT count(*) FROM tender_addition_order WHERE tender_id=?) + (SELECT count(*) FROM consignation_equipment WHERE status=?) AS n", nTender, nTender, nTender, "Delivered " + unique));
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)) && tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(agreement.StrId)));
                Assert.Equal("0", ((SWF.ListView)((Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow)view.TabWindow.OccurrenceSplitWindow).ArticleWin.ListView.Surface).Items[0].SubItems[9].Text);
                // The agreement deleted (1140) takes its occurrences with it: an agreement made again on the offer (1159) adds them (1204).
                ChooseFromTreeMenu(tree, agreement.StrId, 1140);
                ChooseFromTreeMenu(tree, "Offer" + nTender + "Supplier" + nSupplier, 1159);
                Assert.NotEqual(agreement.ID, Assert.IsType<Agreement>(tree.GetSelectedLevelItem()).ID);
                agreementPage = ((Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow)view.TabWindow.OccurrenceSplitWindow).ArticleWin;
                WhenDialogOpensTickAll();
                ChooseFromListMenu(agreementPage, 1204);
                Assert.Equal(2, agreementPage.Items.Count);
                // The supplier's file dropped on the offer's page again gives each offered article an alternative (the
                // supplier has its primary), numbered after the article's number, at the file's price; no row fails (no log shown)
                // and no error box is shown (boxes open here; the import's question is answered Yes).
                Assert.True(tree.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Offer" + nTender + "Supplier" + nSupplier)));
                var offerPage = view.TabWindow.OfferedArticleWindow;
                string cLog = null;
                EventHandler onLog = (s, e) =>
                {
                    foreach (SWF.Form f in SWF.Application.OpenForms)
                        if (f.Modal && f.Visible && f.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_FROM_EXCEL")) { AllControls(f).OfType<SWF.Button>().First(b => b.Text == "Yes").PerformClick(); return; }
                        else if (f.Modal && f.Visible) { cLog = f.Text + ": " + string.Join(" ", AllControls(f).OfType<SWF.TextBox>().Select(t => t.Text)); f.Close(); return; }
                };
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                SWF.Application.Idle += onLog;
                try
                {
                    typeof(SWF.Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(offerPage.ListView.Surface,
                        new object[] { new SWF.DragEventArgs(new SWF.DataObject(SWF.DataFormats.FileDrop, new[] { book.FullName }), 0, 0, 0, SWF.DragDropEffects.Copy, SWF.DragDropEffects.Copy) });
                }
                finally { SWF.Application.Idle -= onLog; VulcanVOGUIClasses.Functions.SuppressDialogs = true; }
                Assert.Null(cLog);
                Assert.Equal(new[] { "953.1.A1 8.5", "953.2.A1 9" }, offerPage.Items.Cast<__Usual>().Select(u => (OfferedArticle)__Usual.ToObject(u)).Where(o => o.AlternativeToId != 0)
                    .Select(o => o.TenderArticleNumber + " " + ((double)o.Price).ToString(System.Globalization.CultureInfo.InvariantCulture)).OrderBy(c => c));
                // A template's equipment (the standard room module's list, 1077, saved 1262) of the offered article is one row
                // in the template equipment export with the article's type field, not one per offered article.
                Assert.True(new StandardRoom(0, project) { RoomFunctionNumber = "S" + unique, Name = "Template " + unique }.Save());
                window.OpenStandardRoomWindow();
                var module = (global::StandardRoomWindow)window.GetModule("STANDARDROOM");
                module.Search(unique);
                ((global::StandardRoomSelectorWindow)__Usual.ToObject(module.GetPaneClient(3))).ListView.SelectItem(1);
                OpenTemplateEquipmentList(module, "List " + unique);
                var templateList = (GalteNix.AbstractRoomArticleQuantityWindow)FromSurface(window.Form.ActiveMdiChild);
                AnswerModal(() => ChooseFromListMenu((global::OccurrenceListWindow)__Usual.ToObject(templateList.GetPaneClient(2)), 1077), f => ChooseInChooser(f, "953.2"));
                ClickToolBarItem(templateList, 1262);
                Assert.Single(Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.RoomTemplateEquipment2Excel,
                    x => new Torvoza.Galtenix.Excel.RoomTemplateEquipmentExcelExporter(project, x, project.ArticleInstanceWindowCache), "room_func_no", "article_func_no", "a" + cSpecFlag + "121"), r => r.StartsWith("S" + unique + "|953.2"));
            }
            finally
            {
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Exec(project, "WITH a AS (DELETE FROM tender_addition_order WHERE tender_id=?) DELETE FROM addition_order_occurrence WHERE tender_id=?", nTender, nTender);
                Exec(project, "DELETE FROM tender_announcement WHERE tender_id=?", nTender);
                Exec(project, "WITH c AS (DELETE FROM tender_article_evaluation_matrix_criteria WHERE tender_id=?) DELETE FROM evaluation_matrix WHERE tender_id=?", nTender, nTender);
                Exec(project, "DELETE FROM consignation_equipment WHERE status=?", "Delivered " + unique);
                Exec(project, "DELETE FROM consignation_equipment_status_option WHERE id=?", nStatus);
                Exec(project, "DELETE FROM article_individual WHERE occurrence_id IN (SELECT quantity_id FROM article_room_quantity WHERE room_id=?)", room.ID);
                foreach (string cSql in new[] { "DELETE FROM order_occurrence WHERE tender_id=?", "DELETE FROM tender_order WHERE tender_id=?", "DELETE FROM agreement_occurrence WHERE tender_id=?", "DELETE FROM agreement WHERE tender_id=?", "DELETE FROM price_correction WHERE offered_article_id IN (SELECT offered_article_id FROM offered_article WHERE tender_id=?)", "DELETE FROM offered_article WHERE tender_id=?", "DELETE FROM offer WHERE tender_id=?", "DELETE FROM tender_occurrence WHERE tender_id=?", "DELETE FROM article_room_quantity WHERE article_id IN (SELECT article_id FROM tender_article WHERE tender_id=?)", "DELETE FROM article WHERE article_id IN (SELECT article_id FROM tender_article WHERE tender_id=?)", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Exec(project, cSql, nTender);
                Exec(project, "DELETE FROM supplier_tendergroup_map WHERE tender_group_id=?", nGroup);
                Exec(project, "DELETE FROM supplier_contact WHERE supplier_id=?", nSupplier);
                Exec(project, "DELETE FROM supplier WHERE supplier_id=?", nSupplier);
                Exec(project, "DELETE FROM article_func_structure WHERE level_id=?", nLevel);
                Exec(project, "DELETE FROM equipment_list_type WHERE id=?", nListType);
                foreach (string cTable in new[] { "article_room_quantity_data", "article_field", "article_group_element", "article_group", "article_flag" })
                    Exec(project, "DELETE FROM " + cTable + " WHERE flag_no=?", cSpecFlag);
                Exec(project, "DELETE FROM article_tender_structure WHERE level_id=?", nGroup);
                Exec(project, "DELETE FROM article_std_room_quantity WHERE room_id IN (SELECT id FROM standard_room WHERE room_func_no=?)", "S" + unique);
                Exec(project, "DELETE FROM standard_room WHERE room_func_no=?", "S" + unique);
                Exec(project, "DELETE FROM room WHERE id=?", room.ID);
                Exec(project, "DELETE FROM room_function_structure WHERE id=?", room.Level);
            }
        }
    }
}
