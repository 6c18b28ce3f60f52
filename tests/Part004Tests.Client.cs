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
        private static void Exec(Project project, string cSql, params __Usual[] aValues)
        {
            var q = new SQLQuery(project.Connection, cSql, new __Array(aValues), false);
            Assert.True(q.Success, q.Error?.Message);
            q.Close();
        }

        /// <summary>A room of a new top-level room level of the project.</summary>
        private static Room NewRoom(Project project, string unique)
        {
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save());
            Room room = Room.Create(level);
            room.Name = "Room " + unique;
            Assert.True(room.Save());
            return room;
        }

        /// <summary>A requirement (RFP) and a finish flag cFlag, each with one text field (group 1, element 1, field 1).</summary>
        private static void NewFlag(Project project, string cFlag)
        {
            foreach (string k in new[] { "rfp", "room_surface_treatment" })
            {
                Exec(project, "INSERT INTO " + k + "_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", cFlag);
                Exec(project, "INSERT INTO " + k + "_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", cFlag);
                Exec(project, "INSERT INTO " + k + "_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", cFlag);
                Exec(project, "INSERT INTO " + k + "_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Field','C',1)", cFlag);
            }
        }

        /// <summary>The shell's File menu item of that caption.</summary>
        private static SWF.ToolStripItem ShellMenuItem(global::ProjectWindow window, string cLangKey)
        {
            var oMenu = window.Form.Controls.OfType<SWF.MenuStrip>().Single();
            var oFile = (SWF.ToolStripMenuItem)oMenu.Items[0];
            return oFile.DropDownItems.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang(cLangKey));
        }

        /// <summary>While fnRun runs, a modal dialog (a form shown modally) is given to fnAnswer, which ends it.</summary>
        private static void AnswerModal(System.Action fnRun, System.Action<SWF.Form> fnAnswer)
        {
            var timer = new SWF.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                SWF.Form f = SWF.Application.OpenForms.Cast<SWF.Form>().LastOrDefault(x => x.Modal);
                if (f == null) return;
                timer.Stop();
                fnAnswer(f);
            };
            timer.Start();
            try { fnRun(); } finally { timer.Stop(); timer.Dispose(); }
        }

        /// <summary>
        /// While fnRun runs, the message box it shows is answered by its button cAnswer (the boxes after it answer DialogAnswer, as the
        /// tests' other boxes); returns the box's text (null: none shown).
        /// </summary>
        private static string AnswerMessageBox(System.Action fnRun, string cAnswer)
        {
            string cAsked = null;
            VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            try
            {
                AnswerModal(fnRun, f =>
                {
                    cAsked = (string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                    VulcanVOGUIClasses.Functions.SuppressDialogs = true;
                    AllControls(f).OfType<SWF.Button>().Single(b => b.Text.Replace("&", "") == cAnswer).PerformClick();
                });
            }
            finally { VulcanVOGUIClasses.Functions.SuppressDialogs = true; }
            return cAsked;
        }

        /// <summary>
        /// Return typed into control as the user types it, with Ctrl held when lCtrl: the control gets the keyboard focus
        /// and the X server hands the program the key presses and releases (XSendEvent to the control's window), which
        /// the program then handles.
        /// </summary>
        private static void PressReturn(SWF.Control control, bool lCtrl)
        {
            Assert.True(control.Focus());
            SendKeys(control, lCtrl ? new[] { Tuple.Create(0xffe3, 2), Tuple.Create(0xff0d, 2), Tuple.Create(0xff0d, 3), Tuple.Create(0xffe3, 3) } : new[] { Tuple.Create(0xff0d, 2), Tuple.Create(0xff0d, 3) });
            // the keys handled, Ctrl is released again
            for (int i = 0; i < 10 || (SWF.Control.ModifierKeys != SWF.Keys.None && i < 100); i++)
            {
                System.Threading.Thread.Sleep(20);
                SWF.Application.DoEvents();
            }
        }

        /// <summary>The presses (2) and releases (3) of the keys (keysyms) handed to control's window by the X server (XSendEvent).</summary>
        private static void SendKeys(SWF.Control control, System.Collections.Generic.IEnumerable<Tuple<int, int>> aKeys)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            Assert.NotEqual(IntPtr.Zero, display);
            foreach (var key in aKeys)
            {
                var e = new XKeyEvent { type = key.Item2, display = display, window = control.Handle, keycode = XKeysymToKeycode(display, (IntPtr)key.Item1), same_screen = 1 };
                XSendEvent(display, control.Handle, false, IntPtr.Zero, ref e);
            }
            XCloseDisplay(display);
        }

        /// <summary>
        /// A drag with mouse button 1 as the user makes it, through the X server (XTest): pressed over the first point
        /// (with Ctrl held in ctrlIn, when given, as PressReturn holds it), moved over each further one and let go over
        /// the last (points in screen coordinates); the program handles each step before the next.
        /// </summary>
        /// <summary>Shift pressed (lDown) or let go in control's window (the X server hands it the key, as PressReturn's; XTest's went
        /// to the X focus, which an earlier test's closed window could leave nowhere), waited for until the program sees it.</summary>
        private static void PressShift(SWF.Control control, bool lDown)
        {
            SendKeys(control, new[] { Tuple.Create(0xffe1, lDown ? 2 : 3) });
            for (int i = 0; i < 500 && SWF.Control.ModifierKeys != (lDown ? SWF.Keys.Shift : SWF.Keys.None); i++)
            {
                System.Threading.Thread.Sleep(20);
                SWF.Application.DoEvents();
            }
        }

        private static void DragMouse(params System.Drawing.Point[] aPoints) { DragMouse(null, aPoints); }

        private static void DragMouse(SWF.Control ctrlIn, params System.Drawing.Point[] aPoints)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            Assert.NotEqual(IntPtr.Zero, display);
            var ctrl = new XKeyEvent { display = display, window = ctrlIn == null ? IntPtr.Zero : ctrlIn.Handle, keycode = XKeysymToKeycode(display, (IntPtr)0xffe3), same_screen = 1 };
            for (int i = 0; i <= aPoints.Length; i++)
            {
                if (i < aPoints.Length) XTestFakeMotionEvent(display, -1, aPoints[i].X, aPoints[i].Y, IntPtr.Zero);
                if (i == 0 && ctrlIn != null) { ctrl.type = 2; XSendEvent(display, ctrl.window, false, IntPtr.Zero, ref ctrl); }
                if (i == 0 || i == aPoints.Length) XTestFakeButtonEvent(display, 1, i == 0, IntPtr.Zero);
                if (i == 1 && ctrlIn != null) { ctrl.type = 3; XSendEvent(display, ctrl.window, false, IntPtr.Zero, ref ctrl); }
                XSync(display, false);
                for (int n = 0; n < 10; n++)
                {
                    System.Threading.Thread.Sleep(20);
                    SWF.Application.DoEvents();
                }
            }
            XCloseDisplay(display);
        }

        /// <summary>A click of mouse button 1 through the X server (DragMouse) in the middle of control: on what the user sees there.</summary>
        private static void ClickMouse(SWF.Control control)
        {
            DragMouse(control.PointToScreen(new System.Drawing.Point(control.Width / 2, control.Height / 2)));
        }

        /// <summary>The room tab window's save button clicked through the X server where the user sees it.</summary>
        private static void ClickSave(ixlaVik.RoomTabWindow w)
        {
            ClickMouse(w.Form.Controls.OfType<SWF.Button>().Single(b => b.Text != "\u25BE"));
        }

        /// <summary>
        /// cText (digits, '.', small letters) typed into the focused control as the user types over what it shows: End, a
        /// BackSpace for each character, then the text (SendKeys).
        /// </summary>
        private static void TypeText(SWF.Control control, string cText)
        {
            SendKeys(control, new[] { 0xff57 }.Concat(Enumerable.Repeat(0xff08, control.Text.Length)).Concat(cText.Select(c => (int)c)).SelectMany(k => new[] { Tuple.Create(k, 2), Tuple.Create(k, 3) }));
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(20);
                SWF.Application.DoEvents();
            }
        }

        /// <summary>Where the level's node (scrolled into view) of the room module's level tree is on the screen: its text's start.</summary>
        private static System.Drawing.Point LevelNodeOnScreen(global::RoomViewWindow module, LevelItem level)
        {
            SWF.TreeNode node = ((SWF.TreeView)module.TreeWindow.TreeView.Surface).Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(level.StrId).ToString(), true).Single();
            node.EnsureVisible();
            return node.TreeView.PointToScreen(new System.Drawing.Point(node.Bounds.Left + 5, node.Bounds.Top + node.Bounds.Height / 2));
        }

        /// <summary>The text of the level's node in the room module's level tree.</summary>
        private static string LevelNodeText(global::RoomViewWindow module, LevelItem level)
        {
            return ((SWF.TreeView)module.TreeWindow.TreeView.Surface).Nodes.Find(VulcanRTFuncs.Functions.String2Symbol(level.StrId).ToString(), true).Single().Text;
        }

        [System.Runtime.InteropServices.DllImport("libXtst.so.6")]
        private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, IntPtr delay);
        [System.Runtime.InteropServices.DllImport("libXtst.so.6")]
        private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, IntPtr delay);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern int XSync(IntPtr display, bool discard);

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 192)]
        private struct XKeyEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display, window, root, subwindow, time;
            public int x, y, x_root, y_root;
            public uint state, keycode;
            public int same_screen;
        }

        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>The VO window or control of a WinForms surface.</summary>
        private static object FromSurface(SWF.Control c)
        {
            return typeof(Vulcan.VO.GuiObject).GetMethod("FromSurface", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { c });
        }

        /// <summary>
        /// The chooser (DBItemChooseDialog) f answered as the user answers it: on its search tab cName typed into the search
        /// field (Enter), its row picked in the list, OK.
        /// </summary>
        private static void ChooseInChooser(SWF.Form f, string cName)
        {
            var tabs = AllControls(f).OfType<SWF.TabControl>().Single();
            tabs.SelectedTab = tabs.TabPages["SEARCH"];
            var search = AllControls(tabs.SelectedTab).OfType<SWF.TextBox>().Single();
            search.Text = cName;
            typeof(SWF.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(search, new object[] { new SWF.KeyEventArgs(SWF.Keys.Enter) });
            AllControls(tabs.SelectedTab).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Single(i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == cName)).Selected = true;
            AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
        }

        /// <summary>
        /// A module's advanced search made as the user makes it: fnFind opens its dialog, whose first row's entry cEntry is
        /// chosen; in the field tree that opens the field cField is picked (OK); the operator (its language key) and the
        /// value are given, and OK runs the search.
        /// </summary>
        private static void SearchAdvancedFor(System.Action fnFind, string cEntry, string cField, string cOperatorKey, string cValue)
        {
            Func<string, string> lang = Torvoza.Galtenix.Language.Language.GetLang;
            AnswerModal(fnFind, f =>
            {
                var boxes = AllControls(f).OfType<SWF.ComboBox>().ToArray();
                AnswerModal(() => boxes[0].SelectedIndex = boxes[0].FindStringExact(cEntry), g =>
                {
                    var fields = AllControls(g).OfType<SWF.TreeView>().Single();
                    fields.SelectedNode = fields.Nodes.Cast<SWF.TreeNode>().SelectMany(n => n.Nodes.Cast<SWF.TreeNode>()).SelectMany(n => n.Nodes.Cast<SWF.TreeNode>())
                        .SelectMany(n => n.Nodes.Cast<SWF.TreeNode>()).Single(n => n.Text == cField);
                    AllControls(g).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_OK")).PerformClick();
                });
                boxes[1].SelectedIndex = boxes[1].FindStringExact(lang(cOperatorKey));
                AllControls(f).OfType<SWF.TextBox>().First().Text = cValue;
                AllControls(f).OfType<SWF.Button>().Single(b => b.Text == lang("LANG_OK")).PerformClick();
            });
        }

        /// <summary>The tool bar button of the window's action nAID (its menu's caption) clicked.</summary>
        private static void ClickToolBarItem(Vulcan.VO.Window w, int nAID)
        {
            w.Form.Controls.OfType<SWF.ToolStrip>().Where(t => !(t is SWF.MenuStrip)).SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text == ((Vulcan.VO.Menu)__Usual.ToObject(w.Menu)).HyperLabel(nAID).Caption).PerformClick();
        }

        /// <summary>
        /// The menu bar item of w's menu's action nAID (it shows the action's caption; oSub: of that sub menu of the bar) clicked
        /// through the X server where the user sees it (DragMouse); an item of a sub menu: the sub menu's item on the bar first,
        /// then the item in the drop-down it shows. What the program throws on the click (which would end it) is thrown here.
        /// </summary>
        private static void ClickMenuBarItem(Vulcan.VO.Window w, int nAID, Vulcan.VO.Menu oSub = null)
        {
            var menu = oSub ?? (Vulcan.VO.Menu)__Usual.ToObject(w.Menu);
            var item = ((System.Collections.Generic.Dictionary<int, SWF.ToolStripMenuItem>)typeof(Vulcan.VO.Menu).GetField("_items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu))[nAID];
            Assert.Equal(menu.HyperLabel(nAID).Caption, item.Text);
            Exception oThrown = null;
            System.Threading.ThreadExceptionEventHandler fnThrown = (s, e) => oThrown = oThrown ?? e.Exception;
            SWF.Application.ThreadException += fnThrown;
            try
            {
                // what a window just opened or closed changed under the pointer is handled first: Mono hands it to the bar late, as
                // the pointer's old place, and the click then chose the item there
                for (int n = 0; n < 10; n++)
                {
                    System.Threading.Thread.Sleep(20);
                    SWF.Application.DoEvents();
                }
                // a window behind another is brought forward first, by a click on its caption
                if (w.Form.IsMdiChild && w.Form.MdiParent.ActiveMdiChild != w.Form)
                    DragMouse(w.Form.Parent.PointToScreen(new System.Drawing.Point(w.Form.Left + w.Form.Width / 2, w.Form.Top + 8)));
                foreach (var i in item.Owner is SWF.ToolStripDropDown ? new[] { ((SWF.ToolStripDropDown)item.Owner).OwnerItem, item } : new[] { item })
                {
                    Assert.True(i.Visible, i.Text + " is not shown");
                    DragMouse(i.Owner.PointToScreen(new System.Drawing.Point(i.Bounds.Left + 8, i.Bounds.Top + i.Bounds.Height / 2)));
                }
            }
            finally { SWF.Application.ThreadException -= fnThrown; }
            if (oThrown != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oThrown).Throw();
        }

        /// <summary>The standard room module's equipment button opens list type cList's quantity window (its drop-down's item where the project has several).</summary>
        private static void OpenTemplateEquipmentList(global::StandardRoomWindow module, string cList)
        {
            string cEquipment = Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT");
            var button = module.Form.Controls.OfType<SWF.ToolStrip>().Where(t => !(t is SWF.MenuStrip)).SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text == cEquipment || i.Text == cEquipment + "...");
            button.PerformClick();
            if (button.Text == cEquipment + "...")
                DropDownItems(module).Single(i => i.Text.StartsWith(cList + "\t")).PerformClick();
        }

        /// <summary>The items of the drop-down menus of w's tool bar buttons: the menu its tool bar gives a button's id (__GetButtonDropDownMenu, as the button's click asks).</summary>
        private static System.Collections.Generic.IEnumerable<SWF.ToolStripItem> DropDownItems(Vulcan.VO.Window w)
        {
            var oToolBar = (Vulcan.VO.ToolBar)__Usual.ToObject(w.ToolBar);
            return Enumerable.Range(1, global::Library.Functions.MenuIDCounter).Select(n => __Usual.ToObject(oToolBar.__GetButtonDropDownMenu(new __Usual(oToolBar.Surface.Handle), n)) as Vulcan.VO.Menu)
                .Where(m => m != null).SelectMany(m => m.Items.Cast<SWF.ToolStripItem>()).ToList();
        }

        /// <summary>The page cPage of w's tab control (the first of its tab controls that has that page).</summary>
        private static object TabPage(Vulcan.VO.Window w, string cPage)
        {
            return AllControls(w.Form).OfType<SWF.TabControl>().Select(t => __Usual.ToObject(((Vulcan.VO.TabControl)FromSurface(t)).GetTabPage(new __Symbol(cPage)))).First(o => o != null);
        }

        /// <summary>The control of the row labelled cLabel in parent (a drawer puts it right after its label).</summary>
        private static SWF.Control Beside(SWF.Control parent, string cLabel)
        {
            var label = AllControls(parent).OfType<SWF.Label>().First(l => l.Text == cLabel);
            return label.Parent.Controls[label.Parent.Controls.IndexOf(label) + 1];
        }

        /// <summary>
        /// From the shown project window: a template added in the standard room module gets a requirement and a finish
        /// (its data sheet and surface treatment window) and equipment (its equipment list's new quantity, an article with a
        /// sub-article, which the list shows with its sub-articles; its print's "more options" opens the template equipment
        /// report's option dialog); the room list's
        /// menus give a room that template (requirements 1036, surface treatment 1168, the list type's "Create standard",
        /// each choosing it in the standard room chooser), and the room has all three. The template's dependent rooms
        /// (DependentRFPListWindow) list the room; its requirements menu then offers "derived", not "standard", and
        /// (confirmed) makes them derived. The template's equipment window copies the list of a room (1212). The finish
        /// template list's delete (1182) deletes a finish template.
        /// </summary>
        [Fact]
        public void RoomTakesATemplatesRequirementsFinishesAndEquipment()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8), cFlag = "T" + unique;
            AppData appData;
            Project project = OpenProject("1", out appData);
            Room room = NewRoom(project, unique), other = NewRoom(project, Guid.NewGuid().ToString("N").Substring(0, 8));
            NewFlag(project, cFlag);
            var article = new Article(0, project) { Name = "Article " + unique };
            Assert.True(article.Save());
            var part = new Article(0, project) { Name = "Part " + unique };
            Assert.True(part.Save());
            var sub = article.CreateOccurrence(part, article, null);
            sub.Quantity = 2;
            Assert.True(sub.Save());
            Insert(project, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", "List " + unique);
            appData.InvalidateRFPWindowCache();
            appData.InvalidateRoomSurfaceTreatmentWindowCache();
            foreach (string cPref in new[] { "enable-rds-templates", "enable-room-surface-treatment-templates", "enable-equipment-templates" })
                appData.SetPreferenceValueAsLogic(cPref, true);
            var window = ProjectWindowBehindTheLogin(appData, project);
            VulcanVOGUIClasses.Functions.DialogAnswer = 6;
            try
            {
                window.Show();
                window.OnOpen();
                var oListType = project.RoomPreferencesManager.EquipmentListTypeByName("List " + unique);
                // The equipment template window opens as the first window after the login.
                Func<string, global::TemplateWindow> fnTemplates = cWhat =>
                {
                    window.Form.Controls.OfType<SWF.FlowLayoutPanel>().Single().Controls.OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_TEMPLATES") + " - " + cWhat).PerformClick();
                    return (global::TemplateWindow)FromSurface(window.Form.ActiveMdiChild);
                };
                Assert.IsType<ixlaVik.EquipmentTemplateWindow>(fnTemplates(oListType.Name)).Form.Close();
                window.OpenStandardRoomWindow();
                var module = (global::StandardRoomWindow)window.GetModule("STANDARDROOM");
                module.AddStandardRoom();
                var template = (StandardRoom)((global::StandardRoomSelectorWindow)__Usual.ToObject(module.GetPaneClient(3))).GetSelectedDBRecord();
                module.EditRFP();
                var rds = (global::RoomDynamicTabWindow)FromSurface(window.Form.ActiveMdiChild);
                Func<global::RoomDynamicTabWindow, global::GUIElement> fnNeed = w => (global::GUIElement)__Usual.ToObject(((global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(w.GetPaneClient(1))).GetFlagPage(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0]);
                Func<global::SurfaceTreatmentWindow, global::GUIElement> fnOak = w => (global::GUIElement)__Usual.ToObject(((global::FlatFlagWindow)__Usual.ToObject(w.GetPaneClient(2)))._GetSubWinForFlag(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0]);
                fnNeed(rds).Value = "Need " + unique;
                Assert.True(rds.Save());
                module.EditRoomSurfaceTreatment();
                var finishes = (global::SurfaceTreatmentWindow)FromSurface(window.Form.ActiveMdiChild);
                fnOak(finishes).Value = "Oak " + unique;
                Assert.True(finishes.Save());
                OpenTemplateEquipmentList(module, oListType.Name);
                var quantities = (GalteNix.AbstractRoomArticleQuantityWindow)FromSurface(window.Form.ActiveMdiChild);
                AnswerModal(() => ClickToolBarItem(quantities, 1077), f => ChooseInChooser(f, article.Name));
                ClickToolBarItem(quantities, 1262);
                // saved, the equipment window reloads the template's row; reopened, its data sheet and finishes show their values
                Assert.Single(AllControls(window.Form.ActiveMdiChild).OfType<SWF.ListView>().Single().Items);
                // its print drop-down's "more options" (1090) opens the option dialog of the built-in template equipment report
                string cReport = null;
                quantities.Form.Controls.OfType<SWF.ToolStrip>().Where(t => !(t is SWF.MenuStrip)).SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_REPORTS")).PerformClick();
                AnswerModal(() => DropDownItems(quantities).Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_MORE_OPTIONS")).PerformClick(), f => { cReport = f.Text; f.Close(); });
                Assert.Equal("Template equipment", cReport);
                // the template's equipment lists the quantity column (ArticleQuantityWindow's default columns) with the row's quantity
                var eqView = AllControls(window.Form.ActiveMdiChild).OfType<SWF.ListView>().Single();
                int nQuantityColumn = eqView.Columns.Cast<SWF.ColumnHeader>().Single(c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY") + ":").Index;
                Assert.Equal(((ArticleOccurrence)__Usual.ToObject(quantities.OccurrenceObjects[0])).Quantity.ToString(), eqView.Items[0].SubItems[nQuantityColumn].Text);
                // with its sub-articles shown, the window lists the article's sub-article too
                var subArticles = AllControls(window.Form.ActiveMdiChild).OfType<SWF.CheckBox>().Single(c => c.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLES"));
                subArticles.Checked = true;
                Assert.Contains(AllControls(window.Form.ActiveMdiChild).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>(), i => i.SubItems.Cast<SWF.ListViewItem.ListViewSubItem>().Any(c => c.Text == "Part " + unique));
                // unticked again: the choice is the user's preference, which the closed project window keeps in the registry
                subArticles.Checked = false;
                module.EditRFPNewWindow();
                Assert.Equal("Need " + unique, (string)fnNeed((global::RoomDynamicTabWindow)FromSurface(window.Form.ActiveMdiChild)).Value);
                module.EditRoomSurfaceTreatment();
                Assert.Equal("Oak " + unique, (string)fnOak((global::SurfaceTreatmentWindow)FromSurface(window.Form.ActiveMdiChild)).Value);
                window.OpenRoomViewWindow();
                var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                list.Search(unique);
                list.ListView.SelectItem(1);
                var menu = (global::_Menu)list.ListView.ContextMenu;
                // Item nItem of the room menu's sub menu cCaption, as the menu and then the sub menu open.
                Func<string, int, SWF.ToolStripItem> fnItem = (cCaption, nItem) =>
                {
                    list.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                    var sub = menu.Items.OfType<SWF.ToolStripMenuItem>().Single(i => i.Text == cCaption);
                    sub.DropDown.Show(0, 0);
                    sub.DropDown.Close();
                    return sub.DropDownItems[nItem];
                };
                string cRfp = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP");
                // The standard room chooser of the next "Create standard" answered: the template's row picked, OK.
                Action<StandardRoom> fnChooseStandard = oTemplate => WhenDialogOpens(f =>
                {
                    AllControls(f).OfType<SWF.ListView>().Single().Items.Cast<SWF.ListViewItem>().Single(r => r.SubItems[2].Text == oTemplate.ID.ToString()).Selected = true;
                    AllControls(f).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                foreach (string cMenu in new[] { cRfp, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), oListType.Name })
                {
                    fnChooseStandard(template);
                    fnItem(cMenu, 1).PerformClick();
                }
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM get_rfp2(?) WHERE text_data=?", room.ID, "Need " + unique));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM get_room_surface_treatment(?) WHERE text_data=?", room.ID, "Oak " + unique));
                Assert.Equal(article.ID, ((ArticleOccurrence)__Usual.ToObject(room.GetArticleOccurrences(true, null, oListType)[0])).Article.ID);
                var dependents = new global::DependentRFPListWindow(new __Usual(window), new __Usual(project));
                dependents.ChangeRoom(template);
                Assert.Equal(room.ID, ((Room)__Usual.ToObject(dependents.Items.Cast<__Usual>().Single())).ID);
                Assert.False(fnItem(cRfp, 1).Enabled);
                fnItem(cRfp, 2).PerformClick();
                Assert.Equal(3, Count(project, "SELECT rfp_type AS n FROM room WHERE id=?", room.ID));
                // The preferences on, the shell's welcome menu opens each template window; its list's add
                // (1128, 1181, 1137) lists a new template, whose requirement, finish or equipment set in the pane is saved.
                StandardRoom finishTemplate = null;
                foreach (int nAdd in new[] { 1128, 1181, 1137 })
                {
                    string cWhat = nAdd == 1128 ? cRfp : nAdd == 1181 ? Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT") : oListType.Name;
                    window.Form.Controls.OfType<SWF.FlowLayoutPanel>().Single().Controls.OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_TEMPLATES") + " - " + cWhat).PerformClick();
                    var templates = (global::TemplateWindow)FromSurface(window.Form.ActiveMdiChild);
                    var selector = (global::TemplateSelectorWindow)__Usual.ToObject(templates.GetPaneClient(1));
                    ChooseFromListMenu(selector, nAdd);
                    var added = (StandardRoom)selector.GetSelectedDBRecord();
                    if (nAdd == 1181)
                        finishTemplate = added;
                    Assert.Contains(((SWF.ListView)selector.ListView.Surface).Items.Cast<SWF.ListViewItem>(), i => i.Text == added.RoomFunctionNumber);
                    object pane = __Usual.ToObject(templates.GetPaneClient(2));
                    if (nAdd == 1128)
                        fnNeed((global::RoomDynamicTabWindow)pane).Value = "Need " + unique;
                    else if (nAdd == 1181)
                        fnOak((global::SurfaceTreatmentWindow)pane).Value = "Oak " + unique;
                    else
                        AnswerModal(() => ClickToolBarItem((Vulcan.VO.Window)pane, 1077), f => ChooseInChooser(f, article.Name));
                    ClickToolBarItem((Vulcan.VO.Window)pane, nAdd == 1137 ? 1262 : 1053);
                    string cTable = nAdd == 1128 ? "rfp_data_std_room WHERE room=? AND text_data=?" : nAdd == 1181 ? "room_surface_treatment_data_std_room WHERE room=? AND text_data=?" : "article_std_room_quantity WHERE room_id=? AND article_id=?";
                    Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM " + cTable, added.ID, nAdd == 1128 ? new __Usual("Need " + unique) : nAdd == 1181 ? new __Usual("Oak " + unique) : new __Usual(article.ID)));
                }
                // Reopened, each template window lists the templates saved before it opens.
                foreach (string[] kind in new[] { new[] { "RFPTEMPLATES", cRfp, "R" }, new[] { "RSTTEMPLATES", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), "S" }, new[] { "EQUIPMENTTEMPLATES" + oListType.Id, oListType.Name, "E" } })
                {
                    window.GetModule(kind[0]).Form.Close();
                    var reopened = (global::TemplateSelectorWindow)__Usual.ToObject(fnTemplates(kind[1]).GetPaneClient(1));
                    Assert.Equal(Count(project, "SELECT count(*) AS n FROM standard_room WHERE template_type=? AND (template_type<>'E' OR equipment_list_type_id=?)", kind[2], oListType.Id), ((SWF.ListView)reopened.ListView.Surface).Items.Count);
                }
                // The equipment template list's menu renames a template (1163: code and name), offers its copy
                // (1383: CopyTemplate tells a failed copy in WPF message boxes, so under Mono it stops at PresentationFramework),
                // shows its dependent rooms (1126) and deletes it (1138).
                var eqTemplates = (global::TemplateWindow)FromSurface(window.Form.ActiveMdiChild);
                var eqList = (global::TemplateSelectorWindow)__Usual.ToObject(eqTemplates.GetPaneClient(1));
                var eqRows = ((SWF.ListView)eqList.ListView.Surface).Items;
                eqRows[0].Selected = true;
                var eqTemplate = (StandardRoom)eqList.GetSelectedDBRecord();
                AnswerNextDialog("X" + unique, "Renamed " + unique);
                ChooseFromListMenu(eqList, 1163);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM standard_room WHERE id=? AND room_func_no=? AND name=?", eqTemplate.ID, "X" + unique, "Renamed " + unique));
                Assert.Contains("PresentationFramework", Assert.Throws<System.IO.FileNotFoundException>(() => ChooseFromListMenu(eqList, 1383)).Message);
                // another room takes the template through the list type's "Create standard", whose chooser offers the templates
                list.Search(other.Name);
                list.ListView.SelectItem(1);
                fnChooseStandard(eqTemplate);
                fnItem(oListType.Name, 1).PerformClick();
                // the list's menu bar: its rooms (1126), grayed with no template chosen, open nothing; the template chosen, they open
                eqRows.Cast<SWF.ListViewItem>().Single(i => i.Text == "X" + unique).Selected = false;
                ClickMenuBarItem(eqList, 1126);
                Assert.IsNotType<global::DependentEquipmentListWindow>(FromSurface(window.Form.ActiveMdiChild));
                eqRows.Cast<SWF.ListViewItem>().Single(i => i.Text == "X" + unique).Selected = true;
                ClickMenuBarItem(eqList, 1126);
                var eqDependents = (global::DependentEquipmentListWindow)FromSurface(window.Form.ActiveMdiChild);
                Assert.EndsWith("X" + unique + " - Renamed " + unique, eqDependents.Caption);
                Assert.Equal(other.ID, ((Room)__Usual.ToObject(eqDependents.Items.Cast<__Usual>().Single())).ID);
                eqDependents.Form.Close();
                eqRows.Cast<SWF.ListViewItem>().Single(i => i.Text == "X" + unique).Selected = true;
                ChooseFromListMenu(eqList, 1138);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM standard_room WHERE id=?", eqTemplate.ID));
                Assert.Empty(eqRows);
                // The first template's equipment window's "copy equipment from room" (1212, its tool bar's copy drop-down)
                // makes the template's list the one the room chosen shows.
                Assert.True(other.CreateUniqueEquipment(oListType));
                var parts = (RoomArticleOccurrence)other.CreateOccurrence(part, other, oListType);
                parts.Quantity = 3;
                Assert.True(parts.Save());
                quantities.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.Text.EndsWith("...")).PerformClick();
                AnswerModal(() => DropDownItems(quantities).Single(i => i.Text == ((Vulcan.VO.Menu)__Usual.ToObject(quantities.Menu)).HyperLabel(1212).Caption).PerformClick(), f => ChooseInChooser(f, other.Name));
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_std_room_quantity WHERE room_id=? AND article_id=? AND quantity=3", template.ID, part.ID));
                // The finish template list's delete (1182) deletes its template.
                var rstList = (global::TemplateSelectorWindow)__Usual.ToObject(((global::TemplateWindow)window.GetModule("RSTTEMPLATES")).GetPaneClient(1));
                ((SWF.ListView)rstList.ListView.Surface).Items.Cast<SWF.ListViewItem>().Single(i => i.Text == finishTemplate.RoomFunctionNumber).Selected = true;
                ChooseFromListMenu(rstList, 1182);
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM standard_room WHERE id=?", finishTemplate.ID));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                foreach (string k in new[] { "rfp", "room_surface_treatment" })
                    foreach (string t in new[] { "_field", "_group_element", "_group", "_flag" })
                        Exec(project, "DELETE FROM " + k + t + " WHERE flag_no=?", cFlag);
            }
        }

        /// <summary>
        /// A room's finishes, changed in the surface treatment window that the shown room list's "Open..." drop-down
        /// opens (1166, EditRoomSurfaceTreatment) and saved with its tool bar, are shown again when the window opens anew; a
        /// day picked in its tool bar's date picker shows the finishes of that day; its Next shows the list's next room.
        /// The File menu's finishes import finds the room by its function number (a finish's header: its label).
        /// </summary>
        [Fact]
        public void RoomFinishesAreSavedAndShownAgain()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            AppData appData;
            Project project = OpenProject("1", out appData);
            Room room = NewRoom(project, unique);
            string cFlag = "S" + unique;
            Exec(project, "INSERT INTO room_surface_treatment_flag (flag_no, name, flag_position) VALUES (?,'Flag',1)", cFlag);
            Exec(project, "INSERT INTO room_surface_treatment_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1',?,1,1)", cFlag, cFlag);
            Exec(project, "INSERT INTO room_surface_treatment_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", cFlag);
            Exec(project, "INSERT INTO room_surface_treatment_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Floor','C',1)", cFlag);
            room.CreateUniqueRoomSurfaceTreatment();
            Exec(project, "INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, text_data) VALUES (?,?,'1','1','1','Pine')", room.ID, cFlag);
            // Pine was entered yesterday.
            Exec(project, "UPDATE log_room_surface_treatment_data_room SET time = time - interval '1 day' WHERE room=?", room.ID);
            appData.InvalidateRoomSurfaceTreatmentWindowCache();
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.Show();
                window.OnOpen();
                window.OpenRoomViewWindow();
                var list = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                list.Search(unique);
                list.ListView.SelectItem(1);
                string cOpenWith = ((Vulcan.VO.Menu)__Usual.ToObject(list.Menu)).HyperLabel(1166).Caption;
                Func<global::SurfaceTreatmentWindow> fnOpen = () =>
                {
                    list.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.OfType<SWF.ToolStripButton>()).Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OPEN") + "...").PerformClick();
                    DropDownItems(list).Single(i => i.Text == cOpenWith).PerformClick();
                    return (global::SurfaceTreatmentWindow)FromSurface(window.Form.ActiveMdiChild);
                };
                Func<global::SurfaceTreatmentWindow, global::GUIElement> fnField = w => (global::GUIElement)__Usual.ToObject(
                    ((global::FlatFlagWindow)__Usual.ToObject(w.GetPaneClient(2)))._GetSubWinForFlag(cFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0]);
                var finishes = fnOpen();
                Assert.Equal("Pine", (string)fnField(finishes).Value);
                fnField(finishes).Value = "Oak " + unique;
                finishes.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.ToolTipText == ((Vulcan.VO.Menu)__Usual.ToObject(finishes.Menu)).HyperLabel(1053).Caption).PerformClick();
                // After the Save the pane shows one picture panel and its first field in view, as when it opened.
                var pane = ((global::FlatFlagWindow)__Usual.ToObject(finishes.GetPaneClient(2))).Form;
                Assert.Equal(1, pane.Controls.OfType<SWF.Form>().Count(f => f.Visible && FromSurface(f) is global::FlatPictureWindow));
                var first = AllControls(pane).OfType<SWF.TextBox>().First(c => c.Visible);
                Assert.True(pane.ClientRectangle.Contains(pane.RectangleToClient(first.RectangleToScreen(first.ClientRectangle))));
                finishes.Form.Close();
                finishes = fnOpen();
                Assert.Equal("Oak " + unique, (string)fnField(finishes).Value);
                // A typed value brings the save question on close: Cancel keeps the window, No drops the value, Yes stores it.
                foreach (string cAnswer in new[] { "Cancel", "No", "Yes" })
                {
                    fnField(finishes).Value = cAnswer + " " + unique;
                    string cAsked = AnswerMessageBox(() => finishes.Form.Close(), cAnswer);
                    Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), cAsked);
                    Assert.Equal(cAnswer == "Cancel", finishes.Form.Visible);
                    if (cAnswer != "Cancel")
                        Assert.Equal(cAnswer == "Yes" ? "Yes " + unique : "Oak " + unique, (string)fnField(finishes = fnOpen()).Value);
                }
                // The tool bar's Save saves once.
                var once = new SavesCounted(window, project);
                once.Load(room, false);
                once.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.ToolTipText == ((Vulcan.VO.Menu)__Usual.ToObject(once.Menu)).HyperLabel(1053).Caption).PerformClick();
                Assert.Equal(1, once.nSaves);
                // The user picks yesterday in the tool bar's date picker: the window shows the finishes of that day.
                finishes.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.OfType<SWF.ToolStripControlHost>()).Select(h => h.Control).OfType<SWF.DateTimePicker>().Single().Value = DateTime.Today.AddDays(-1);
                Assert.Equal("Pine", (string)fnField(finishes).Value);
                string cFile = WriteExcelFile(new[,] { { Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), "Flag - " + cFlag + " - Element - Floor" } }, new object[,] { { room.RoomFunctionNumber, "Birch " + unique } });
                bool lImported = false;
                AnswerModal(() => ShellMenuItem(window, "LANG_IMPORT_FINISHES_FOR_ROOM_FROM_EXCEL").PerformClick(), f =>
                {
                    var dialog = (global::Torvoza.Galtenix.Import.FinishesForRoomExcelImporterDialog)FromSurface(f);
                    lImported = dialog.LoadFile(cFile) && dialog.DoActions();
                    f.Close();
                });
                System.IO.File.Delete(cFile);
                Assert.True(lImported);
                Assert.Equal("Birch " + unique, (string)fnField(fnOpen()).Value);
                // With another listed room that has requirements and finishes, the window's Next shows the list's next room.
                Room other = NewRoom(project, "B" + unique);
                other.CreateUniqueRoomSurfaceTreatment();
                foreach (Room r in new[] { room, other })
                    r.CreateUniqueRFP();
                list.Search(unique);
                list.ListView.SelectItem(1);
                finishes = fnOpen();
                finishes.Form.Controls.OfType<SWF.ToolStrip>().SelectMany(t => t.Items.Cast<SWF.ToolStripItem>()).Single(i => i.ToolTipText == Torvoza.Galtenix.Language.Language.GetLang("LANG_NEXT")).PerformClick();
                Assert.EndsWith(" - " + ((SWF.ListView)list.ListView.Surface).Items[1].Text, finishes.Caption);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
            }
        }
        private class SavesCounted : global::RoomSurfaceTreatmentWindow
        {
            public int nSaves;
            public SavesCounted(Vulcan.VO.Window oOwner, Project oProject) : base(oOwner, oProject) { }
            public override bool Save(params __Usual[] o) { nSaves++; return base.Save(o); }
        }

        /// <summary>
        /// From the shown project window, through the existing equipment module's menu: add (1148) makes an item in
        /// its dialog (named, its article chosen, OK), the Excel import (1143) saves the rows of a sheet (its supplier and
        /// registration number as text), open (1149) gives
        /// the item the room that plans its article (the dialog's room button); a search lists the item by its name. The item loads again
        /// (ExistingArticle.LoadFromDB) with its room. Its model typed into through the X server and the dialog closed by its close
        /// box: asked, Yes stores it; untouched, nothing asks.
        /// </summary>
        [Fact]
        public void ExistingItemAssignedToARoomLoadsAgain()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            AppData appData;
            Project project = OpenProject("1", out appData);
            Room room = NewRoom(project, unique);
            var article = new Article(0, project) { Name = "Chair " + unique };
            Assert.True(article.Save());
            Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 1) RETURNING quantity_id AS id", article.ID, room.ID);
            string cFile = WriteExcelFile(new[,] { { Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"),
                Torvoza.Galtenix.Language.Language.GetLang("LANG_REGISTRATION_NO"), Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE") } }, new object[,] { { "Imported " + unique, "M1", "Supplier " + unique, "R-" + unique, 12.5 } });
            var window = ProjectWindowBehindTheLogin(appData, project);
            var aDialogs = new System.Collections.Generic.List<SWF.Form>();
            // A dialog's own OK (the item's detail page in it has one of its own).
            Func<SWF.Form, SWF.Button> fnOK = f => { aDialogs.Add(f); return f.Controls.OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")); };
            try
            {
                window.OnOpen();
                window.OpenExistingEquipmentView();
                var view = (Torvoza.Galtenix.ExistingEquipmentView)window.GetModule("EXISTINGEQUIPMENT");
                // Add (1148) lists a new item; open (1149) edits it in its dialog, whose OK saves it.
                ChooseFromListMenu(view, 1148);
                Assert.True(((ExistingArticle)view.GetSelectedDBRecord()).IsNew);
                AnswerModal(() => ChooseFromListMenu(view, 1149), f =>
                {
                    AllControls(f).OfType<SWF.TextBox>().First().Text = "Item " + unique;
                    AnswerModal(() => AllControls(f).OfType<SWF.Button>().First(b => b.Text == "...").PerformClick(), f2 => ChooseInChooser(f2, article.Name));
                    fnOK(f).PerformClick();
                });
                int nId = Count(project, "SELECT id AS n FROM article_existing_equipment WHERE article_name=? AND article_id=?", "Item " + unique, article.ID);
                Assert.Equal(nId, view.GetSelectedDBRecord().ID);
                bool lImported = false;
                AnswerModal(() => ChooseFromListMenu(view, 1143), f =>
                {
                    var dialog = (global::ExistingArticleExcelImporterDialog)FromSurface(f);
                    lImported = dialog.LoadFile(cFile) && dialog.DoActions();
                    f.Close();
                });
                Assert.True(lImported);
                // the supplier and registration number as typed (text), the value with its decimals
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_existing_equipment WHERE article_name=? AND article_model='M1' AND supplier=? AND registration_no=? AND value=12.5", "Imported " + unique, "Supplier " + unique, "R-" + unique));
                view.Search("Item " + unique);
                Assert.Equal("Item " + unique, ((SWF.ListView)view.ListView.Surface).Items[0].Text);
                view.ListView.SelectItem(1);
                AnswerModal(() => ChooseFromListMenu(view, 1149), f =>
                {
                    AnswerModal(() => AllControls(f).OfType<SWF.Button>().Last(b => b.Text == "...").PerformClick(), f2 =>
                    {
                        AllControls(f2).OfType<SWF.ListView>().Single().Items[0].Selected = true;
                        fnOK(f2).PerformClick();
                    });
                    fnOK(f).PerformClick();
                });
                var item = new ExistingArticle(new __Usual(project), nId);
                Assert.True(item.LoadFromDB());
                Assert.Equal(room.ID, item.Room.ID);
                // Open (1149) again, its model typed into through the X server, the dialog closed by its close box: asked, Yes stores
                // it; opened again and closed untouched, nothing asks; typed into and ended by its Cancel, clicked: nothing asks, the
                // model is dropped.
                foreach (string cModel in new[] { "m2", null, "m3" })
                {
                    string cAsked = "";
                    AnswerModal(() => ChooseFromListMenu(view, 1149), f =>
                    {
                        aDialogs.Add(f);
                        var model = Beside(f, Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL"));
                        if (cModel != null)
                        {
                            ClickMouse(model);
                            TypeText(model, cModel);
                        }
                        if (cModel != "m3")
                            cAsked = AnswerMessageBox(() => f.Close(), "Yes");
                        else
                        {
                            // a question would be answered by DialogAnswer, which keeps the dialog open: then it is closed (No)
                            ClickMouse(f.Controls.OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL")));
                            cAsked = f.Visible ? AnswerMessageBox(() => f.Close(), "No") : null;
                        }
                    });
                    Assert.Equal(cModel == "m2" ? Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES") : null, cAsked);
                }
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM article_existing_equipment WHERE id=? AND article_model='m2'", nId));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                // The dialogs and the item windows shown in them are disposed now (not by the finalizer at exit).
                foreach (SWF.Form f in aDialogs.SelectMany(f => f.OwnedForms.Concat(new[] { f })).ToArray())
                    f.Dispose();
                Exec(project, "DELETE FROM article_existing_equipment WHERE article_name IN (?, ?)", "Item " + unique, "Imported " + unique);
                Exec(project, "DELETE FROM article_room_quantity WHERE article_id=?", article.ID);
                Exec(project, "DELETE FROM article WHERE article_id=?", article.ID);
                System.IO.File.Delete(cFile);
            }
        }

        /// <summary>
        /// The language chosen in the user's preferences, which the shell's File menu opens (AppControl.EditAppPrefs,
        /// AppPrefsDialog, its languages as the control's constructor lists them before its WPF login), becomes the culture.
        /// Closing the project window asks first unless "Confirm on exit" is unticked; the closed window stores the preferences.
        /// </summary>
        [Fact]
        public void ShellMenuPreferencesSetTheChosenLanguage()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            ixlaVik.GaltenixAppControl control;
            var window = ProjectWindowBehindTheLogin(appData, project, out control);
            var oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // The constructor lists the languages and sets the start-up language; its WPF login stops it here.
                try { typeof(ProjectLibrary.AppControl).GetConstructors()[0].Invoke(control, new object[] { new __Usual[0] }); } catch (System.Reflection.TargetInvocationException) { }
                window.OnOpen();
                window.Show();
                // Closing the window asks first while "Confirm on exit" is ticked; No keeps it open.
                VulcanVOGUIClasses.Functions.DialogAnswer = 7;
                window.Form.Close();
                Assert.False(window.Form.IsDisposed);
                AnswerModal(() => ShellMenuItem(window, "LANG_PREFERENCES").PerformClick(), f =>
                {
                    var combo = AllControls(f).OfType<SWF.ComboBox>().Single();
                    combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => combo.GetItemText(o) == "English (United Kingdom)");
                    var confirm = AllControls(f).OfType<SWF.CheckBox>().First();
                    Assert.True(confirm.Checked);
                    confirm.Checked = false;
                    AllControls(f).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                Assert.Equal("en-GB", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                // Unticked, the window closes without a question and its close stores the preferences: the next start reads them.
                window.Form.Close();
                Assert.True(window.Form.IsDisposed);
                AppData nextStart;
                OpenProject("1", out nextStart);
                Assert.Equal("en-GB", nextStart.GetPreferenceValue("Language"));
                Assert.Equal("1", nextStart.GetPreferenceValue("NoConfirmOnExit"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = oCulture;
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                foreach (string cValue in new[] { "SkipAddRoomVerification", "Language", "NoConfirmOnExit" })
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\galteNix").DeleteValue(cValue, false);
            }
        }

        /// <summary>
        /// The room's requirements are typed into its data sheet; the shell's File menu opens the rule list; a rule made
        /// in the rule edit window its menu's New opens (the two
        /// fields double clicked in its field pickers, operator, severity, OK) is listed with its requirement and article fields, and
        /// later child windows keep working: running it from the list (Return on its row, its run dialog answered "underprogrammed") opens the run window over all rooms,
        /// which lists the room whose requirement the equipment does not meet; that row's menu opens the room's requirements.
        /// A rule of a yes/no requirement run so lists the room whose requirement is yes; run "overprogrammed", the room once
        /// its equipment (an article whose count is typed into its article window) exceeds the yes, not a room with neither
        /// requirement nor equipment.
        /// A second rule made with New and selected is deleted by the menu's Delete.
        /// </summary>
        [Fact]
        public void RuleListOpensFromTheShellAndItsRunListsTheBreakingRoom()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            string cRfpFlag = "RR" + unique, cArticleFlag = "AR" + unique, cRfpYesNo = "RL" + unique;
            AppData appData;
            Project project = OpenProject("1", out appData);
            foreach (var pair in new[] { new[] { "rfp", cRfpFlag }, new[] { "article", cArticleFlag }, new[] { "rfp", cRfpYesNo } })
            {
                Exec(project, "INSERT INTO " + pair[0] + "_flag (flag_no, name, flag_position) VALUES (?,?,1)", pair[1], pair[1]);
                Exec(project, "INSERT INTO " + pair[0] + "_group (flag_no, group_no, group_label, pos_row, pos_column) VALUES (?,'1','Group',1,1)", pair[1]);
                Exec(project, "INSERT INTO " + pair[0] + "_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position) VALUES (?,'1','1','Element',1)", pair[1]);
                Exec(project, "INSERT INTO " + pair[0] + "_field (flag_no, group_no, group_element_no, field_no, field_label, type, field_position) VALUES (?,'1','1','1','Count','N',1)", pair[1]);
            }
            // The article's field a type field (its picker lists the article type fields).
            Exec(project, "UPDATE article_group_element SET element_type='T' WHERE flag_no=?", cArticleFlag);
            // A yes/no requirement field besides, and an equipment list type.
            Exec(project, "UPDATE rfp_field SET type='l' WHERE flag_no=?", cRfpYesNo);
            Exec(project, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1)", "List " + unique);
            Room room = NewRoom(project, unique);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.Show();
                window.OnOpen();
                // The room's requirements, 2 and yes, typed into its data sheet (the room list's command, its making agreed to) and saved.
                window.OpenRoomViewWindow();
                var roomList = ((global::RoomViewWindow)window.GetModule("ROOMVIEW")).RoomListWindow;
                roomList.Search(unique);
                Assert.NotEqual(IntPtr.Zero, roomList.ListView.Surface.Handle);
                roomList.ListView.SelectItem(1);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                roomList.EditRFP();
                var rds = window.Form.MdiChildren.Select(FromSurface).OfType<global::RFPWindow>().Single();
                var sheet = (global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(rds.GetPaneClient(1));
                ((global::GUIElement)__Usual.ToObject(sheet.GetFlagPage(cRfpFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = 2;
                ((global::GUIElement)__Usual.ToObject(sheet.GetFlagPage(cRfpYesNo).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = true;
                AllControls(sheet.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE")).PerformClick();
                rds.Form.Close();
                // The room export (as the export wizard's Generate runs it) writes the yes/no requirement as yes/no, not as text.
                Assert.Contains("Room " + unique + "|True", Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.Room2Excel,
                    x => new Torvoza.Galtenix.Excel.RoomExcelExporter(project, x, project.RFPWindowCache), "room_name", "f" + cRfpYesNo + "111"));
                ShellMenuItem(window, "LANG_RULE").PerformClick();
                var list = Assert.IsType<global::IntegrityRuleListWindow>(window.GetModule("INTEGRITYRULES"));
                var rows = (SWF.ListView)list.ListView.Surface;
                // The list's menu item of that caption (its right click menu).
                Func<string, SWF.ToolStripItem> fnMenuItem = cLangKey => ((global::_Menu)list.ListView.ContextMenu).Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang(cLangKey));
                // A rule made with the menu's New: in its edit window a field double clicked in each picker
                // (RFPFieldTreeWindowBoolAndNumAndRadio, ArticleFieldTreeWindowBoolAndNumAndRadio), the operator and severity 1, OK.
                Action<string, string> fnNewRuleOf = (cRfp, cOperator) =>
                {
                    fnMenuItem("LANG_NEW").PerformClick();
                    var edit = window.Form.MdiChildren.Select(FromSurface).OfType<global::IntegretyRuleEditWindow>().Single();
                    var trees = AllControls(edit.Form).OfType<SWF.TreeView>().ToList();
                    foreach (var pick in new[] { Tuple.Create(trees[0], cRfp), Tuple.Create(trees[1], cArticleFlag) })
                    {
                        var node = pick.Item1.Nodes.Cast<SWF.TreeNode>().Single(n => ((FlagCache)__Usual.ToObject(((Vulcan.VO.TreeViewItem)n.Tag).Value)).FlagNo == pick.Item2).Nodes[0].Nodes[0].Nodes[0];
                        pick.Item1.SelectedNode = node;
                        typeof(SWF.TreeView).GetMethod("OnNodeMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(pick.Item1, new object[] { new SWF.TreeNodeMouseClickEventArgs(node, SWF.MouseButtons.Left, 2, 0, 0) });
                    }
                    foreach (string cChoice in new[] { cOperator, "1" }.Where(c => c != null))
                        AllControls(edit.Form).OfType<SWF.ComboBox>().Single(c => c.Items.Contains(cChoice)).SelectedItem = cChoice;
                    AllControls(edit.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                };
                Action<string> fnNewRule = cOperator => fnNewRuleOf(cRfpFlag, cOperator);
                fnNewRule(">=");
                // The rule's row shows its requirement and article fields (the query's columns), not one "Name" column.
                var row = rows.Items.Cast<SWF.ListViewItem>().Single(i => i.SubItems[0].Text == cRfpFlag + " - Group - Element - Count");
                Assert.Equal(cArticleFlag + " - Group - Element - Count", row.SubItems[1].Text);
                row.Selected = true;
                string cUnder = Torvoza.Galtenix.Language.Language.GetLang("LANG_UNDERPROGRAMMED");
                // Return on the selected row opens its run dialog.
                AnswerModal(() => PressReturn(list.ListView.Surface, false), f => f.Controls.OfType<SWF.Button>().Single(b => b.Text == cUnder).PerformClick());
                var run = window.Form.MdiChildren.Select(FromSurface).OfType<global::RuleRunWindow>().Single();
                // Its rows show the rooms under room_id.
                Assert.Contains(((SWF.ListView)run.ListView.Surface).Items.Cast<SWF.ListViewItem>(), i => i.SubItems[0].Text == room.ID.ToString());
                // The run row's menu (built for the row as it opens; its items lie past the action ids, whose labels the window
                // reads a cargo from) opens the room's requirements, made for the room as the user answers yes.
                ((SWF.ListView)run.ListView.Surface).Items.Cast<SWF.ListViewItem>().First(i => i.SubItems[0].Text == room.ID.ToString()).Selected = true;
                var runMenu = (global::_Menu)run.ListView.ContextMenu;
                run.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(runMenu) });
                var aBefore = window.Form.MdiChildren;
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                runMenu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP")).PerformClick();
                Assert.Equal(room.ID, Assert.IsType<global::RFPWindow>(FromSurface(window.Form.MdiChildren.Except(aBefore).Single())).Room.ID);
                // A rule of the yes/no requirement (its count-down ticked, no operator) run the same way lists the room, whose
                // requirement is yes and which has no such equipment.
                fnNewRuleOf(cRfpYesNo, null);
                rows.SelectedItems.Clear();
                rows.Items.Cast<SWF.ListViewItem>().Single(i => i.SubItems[0].Text == cRfpYesNo + " - Group - Element - Count").Selected = true;
                aBefore = window.Form.MdiChildren;
                AnswerModal(() => PressReturn(list.ListView.Surface, false), f => f.Controls.OfType<SWF.Button>().Single(b => b.Text == cUnder).PerformClick());
                var runYesNo = window.Form.MdiChildren.Except(aBefore).Select(FromSurface).OfType<global::RuleRunWindow>().Single();
                Assert.Contains(((SWF.ListView)runYesNo.ListView.Surface).Items.Cast<SWF.ListViewItem>(), i => i.SubItems[0].Text == room.ID.ToString());
                // Run "overprogrammed", it lists the room once it has more equipment than its yes (a new article of a new
                // article level, its count typed into its window and saved as 2), and leaves out a room with neither the
                // requirement nor the equipment.
                // The article module's tree menu makes the level (1054, number and name in its dialog), its tool bar's
                // new-article button the article, named in its window.
                window.OpenArticleViewWindow();
                var view = (global::ArticleViewWindow)window.GetModule("ARTICLEVIEW");
                AnswerNextDialog("1", "Level " + unique);
                ChooseFromTreeMenu((global::ArticleLevelTreeWindow)__Usual.ToObject(view.GetPaneClient(1)), "ArtcleRootItem", 1054);
                ((SWF.ToolStrip)((Vulcan.VO.ToolBar)__Usual.ToObject(view.ToolBar)).Surface).Items.OfType<SWF.ToolStripSplitButton>().First().PerformButtonClick();
                var articleWindow = window.Form.MdiChildren.Select(FromSurface).OfType<global::ArticleWindow>().Single();
                Beside(((Vulcan.VO.Window)__Usual.ToObject(articleWindow.GetPaneClient(1))).Form, Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME")).Text = "Article " + unique;
                var articleSheet = (global::Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog)__Usual.ToObject(articleWindow.GetPaneClient(2));
                ((global::GUIElement)__Usual.ToObject(articleSheet.GetFlagPage(cArticleFlag).GUIElementCollection.GetGUIElementsFlatNoFixedText(true)[0])).Value = 2;
                Assert.True(articleWindow.Save());
                articleWindow.Form.Close();
                // The room's list of the equipment list type (the room list's menu, its sub menu's "Create unique"), the article
                // added to it in the quantity window that opens (1077, picked in the chooser) and saved (1262).
                var roomMenu = (global::_Menu)roomList.ListView.ContextMenu;
                roomList.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(roomMenu) });
                var listMenu = roomMenu.Items.OfType<SWF.ToolStripMenuItem>().Single(i => i.Text == "List " + unique);
                listMenu.DropDown.Show(0, 0);
                listMenu.DropDown.Close();
                listMenu.DropDownItems[0].PerformClick();
                var quantities = window.Form.MdiChildren.Select(FromSurface).OfType<global::RoomArticleQuantityWindow>().Single();
                AnswerModal(() => ClickToolBarItem(quantities, 1077), f => ChooseInChooser(f, "Article " + unique));
                ClickToolBarItem(quantities, 1262);
                // The room equipment export writes the article's field (it is in no tender) beside the room.
                Assert.Contains("Room " + unique + "|2", Part014Tests.ExportRows(project, Classes::Torvoza.Galtenix.Classes.Excel.ExportType.RoomEquipment2Excel,
                    x => new Torvoza.Galtenix.Excel.RoomEquipmentExcelExporter(project, x, project.ArticleInstanceWindowCache), "room_name", "a" + cArticleFlag + "111"));
                Room bare = NewRoom(project, unique + "b");
                aBefore = window.Form.MdiChildren;
                string cOver = Torvoza.Galtenix.Language.Language.GetLang("LANG_OVERPROGRAMMED");
                AnswerModal(() => PressReturn(list.ListView.Surface, false), f => f.Controls.OfType<SWF.Button>().Single(b => b.Text == cOver).PerformClick());
                var runOver = window.Form.MdiChildren.Except(aBefore).Select(FromSurface).OfType<global::RuleRunWindow>().Single();
                Assert.Contains(((SWF.ListView)runOver.ListView.Surface).Items.Cast<SWF.ListViewItem>(), i => i.SubItems[0].Text == room.ID.ToString());
                Assert.DoesNotContain(((SWF.ListView)runOver.ListView.Surface).Items.Cast<SWF.ListViewItem>(), i => i.SubItems[0].Text == bare.ID.ToString());
                // A second rule ("<") made with New is listed beside the first; selected, the menu's Delete deletes it, and the
                // first stays.
                fnNewRule("<");
                int nOperator = rows.Columns.Cast<SWF.ColumnHeader>().Single(c => c.Text == "operator").Index;
                var aRules = rows.Items.Cast<SWF.ListViewItem>().Where(i => i.SubItems[0].Text == cRfpFlag + " - Group - Element - Count").ToList();
                Assert.Equal(new[] { ">=", "<" }, aRules.Select(i => i.SubItems[nOperator].Text));
                rows.SelectedItems.Clear();
                aRules[1].Selected = true;
                fnMenuItem("LANG_DELETE").PerformClick();
                Assert.Equal(">=", rows.Items.Cast<SWF.ListViewItem>().Single(i => i.SubItems[0].Text == cRfpFlag + " - Group - Element - Count").SubItems[nOperator].Text);
                Assert.Equal(1, Count(project, "SELECT count(*) AS n FROM rfp_article_constraint WHERE rfp_flag_no=? AND operator='>='", cRfpFlag));
                Assert.Equal(0, Count(project, "SELECT count(*) AS n FROM rfp_article_constraint WHERE rfp_flag_no=? AND operator<>'>='", cRfpFlag));
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                Exec(project, "DELETE FROM rfp_article_constraint WHERE rfp_flag_no IN (?,?)", cRfpFlag, cRfpYesNo);
                foreach (string cSql in new[] { "article_room_quantity WHERE room_id", "room_equipment_type WHERE room_id" })
                    Exec(project, "DELETE FROM " + cSql + "=?", room.ID);
                Exec(project, "DELETE FROM equipment_list_type WHERE name=?", "List " + unique);
            }
        }
    }
}

