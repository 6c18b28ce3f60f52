// Stand-in for the Vulcan VO GUI class library (VulcanVOGUIClasses; outside library no registry
// serves): thin wrappers over System.Windows.Forms so the VO windows and controls really open
// (Mono + Xvfb). Only the members the project calls. Event methods of the owner are called by
// the HyperLabel name of a button (e.g. #OK calls Owner:OK()), as VO does.
using System;
using System.Collections.Generic;
using System.Linq;
using SWF = System.Windows.Forms;
using SD = System.Drawing;
using Vulcan.Internal;

namespace Vulcan.VO
{
    /// <summary>Root of the VO classes.</summary>
    public abstract class VObject
    {
        public virtual __Usual Destroy(params __Usual[] a) { return __Usual._NIL; }
    }

    public class Point : VObject
    {
        public __Usual X { get; set; }
        public __Usual Y { get; set; }
        [ClipperCallingConvention(new string[] { "nX", "nY" })]
        public Point(params __Usual[] a)
        {
            X = a.Length > 0 && !a[0].IsNil ? a[0] : 0;
            Y = a.Length > 1 && !a[1].IsNil ? a[1] : 0;
        }
    }

    public class Dimension : VObject
    {
        public __Usual Width { get; set; }
        public __Usual Height { get; set; }
        [ClipperCallingConvention(new string[] { "nWidth", "nHeight" })]
        public Dimension(params __Usual[] a)
        {
            Width = a.Length > 0 && !a[0].IsNil ? a[0] : 0;
            Height = a.Length > 1 && !a[1].IsNil ? a[1] : 0;
        }
    }

    public class BoundingBox : VObject
    {
        public Point Origin { get; set; }
        public Dimension Extent { get; set; }
        [ClipperCallingConvention(new string[] { "oPoint", "oDimension" })]
        public BoundingBox(params __Usual[] a)
        {
            Origin = a.Length > 0 && !a[0].IsNil ? (Point)__Usual.ToObject(a[0]) : new Point(0, 0);
            Extent = a.Length > 1 && !a[1].IsNil ? (Dimension)__Usual.ToObject(a[1]) : new Dimension(0, 0);
        }
        public int Width { get { return (int)Extent.Width; } }
        public int Height { get { return (int)Extent.Height; } }
        public int Left { get { return (int)Origin.X; } }
        public int Bottom { get { return (int)Origin.Y; } }
        public int Right { get { return Left + Width; } }
        public int Top { get { return Bottom + Height; } }
        /// <summary>True when the point lies in the box (left and bottom edges inside, right and top outside).</summary>
        public bool PointInside(__Usual oPoint)
        {
            Point p = __Usual.ToObject(oPoint) as Point;
            if (p == null) return false;
            int x = (int)p.X, y = (int)p.Y;
            int l = Math.Min(Left, Right), r = Math.Max(Left, Right), b = Math.Min(Bottom, Top), t = Math.Max(Bottom, Top);
            return x >= l && x < r && y >= b && y < t;
        }
    }

    public class Color : VObject
    {
        public SD.Color Value { get; private set; }
        [ClipperCallingConvention(new string[] { "nRed", "nGreen", "nBlue" })]
        public Color(params __Usual[] a)
        {
            Value = a.Length >= 3 ? SD.Color.FromArgb((int)a[0] & 255, (int)a[1] & 255, (int)a[2] & 255)
                : a.Length == 1 ? SD.ColorTranslator.FromWin32((int)a[0]) : SD.Color.Black;
        }
        public uint ColorRef { get { return (uint)SD.ColorTranslator.ToWin32(Value); } }
    }

    public class Brush : VObject
    {
        public SD.Color Color { get; private set; }
        [ClipperCallingConvention(new string[] { "oColor" })]
        public Brush(params __Usual[] a)
        {
            object c = a.Length > 0 ? __Usual.ToObject(a[0]) : null;
            Color = c is Color ? ((Color)c).Value : SD.SystemColors.Control;
        }
    }

    public class HyperLabel : VObject
    {
        public __Symbol NameSym { get; private set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        [ClipperCallingConvention(new string[] { "symName", "cCaption", "cDescription", "cHelpContext" })]
        public HyperLabel(params __Usual[] a)
        {
            NameSym = a.Length > 0 ? (__Symbol)a[0] : default(__Symbol);
            Caption = a.Length > 1 && !a[1].IsNil ? (string)a[1] : NameSym.ToString();
            Description = a.Length > 2 && !a[2].IsNil ? (string)a[2] : "";
            HelpContext = a.Length > 3 && !a[3].IsNil ? (string)a[3] : "";
        }
        public string HelpContext { get; set; }
    }

    /// <summary>A Windows message as VO hands it to event methods.</summary>
    public class Event : VObject
    {
        public IntPtr hWnd { get; set; }
        public uint uMsg { get; set; }
        public uint wParam { get; set; }
        public IntPtr lParam { get; set; }
        public __Usual oWindow { get; set; }
        [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
        public Event(params __Usual[] a)
        {
            if (a.Length > 0) hWnd = (IntPtr)a[0];
            if (a.Length > 1) uMsg = (uint)a[1];
            if (a.Length > 2) wParam = (uint)a[2];
            if (a.Length > 3) lParam = (IntPtr)a[3];
            if (a.Length > 4) oWindow = a[4];
        }
        public virtual __Usual KeyCode { get { return wParam; } }
        public uint Message { get { return uMsg; } }
    }

    /// <summary>Common part of windows and controls: the WinForms control under them.</summary>
    public abstract class GuiObject : VObject
    {
        internal SWF.Control __Surface;
        /// <summary>The WinForms control (or form) under this VO object.</summary>
        public SWF.Control Surface { get { return __Surface; } }
        // the VO object of each WinForms control, held no longer than the control itself
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<SWF.Control, GuiObject> _owners = new System.Runtime.CompilerServices.ConditionalWeakTable<SWF.Control, GuiObject>();
        protected void Attach(SWF.Control c) { __Surface = c; _owners.Remove(c); _owners.Add(c, this); }
        internal static GuiObject FromSurface(SWF.Control c)
        {
            GuiObject g;
            return c != null && _owners.TryGetValue(c, out g) ? g : null;
        }
        internal static GuiObject FromHandle(IntPtr h)
        {
            SWF.Control c = SWF.Control.FromHandle(h);
            return FromSurface(c);
        }
        public virtual unsafe void* Handle() { return __Surface.Handle.ToPointer(); }
        public virtual unsafe void* Handle(__Usual nType) { return Handle(); }
        public unsafe void* Handle(__Usual[] a) { return Handle(); }
        public virtual __Usual Show(params __Usual[] a) { __Surface.Show(); return __Usual._NIL; }
        public virtual __Usual Hide(params __Usual[] a) { __Surface.Hide(); return __Usual._NIL; }
        public virtual __Usual Enable() { __Surface.Enabled = true; return __Usual._NIL; }
        public virtual __Usual Disable() { __Surface.Enabled = false; return __Usual._NIL; }
        // The decompiled code calls these as CLIPPER methods with the arguments in one array.
        public __Usual Enable(__Usual[] a) { return Enable(); }
        public __Usual Disable(__Usual[] a) { return Disable(); }
        public virtual bool IsVisible() { return __Surface.Visible; }
        public virtual bool IsEnabled() { return __Surface.Enabled; }
        public virtual __Usual SetFocus(params __Usual[] a) { __Surface.Focus(); return __Usual._NIL; }
        public virtual string Caption { get { return __Surface.Text; } set { __Surface.Text = value ?? ""; } }
        private Brush _background;
        public virtual __Usual Background
        {
            get { return _background; }
            set { _background = __Usual.ToObject(value) as Brush; if (_background != null) __Surface.BackColor = _background.Color; }
        }

        // Win32 style bits the code tests: WS_DISABLED, WS_SYSMENU; the others are kept as given.
        protected uint _style;
        public virtual __Usual SetStyle(__Usual kStyle, __Usual lEnable)
        {
            uint s = (uint)kStyle;
            bool on = lEnable.IsNil || (bool)lEnable;
            _style = on ? _style | s : _style & ~s;
            if ((s & 0x08000000u) != 0) __Surface.Enabled = !on;
            SWF.Form f = __Surface as SWF.Form;
            if (f != null && (s & 0x00080000u) != 0) f.ControlBox = on;
            return __Usual._NIL;
        }
        public virtual bool HasStyle(__Usual kStyle) { return (GetStyle() & (uint)kStyle) == (uint)kStyle; }
        internal virtual uint GetStyle()
        {
            uint s = _style & ~0x08000000u;
            if (!__Surface.Enabled) s |= 0x08000000u;
            SWF.Form f = __Surface as SWF.Form;
            if (f != null) { if (f.ControlBox) s |= 0x00080000u; else s &= ~0x00080000u; }
            return s;
        }

        // VO coordinates count from the bottom of the owner's canvas.
        internal static SD.Point ToSurface(SWF.Control parent, Point p, int height)
        {
            int ph = parent == null ? 0 : parent.ClientSize.Height;
            int y = (int)p.Y;
            return new SD.Point((int)p.X, parent == null ? y : Math.Max(0, ph - y - height));
        }
    }

    public class Window : GuiObject
    {
        protected SWF.Form oForm;
        public __Usual Owner { get; protected set; }
        protected readonly List<GuiObject> _children = new List<GuiObject>();

        [ClipperCallingConvention(new string[] { "oOwner" })]
        public Window(params __Usual[] a)
        {
            a = a ?? new __Usual[0];
            Owner = a.Length > 0 ? a[0] : __Usual._NIL;
            oForm = CreateForm();
            // No finalizer for the window's form: Mono's (Dispose(false)) unlinks an undisposed form from its owner and so
            // lays out and makes X windows on the finalizer thread; an exception there ends in Application.Exit, which
            // closes the open windows and ends the modal dialog then shown, unanswered
            GC.SuppressFinalize(oForm);
            oForm.FormClosing += (s, e) => { if (e.CloseReason == SWF.CloseReason.UserClosing && !__lEnding && !(bool)QueryClose(new Event())) e.Cancel = true; };
            oForm.FormClosed += (s, e) => Close(new Event());
            // VO calls Destroy when a window goes: closed, or disposed (Mono disposes a closing shell's MDI children before their FormClosed)
            oForm.FormClosed += (s, e) => __Destroy(oForm);
            oForm.HandleDestroyed += (s, e) => { if (oForm.Disposing) __Destroy(oForm); };
            oForm.Resize += (s, e) => Resize(new ResizeEvent { Size = new Dimension(oForm.ClientSize.Width, oForm.ClientSize.Height) });
            // VO mouse events of the window: a move with a button held is MouseDrag, a release MouseButtonUp. WinForms
            // sends them to the form that has the mouse captured (SetCapture) or else the one under the mouse.
            oForm.MouseMove += (s, e) => { if (e.Button != SWF.MouseButtons.None) MouseDrag(__MouseEvent(e)); };
            oForm.MouseUp += (s, e) => MouseButtonUp(__MouseEvent(e));
            Attach(oForm);
            Window w = __Usual.ToObject(Owner) as Window;
            if (w != null) oForm.Owner = w.oForm;
        }
        protected virtual SWF.Form CreateForm() { return new SWF.Form { ClientSize = new SD.Size(600, 400) }; }
        /// <summary>The mouse event of e: the position in the window's canvas coordinates (y up).</summary>
        private MouseEvent __MouseEvent(SWF.MouseEventArgs e) { return new MouseEvent { oWindow = this, Position = new Point(e.X, oForm.ClientSize.Height - e.Y) }; }
        /// <summary>The window handle VO keeps in the instance variable hWnd.</summary>
        protected unsafe void* hWnd { get { return Handle(); } }
        public SWF.Form Form { get { return oForm; } }

        internal void AddChild(GuiObject c)
        {
            _children.Add(c);
            oForm.Controls.Add(c.__Surface);
        }
        internal SWF.Control Canvas { get { return oForm; } }
        private bool _lDestroyed;
        public override __Usual Destroy(params __Usual[] a) { _lDestroyed = true; return base.Destroy(a); }
        /// <summary>Destroys, once each, the window of c and the windows held in it (panes, tab pages), the holder first.</summary>
        private static void __Destroy(SWF.Control c)
        {
            Window w = FromSurface(c) as Window;
            if (w != null && !w._lDestroyed) { w._lDestroyed = true; w.Destroy(); }
            foreach (SWF.Control x in c.Controls.Cast<SWF.Control>().ToArray()) __Destroy(x);
        }

        /// <summary>
        /// The windows and controls held in this window at any depth, as Win32's EnumChildWindows finds them: its
        /// controls, panes and tab pages, a shell's MDI children and what they hold.
        /// </summary>
        public virtual __Usual GetAllChildren()
        {
            var aFound = new System.Collections.Generic.List<__Usual>();
            var stack = new System.Collections.Generic.Stack<SWF.Control>(oForm.Controls.Cast<SWF.Control>().Reverse());
            while (stack.Count > 0)
            {
                SWF.Control c = stack.Pop();
                GuiObject g = FromSurface(c);
                if (g != null) aFound.Add(g);
                foreach (SWF.Control x in c.Controls.Cast<SWF.Control>().Reverse()) stack.Push(x);
            }
            return new __Array(aFound);
        }
        public virtual BoundingBox CanvasArea
        {
            get { return new BoundingBox(new Point(0, 0), new Dimension(oForm.ClientSize.Width, oForm.ClientSize.Height)); }
        }
        public virtual BoundingBox WindowArea
        {
            get { return new BoundingBox(Origin, Size); }
        }
        public virtual Dimension Size
        {
            get { return new Dimension(oForm.Width, oForm.Height); }
            set
            {
                // a held window keeps its Origin (its lower left corner in its holder's canvas), as in VO
                Point o = oForm.TopLevel || oForm.Parent == null ? null : Origin;
                oForm.Size = new SD.Size((int)value.Width, (int)value.Height);
                if (o != null) Origin = o;
            }
        }
        public virtual Point Origin
        {
            get
            {
                // a window held in another (a pane, a tab page): its lower left corner in that window's canvas (y up)
                SWF.Form oHolder = oForm.TopLevel || oForm.Parent == null ? null : oForm.Parent.FindForm();
                if (oHolder != null)
                {
                    SD.Point p = oForm.Location;
                    for (SWF.Control c = oForm.Parent; c != oHolder; c = c.Parent) p.Offset(c.Location);
                    return new Point(p.X, oHolder.ClientSize.Height - p.Y - oForm.Height);
                }
                int sh = SWF.Screen.PrimaryScreen == null ? 0 : SWF.Screen.PrimaryScreen.Bounds.Height;
                return new Point(oForm.Left, sh - oForm.Bottom);
            }
            set
            {
                // a held window: placed in its holder's canvas (y up), as the getter reads it
                SWF.Form oHolder = oForm.TopLevel || oForm.Parent == null ? null : oForm.Parent.FindForm();
                if (oHolder != null)
                {
                    SD.Point p = new SD.Point((int)value.X, oHolder.ClientSize.Height - (int)value.Y - oForm.Height);
                    for (SWF.Control c = oForm.Parent; c != oHolder; c = c.Parent) p.Offset(-c.Left, -c.Top);
                    oForm.Location = p;
                    return;
                }
                int sh = SWF.Screen.PrimaryScreen == null ? 0 : SWF.Screen.PrimaryScreen.Bounds.Height;
                oForm.StartPosition = SWF.FormStartPosition.Manual;
                oForm.Location = new SD.Point((int)value.X, sh - (int)value.Y - oForm.Height);
            }
        }
        public override __Usual Show(params __Usual[] a) { oForm.Show(); return __Usual._NIL; }
        public virtual __Usual EndWindow(params __Usual[] a) { oForm.Close(); return __Usual._NIL; }
        public virtual __Usual Close(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual Notify(params __Usual[] a) { return __Usual._NIL; }

        // VO event methods: the WinForms events of the window and its controls call them.
        public virtual __Usual QueryClose(params __Usual[] a) { return true; }
        /// <summary>Set while EndDialog closes the window, which asks no QueryClose.</summary>
        internal bool __lEnding;
        public virtual __Usual Resize(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual MenuCommand(params __Usual[] a)
        {
            // VO dispatches a menu command to the method of the item's name of the window the menu
            // belongs to or, when it lacks one, of the first window up its owners that has one
            MenuCommandEvent e = a.Length > 0 ? __Usual.ToObject(a[0]) as MenuCommandEvent : null;
            string cName = e == null ? "" : e.NameSym.ToString();
            for (Window w = this; w != null && cName.Length > 0; w = __Usual.ToObject(w.Owner) as Window)
            {
                if (VulcanRTFuncs.Functions.IsMethod(w, cName))
                    return VulcanRTFuncs.Functions.__InternalSend(w, cName);
            }
            return __Usual._NIL;
        }
        public virtual __Usual ButtonClick(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>Called before a menu of the window opens (MenuInitEvent), to enable or check its items.</summary>
        public virtual __Usual MenuInit(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual Drop(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ToolBarHeightChanged(params __Usual[] a) { return __Usual._NIL; }
        public virtual void Redraw() { oForm.Refresh(); }
        public virtual void RePaint() { oForm.Invalidate(true); }
        /// <summary>
        /// Lets the window accept dropped files: Drop gets a DragEvent with them. As in Win32, files dropped on a
        /// control of the window (not on another window held in it) reach the window.
        /// </summary>
        public virtual void EnableDragDropClient(__Usual lEnable = default(__Usual))
        {
            bool on = lEnable.IsNil || (bool)lEnable;
            if (on && !oForm.AllowDrop) _AcceptFiles(oForm);
            oForm.AllowDrop = on;
        }
        private void _AcceptFiles(SWF.Control c)
        {
            if (c != oForm && (c is SWF.Form || c.AllowDrop)) return;
            c.DragEnter += (s, e) => { if (oForm.AllowDrop && e.Data.GetDataPresent(SWF.DataFormats.FileDrop)) e.Effect = SWF.DragDropEffects.Copy; };
            c.DragDrop += (s, e) => { string[] f = e.Data.GetData(SWF.DataFormats.FileDrop) as string[]; if (oForm.AllowDrop && f != null) Drop(new DragEvent(f)); };
            c.ControlAdded += (s, e) => _AcceptFiles(e.Control);
            foreach (SWF.Control x in c.Controls) _AcceptFiles(x);
            if (c != oForm) c.AllowDrop = true;
        }
        public virtual bool IsZoomed() { return oForm.WindowState == SWF.FormWindowState.Maximized; }
        public virtual bool IsIconic() { return oForm.WindowState == SWF.FormWindowState.Minimized; }
        public virtual __Usual EditChange(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ListBoxSelect(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual TabSelect(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ListViewItemChanged(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>Label editing of a list view item begins (EditBeginning) or ends (EditText = the new text).</summary>
        public virtual __Usual ListViewItemEdit(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ListViewMouseButtonDoubleClick(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ListViewColumnClick(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual TreeViewSelectionChanged(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual TreeViewMouseButtonDown(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual Activate(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual FocusChange(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual EditFocusChange(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual MouseDrag(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual MouseButtonDown(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>An item dragged in a list view with its drag enabled: as VO's default, the item's picture becomes the window's drag image (DragImageList), its drag begun.</summary>
        public virtual __Usual ListViewItemDrag(params __Usual[] a)
        {
            ListViewItemEvent e = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ListViewItemEvent : null;
            ListViewItem li = e == null ? null : __Usual.ToObject(e.ListViewItem) as ListViewItem;
            if (li != null && li.Item.ListView != null) { DragImageList = li.__DragImage(); DragImageList.BeginDrag(1); }
            return __Usual._NIL;
        }
        public virtual __Usual KeyDown(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual MouseButtonUp(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ListViewMouseButtonDown(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual VerticalScroll(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual HorizontalScroll(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual ControlNotify(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual DateTimeSelectionChanged(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>Asked before the tab changes; true lets it change.</summary>
        public virtual __Usual TabSelectionChanging(params __Usual[] a) { return true; }
        /// <summary>The window classes call it at the end of their construction.</summary>
        public virtual __Usual PostInit(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>Low-level message hook of VO; the WinForms loop handles messages, so the result is the default 0.</summary>
        public virtual __Usual Dispatch(params __Usual[] a) { return 0; }

        // Pointer, Menu and ToolBar are untyped (USUAL) in the VO class library, as the callers use them.
        private __Usual _pointer;
        public virtual __Usual Pointer
        {
            get { return _pointer; }
            set { _pointer = value; Pointer p = __Usual.ToObject(value) as Pointer; oForm.Cursor = p == null ? SWF.Cursors.Default : p.Cursor; SWF.Cursor.Current = oForm.Cursor; }
        }
        private __Usual _menu;
        public virtual __Usual Menu
        {
            get { return _menu; }
            set
            {
                _menu = value;
                Menu m = __Usual.ToObject(value) as Menu;
                if (oForm.MainMenuStrip != null) { oForm.Controls.Remove(oForm.MainMenuStrip); oForm.MainMenuStrip = null; }
                if (m != null)
                {
                    m.Owner = this;
                    SWF.MenuStrip ms = m.ToMenuStrip();
                    // VO calls MenuInit with the window's menu as the user enters the menu bar, before an item is chosen
                    ms.MenuActivate += (s, e) => MenuInit(new MenuInitEvent { Menu = new __Usual(m) });
                    oForm.MainMenuStrip = ms;
                    oForm.Controls.Add(ms);
                }
            }
        }
        private ContextMenu _contextMenu;
        public virtual ContextMenu ContextMenu
        {
            get { return _contextMenu; }
            set { _contextMenu = value; if (value != null && value.Owner.IsNil) value.Owner = this; }
        }
        /// <summary>Keyboard shortcuts of the window's menu (an Accelerator).</summary>
        public virtual __Usual Accelerator { get; set; }
        /// <summary>Border of the window: 0 none, 1 fixed, 2 sizable (VO WINDOWNOBORDER … WINDOWSIZINGBORDER), 3 fixed dialog.</summary>
        public virtual __Usual EnableBorder(__Usual kBorderStyle = default(__Usual))
        {
            int k = kBorderStyle.IsNil ? 2 : (int)kBorderStyle;
            oForm.FormBorderStyle = k == 0 ? SWF.FormBorderStyle.None : k == 1 ? SWF.FormBorderStyle.FixedSingle : k == 3 ? SWF.FormBorderStyle.FixedDialog : SWF.FormBorderStyle.Sizable;
            return __Usual._NIL;
        }
        private Icon _icon;
        public virtual Icon Icon { get { return _icon; } set { _icon = value; if (value != null) oForm.Icon = value.Value; } }
        private __Usual _toolBar;
        /// <summary>The window's tool bar: shown at the top of the window (in place of the one shown before), its buttons command this window.</summary>
        public virtual __Usual ToolBar
        {
            get { return _toolBar; }
            set
            {
                ToolBar old = __Usual.ToObject(_toolBar) as ToolBar, t = __Usual.ToObject(value) as ToolBar;
                if (old != null && old != t && old.__Surface.Parent == oForm) oForm.Controls.Remove(old.__Surface);
                _toolBar = value;
                if (t != null) t.__AttachTo(this);
            }
        }
        public virtual string Caption_ { get { return oForm.Text; } }

        /// <summary>A button click: calls the owner's method named like the button's HyperLabel.</summary>
        internal virtual void __ButtonDispatch(Control oControl)
        {
            if (oControl.HyperLabel == null) return;
            string name = oControl.HyperLabel.NameSym.ToString();
            if (VulcanRTFuncs.Functions.IsMethod(this, name)) VulcanRTFuncs.Functions.__InternalSend(this, name);
            else if (name == "ENDWINDOW" || name == "CANCEL") EndWindow();
        }
        /// <summary>How the window follows its owner's size (OA_* value); kept as set, as with controls.</summary>
        public __Usual OwnerAlignment { get; set; }
        /// <summary>
        /// While set, a list or combo box's selection set by the program is not reported to the window
        /// (ListBoxSelect): VO reports only the user's choice, so a window filling and presetting its
        /// boxes while it is built gets no ListBoxSelect for them.
        /// </summary>
        public bool SuppressSelectEvents { get; set; }
        /// <summary>The image list dragged from this window (a list or tree window starting a drag sets it); null when none.</summary>
        public virtual ImageList DragImageList { get; set; }
    }

    public class DialogWindow : Window
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xResourceID", "lModal" })]
        public DialogWindow(params __Usual[] a) : base(a)
        {
            Result = 0;
            IsModal = a == null || a.Length < 3 || a[2].IsNil || (bool)a[2];
            oForm.FormBorderStyle = SWF.FormBorderStyle.FixedDialog;
            oForm.ControlBox = true;
        }
        /// <summary>The value the dialog was ended with (EndDialog(nResult)); 0 when closed otherwise.</summary>
        public __Usual Result { get; set; }
        public virtual __Usual ShowModal(params __Usual[] a) { oForm.ShowDialog(); return Result; }
        /// <summary>False when the dialog was made with lModal false: Show then returns at once.</summary>
        public bool IsModal { get; protected set; }
        public const int SHOWCENTERED = 3;
        public override __Usual Show(params __Usual[] a)
        {
            if (a != null && a.Length > 0 && a[0].IsNumeric && (int)a[0] == SHOWCENTERED)
            {
                oForm.StartPosition = oForm.Owner != null ? SWF.FormStartPosition.CenterParent : SWF.FormStartPosition.CenterScreen;
                // over an owner held in another window: over its place on the screen (Mono centres on its place in its
                // holder), kept on the screen
                SWF.Form o = oForm.Owner;
                if (o != null && !o.TopLevel && o.Parent != null)
                {
                    SD.Rectangle r = o.Parent.RectangleToScreen(o.Bounds), s = SWF.Screen.FromRectangle(r).WorkingArea;
                    oForm.StartPosition = SWF.FormStartPosition.Manual;
                    oForm.Location = new SD.Point(Math.Max(s.Left, Math.Min(r.X + (r.Width - oForm.Width) / 2, s.Right - oForm.Width)),
                        Math.Max(s.Top, Math.Min(r.Y + (r.Height - oForm.Height) / 2, s.Bottom - oForm.Height)));
                }
            }
            // a modal dialog blocks until EndDialog closes it; the windows made with it as their owner are its
            // child windows in VO (a tab window on a dialog), so they stay usable while it is shown
            if (IsModal)
            {
                oForm.Shown += (s, e) => __EnableChildWindows(oForm);
                oForm.ShowDialog();
            }
            else oForm.Show();
            return IsModal ? Result : __Usual._NIL;   // a modal dialog's result (SetViewFilter reads it from Show)
        }
        /// <summary>Enables the windows owned by c and the windows placed in them (the modal loop disabled them).</summary>
        private static void __EnableChildWindows(SWF.Control c)
        {
            SWF.Form oOwner = c as SWF.Form;
            if (oOwner != null)
                foreach (SWF.Form f in oOwner.OwnedForms) { f.Enabled = true; __EnableChildWindows(f); }
            foreach (SWF.Control x in c.Controls) { if (x is SWF.Form) x.Enabled = true; __EnableChildWindows(x); }
        }
        public virtual __Usual EndDialog(params __Usual[] a)
        {
            Result = a != null && a.Length > 0 && !a[0].IsNil ? a[0] : (__Usual)0;
            // as in VO, ending the dialog closes it without asking QueryClose (only the user's close does)
            __lEnding = true;
            try { oForm.Close(); } finally { __lEnding = false; }
            return Result;
        }
    }

    public class Control : GuiObject
    {
        public __Usual Owner { get; protected set; }
        public uint ControlID { get; protected set; }
        private HyperLabel _hl;
        public __Usual OwnerAlignment { get; set; }
        /// <summary>The field spec the control's value follows (VO Control:FieldSpec); a numeric one ("N") makes Value the number typed.</summary>
        public virtual FieldSpec FieldSpec { get; set; }
        public virtual __Usual Value { get { return FieldSpec != null && FieldSpec.ValType == "N" ? VulcanRTFuncs.Functions.Val(TextValue) : (__Usual)TextValue; } set { TextValue = (string)value ?? ""; } }
        public virtual string TextValue { get { return __Surface.Text; } set { __Surface.Text = value ?? ""; } }
        public virtual string CurrentText { get { return __Surface.Text; } set { __Surface.Text = value ?? ""; } }
        private uint _windowExStyle;
        /// <summary>The control's extended window style bits (WS_EX_), on or off; kept, returned (a WinForms control draws its own border).</summary>
        public uint SetExStyle(__Usual kExStyle, __Usual lEnable = default(__Usual))
        {
            _windowExStyle = lEnable.IsNil || (bool)lEnable ? _windowExStyle | (uint)kExStyle : _windowExStyle & ~(uint)kExStyle;
            return _windowExStyle;
        }

        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public Control(params __Usual[] a)
        {
            a = a ?? new __Usual[0];
            Owner = a.Length > 0 ? a[0] : __Usual._NIL;
            ControlID = a.Length > 1 && !a[1].IsNil && a[1].IsNumeric ? (uint)a[1] : 0xFFFFFFFFu;
            Attach(CreateSurface());
            Window w = __Usual.ToObject(Owner) as Window;
            Dimension d = a.Length > 3 && !a[3].IsNil ? (Dimension)__Usual.ToObject(a[3]) : new Dimension(80, 20);
            __Surface.Size = new SD.Size((int)d.Width, (int)d.Height);
            if (a.Length > 2 && !a[2].IsNil)
                __Surface.Location = ToSurface(w == null ? null : w.Canvas, (Point)__Usual.ToObject(a[2]), (int)d.Height);
            if (a.Length > 4 && a[4].UsualType == __Usual.STRING) __Surface.Text = (string)a[4];
            if (a.Length > 5 && !a[5].IsNil) _style = (uint)a[5];
            if (w != null) w.AddChild(this);
            __Surface.GotFocus += (s, e) => FocusChange(new FocusChangeEvent { wParam = 1 });
            __Surface.LostFocus += (s, e) => FocusChange(new FocusChangeEvent { wParam = 0 });
            __Surface.Resize += (s, e) => Resize(new ResizeEvent { Size = new Dimension(__Surface.Width, __Surface.Height) });
        }
        protected virtual SWF.Control CreateSurface() { return new SWF.Control(); }
        private ContextMenu _contextMenu;
        private bool _contextMenuHooked;
        /// <summary>The menu a right click on the control opens over its owner window (VO Control:ContextMenu).</summary>
        public virtual ContextMenu ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                if (value != null && value.Owner.IsNil) value.Owner = Owner;
                if (!_contextMenuHooked)
                {
                    _contextMenuHooked = true;
                    __Surface.MouseUp += (s, e) => { if (e.Button == SWF.MouseButtons.Right && _contextMenu != null) _contextMenu.ShowAsPopup(_contextMenu.Owner); };
                }
            }
        }
        // VO control event methods; focus changes of the WinForms control call FocusChange
        public virtual __Usual FocusChange(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual KeyDown(params __Usual[] a) { return __Usual._NIL; }
        public virtual __Usual Dispatch(params __Usual[] a) { return 0; }
        public virtual __Usual Resize(params __Usual[] a) { return __Usual._NIL; }
        public virtual HyperLabel HyperLabel
        {
            get { return _hl; }
            set { _hl = value; if (value != null && !string.IsNullOrEmpty(value.Caption)) __Surface.Text = value.Caption; }
        }
        public virtual __Symbol NameSym { get { return _hl == null ? default(__Symbol) : _hl.NameSym; } }
        private SWF.ToolTip _tip;
        public virtual string ToolTipText
        {
            get { return _tip == null ? "" : _tip.GetToolTip(__Surface); }
            set { if (_tip == null) _tip = new SWF.ToolTip(); _tip.SetToolTip(__Surface, value ?? ""); }
        }
        /// <summary>The size of the control (VO Control:Size).</summary>
        public virtual Dimension Size
        {
            get { return new Dimension(__Surface.Width, __Surface.Height); }
            set { __Surface.Size = new SD.Size((int)value.Width, (int)value.Height); }
        }
        /// <summary>Where the control is: its lower left corner in the owner's canvas coordinates (y up), as VO Control:Origin.</summary>
        public virtual Point Origin
        {
            get { int h = __Surface.Parent == null ? 0 : __Surface.Parent.ClientSize.Height; return new Point(__Surface.Left, h - __Surface.Bottom); }
            set { int h = __Surface.Parent == null ? 0 : __Surface.Parent.ClientSize.Height; __Surface.Location = new SD.Point((int)value.X, h - (int)value.Y - __Surface.Height); }
        }
    }

    public class PushButton : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public PushButton(params __Usual[] a) : base(a)
        {
            SWF.Button b = (SWF.Button)__Surface;
            b.Click += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.__ButtonDispatch(this); };
            // BS_DEFPUSHBUTTON (style bit 1) makes it the owner's default button
            Window o = __Usual.ToObject(Owner) as Window;
            if ((_style & 1u) != 0 && o != null) o.Form.AcceptButton = b;
        }
        protected override SWF.Control CreateSurface() { return new SWF.Button(); }
        public override __Usual SetStyle(__Usual kStyle, __Usual lEnable)
        {
            base.SetStyle(kStyle, lEnable);
            Window o = __Usual.ToObject(Owner) as Window;
            if (((uint)kStyle & 1u) != 0 && o != null)
            {
                bool on = lEnable.IsNil || (bool)lEnable;
                if (on) o.Form.AcceptButton = (SWF.Button)__Surface;
                else if (o.Form.AcceptButton == __Surface) o.Form.AcceptButton = null;
            }
            return __Usual._NIL;
        }
    }

    /// <summary>Message box: TYPE holds the Win32 MB_ flags; Show returns the Win32 button id (IDOK 1, IDCANCEL 2, IDYES 6, IDNO 7).</summary>
    public class TextBox : VObject
    {
        public __Usual Owner { get; protected set; }
        public string Caption { get; set; }
        public string Message { get; set; }
        public __Usual TYPE { get; set; }
        [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText", "nType" })]
        public TextBox(params __Usual[] a)
        {
            a = a ?? new __Usual[0];
            Owner = a.Length > 0 ? a[0] : __Usual._NIL;
            Caption = a.Length > 1 && !a[1].IsNil ? AsText(a[1]) : "";
            Message = a.Length > 2 && !a[2].IsNil ? AsText(a[2]) : "";
            TYPE = a.Length > 3 && !a[3].IsNil ? a[3] : (__Usual)DefaultType;
        }
        private static string AsText(__Usual u) { return u.UsualType == __Usual.STRING ? (string)u : VulcanRTFuncs.Functions.AsString(u); }
        protected virtual uint DefaultType { get { return 0; } }
        public virtual __Usual Show(params __Usual[] a)
        {
            uint t = (uint)TYPE;
            SWF.MessageBoxButtons buttons = (SWF.MessageBoxButtons)(t & 0x0F);
            SWF.MessageBoxIcon icon = (SWF.MessageBoxIcon)(t & 0xF0);
            if (VulcanVOGUIClasses.Functions.SuppressDialogs)
                return VulcanVOGUIClasses.Functions.DialogAnswer;
            Window w = __Usual.ToObject(Owner) as Window;
            SWF.DialogResult r = w != null ? SWF.MessageBox.Show(w.Form, Message, Caption, buttons, icon)
                : SWF.MessageBox.Show(Message, Caption, buttons, icon);
            return (int)r;
        }
    }
    public class InfoBox : TextBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
        public InfoBox(params __Usual[] a) : base(a) { }
        protected override uint DefaultType { get { return 0x40; } }
    }
    public class WarningBox : TextBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
        public WarningBox(params __Usual[] a) : base(a) { }
        protected override uint DefaultType { get { return 0x30; } }
    }
    public class ErrorBox : TextBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "cText" })]
        public ErrorBox(params __Usual[] a) : base(a.Length >= 2 ? new __Usual[] { a[0], "Error", a[1] } : a) { }
        protected override uint DefaultType { get { return 0x10; } }
    }

    public class TreeViewItem : VObject
    {
        internal readonly SWF.TreeNode Node;
        [ClipperCallingConvention(new string[] { "symName", "cText", "nImage", "nSelImage", "lBold", "lDrophilited", "lExpanded", "lSelected" })]
        public TreeViewItem(params __Usual[] a)
        {
            Node = new SWF.TreeNode { Tag = this };
            if (a.Length > 0 && !a[0].IsNil) NameSym = (__Symbol)a[0];
            if (a.Length > 1 && !a[1].IsNil) TextValue = (string)a[1];
        }
        public __Symbol NameSym { get { return (__Symbol)Node.Name; } set { Node.Name = value.ToString(); } }
        public string TextValue { get { return Node.Text; } set { Node.Text = value ?? ""; } }
        public __Usual Value { get; set; }
        private static __Usual ItemOf(SWF.TreeNode n) { return n == null ? __Usual._NIL : (__Usual)(TreeViewItem)n.Tag; }
        public __Usual FirstChild { get { return ItemOf(Node.FirstNode); } }
        public __Usual NextSibling { get { return ItemOf(Node.NextNode); } }
        public __Usual PreviousSibling { get { return ItemOf(Node.PrevNode); } }
        public __Usual Parent { get { return ItemOf(Node.Parent); } }
        public bool Checked { get { return Node.Checked; } set { Node.Checked = value; } }
        public bool Selected { get { return Node.IsSelected; } set { if (value && Node.TreeView != null) Node.TreeView.SelectedNode = Node; } }
        public bool Expanded { get { return Node.IsExpanded; } set { if (value) Node.Expand(); else Node.Collapse(); } }
        public bool Bold
        {
            get { return Node.NodeFont != null && Node.NodeFont.Bold; }
            set
            {
                SD.Font f = Node.NodeFont ?? (Node.TreeView != null ? Node.TreeView.Font : SWF.Control.DefaultFont);
                Node.NodeFont = new SD.Font(f, value ? f.Style | SD.FontStyle.Bold : f.Style & ~SD.FontStyle.Bold);
            }
        }
        /// <summary>Position (from 1) of the state image; 0 = none.</summary>
        public int StateImageIndex { get { return Node.StateImageIndex + 1; } set { Node.StateImageIndex = value - 1; } }
    }

    public class TreeView : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public TreeView(params __Usual[] a) : base(a)
        {
            // the node selected before (OldTreeViewItem of the event)
            SWF.TreeNode oOld = null;
            Tree.AfterSelect += (s, e) => { SWF.TreeNode o = oOld; oOld = e.Node; if (_lDeletingAll) { oOld = null; return; } Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.TreeViewSelectionChanged(new TreeViewSelectionEvent { Control = this, NewTreeViewItem = e.Node == null ? __Usual._NIL : (__Usual)(TreeViewItem)e.Node.Tag, OldTreeViewItem = o == null || o.Tag == null ? __Usual._NIL : new __Usual((TreeViewItem)o.Tag) }); };
            Tree.NodeMouseDoubleClick += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.TreeViewMouseButtonDoubleClick(new ControlNotifyEvent { Control = this }); };
            // A button pressed over the tree: a right click selects the item under the mouse first (the
            // owner's context menu, shown when the button is let go, acts on the selection).
            Tree.MouseDown += (s, e) =>
            {
                SWF.TreeNode n = Tree.GetNodeAt(e.Location);
                if (n != null && e.Button == SWF.MouseButtons.Right) Tree.SelectedNode = n;
                Window w = __Usual.ToObject(Owner) as Window;
                if (w != null) w.TreeViewMouseButtonDown(new TreeViewMouseEvent { Control = this, TreeViewItem = n == null ? __Usual._NIL : (__Usual)(TreeViewItem)n.Tag, IsLeftButton = e.Button == SWF.MouseButtons.Left, IsRightButton = e.Button == SWF.MouseButtons.Right });
            };
        }
        public virtual bool Expand(__Usual uItem) { SWF.TreeNode n = Find(uItem); if (n != null) n.Expand(); return n != null; }
        public virtual bool Collapse(__Usual uItem) { SWF.TreeNode n = Find(uItem); if (n != null) n.Collapse(); return n != null; }
        public virtual __Usual GetParentItem(__Usual uItem) { SWF.TreeNode n = Find(uItem); return n == null || n.Parent == null ? __Usual._NIL : (__Usual)(TreeViewItem)n.Parent.Tag; }
        public virtual bool EnsureVisible(__Usual uItem) { SWF.TreeNode n = Find(uItem); if (n != null) n.EnsureVisible(); return n != null; }
        public virtual bool SetItemAttributes(__Usual oItem) { return true; }
        protected override SWF.Control CreateSurface() { return new SWF.TreeView(); }
        internal SWF.TreeView Tree { get { return (SWF.TreeView)__Surface; } }

        private SWF.TreeNode Find(__Usual u)
        {
            object o = __Usual.ToObject(u);
            if (o is TreeViewItem) return ((TreeViewItem)o).Node;
            if (o == null) return null;
            string name = o.ToString();
            SWF.TreeNode[] found = Tree.Nodes.Find(name, true);
            return found.Length > 0 ? found[0] : null;
        }
        /// <summary>Adds oItem under the item named symParent (#Root or NIL: at the top).</summary>
        public virtual bool AddItem(__Usual symParent, __Usual oItem)
        {
            TreeViewItem item = (TreeViewItem)__Usual.ToObject(oItem);
            SWF.TreeNode parent = symParent.IsNil || string.Equals(symParent.ToString(), "ROOT", StringComparison.OrdinalIgnoreCase) ? null : Find(symParent);
            if (item.Node.TreeView != null) item.Node.Remove();
            (parent == null ? Tree.Nodes : parent.Nodes).Add(item.Node);
            return true;
        }
        public virtual bool DeleteItem(__Usual uItem)
        {
            SWF.TreeNode n = Find(uItem);
            if (n == null) return false;
            // Win32 selects the next sibling, else the parent, else the previous sibling of a deleted item that is or holds the
            // selection (TVN_SELCHANGED); WinForms under Mono may leave none selected
            SWF.TreeNode s = Tree.SelectedNode;
            while (s != null && s != n) s = s.Parent;
            SWF.TreeNode next = s == null ? null : n.NextNode ?? n.Parent ?? n.PrevNode;
            n.Remove();
            if (next != null && Tree.SelectedNode != next) Tree.SelectedNode = next;
            return true;
        }
        public virtual __Usual GetRootItem() { return Tree.Nodes.Count == 0 ? __Usual._NIL : (__Usual)(TreeViewItem)Tree.Nodes[0].Tag; }
        public virtual __Usual GetItemAttributes(__Usual uItem) { SWF.TreeNode n = Find(uItem); return n == null ? __Usual._NIL : (__Usual)(TreeViewItem)n.Tag; }
        public virtual __Usual GetSelectedItem() { return Tree.SelectedNode == null ? __Usual._NIL : (__Usual)(TreeViewItem)Tree.SelectedNode.Tag; }
        public virtual bool SelectItem(__Usual uItem, __Usual symCode = default(__Usual))
        {
            if (!symCode.IsNil && string.Equals(symCode.ToString(), "DROPHIGHLIGHT", StringComparison.OrdinalIgnoreCase))
                return SelectItem(uItem, symCode, true);
            SWF.TreeNode n = Find(uItem);
            if (n == null) return false;
            Tree.SelectedNode = n;
            return true;
        }
        // Win32 deletes all items without selecting others on the way (no TVN_SELCHANGED); WinForms selects the next root as it goes
        private bool _lDeletingAll;
        public virtual bool DeleteAll() { _lDeletingAll = true; Tree.Nodes.Clear(); _lDeletingAll = false; return true; }
        /// <summary>The item under the point (VO canvas coordinates of the tree view), or null.</summary>
        public virtual TreeViewItem GetItemAtPosition(__Usual oPoint)
        {
            Point p = __Usual.ToObject(oPoint) as Point;
            if (p == null) return null;
            SWF.TreeNode n = Tree.GetNodeAt((int)p.X, Tree.ClientSize.Height - (int)p.Y);
            return n == null ? null : n.Tag as TreeViewItem;
        }
        /// <summary>
        /// SelectItem(uItem, symCode, lSelect): with #DROPHIGHLIGHT marks (lSelect true) or unmarks the drop target
        /// (NIL: every item) without selecting it; otherwise selects (or, lSelect false, unselects) the item.
        /// </summary>
        public virtual bool SelectItem(__Usual uItem, __Usual symCode, __Usual lSelect)
        {
            bool lOn = lSelect.IsNil || (bool)lSelect;
            if (!symCode.IsNil && string.Equals(symCode.ToString(), "DROPHIGHLIGHT", StringComparison.OrdinalIgnoreCase))
            {
                if (uItem.IsNil)
                {
                    var stack = new System.Collections.Generic.Stack<SWF.TreeNode>();
                    foreach (SWF.TreeNode t in Tree.Nodes) stack.Push(t);
                    while (stack.Count > 0) { SWF.TreeNode t = stack.Pop(); t.BackColor = System.Drawing.Color.Empty; foreach (SWF.TreeNode c in t.Nodes) stack.Push(c); }
                    return true;
                }
                SWF.TreeNode d = Find(uItem);
                if (d == null) return false;
                d.BackColor = lOn ? System.Drawing.SystemColors.Highlight : System.Drawing.Color.Empty;
                return true;
            }
            if (lOn) return SelectItem(uItem, symCode);
            SWF.TreeNode n = Find(uItem);
            if (n != null && Tree.SelectedNode == n) Tree.SelectedNode = null;
            return n != null;
        }
    }

    public class ListViewColumn : VObject
    {
        public __Symbol NameSym { get; set; }
        public string Caption { get; set; }
        public __Usual Width { get; set; }
        public uint Alignment { get; set; }
        /// <summary>The column's values, one per item, in item order.</summary>
        public __Array __ValueList = new __Array();
        [ClipperCallingConvention(new string[] { "nWidth", "xColumnID", "kAlignment" })]
        public ListViewColumn(params __Usual[] a)
        {
            Width = a.Length > 0 && !a[0].IsNil ? a[0] : 16;
            if (a.Length > 1 && !a[1].IsNil)
            {
                object id = __Usual.ToObject(a[1]);
                if (id is HyperLabel) { NameSym = ((HyperLabel)id).NameSym; Caption = ((HyperLabel)id).Caption; }
                else { NameSym = (__Symbol)a[1]; Caption = NameSym.ToString(); }
            }
            if (a.Length > 2 && !a[2].IsNil) Alignment = (uint)a[2];
        }
    }

    public partial class ListView : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public ListView(params __Usual[] a) : base(a)
        {
            List.View = SWF.View.Details;
            List.FullRowSelect = true;
            List.ItemSelectionChanged += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ListViewItemChanged(new ListViewItemEvent { Control = this, ListViewItem = e.Item == null ? __Usual._NIL : (__Usual)(e.Item.Tag as ListViewItem) }); };
            // A check box's state change is an item change too (LVN_ITEMCHANGED), as VO sends it.
            List.ItemChecked += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ListViewItemChanged(new ListViewItemEvent { Control = this, ListViewItem = e.Item == null ? __Usual._NIL : (__Usual)(e.Item.Tag as ListViewItem) }); };
            List.DoubleClick += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ListViewMouseButtonDoubleClick(new ListViewItemEvent { Control = this, ListViewItem = GetSelectedItem() }); };
            List.BeforeLabelEdit += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ListViewItemEdit(new ListViewEditEvent { Control = this, ListViewItem = (__Usual)(List.Items[e.Item].Tag as ListViewItem), EditBeginning = true }); };
            List.AfterLabelEdit += (s, e) =>
            {
                Window w = __Usual.ToObject(Owner) as Window;
                if (w == null) return;
                // the owner writes the accepted value back into the item itself
                e.CancelEdit = true;
                w.ListViewItemEdit(new ListViewEditEvent { Control = this, ListViewItem = (__Usual)(List.Items[e.Item].Tag as ListViewItem), EditBeginning = false, EditText = e.Label ?? "" });
            };
            List.ColumnClick += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ListViewColumnClick(new ControlNotifyEvent { Control = this, wParam = (uint)e.Column }); };
        }
        protected override SWF.Control CreateSurface() { return new SWF.ListView(); }
        public virtual __Usual SortRule(params __Usual[] a) { return __Usual.Compare(a[0], a[1]); }
    }
}

namespace VulcanVOGUIClasses
{
    public sealed class Functions
    {
        private Functions() { }
        /// <summary>When set (tests, batch runs) message boxes do not open and answer DialogAnswer.</summary>
        public static bool SuppressDialogs;
        public static int DialogAnswer = 1;
        private static bool _init;

        /// <summary>Init routine of the GUI library: enables the WinForms visual styles once.</summary>
        public static void __n9f7b49565799606c48825301()
        {
            if (_init) return;
            _init = true;
            try { System.Windows.Forms.Application.EnableVisualStyles(); } catch (InvalidOperationException) { }
        }
        /// <summary>Second init routine, run after all libraries: sets up the function pointers.</summary>
        public static void __nb48c829099b42095ad405f29() { __InitFunctionPointer(); }
        public static void __InitFunctionPointer() { }

        public const int EXECNORMAL = 0, EXECWHILEEVENT = 1;
        /// <summary>EXECWHILEEVENT (1) handles the waiting events and returns; otherwise the message loop runs until the application ends.</summary>
        public static Vulcan.__Usual ApplicationExec(Vulcan.__Usual[] a) { return ApplicationExec(a != null && a.Length > 0 ? a[0] : Vulcan.__Usual._NIL); }
        public static Vulcan.__Usual ApplicationExec(Vulcan.__Usual nMode)
        {
            if (!nMode.IsNil && (int)nMode == EXECWHILEEVENT)
                System.Windows.Forms.Application.DoEvents();
            else
            {
                nExecLoops++;
                try { System.Windows.Forms.Application.Run(); }
                finally { nExecLoops--; }
            }
            return Vulcan.__Usual._NIL;
        }
        /// <summary>How many ApplicationExec message loops run (the loop a closed shell window ends).</summary>
        internal static int nExecLoops;
        public static Vulcan.VO.App GetAppObject() { return Vulcan.VO.App.Current; }
        /// <summary>The VO window or control that has the keyboard focus, or null.</summary>
        public static Vulcan.VO.VObject GetFocusedObject()
        {
            for (System.Windows.Forms.Control c = FocusedSurface(); c != null; c = c.Parent)
            {
                Vulcan.VO.GuiObject g = Vulcan.VO.GuiObject.FromSurface(c);
                if (g != null) return g;
            }
            return null;
        }
        private static System.Windows.Forms.Control FocusedSurface()
        {
            System.Windows.Forms.Form f = System.Windows.Forms.Form.ActiveForm;
            if (f == null) return null;
            if (f.ActiveMdiChild != null) f = f.ActiveMdiChild;
            System.Windows.Forms.Control c = f;
            while (c is System.Windows.Forms.ContainerControl && ((System.Windows.Forms.ContainerControl)c).ActiveControl != null)
                c = ((System.Windows.Forms.ContainerControl)c).ActiveControl;
            return c;
        }

        public static unsafe Vulcan.VO.VObject __WCGetControlByHandle(int hWnd)
        {
            return Vulcan.VO.GuiObject.FromHandle(new IntPtr(hWnd));
        }
        public static unsafe Vulcan.VO.VObject __WCGetControlByHandle(void* hWnd)
        {
            return Vulcan.VO.GuiObject.FromHandle(new IntPtr(hWnd));
        }
    }
}
