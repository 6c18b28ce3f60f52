// Stand-in for the Vulcan VO GUI class library (VulcanVOGUIClasses; outside library no registry
// serves), second part: application, shell/child/data windows, the other controls, menus, tool
// and status bars, images, file dialogs, pointers, events. Thin wrappers over WinForms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SWF = System.Windows.Forms;
using SD = System.Drawing;
using Vulcan.Internal;

namespace Vulcan.VO
{
    public enum PointerType { IBeam = 1, Cross = 2, UpArrow = 3, Icon = 4, HourGlass = 5, Arrow = 6, SizeAll = 7, Hand = 8 }

    /// <summary>Mouse pointer: a PointerType or a Win32 cursor id.</summary>
    public class Pointer : VObject
    {
        public SWF.Cursor Cursor { get; private set; }
        [ClipperCallingConvention(new string[] { "xResourceID" })]
        public Pointer(params __Usual[] a)
        {
            int n = a.Length > 0 && a[0].IsNumeric ? (int)a[0] : (a.Length > 0 && __Usual.ToObject(a[0]) is PointerType ? (int)(PointerType)__Usual.ToObject(a[0]) : 6);
            switch (n)
            {
                case 1: Cursor = SWF.Cursors.IBeam; break;
                case 2: Cursor = SWF.Cursors.Cross; break;
                case 3: Cursor = SWF.Cursors.UpArrow; break;
                case 5: Cursor = SWF.Cursors.WaitCursor; break;
                case 7: Cursor = SWF.Cursors.SizeAll; break;
                case 8: Cursor = SWF.Cursors.Hand; break;
                default: Cursor = SWF.Cursors.Default; break;
            }
        }
        public Pointer(PointerType t) : this((__Usual)(int)t) { }
    }

    /// <summary>Accelerator table of a window (made from a resource in VO; key handling is WinForms').</summary>
    public class Accelerator : VObject
    {
        public __Usual ResourceID { get; protected set; }
        [ClipperCallingConvention(new string[] { "xResourceID" })]
        public Accelerator(params __Usual[] a) { ResourceID = a != null && a.Length > 0 ? a[0] : __Usual._NIL; }
    }

    /// <summary>A resource id (number or name) as the VO resource classes give it.</summary>
    public class ResourceID : VObject
    {
        public __Usual ID { get; protected set; }
        [ClipperCallingConvention(new string[] { "xID", "xResourceFile" })]
        public ResourceID(params __Usual[] a) { ID = a.Length > 0 ? a[0] : __Usual._NIL; }
    }

    public class Icon : VObject
    {
        public SD.Icon Value { get; protected set; }
        [ClipperCallingConvention(new string[] { "xResourceID", "kLoadOption", "iWidth", "iHeight" })]
        public Icon(params __Usual[] a)
        {
            object o = a.Length > 0 ? __Usual.ToObject(a[0]) : null;
            if (o is string && File.Exists((string)o)) Value = new SD.Icon((string)o);
            else if (o is SD.Icon) Value = (SD.Icon)o;
            else Value = SD.SystemIcons.Application;
        }
    }

    public class Bitmap : VObject
    {
        public SD.Image Value { get; protected set; }
        [ClipperCallingConvention(new string[] { "xResourceID", "kLoadOption", "iWidth", "iHeight" })]
        public Bitmap(params __Usual[] a)
        {
            object o = a.Length > 0 ? __Usual.ToObject(a[0]) : null;
            int w = a.Length > 2 && a[2].IsNumeric ? (int)a[2] : 16, h = a.Length > 3 && a[3].IsNumeric ? (int)a[3] : 16;
            if (o is string && File.Exists((string)o)) Value = SD.Image.FromFile((string)o);
            else if (o is SD.Image) Value = (SD.Image)o;
            else Value = new SD.Bitmap(w, h);
        }
    }

    public class ImageList : VObject
    {
        public SWF.ImageList Value { get; private set; }
        [ClipperCallingConvention(new string[] { "nImages", "oDimension", "oImage", "wColor", "nGrow" })]
        public ImageList(params __Usual[] a)
        {
            Value = new SWF.ImageList();
            if (a.Length > 1 && __Usual.ToObject(a[1]) is Dimension)
            {
                Dimension d = (Dimension)__Usual.ToObject(a[1]);
                Value.ImageSize = new SD.Size((int)d.Width, (int)d.Height);
            }
            if (a.Length > 2 && !a[2].IsNil) Add(a[2]);
        }
        public int Add(__Usual[] a) { return Add(a.Length > 0 ? a[0] : __Usual._NIL); }
        /// <summary>Adds an icon or bitmap; returns its position from 1.</summary>
        public virtual int Add(__Usual oImage)
        {
            object o = __Usual.ToObject(oImage);
            if (o is Icon) Value.Images.Add(((Icon)o).Value);
            else if (o is Bitmap) Value.Images.Add(((Bitmap)o).Value);
            else return 0;
            return Value.Images.Count;
        }
        public virtual int ImageCount { get { return Value.Images.Count; } }
        /// <summary>Overlay number (1..15) → image position (from 1), as ImageList_SetOverlayImage keeps it.</summary>
        public readonly Dictionary<int, int> Overlays = new Dictionary<int, int>();
        /// <summary>Drag image state (ImageList_BeginDrag … EndDrag): the image dragged and where it shows.</summary>
        public int DragImage { get; private set; }
        public __Usual DragWindow { get; private set; }
        public __Usual DragPosition { get; private set; }
        public virtual bool BeginDrag(__Usual nImage) { DragImage = (int)nImage; return DragImage >= 1 && DragImage <= Value.Images.Count; }
        public virtual bool DragEnter(__Usual oPoint, __Usual oWindow) { DragPosition = oPoint; DragWindow = oWindow; return DragImage > 0; }
        public virtual bool DragMove(__Usual oPoint, __Usual oWindow = default(__Usual)) { DragPosition = oPoint; if (!oWindow.IsNil) DragWindow = oWindow; return DragImage > 0; }
        public virtual bool DragLeave(__Usual oWindow = default(__Usual)) { DragWindow = __Usual._NIL; return DragImage > 0; }
        public virtual void EndDrag() { DragImage = 0; DragWindow = __Usual._NIL; DragPosition = __Usual._NIL; }
        public virtual bool CreateOverlayImage(__Usual nImage, __Usual nOverlay)
        {
            int i = (int)nImage, o = (int)nOverlay;
            if (i < 1 || i > Value.Images.Count || o < 1 || o > 15) return false;
            Overlays[o] = i;
            return true;
        }
    }

    public class Range : VObject
    {
        public __Usual Min { get; set; }
        public __Usual Max { get; set; }
        [ClipperCallingConvention(new string[] { "nMin", "nMax" })]
        public Range(params __Usual[] a)
        {
            Min = a.Length > 0 && !a[0].IsNil ? a[0] : 0;
            Max = a.Length > 1 && !a[1].IsNil ? a[1] : 0;
        }
    }

    public class Font : VObject
    {
        public SD.Font Value { get; private set; }
        [ClipperCallingConvention(new string[] { "kFontFamily", "nPointSize", "sFaceName" })]
        public Font(params __Usual[] a)
        {
            float size = a.Length > 1 && a[1].IsNumeric ? (float)(double)a[1] : 8.25f;
            string face = a.Length > 2 && a[2].UsualType == __Usual.STRING ? (string)a[2] : SD.SystemFonts.DefaultFont.Name;
            Value = new SD.Font(face, size);
        }
        public bool Bold
        {
            get { return Value.Bold; }
            set { Value = new SD.Font(Value, value ? Value.Style | SD.FontStyle.Bold : Value.Style & ~SD.FontStyle.Bold); }
        }
    }

    /// <summary>A file name with its parts; Find tells whether the file exists.</summary>
    public class FileSpec : VObject
    {
        public string FullPath { get; set; }
        [ClipperCallingConvention(new string[] { "cFullPath" })]
        public FileSpec(params __Usual[] a) { FullPath = a.Length > 0 && !a[0].IsNil ? (string)a[0] : ""; }
        public virtual bool Find() { return File.Exists(FullPath); }
        public string FileName { get { return Path.GetFileNameWithoutExtension(FullPath); } }
        public string Extension { get { return Path.GetExtension(FullPath); } }
        public string Path_ { get { return Path.GetDirectoryName(FullPath); } }
        public virtual bool Delete() { if (!Find()) return false; File.Delete(FullPath); return true; }
        public virtual __Usual Copy(__Usual cTarget)
        {
            File.Copy(FullPath, (string)cTarget, true);
            return new FileSpec(cTarget);
        }
    }

    // ---- events ----
    public class ControlEvent : Event
    {
        public ControlEvent(params __Usual[] a) : base(a) { }
        public __Usual Control { get; set; }
        public __Symbol NameSym { get { Control c = __Usual.ToObject(Control) as Control; return c == null ? default(__Symbol) : c.NameSym; } }
    }
    public class ControlNotifyEvent : ControlEvent { public ControlNotifyEvent(params __Usual[] a) : base(a) { } }
    public class ListViewItemEvent : ControlNotifyEvent
    {
        public ListViewItemEvent(params __Usual[] a) : base(a) { }
        public __Usual ListViewItem { get; set; }
    }
    public class ListViewEditEvent : ListViewItemEvent
    {
        public ListViewEditEvent(params __Usual[] a) : base(a) { }
        public bool EditBeginning { get; set; }
        public bool EditEnding { get { return !EditBeginning; } }
        /// <summary>The text typed; "" when the edit was cancelled.</summary>
        public string EditText { get; set; }
    }
    public class TreeViewSelectionEvent : ControlNotifyEvent
    {
        public TreeViewSelectionEvent(params __Usual[] a) : base(a) { }
        public __Usual NewTreeViewItem { get; set; }
        public __Usual OldTreeViewItem { get; set; }
    }
    /// <summary>A mouse button pressed on a tree view: the item under the mouse (NIL: none) and which button.</summary>
    public class TreeViewMouseEvent : ControlNotifyEvent
    {
        public TreeViewMouseEvent(params __Usual[] a) : base(a) { }
        public __Usual TreeViewItem { get; set; }
        public bool IsLeftButton { get; set; }
        public bool IsRightButton { get; set; }
    }
    /// <summary>The date picked in a DateTimePicker (DateTimeSelectionChanged).</summary>
    public class DateTimeSelectionEvent : ControlNotifyEvent
    {
        public DateTimeSelectionEvent(params __Usual[] a) : base(a) { }
        public __VODate SelectedDate { get; set; }
    }
    public class ResizeEvent : Event
    {
        public ResizeEvent(params __Usual[] a) : base(a) { }
        public Dimension Size { get; set; }
        public int Width { get { return (int)Size.Width; } }
        public int Height { get { return (int)Size.Height; } }
    }
    /// <summary>Files dropped on a window: FileCount and FileName(n) from 1.</summary>
    public class DragEvent : Event
    {
        private readonly string[] _files;
        public DragEvent(string[] aFiles) { _files = aFiles ?? new string[0]; }
        public uint FileCount { get { return (uint)_files.Length; } }
        public string FileName(__Usual nFile) { int i = nFile.IsNil ? 0 : (int)nFile - 1; return i >= 0 && i < _files.Length ? _files[i] : ""; }
    }
    /// <summary>Focus gained (wParam 1) or lost (0).</summary>
    public class FocusChangeEvent : Event
    {
        public FocusChangeEvent(params __Usual[] a) : base(a) { }
        public bool GotFocus { get { return wParam != 0; } }
    }
    /// <summary>Focus change of an edit control, sent to its owner's EditFocusChange.</summary>
    public class EditFocusChangeEvent : ControlEvent
    {
        public EditFocusChangeEvent(params __Usual[] a) : base(a) { }
        public bool GotFocus { get { return wParam != 0; } }
    }
    /// <summary>Scroll bar event: the new and old thumb position and the kind of scroll (SB_ codes).</summary>
    public class ScrollEvent : Event
    {
        public ScrollEvent(params __Usual[] a) : base(a) { }
        public int Position { get; set; }
        public int OldPosition { get; set; }
        public uint Type { get { return wParam & 0xFFFF; } }
        public __Usual ScrollBar { get; set; }
    }
    public class MouseEvent : Event
    {
        public MouseEvent(params __Usual[] a) : base(a) { }
        public Point Position { get; set; }
        public int ButtonID { get; set; }
    }
    /// <summary>The event of MenuInit: the menu about to open (Menu).</summary>
    public class MenuInitEvent : Event
    {
        public MenuInitEvent(params __Usual[] a) : base(a) { }
        public __Usual Menu { get; set; }
    }

    public class MenuCommandEvent : Event
    {
        public MenuCommandEvent(params __Usual[] a) : base(a) { }
        public int ItemID { get; set; }
        public __Symbol NameSym { get; set; }
        public __Usual Menu { get; set; }
        /// <summary>The hyper label registered for the item (its Cargo, Caption …), or NIL.</summary>
        public __Usual HyperLabel { get; set; }
    }

    // ---- application and windows ----
    public class App : VObject
    {
        internal static App Current;
        [ClipperCallingConvention(new string[] { })]
        public App(params __Usual[] a) { Current = this; }
        public virtual __Usual Start(params __Usual[] a) { return __Usual._NIL; }
        /// <summary>Runs the message loop until the main window closes or Quit is called.</summary>
        public virtual __Usual Exec(params __Usual[] a) { return VulcanVOGUIClasses.Functions.ApplicationExec(a.Length > 0 ? a[0] : __Usual._NIL); }
        public virtual __Usual Quit(params __Usual[] a) { SWF.Application.Exit(); return __Usual._NIL; }
    }

    public class AppWindow : Window
    {
        [ClipperCallingConvention(new string[] { "oOwner" })]
        public AppWindow(params __Usual[] a) : base(a) { }
        private StatusBar _status;
        public virtual StatusBar StatusBar
        {
            get { return _status; }
            set { _status = value; if (value != null && value.Surface.Parent != oForm) oForm.Controls.Add(value.Surface); }
        }
        public virtual __Usual EnableStatusBar(__Usual lEnable = default(__Usual))
        {
            if (_status == null) StatusBar = new StatusBar(this);
            _status.Surface.Visible = lEnable.IsNil || (bool)lEnable;
            return _status;
        }
    }

    /// <summary>MDI frame window of the application.</summary>
    public class ShellWindow : AppWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner" })]
        public ShellWindow(params __Usual[] a) : base(a)
        {
            oForm.IsMdiContainer = true;
            oForm.WindowState = SWF.FormWindowState.Maximized;
            // the application's Exec loop ends with its shell window; with none running there is nothing to end (Mono's
            // ExitThread would leave a quit message queued that ends the next modal dialog at once)
            oForm.FormClosed += (s, e) => { if (VulcanVOGUIClasses.Functions.nExecLoops > 0) SWF.Application.ExitThread(); };
        }
        public virtual __Usual GetActiveChild()
        {
            SWF.Form f = oForm.ActiveMdiChild;
            return f == null ? __Usual._NIL : (__Usual)(VObject)FromSurface(f);
        }
    }

    /// <summary>MDI child of a ShellWindow; a child window in the canvas of another owner window, a dialog too (shown by
    /// Show, placed by the owner: a pane or tab page that takes it moves it there); a top-level window otherwise.</summary>
    public class ChildAppWindow : AppWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "lManaged" })]
        public ChildAppWindow(params __Usual[] a) : base(a)
        {
            ShellWindow s = __Usual.ToObject(Owner) as ShellWindow;
            Window w = __Usual.ToObject(Owner) as Window;
            if (s != null) { oForm.Owner = null; oForm.MdiParent = s.Form; }
            else if (w != null) { oForm.Owner = null; oForm.TopLevel = false; w.Form.Controls.Add(oForm); }
        }
    }

    /// <summary>Window divided into panes numbered from 1 row by row over its Layout (columns x rows;
    /// by default one column, a new pane below the last); each pane holds a client window whose form fills it.</summary>
    public class SplitWindow : ChildAppWindow
    {
        private readonly SWF.TableLayoutPanel oPanes = new SWF.TableLayoutPanel { Dock = SWF.DockStyle.Fill, ColumnCount = 1 };
        private readonly List<__Usual> _clients = new List<__Usual>();
        private int _cols = 1, _rows;
        [ClipperCallingConvention(new string[] { "oOwner", "lHorizontalDrag", "lVerticalDrag", "kAlignment" })]
        public SplitWindow(params __Usual[] a) : base(a) { oForm.Controls.Add(oPanes); }
        /// <summary>Columns (Width) and rows (Height) of panes; setting it rebuilds the panes empty.</summary>
        public virtual Dimension Layout
        {
            get { return new Dimension(_cols, Math.Max(_rows, 1)); }
            set
            {
                oPanes.SuspendLayout();
                oPanes.Controls.Clear();
                oPanes.RowStyles.Clear();
                oPanes.ColumnStyles.Clear();
                _clients.Clear();
                _cols = Math.Max(1, (int)value.Width);
                _rows = 0;
                oPanes.ColumnCount = _cols;
                for (int c = 0; c < _cols; c++) oPanes.ColumnStyles.Add(new SWF.ColumnStyle(SWF.SizeType.Percent, 100f / _cols));
                Pane(_cols * Math.Max(1, (int)value.Height));
                oPanes.ResumeLayout();
            }
        }
        private SWF.Panel Pane(int n)
        {
            while (_clients.Count < n)
            {
                _clients.Add(__Usual._NIL);
                int i = _clients.Count - 1;
                if (i / _cols >= _rows)
                {
                    _rows++;
                    oPanes.RowCount = _rows;
                    oPanes.RowStyles.Add(new SWF.RowStyle(SWF.SizeType.Percent, 100));
                }
                SWF.Panel oPane = new SWF.Panel { Dock = SWF.DockStyle.Fill, Margin = SWF.Padding.Empty };
                // The client fills its pane; in a pane the others leave no room (VO lays panes out past the canvas,
                // out of sight) it keeps its last size, clipped: Mono maps and unmaps a form of no size over and over.
                oPane.Resize += (s, e) => { if (oPane.ClientSize.Width > 0 && oPane.ClientSize.Height > 0) foreach (SWF.Control c in oPane.Controls) c.Bounds = oPane.ClientRectangle; };
                oPanes.Controls.Add(oPane, i % _cols, i / _cols);
            }
            return (SWF.Panel)oPanes.GetControlFromPosition((n - 1) % _cols, (n - 1) / _cols);
        }
        public virtual bool SetPaneClient(__Usual oWindow, __Usual nPane)
        {
            int n = (int)nPane;
            SWF.Panel p = Pane(n);
            p.Controls.Clear();
            _clients[n - 1] = oWindow;
            Window w = __Usual.ToObject(oWindow) as Window;
            if (w != null) { w.Form.TopLevel = false; w.Form.FormBorderStyle = SWF.FormBorderStyle.None; p.Controls.Add(w.Form); if (p.ClientSize.Width > 0 && p.ClientSize.Height > 0) w.Form.Bounds = p.ClientRectangle; w.Form.Show(); }
            return true;
        }
        /// <summary>Lays the panes out again (VO does it when the tool bar's height changes).</summary>
        public virtual void __ResizeSplitView() { oPanes.PerformLayout(); }
        public virtual __Usual GetPaneClient(__Usual nPane) { int n = (int)nPane; return n < 1 || n > _clients.Count ? __Usual._NIL : _clients[n - 1]; }
        /// <summary>SetPaneSize(oDimension, nPane): fixed height of the pane's row (when there are rows
        /// to share) and fixed width of its column (when there are columns to share).</summary>
        public virtual bool SetPaneSize(params __Usual[] a)
        {
            Dimension d = (Dimension)__Usual.ToObject(a[0]);
            int n = a.Length > 1 ? (int)a[1] : 1;
            Pane(n);
            if (_rows > 1 || _cols == 1) oPanes.RowStyles[(n - 1) / _cols] = new SWF.RowStyle(SWF.SizeType.Absolute, (int)d.Height);
            if (_cols > 1) oPanes.ColumnStyles[(n - 1) % _cols] = new SWF.ColumnStyle(SWF.SizeType.Absolute, (int)d.Width);
            return true;
        }
        public virtual bool HidePane(__Usual nPane) { Pane((int)nPane).Visible = false; return true; }
        public virtual bool ShowPane(__Usual nPane) { Pane((int)nPane).Visible = true; return true; }
    }

    public class DataWindow : ChildAppWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oSource", "nResourceID", "nFlags" })]
        public DataWindow(params __Usual[] a) : base(a) { }
        /// <summary>The value of the field: without a server, the control of that name (NIL when none).</summary>
        public virtual __Usual FIELDGET(__Usual uField)
        {
            Control c = FieldControl(uField);
            return c == null ? __Usual._NIL : c.Value;
        }
        public virtual __Usual FIELDPUT(__Usual uField, __Usual uValue)
        {
            Control c = FieldControl(uField);
            if (c != null) c.Value = uValue;
            return uValue;
        }
        private Control FieldControl(__Usual uField)
        {
            string name = uField.ToString();
            return _children.OfType<Control>().FirstOrDefault(c => string.Equals(c.NameSym.ToString(), name, StringComparison.OrdinalIgnoreCase));
        }
    }

    // ---- controls ----
    /// <summary>Control showing text: font and text colour.</summary>
    public class TextControl : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public TextControl(params __Usual[] a) : base(a) { }
        /// <summary>Sets the font (a VO Font); the rescale flag is accepted, WinForms lays out by itself.</summary>
        public virtual __Usual Font(__Usual oFont, __Usual lRescale = default(__Usual))
        {
            Font f = __Usual.ToObject(oFont) as Font;
            if (f != null) __Surface.Font = f.Value;
            return __Usual._NIL;
        }
        public virtual __Usual TextColor
        {
            get { return new Color(SD.ColorTranslator.ToWin32(__Surface.ForeColor)); }
            set { Color c = __Usual.ToObject(value) as Color; if (c != null) __Surface.ForeColor = c.Value; }
        }
    }

    public class FixedText : TextControl
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText" })]
        public FixedText(params __Usual[] a) : base(a) { }
        protected override SWF.Control CreateSurface() { return new SWF.Label(); }
    }

    public class GroupBox : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText" })]
        public GroupBox(params __Usual[] a) : base(a) { }
        protected override SWF.Control CreateSurface() { return new SWF.GroupBox(); }
    }

    public class Edit : TextControl
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public Edit(params __Usual[] a) : base(a)
        {
            __Surface.TextChanged += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.EditChange(new ControlNotifyEvent { Control = this }); };
            __Surface.GotFocus += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.EditFocusChange(new EditFocusChangeEvent { Control = this, wParam = 1 }); };
            __Surface.LostFocus += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.EditFocusChange(new EditFocusChangeEvent { Control = this, wParam = 0 }); };
        }
        protected override SWF.Control CreateSurface() { return new SWF.TextBox(); }
        public virtual bool ReadOnly { get { return ((SWF.TextBoxBase)__Surface).ReadOnly; } set { ((SWF.TextBoxBase)__Surface).ReadOnly = value; } }
        public virtual void SelectAll() { ((SWF.TextBoxBase)__Surface).SelectAll(); }
        /// <summary>The selected characters (zero-based start, finish after the last); a finish of -1 selects to the end.</summary>
        public virtual Selection Selection
        {
            get { SWF.TextBoxBase t = (SWF.TextBoxBase)__Surface; return new Selection(t.SelectionStart, t.SelectionStart + t.SelectionLength); }
            set { SWF.TextBoxBase t = (SWF.TextBoxBase)__Surface; int nStart = Math.Min(Math.Max(value.Start, 0), t.TextLength); int nFinish = value.Finish < 0 ? t.TextLength : Math.Min(value.Finish, t.TextLength); t.Select(nStart, Math.Max(nFinish - nStart, 0)); }
        }
    }

    /// <summary>A range of characters in an edit control (VO Selection).</summary>
    public class Selection
    {
        public Selection(int nStart, int nFinish) { Start = nStart; Finish = nFinish; }
        public int Start { get; set; }
        public int Finish { get; set; }
    }

    public class SingleLineEdit : Edit
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public SingleLineEdit(params __Usual[] a) : base(a) { }
        /// <summary>Grey hint shown while the edit is empty (EM_SETCUEBANNER); kept here, WinForms has no cue text.</summary>
        public virtual string CueBanner { get; protected set; }
        public virtual bool SetCueBanner(__Usual cText, __Usual lShowWhenFocused = default(__Usual)) { CueBanner = (string)cText ?? ""; return true; }
    }

    public class MultiLineEdit : Edit
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public MultiLineEdit(params __Usual[] a) : base(a) { ((SWF.TextBox)__Surface).Multiline = true; ((SWF.TextBox)__Surface).ScrollBars = SWF.ScrollBars.Vertical; }
    }

    public class Button : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public Button(params __Usual[] a) : base(a) { }
    }

    public class CheckBox : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public CheckBox(params __Usual[] a) : base(a)
        {
            ((SWF.CheckBox)__Surface).CheckedChanged += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null) w.ButtonClick(new ControlEvent { Control = this }); };
        }
        protected override SWF.Control CreateSurface() { return new SWF.CheckBox(); }
        public virtual bool Checked { get { return ((SWF.CheckBox)__Surface).Checked; } set { ((SWF.CheckBox)__Surface).Checked = value; } }
        public override __Usual Value { get { return Checked; } set { Checked = (bool)value; } }
    }

    public class RadioButton : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "cText", "kStyle" })]
        public RadioButton(params __Usual[] a) : base(a)
        {
            // a button chosen tells its owner (ButtonClick), as a click on it does in VO
            ((SWF.RadioButton)__Surface).CheckedChanged += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null && ((SWF.RadioButton)__Surface).Checked) w.ButtonClick(new ControlEvent { Control = this }); };
        }
        protected override SWF.Control CreateSurface() { return new SWF.RadioButton(); }
        public virtual bool Pressed { get { return ((SWF.RadioButton)__Surface).Checked; } set { ((SWF.RadioButton)__Surface).Checked = value; } }
    }

    /// <summary>VO's common base of list and combo boxes: finds an item by its text.</summary>
    public abstract class BaseListBox : Control
    {
        public BaseListBox(params __Usual[] a) : base(a) { }
        public abstract int FindItem(__Usual cText);
    }

    /// <summary>List of display texts with a value each; positions count from 1.</summary>
    public class ListBox : BaseListBox
    {
        protected readonly List<__Usual> _values = new List<__Usual>();
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public ListBox(params __Usual[] a) : base(a)
        {
            Hook();
        }
        protected virtual void Hook()
        {
            EventHandler h = (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null && !w.SuppressSelectEvents && !_lSettingIndex) w.ListBoxSelect(new ControlEvent { Control = this }); };
            if (__Surface is SWF.ComboBox) ((SWF.ComboBox)__Surface).SelectedIndexChanged += h;
            else ((SWF.ListBox)__Surface).SelectedIndexChanged += h;
        }
        protected override SWF.Control CreateSurface() { return new SWF.ListBox(); }
        protected virtual System.Collections.IList Items { get { return ((SWF.ListBox)__Surface).Items; } }
        protected virtual int Index { get { return ((SWF.ListControl)__Surface).SelectedIndex; } set { _lSettingIndex = true; try { ((SWF.ListControl)__Surface).SelectedIndex = value; } finally { _lSettingIndex = false; } } }
        // A selection made by the program (CurrentItemNo, CurrentItem, Value, SelectItem) is not
        // reported to the owner as ListBoxSelect: VO reports only the user's choice.
        private bool _lSettingIndex;
        /// <summary>Adds cItem with uValue (default the text) at nPos (default the end); returns the position.</summary>
        public virtual int AddItem(__Usual cItem, __Usual nPos = default(__Usual), __Usual uValue = default(__Usual))
        {
            string text = cItem.UsualType == __Usual.STRING ? (string)cItem : VulcanRTFuncs.Functions.AsString(cItem);
            int i = nPos.IsNil || (int)nPos <= 0 || (int)nPos > Items.Count ? Items.Count : (int)nPos - 1;
            Items.Insert(i, text);
            _values.Insert(i, uValue.IsNil ? cItem : uValue);
            return i + 1;
        }
        /// <summary>Fills from an array of texts or of {text, value} pairs.</summary>
        public virtual void FillUsing(__Usual aContents)
        {
            DeleteAll();
            foreach (__Usual u in (__Array)aContents)
            {
                if (u.UsualType == __Usual.ARRAY) { __Array p = (__Array)u; AddItem(p[0], __Usual._NIL, p.Length > 1 ? p[1] : p[0]); }
                else AddItem(u);
            }
        }
        public virtual void DeleteAll() { Items.Clear(); _values.Clear(); }
        public virtual void Clear() { DeleteAll(); }
        public virtual bool DeleteItem(__Usual nPos) { int i = (int)nPos - 1; if (i < 0 || i >= Items.Count) return false; Items.RemoveAt(i); _values.RemoveAt(i); return true; }
        public virtual int ItemCount { get { return Items.Count; } }
        public virtual int CurrentItemNo { get { return Index + 1; } set { Index = value - 1; } }
        public virtual string CurrentItem { get { return Index < 0 ? "" : Items[Index].ToString(); } set { Index = Items.IndexOf(value ?? ""); } }
        public virtual string GetItem(__Usual nPos) { int i = (int)nPos - 1; return i < 0 || i >= Items.Count ? "" : Items[i].ToString(); }
        public override __Usual Value
        {
            get { return Index < 0 ? __Usual._NIL : _values[Index]; }
            set { int i = _values.FindIndex(v => v == value); Index = i; }
        }
        public virtual bool SelectItem(__Usual nPos) { int i = (int)nPos - 1; if (i < 0 || i >= Items.Count) return false; Index = i; return true; }
        public override int FindItem(__Usual cText) { int i = Items.IndexOf((string)cText); return i + 1; }
    }

    public class ComboBox : ListBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public ComboBox(params __Usual[] a) : base(a) { }
        protected override SWF.Control CreateSurface() { return new SWF.ComboBox { DropDownStyle = SWF.ComboBoxStyle.DropDownList }; }
        protected override System.Collections.IList Items { get { return ((SWF.ComboBox)__Surface).Items; } }
        public override string CurrentText { get { return __Surface.Text; } set { __Surface.Text = value ?? ""; } }
        /// <summary>A fixed list (drop-down list) selects the entry of that text, none when no entry has it (VO).</summary>
        public override string TextValue
        {
            get { return base.TextValue; }
            set { if (((SWF.ComboBox)__Surface).DropDownStyle == SWF.ComboBoxStyle.DropDownList) Index = Items.IndexOf(value ?? ""); else base.TextValue = value; }
        }
    }

    public class ComboBoxEx : ComboBox
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public ComboBoxEx(params __Usual[] a) : base(a) { }
    }

    /// <summary>Earliest and latest date a DateTimePicker allows.</summary>
    public class DateRange : VObject
    {
        public __VODate Min { get; set; }
        public __VODate Max { get; set; }
        [ClipperCallingConvention(new string[] { "dStart", "dEnd" })]
        public DateRange(params __Usual[] a)
        {
            Min = a.Length > 0 && !a[0].IsNil ? (__VODate)a[0] : default(__VODate);
            Max = a.Length > 1 && !a[1].IsNil ? (__VODate)a[1] : default(__VODate);
        }
    }

    /// <summary>Control whose content the subclass draws or hosts (a plain WinForms panel).</summary>
    public class CustomControl : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public CustomControl(params __Usual[] a) : base(a) { }
        protected override SWF.Control CreateSurface() { return new SWF.Panel(); }
    }

    public class DateTimePicker : Control
    {
        public virtual DateRange DateRange
        {
            get { SWF.DateTimePicker p = (SWF.DateTimePicker)__Surface; return new DateRange(new __VODate(p.MinDate), new __VODate(p.MaxDate)); }
            set
            {
                SWF.DateTimePicker p = (SWF.DateTimePicker)__Surface;
                lByCode = true;
                p.MinDate = value.Min.IsEmpty ? SWF.DateTimePicker.MinimumDateTime : (DateTime)value.Min;
                p.MaxDate = value.Max.IsEmpty ? SWF.DateTimePicker.MaximumDateTime : (DateTime)value.Max;
                lByCode = false;
            }
        }
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public DateTimePicker(params __Usual[] a) : base(a) { }
        protected override SWF.Control CreateSurface() { SWF.DateTimePicker p = new SWF.DateTimePicker(); p.ValueChanged += (s, e) => { lNoDate = false; if (!lByCode) __SelectionChanged(); }; return p; }
        // NULL_DATE (before the control's range) stays "no date" until the user picks one.
        private bool lNoDate;
        // a change made by code (SelectedDate, Value, DateRange) sends nothing, as in Win32
        private bool lByCode;
        public virtual DateTime SelectedDate { get { return lNoDate ? DateTime.MinValue : ((SWF.DateTimePicker)__Surface).Value; } set { lNoDate = value < SWF.DateTimePicker.MinimumDateTime; lByCode = true; if (!lNoDate) ((SWF.DateTimePicker)__Surface).Value = value; lByCode = false; } }
        /// <summary>DTN_DATETIMECHANGE: the user's change goes to the owner window's DateTimeSelectionChanged (for a control on a tool bar, the tool bar's owner).</summary>
        private void __SelectionChanged()
        {
            object o = __Usual.ToObject(Owner);
            while (o is Control) o = __Usual.ToObject(((Control)o).Owner);
            Window w = o as Window;
            if (w != null) w.DateTimeSelectionChanged(new DateTimeSelectionEvent { Control = this, SelectedDate = new __VODate(SelectedDate) });
        }
        public override __Usual Value { get { return new __VODate(SelectedDate); } set { SelectedDate = (DateTime)value; } }
        /// <summary>Display pattern (DTM_SETFORMAT: d, dd, MM, MMM, yy, yyyy, HH, mm …, the WinForms custom format letters).</summary>
        public virtual string Format
        {
            get { return ((SWF.DateTimePicker)__Surface).CustomFormat ?? ""; }
            set { SWF.DateTimePicker p = (SWF.DateTimePicker)__Surface; p.CustomFormat = value; p.Format = string.IsNullOrEmpty(value) ? SWF.DateTimePickerFormat.Short : SWF.DateTimePickerFormat.Custom; }
        }
    }

    public class ListViewItem : VObject
    {
        internal readonly SWF.ListViewItem Item = new SWF.ListViewItem();
        internal ListView Owner;
        private readonly Dictionary<string, __Usual> _values = new Dictionary<string, __Usual>(StringComparer.OrdinalIgnoreCase);
        [ClipperCallingConvention(new string[] { })]
        public ListViewItem(params __Usual[] a) { Item.Tag = this; }
        /// <summary>The cell of the column named symCol (0: the first, for no name); -1 for a name no column has, or any name while the item is in no list.</summary>
        private int Col(__Usual symCol) { return symCol.IsNil ? 0 : Owner == null ? -1 : Owner.ColumnIndex((string)symCol); }
        /// <summary>Text of the column named symCol (first column without a name).</summary>
        public virtual void SetText(__Usual cText, __Usual symCol = default(__Usual))
        {
            string key = symCol.IsNil ? "" : (string)symCol;
            _texts[key] = (string)cText ?? "";
            int i = Col(symCol);
            if (i < 0) return;
            while (Item.SubItems.Count <= i) Item.SubItems.Add("");
            Item.SubItems[i].Text = (string)cText ?? "";
        }
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public virtual string GetText(__Usual symCol = default(__Usual))
        {
            string t; return _texts.TryGetValue(symCol.IsNil ? "" : (string)symCol, out t) ? t : "";
        }
        // The decompiled code calls these as CLIPPER methods with the arguments in one array.
        public void SetText(__Usual[] a) { SetText(a.Length > 0 ? a[0] : __Usual._NIL, a.Length > 1 ? a[1] : __Usual._NIL); }
        public void SetValue(__Usual[] a) { SetValue(a.Length > 0 ? a[0] : __Usual._NIL, a.Length > 1 ? a[1] : __Usual._NIL); }
        public virtual void SetValue(__Usual uValue, __Usual symCol = default(__Usual)) { _values[symCol.IsNil ? "" : (string)symCol] = uValue; }
        /// <summary>The value of the column; its text when no value was set.</summary>
        public virtual __Usual GetValue(__Usual symCol = default(__Usual))
        {
            string key = symCol.IsNil ? "" : (string)symCol;
            __Usual u; string t;
            if (_values.TryGetValue(key, out u)) return u;
            return _texts.TryGetValue(key, out t) ? (__Usual)t : __Usual._NIL;
        }
        public __Usual Value { get { return GetValue(); } set { SetValue(value); } }
        public int ImageIndex { get { return Item.ImageIndex + 1; } set { Item.ImageIndex = value - 1; } }
        public int ItemIndex { get { return Item.Index + 1; } }
        /// <summary>Position (from 1) of the item's values in the columns' value lists: the order it was added in.</summary>
        public int ValueIndex { get; internal set; }
        public bool Selected { get { return Item.Selected; } set { Item.Selected = value; } }
        public bool Checked { get { return Item.Checked; } set { Item.Checked = value; } }
        public bool Focused { get { return Item.Focused; } set { Item.Focused = value; } }
        public int StateImageIndex { get { return Item.StateImageIndex + 1; } set { Item.StateImageIndex = value - 1; } }
        /// <summary>Whether the row is drawn in bold (VO ListViewItem:Bold).</summary>
        public bool Bold { get { return Item.Font != null && Item.Font.Bold; } set { Item.Font = new SD.Font(Item.Font ?? SWF.Control.DefaultFont, value ? SD.FontStyle.Bold : SD.FontStyle.Regular); } }
        /// <summary>An image list holding the item's picture to drag: its label, as ListView_CreateDragImage draws it (at most 256 pixels a side).</summary>
        internal ImageList __DragImage()
        {
            SD.Rectangle r = Item.GetBounds(SWF.ItemBoundsPortion.Label);
            SD.Bitmap b = new SD.Bitmap(Math.Max(1, Math.Min(256, r.Width)), Math.Max(1, Math.Min(256, r.Height)));
            using (SD.Graphics g = SD.Graphics.FromImage(b)) g.DrawString(Item.Text, Item.ListView.Font, SD.Brushes.Black, 0, 0);
            ImageList il = new ImageList(1, new Dimension(b.Width, b.Height));
            il.Value.Images.Add(b);
            return il;
        }
        /// <summary>Puts the texts set before the item was in a list (SetText then had no columns to find) into their columns' cells.</summary>
        internal void __PlaceTexts()
        {
            foreach (KeyValuePair<string, string> kv in _texts.ToArray())
            {
                int i = kv.Key == "" ? 0 : Col(kv.Key);
                if (i < 0) continue;
                while (Item.SubItems.Count <= i) Item.SubItems.Add("");
                Item.SubItems[i].Text = kv.Value;
            }
        }
    }

    public partial class ListView
    {
        private readonly List<ListViewColumn> _columns = new List<ListViewColumn>();
        internal SWF.ListView List { get { return (SWF.ListView)__Surface; } }
        internal int ColumnIndex(string name) { return _columns.FindIndex(c => string.Equals(c.NameSym.ToString(), name, StringComparison.OrdinalIgnoreCase)); }
        public virtual bool AddColumn(__Usual oColumn)
        {
            ListViewColumn c = (ListViewColumn)__Usual.ToObject(oColumn);
            _columns.Add(c);
            List.Columns.Add(c.Caption ?? "", (int)c.Width * 8, c.Alignment == 1 ? SWF.HorizontalAlignment.Right : c.Alignment == 2 ? SWF.HorizontalAlignment.Center : SWF.HorizontalAlignment.Left);
            return true;
        }
        public virtual int ColumnCount { get { return _columns.Count; } }
        public virtual __Usual GetColumn(__Usual xColumn)
        {
            int i = xColumn.IsNumeric ? (int)xColumn - 1 : ColumnIndex((string)xColumn);
            return i < 0 || i >= _columns.Count ? __Usual._NIL : (__Usual)_columns[i];
        }
        public virtual bool DeleteAllColumns() { _columns.Clear(); List.Columns.Clear(); return true; }
        /// <summary>Adds the item at the end; returns its position from 1.</summary>
        public virtual int AddItem(__Usual oItem)
        {
            ListViewItem it = (ListViewItem)__Usual.ToObject(oItem);
            it.Owner = this;
            it.__PlaceTexts();
            foreach (ListViewColumn c in _columns) c.__ValueList.Add(it.GetValue(c.NameSym.ToString()));
            List.Items.Add(it.Item);
            it.ValueIndex = List.Items.Count;
            return List.Items.Count;
        }
        public virtual bool DeleteAll() { List.Items.Clear(); foreach (ListViewColumn c in _columns) c.__ValueList = new __Array(); return true; }
        /// <summary>Removes the item at position nItem (from 1).</summary>
        public virtual bool DeleteItem(params __Usual[] a)
        {
            int i = a != null && a.Length > 0 && a[0].IsNumeric ? (int)a[0] - 1 : -1;
            if (i < 0 || i >= List.Items.Count) return false;
            List.Items.RemoveAt(i);
            return true;
        }
        /// <summary>Inserts the item before position nItem (from 1; past the end = at the end); returns its position.</summary>
        public virtual int InsertItem(__Usual oItem, __Usual nItem = default(__Usual))
        {
            int i = nItem.IsNumeric ? (int)nItem - 1 : List.Items.Count;
            if (i < 0 || i >= List.Items.Count) return AddItem(oItem);
            ListViewItem it = (ListViewItem)__Usual.ToObject(oItem);
            it.Owner = this;
            it.__PlaceTexts();
            foreach (ListViewColumn c in _columns) c.__ValueList.Add(it.GetValue(c.NameSym.ToString()));
            it.ValueIndex = _columns.Count > 0 ? _columns[0].__ValueList.Length : List.Items.Count + 1;
            List.Items.Insert(i, it.Item);
            return i + 1;
        }
        public const uint LVS_EX_GRIDLINES = 0x1, LVS_EX_CHECKBOXES = 0x4, LVS_EX_TRACKSELECT = 0x8, LVS_EX_HEADERDRAGDROP = 0x10, LVS_EX_FULLROWSELECT = 0x20;
        private uint _exStyle = LVS_EX_FULLROWSELECT;
        /// <summary>Extended list view styles (LVS_EX_), on or off; those WinForms has take effect, all are kept.</summary>
        public new virtual uint SetExStyle(__Usual kExStyle, __Usual lEnable = default(__Usual))
        {
            uint k = (uint)kExStyle;
            bool on = lEnable.IsNil || (bool)lEnable;
            _exStyle = on ? _exStyle | k : _exStyle & ~k;
            // Only the styles given change (check boxes switched on elsewhere stay on).
            if ((k & LVS_EX_GRIDLINES) != 0) List.GridLines = on;
            if ((k & LVS_EX_CHECKBOXES) != 0) List.CheckBoxes = on;
            if ((k & LVS_EX_TRACKSELECT) != 0) List.HotTracking = on;
            if ((k & LVS_EX_HEADERDRAGDROP) != 0) List.AllowColumnReorder = on;
            if ((k & LVS_EX_FULLROWSELECT) != 0) List.FullRowSelect = on;
            return _exStyle;
        }
        public virtual uint GetExStyle() { return _exStyle; }
        /// <summary>Whether the rows have check boxes.</summary>
        public virtual bool CheckBoxes { get { return List.CheckBoxes; } set { List.CheckBoxes = value; } }
        /// <summary>Scrolls by the dimension's rows (Height, in items); WinForms offers no horizontal scrolling of a list view.</summary>
        public virtual void Scroll(__Usual oDimension)
        {
            Dimension d = __Usual.ToObject(oDimension) as Dimension;
            if (d == null || List.Items.Count == 0 || (int)d.Height == 0 || List.TopItem == null) return;
            int i = Math.Max(0, Math.Min(List.Items.Count - 1, List.TopItem.Index + (int)d.Height));
            List.TopItem = List.Items[i];
        }
        private bool _dragDrop;
        /// <summary>Lets the user drag items: a drag start calls the owner's ListViewItemDrag.</summary>
        public virtual void EnableDragDrop(__Usual lEnable = default(__Usual))
        {
            bool on = lEnable.IsNil || (bool)lEnable;
            if (on && !_dragDrop)
                List.ItemDrag += (s, e) =>
                {
                    Window w = __Usual.ToObject(Owner) as Window;
                    SWF.ListViewItem li = e.Item as SWF.ListViewItem;
                    if (_dragDrop && w != null && li != null) w.ListViewItemDrag(new ListViewItemEvent { Control = this, ListViewItem = (__Usual)(li.Tag as ListViewItem) });
                };
            _dragDrop = on;
        }
        /// <summary>Starts editing the label of item nItem (from 1).</summary>
        public virtual bool EditItemLabel(__Usual nItem)
        {
            int i = (int)nItem - 1;
            if (i < 0 || i >= List.Items.Count) return false;
            List.LabelEdit = true;
            List.Items[i].BeginEdit();
            return true;
        }
        public const int LV_SEEKTEXT = 0, LV_SEEKVALUE = 1;
        /// <summary>Seek(uValue, kSeekType, nStart, lWrap, lPartial): the first item from nStart (from 1)
        /// whose value (kSeekType 1, as the callers seek their objects) or text (otherwise; lPartial: the
        /// text starts with it, ignoring case) matches; NIL when none. lWrap goes on from the top.</summary>
        public virtual __Usual Seek(params __Usual[] a)
        {
            __Usual uValue = a.Length > 0 ? a[0] : __Usual._NIL;
            bool lValue = a.Length > 1 && a[1].IsNumeric && (int)a[1] == LV_SEEKVALUE;
            int nStart = a.Length > 2 && a[2].IsNumeric ? Math.Max(1, (int)a[2]) : 1;
            bool lWrap = a.Length > 3 && !a[3].IsNil && (bool)a[3];
            bool lPartial = a.Length > 4 && !a[4].IsNil && (bool)a[4];
            int n = List.Items.Count;
            for (int k = 0; k < n; k++)
            {
                int i = nStart - 1 + k;
                if (i >= n) { if (!lWrap) break; i -= n; }
                ListViewItem it = List.Items[i].Tag as ListViewItem;
                if (it == null) continue;
                if (lValue)
                {
                    if (it.GetValue() == uValue || _columns.Any(c => it.GetValue(c.NameSym.ToString()) == uValue)) return it;
                }
                else
                {
                    string t = List.Items[i].Text, s = (string)uValue ?? "";
                    if (lPartial ? t.StartsWith(s, StringComparison.OrdinalIgnoreCase) : string.Equals(t, s, StringComparison.OrdinalIgnoreCase)) return it;
                }
            }
            return __Usual._NIL;
        }
        public virtual int ItemCount { get { return List.Items.Count; } }
        public virtual int SelectedCount { get { return List.SelectedItems.Count; } }
        private static __Usual VoItem(SWF.ListViewItem i) { ListViewItem it = null; foreach (ListViewItem x in ItemsOf(i)) it = x; return it == null ? __Usual._NIL : (__Usual)it; }
        private static IEnumerable<ListViewItem> ItemsOf(SWF.ListViewItem i) { if (i != null && i.Tag is ListViewItem) yield return (ListViewItem)i.Tag; }
        public virtual __Usual GetSelectedItem() { return List.SelectedItems.Count == 0 ? __Usual._NIL : VoItem(List.SelectedItems[0]); }
        public virtual bool EnsureVisible(__Usual nItem) { int i = (int)nItem - 1; if (i < 0 || i >= List.Items.Count) return false; List.Items[i].EnsureVisible(); return true; }
        public virtual void SelectAll() { foreach (SWF.ListViewItem i in List.Items) i.Selected = true; }
        public virtual void DeselectAll() { foreach (SWF.ListViewItem i in List.Items) i.Selected = false; }
        private __Usual _smallImages;
        public __Usual SmallImageList
        {
            get { return _smallImages; }
            set { _smallImages = value; ImageList il = __Usual.ToObject(value) as ImageList; List.SmallImageList = il == null ? null : il.Value; }
        }
        /// <summary>The item at position nItem (from 1), NIL when there is none.</summary>
        // The decompiled code calls these as CLIPPER methods with the arguments in one array.
        public __Usual GetItemAttributes(__Usual[] a) { return GetItemAttributes(a.Length > 0 ? a[0] : __Usual._NIL); }
        public bool SetItemAttributes(__Usual[] a) { return SetItemAttributes(a.Length > 0 ? a[0] : __Usual._NIL); }
        public virtual __Usual GetItemAttributes(__Usual nItem) { int i = (int)nItem - 1; return i < 0 || i >= List.Items.Count ? __Usual._NIL : VoItem(List.Items[i]); }
        /// <summary>Writes the item's texts, image and states back to the list (the item knows its row).</summary>
        public virtual bool SetItemAttributes(__Usual oItem)
        {
            ListViewItem it = __Usual.ToObject(oItem) as ListViewItem;
            if (it == null || it.Item.ListView != List) return false;
            List.Invalidate(it.Item.Bounds);
            return true;
        }
        public virtual bool SelectItem(__Usual nItem, __Usual lSelect = default(__Usual))
        {
            int i = (int)nItem - 1;
            if (i < 0 || i >= List.Items.Count) return false;
            // A VO control has its window from its creation on; WinForms keeps no selection without one.
            if (!List.IsHandleCreated) { IntPtr h = List.Handle; }
            List.Items[i].Selected = lSelect.IsNil || (bool)lSelect;
            return true;
        }
        /// <summary>All items in list order (an array of ListViewItem).</summary>
        public virtual __Array GetAllItems()
        {
            __Array a = new __Array();
            foreach (SWF.ListViewItem i in List.Items) { __Usual u = VoItem(i); if (!u.IsNil) VulcanRTFuncs.Functions.AAdd(a, u); }
            return a;
        }
        /// <summary>EnsureVisible(nItem, lPartialOK): scrolls item nItem (from 1) into view (WinForms shows it whole either way).</summary>
        public virtual bool EnsureVisible(__Usual nItem, __Usual lPartialOK) { return EnsureVisible(nItem); }
    }

    public class TabControl : Control
    {
        private readonly List<KeyValuePair<string, __Usual>> _pages = new List<KeyValuePair<string, __Usual>>();
        private bool _lKeeping;
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public TabControl(params __Usual[] a) : base(a)
        {
            Tabs.Selecting += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null && !_lKeeping && !(bool)w.TabSelectionChanging(new ControlNotifyEvent { Control = this })) e.Cancel = true; };
            Tabs.SelectedIndexChanged += (s, e) => { Window w = __Usual.ToObject(Owner) as Window; if (w != null && !_lKeeping) w.TabSelect(new ControlNotifyEvent { Control = this }); };
        }
        protected override SWF.Control CreateSurface() { return new SWF.TabControl(); }
        internal SWF.TabControl Tabs { get { return (SWF.TabControl)__Surface; } }
        /// <summary>Adds a tab named symTabName with its page (a window whose form goes into the tab).</summary>
        public virtual bool AppendTab(__Usual symTabName, __Usual cCaption, __Usual oPage = default(__Usual), __Usual nImage = default(__Usual))
        {
            return InsertTab(_pages.Count + 1, symTabName, cCaption, oPage);
        }
        public virtual bool InsertTab(__Usual nPos, __Usual symTabName, __Usual cCaption, __Usual oPage = default(__Usual), __Usual nImage = default(__Usual))
        {
            int i = Math.Max(0, Math.Min(_pages.Count, (int)nPos - 1));
            SWF.TabPage tp = new SWF.TabPage((string)cCaption ?? "") { Name = (string)symTabName };
            Window w = __Usual.ToObject(oPage) as Window;
            SWF.TabPage oSelected = Tabs.SelectedTab;
            // the tab first: a page shown in a tab of no tab control gets its child windows made as windows of the screen (Mono)
            Tabs.TabPages.Insert(i, tp);
            // As in VO the selected page stays selected (no selection events): Mono keeps the selected number, which a tab
            // inserted at or before it makes name the new page, hidden, and a SelectTab of it then changed nothing.
            if (oSelected != null && Tabs.SelectedTab != oSelected) { _lKeeping = true; try { Tabs.SelectedTab = oSelected; } finally { _lKeeping = false; } }
            if (w != null) { w.Form.TopLevel = false; w.Form.FormBorderStyle = SWF.FormBorderStyle.None; w.Form.Dock = SWF.DockStyle.Fill; tp.Controls.Add(w.Form); w.Form.Show(); }
            _pages.Insert(i, new KeyValuePair<string, __Usual>(((string)symTabName ?? "").ToUpperInvariant(), oPage));
            return true;
        }
        /// <summary>The page's index from its symbol, or from its position (1 for the first), as VO takes either.</summary>
        private int IndexOf(__Usual symTab) { if (symTab.IsNumeric) { int k = (int)symTab - 1; return k >= 0 && k < _pages.Count ? k : -1; } string n = ((string)symTab ?? "").ToUpperInvariant(); return _pages.FindIndex(p => p.Key == n); }
        public virtual bool SelectTab(__Usual symTab) { int i = IndexOf(symTab); if (i < 0) return false; Tabs.SelectedIndex = i; return true; }
        public virtual bool DeleteTab(__Usual symTab) { int i = IndexOf(symTab); if (i < 0) return false; Tabs.TabPages.RemoveAt(i); _pages.RemoveAt(i); return true; }
        /// <summary>As VO: the page's window; NIL for no page or one whose window is not created (a page given as anything but a window).</summary>
        private __Usual PageWindow(int i) { return i < 0 || !(__Usual.ToObject(_pages[i].Value) is Window) ? __Usual._NIL : _pages[i].Value; }
        public virtual __Usual GetTabPage(__Usual symTab) { return PageWindow(IndexOf(symTab)); }
        public virtual __Symbol SelectedTab { get { int i = Tabs.SelectedIndex; return i < 0 ? default(__Symbol) : new __Symbol(_pages[i].Key); } }
        public virtual __Usual SelectedTabPage { get { return PageWindow(Tabs.SelectedIndex); } }
        public virtual __Usual CurrentPage { get { return SelectedTabPage; } }
        public virtual int TabCount { get { return _pages.Count; } }
        public virtual __Symbol GetTabPageSymName(__Usual nPos) { int i = (int)nPos - 1; return i < 0 || i >= _pages.Count ? default(__Symbol) : new __Symbol(_pages[i].Key); }
        /// <summary>Selects every page once, first to last, so each is created and laid out (the last stays selected).</summary>
        public virtual void SelectAll() { for (int i = 0; i < _pages.Count; i++) Tabs.SelectedIndex = i; }
    }

    // ---- menus, tool and status bars ----
    /// <summary>Menu of items with numeric ids; a click calls the owner window's MenuCommand.</summary>
    public class Menu : VObject
    {
        protected readonly SWF.ToolStripDropDownMenu oDrop = new SWF.ToolStripDropDownMenu();
        protected readonly Dictionary<int, SWF.ToolStripMenuItem> _items = new Dictionary<int, SWF.ToolStripMenuItem>();
        protected readonly Dictionary<int, HyperLabel> _labels = new Dictionary<int, HyperLabel>();
        public __Usual Owner { get; set; }
        [ClipperCallingConvention(new string[] { "xResourceID" })]
        public Menu(params __Usual[] a)
        {
            // VO asks the window of the menu to prepare the items (MenuInit) before the menu opens
            oDrop.Opening += (s, e) => { if (_lInitDone) _lInitDone = false; else __Init(); };
        }
        /// <summary>Gives the item its hyper label: its name is the command the click sends.</summary>
        public virtual bool RegisterItem(__Usual nItemID, __Usual oHyperLabel)
        {
            HyperLabel hl = __Usual.ToObject(oHyperLabel) as HyperLabel;
            if (!nItemID.IsNumeric) return false;
            if (hl == null) _labels.Remove((int)nItemID); else _labels[(int)nItemID] = hl;
            return true;
        }
        public virtual HyperLabel HyperLabel(__Usual nItemID) { HyperLabel hl; return nItemID.IsNumeric && _labels.TryGetValue((int)nItemID, out hl) ? hl : null; }
        public SWF.ToolStripItemCollection Items { get { return oDrop.Items; } }
        internal SWF.ToolStripDropDownMenu __Drop { get { return oDrop; } }
        /// <summary>Appends an item (nItemID, cText) or a sub menu (oMenu, cText); returns true.</summary>
        public virtual bool AppendItem(__Usual xNewItem, __Usual xNewItemDef = default(__Usual))
        {
            object o = __Usual.ToObject(xNewItem);
            string text = xNewItemDef.IsNil ? "" : (__Usual.ToObject(xNewItemDef) is HyperLabel ? ((HyperLabel)__Usual.ToObject(xNewItemDef)).Caption : (string)xNewItemDef);
            SWF.ToolStripMenuItem mi = new SWF.ToolStripMenuItem(text);
            if (o is Menu)
            {
                Menu sub = (Menu)o;
                // The item opens the sub menu itself, so it shows the items the sub menu has when it opens.
                mi.DropDown = sub.oDrop;
                // Its items are the menu's too: enabled, and their labels (HyperLabel) given, through it, as in VO.
                foreach (var kv in sub._items) _items[kv.Key] = kv.Value;
                foreach (var kv in sub._labels) _labels[kv.Key] = kv.Value;
                // As in VO, the sub menu's items command the window of the menu it is in, and that
                // window prepares the sub menu (MenuInit with the sub menu) before it opens.
                sub._parent = this;
                // An empty sub menu (one its window fills as it opens) is prepared as its item opens it.
                mi.DropDownOpening += (s, e) => { if (sub.oDrop.Items.Count == 0) { sub.__Init(); sub._lInitDone = sub.oDrop.Items.Count > 0; } };
            }
            else if (xNewItem.IsNumeric)
            {
                int id = (int)xNewItem;
                if (id == -1 && text.Length == 0) { oDrop.Items.Add(new SWF.ToolStripSeparator()); return true; }
                _items[id] = mi;
                if (__Usual.ToObject(xNewItemDef) is HyperLabel) _labels[id] = (HyperLabel)__Usual.ToObject(xNewItemDef);
                mi.Click += (s, e) => Command(id);
            }
            oDrop.Items.Add(mi);
            return true;
        }
        protected virtual void Command(int nItemID)
        {
            Window w = OwnerWindow;
            HyperLabel hl;
            __Symbol sym = _labels.TryGetValue(nItemID, out hl) ? hl.NameSym : default(__Symbol);
            if (w != null) w.MenuCommand(new MenuCommandEvent { ItemID = nItemID, NameSym = sym, Menu = this, HyperLabel = hl == null ? __Usual._NIL : (__Usual)hl });
        }
        public virtual bool AppendSeperator() { oDrop.Items.Add(new SWF.ToolStripSeparator()); return true; }
        private SWF.ToolStripMenuItem Item(__Usual nItemID) { SWF.ToolStripMenuItem mi; return nItemID.IsNumeric && _items.TryGetValue((int)nItemID, out mi) ? mi : null; }
        // The decompiled code calls these as CLIPPER methods with the arguments in one array.
        public bool EnableItem(__Usual[] a) { return EnableItem(a.Length > 0 ? a[0] : __Usual._NIL); }
        public bool DisableItem(__Usual[] a) { return DisableItem(a.Length > 0 ? a[0] : __Usual._NIL); }
        public virtual bool EnableItem(__Usual nItemID) { var mi = Item(nItemID); if (mi != null) mi.Enabled = true; return mi != null; }
        public virtual bool DisableItem(__Usual nItemID) { var mi = Item(nItemID); if (mi != null) mi.Enabled = false; return mi != null; }
        public virtual bool CheckItem(__Usual nItemID) { var mi = Item(nItemID); if (mi != null) mi.Checked = true; return mi != null; }
        public virtual bool UncheckItem(__Usual nItemID) { var mi = Item(nItemID); if (mi != null) mi.Checked = false; return mi != null; }
        public virtual bool DeleteItem(__Usual nItemID)
        {
            var mi = Item(nItemID);
            if (mi == null) return false;
            if (mi.Owner != null) mi.Owner.Items.Remove(mi);
            _items.Remove((int)nItemID);
            return true;
        }
        /// <summary>Sets the item that draws bold as the default command.</summary>
        public virtual bool SetDefault(__Usual nItemID)
        {
            var mi = Item(nItemID);
            if (mi == null) return false;
            mi.Font = new SD.Font(mi.Font, SD.FontStyle.Bold);
            return true;
        }
        public virtual bool IsEnabled(__Usual nItemID) { var mi = Item(nItemID); return mi != null && mi.Enabled; }
        public virtual bool IsChecked(__Usual nItemID) { var mi = Item(nItemID); return mi != null && mi.Checked; }
        public virtual void ClearMenu() { oDrop.Items.Clear(); _items.Clear(); }
        public virtual unsafe void* Handle() { return oDrop.Handle.ToPointer(); }
        internal SWF.MenuStrip ToMenuStrip()
        {
            SWF.MenuStrip ms = new MenuBar();
            foreach (SWF.ToolStripItem x in oDrop.Items.Cast<SWF.ToolStripItem>().ToArray()) ms.Items.Add(x);
            return ms;
        }
        /// <summary>The tool bar that goes with the menu (VO shows it on the window the menu is set to).</summary>
        public virtual ToolBar ToolBar { get; set; }
        private Menu _parent;
        private bool _lInitDone;
        private void __Init() { Window w = OwnerWindow; if (w != null) w.MenuInit(new MenuInitEvent { Menu = new __Usual(this) }); }
        /// <summary>The window the menu belongs to: its owner, else (a sub menu) that of the menu it is in.</summary>
        public Window OwnerWindow { get { return __Usual.ToObject(Owner) as Window ?? (_parent == null ? null : _parent.OwnerWindow); } }
    }

    /// <summary>
    /// A window's menu bar: as Windows prepares the menu (WM_INITMENU) at each press on the bar, each press raises
    /// MenuActivate (once); Mono raises it only as the bar becomes active, and a press on a disabled item leaves it so.
    /// Items that do not fit its width go on to a further row, as in Windows (Mono's would hide them).
    /// </summary>
    internal class MenuBar : SWF.MenuStrip
    {
        private bool lPressed;
        public MenuBar() { LayoutStyle = SWF.ToolStripLayoutStyle.Flow; }
        protected override void OnMouseDown(SWF.MouseEventArgs e)
        {
            OnMenuActivate(EventArgs.Empty);
            lPressed = true;
            try { base.OnMouseDown(e); } finally { lPressed = false; }
        }
        protected override void OnMenuActivate(EventArgs e) { if (!lPressed) base.OnMenuActivate(e); }
    }

    public class ContextMenu : Menu
    {
        [ClipperCallingConvention(new string[] { "xResourceID" })]
        public ContextMenu(params __Usual[] a) : base(a) { }
        /// <summary>Opens the menu at the mouse position over oOwner.</summary>
        public virtual bool ShowAsPopup(__Usual oOwner = default(__Usual))
        {
            if (!oOwner.IsNil) Owner = oOwner;
            GuiObject g = __Usual.ToObject(Owner) as GuiObject;
            if (g == null) return false;
            oDrop.Show(g.Surface, g.Surface.PointToClient(SWF.Control.MousePosition));
            return true;
        }
    }

    public class ToolBar : Control
    {
        private readonly Dictionary<int, SWF.ToolStripItem> _buttons = new Dictionary<int, SWF.ToolStripItem>();
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public ToolBar(params __Usual[] a) : base(a) { __Surface.Dock = SWF.DockStyle.Top; }
        protected override SWF.Control CreateSurface() { return new SWF.ToolStrip(); }
        internal SWF.ToolStrip Strip { get { return (SWF.ToolStrip)__Surface; } }
        /// <summary>Set as a window's ToolBar: the window owns it and shows it at its top.</summary>
        internal void __AttachTo(Window w)
        {
            Owner = new __Usual(w);
            if (__Surface.Parent == null) w.Form.Controls.Add(__Surface);
        }
        /// <summary>AppendItem(nButtonID, nMenuItemID, oBmp, nPosition, cTitle, ...): adds a button; a
        /// click sends its menu item id to the owner's MenuCommand. Button id 0 (or -1) is a separator.</summary>
        [ClipperCallingConvention(new string[] { "nButtonID", "nMenuItemID", "oBmp", "nPosition", "cTitle", "nBeforeID", "nBmpIndex", "kStyle" })]
        public virtual __Usual AppendItem(params __Usual[] a)
        {
            __Usual nButtonID = a.Length > 0 ? a[0] : __Usual._NIL, nMenuItemID = a.Length > 1 ? a[1] : __Usual._NIL;
            __Usual oBmp = a.Length > 2 ? a[2] : __Usual._NIL, cTitle = a.Length > 4 ? a[4] : __Usual._NIL;
            int id = nButtonID.IsNumeric ? (int)nButtonID : -1;
            if ((id == -1 || id == 0) && nMenuItemID.IsNil) { Strip.Items.Add(new SWF.ToolStripSeparator()); return true; }
            int cmd = nMenuItemID.IsNumeric ? (int)nMenuItemID : id;
            SWF.ToolStripButton b = new SWF.ToolStripButton(cTitle.UsualType == __Usual.STRING ? (string)cTitle : "");
            object bmp = __Usual.ToObject(oBmp);
            if (bmp is Bitmap) b.Image = ((Bitmap)bmp).Value;
            b.Click += (s, e) =>
            {
                // A button with a drop-down menu (__GetButtonDropDownMenu) opens it instead.
                ContextMenu m = __Usual.ToObject(__GetButtonDropDownMenu(new __Usual(Strip.Handle), cmd)) as ContextMenu;
                if (m != null) { m.ShowAsPopup(Owner); return; }
                __Command(cmd);
            };
            _buttons[cmd] = b;
            Strip.Items.Add(b);
            return true;
        }
        private void __Command(int cmd)
        {
            // As in VO, the button is the menu item of its id: the window's menu gives its command.
            Window w = __Usual.ToObject(Owner) as Window;
            if (w == null) return;
            Menu mm = __Usual.ToObject(w.Menu) as Menu;
            HyperLabel hl = mm == null ? null : mm.HyperLabel(cmd);
            // A window whose menu lacks the item takes it from the menus of the windows it sits in (an MDI child: the shell's).
            for (Window o = __Usual.ToObject(w.Owner) as Window; hl == null && o != null; o = __Usual.ToObject(o.Owner) as Window)
                hl = __Usual.ToObject(o.Menu) is Menu om ? om.HyperLabel(cmd) : null;
            w.MenuCommand(new MenuCommandEvent { ItemID = cmd, NameSym = hl == null ? default(__Symbol) : hl.NameSym, Menu = mm, HyperLabel = hl == null ? __Usual._NIL : (__Usual)hl });
        }
        /// <summary>
        /// The drop-down style of the button of nMenuItemID: lWholeDropDown (BTNS_WHOLEDROPDOWN) any click opens its
        /// drop-down menu; otherwise (BTNS_DROPDOWN) only its arrow does, and a click on the button sends its command.
        /// </summary>
        public virtual bool SetButtonDropDownStyle(__Usual nMenuItemID, bool lWholeDropDown)
        {
            SWF.ToolStripButton b = Btn(nMenuItemID) as SWF.ToolStripButton;
            if (b == null || lWholeDropDown) return b != null;
            int cmd = (int)nMenuItemID;
            SWF.ToolStripSplitButton sb = new SWF.ToolStripSplitButton(b.Text, b.Image) { ToolTipText = b.ToolTipText, Enabled = b.Enabled, Available = b.Available };
            sb.ButtonClick += (s, e) => __Command(cmd);
            sb.DropDownOpening += (s, e) =>
            {
                ContextMenu m = __Usual.ToObject(__GetButtonDropDownMenu(new __Usual(Strip.Handle), cmd)) as ContextMenu;
                if (m == null) return;
                m.Owner = Owner;
                if (sb.DropDown != m.__Drop) sb.DropDown = m.__Drop;
            };
            Strip.Items.Insert(Strip.Items.IndexOf(b), sb);
            Strip.Items.Remove(b);
            _buttons[cmd] = sb;
            return true;
        }
        /// <summary>Drop-down menu of a button; none by default.</summary>
        public virtual __Usual __GetButtonDropDownMenu(params __Usual[] a) { return __Usual._NIL; }
        private SWF.ToolStripItem Btn(__Usual id) { SWF.ToolStripItem b; return id.IsNumeric && _buttons.TryGetValue((int)id, out b) ? b : null; }
        /// <summary>Tool tip of the button of nMenuItemID (nButtonID is not used to find it).</summary>
        public virtual bool AddTipText(__Usual nButtonID, __Usual nMenuItemID, __Usual cText)
        {
            var b = Btn(nMenuItemID.IsNil ? nButtonID : nMenuItemID);
            if (b != null) b.ToolTipText = (string)cText;
            return b != null;
        }
        /// <summary>Enables or disables the button of nMenuItemID (symLookUp, as with IsEnabled: the buttons are kept by their menu item id).</summary>
        public virtual bool EnableItem(__Usual nMenuItemID, __Usual symLookUp = default(__Usual)) { var b = Btn(nMenuItemID); if (b != null) b.Enabled = true; return b != null; }
        public virtual bool DisableItem(__Usual nMenuItemID, __Usual symLookUp = default(__Usual)) { var b = Btn(nMenuItemID); if (b != null) b.Enabled = false; return b != null; }
        /// <summary>Whether the button of nID is there and enabled (symLookUp #MENUITEMID: the buttons are kept by their menu item id).</summary>
        public virtual bool IsEnabled(__Usual nID, __Usual symLookUp) { var b = Btn(nID); return b != null && b.Enabled; }
        public virtual bool DeleteItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID); if (b == null) return false; Strip.Items.Remove(b); _buttons.Remove((int)nMenuItemID); return true; }
        /// <summary>Pressed state of a button (shown as checked in WinForms).</summary>
        public virtual bool PressItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID) as SWF.ToolStripButton; if (b != null) b.Checked = true; return b != null; }
        public virtual bool UnPressItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID) as SWF.ToolStripButton; if (b != null) b.Checked = false; return b != null; }
        public virtual bool UnClickItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID) as SWF.ToolStripButton; if (b != null) b.Checked = false; return b != null; }
        /// <summary>The owner's client area left under the tool bar (VO coordinates: from its bottom left); empty without an owner.</summary>
        public virtual BoundingBox ClientArea
        {
            get
            {
                SWF.Control p = __Surface.Parent;
                if (p == null) return new BoundingBox(new Point(0, 0), new Dimension(0, 0));
                return new BoundingBox(new Point(0, 0), new Dimension(p.ClientSize.Width, p.ClientSize.Height - __Surface.Bottom));
            }
        }
        public virtual bool HideItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID); if (b != null) b.Visible = false; return b != null; }
        public virtual bool ShowItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID); if (b != null) b.Visible = true; return b != null; }
        /// <summary>Shows the button of the menu item id clicked (checked) without sending its command, as VO's TB_CHECKBUTTON.</summary>
        public virtual bool ClickItem(__Usual nMenuItemID) { var b = Btn(nMenuItemID) as SWF.ToolStripButton; if (b != null) b.Checked = true; return b != null; }
        private readonly Dictionary<string, SWF.ToolStripControlHost> _bands = new Dictionary<string, SWF.ToolStripControlHost>(StringComparer.OrdinalIgnoreCase);
        /// <summary>AddBand(symName, oControl, nPos, nMinWidth, nMinHeight, cText): puts the control on the
        /// tool bar after a label with cText (nPos -1 = at the end).</summary>
        public virtual bool AddBand(__Usual symName, __Usual oControl, __Usual nPos = default(__Usual), __Usual nMinWidth = default(__Usual), __Usual nMinHeight = default(__Usual), __Usual cText = default(__Usual))
        {
            GuiObject c = __Usual.ToObject(oControl) as GuiObject;
            if (c == null) return false;
            if (c.Surface.Parent != null) c.Surface.Parent.Controls.Remove(c.Surface);
            if (nMinWidth.IsNumeric) c.Surface.Width = Math.Max(c.Surface.Width, (int)nMinWidth);
            if (nMinHeight.IsNumeric) c.Surface.Height = Math.Max(c.Surface.Height, (int)nMinHeight);
            // The band keeps the control's width (Mono sizes a hosted control to its preferred size, a few pixels for an edit).
            c.Surface.MinimumSize = new SD.Size(c.Surface.Width, 0);
            SWF.ToolStripControlHost host = new SWF.ToolStripControlHost(c.Surface);
            int pos = nPos.IsNumeric && (int)nPos >= 0 ? Math.Min((int)nPos, Strip.Items.Count) : Strip.Items.Count;
            if (cText.UsualType == __Usual.STRING && ((string)cText).Length > 0) Strip.Items.Insert(pos++, new SWF.ToolStripLabel((string)cText));
            Strip.Items.Insert(pos, host);
            _bands[symName.ToString()] = host;
            return true;
        }
        /// <summary>ShowBand(nBand, lShow): shows or hides the nBand-th band (from 1, in the order on the tool bar) with its label; false when there is no such band.</summary>
        public virtual bool ShowBand(__Usual nBand, __Usual lShow)
        {
            bool lOn = lShow.IsNil || (bool)lShow;
            int n = 0;
            for (int i = 0; i < Strip.Items.Count; i++)
            {
                if (!(Strip.Items[i] is SWF.ToolStripControlHost) || ++n != (int)nBand) continue;
                Strip.Items[i].Visible = lOn;
                if (i > 0 && Strip.Items[i - 1] is SWF.ToolStripLabel) Strip.Items[i - 1].Visible = lOn;
                return true;
            }
            return false;
        }
    }

    public class StatusBar : Control
    {
        [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public StatusBar(params __Usual[] a) : base(a) { __Surface.Dock = SWF.DockStyle.Bottom; }
        protected override SWF.Control CreateSurface() { SWF.StatusStrip s = new SWF.StatusStrip(); s.Items.Add(new SWF.ToolStripStatusLabel()); return s; }
        public virtual void SetText(__Usual cText, __Usual nPane = default(__Usual)) { ((SWF.StatusStrip)__Surface).Items[0].Text = (string)cText ?? ""; }
        public virtual void SetMessage(__Usual cText, __Usual nMode = default(__Usual)) { SetText(cText); }
    }

    // ---- file dialogs ----
    /// <summary>Open/save dialog; Show returns true when a file was chosen, FileName holds it.</summary>
    public abstract class StandardFileDialog : VObject
    {
        protected readonly SWF.FileDialog oDialog;
        public __Usual Owner { get; protected set; }
        protected StandardFileDialog(SWF.FileDialog d, __Usual[] a)
        {
            oDialog = d;
            a = a ?? new __Usual[0];
            Owner = a.Length > 0 ? a[0] : __Usual._NIL;
            string init = a.Length > 1 && a[1].UsualType == __Usual.STRING ? (string)a[1] : "";
            if (init.StartsWith("*")) SetFilter(init, init); else if (init.Length > 0) oDialog.FileName = init;
        }
        public virtual __Usual FileName { get { return oDialog.FileName; } set { oDialog.FileName = (string)value; } }
        public virtual string Caption { get { return oDialog.Title; } set { oDialog.Title = value; } }
        public virtual string InitialDirectory { get { return oDialog.InitialDirectory; } set { oDialog.InitialDirectory = value; } }
        public void SetFilter(__Usual[] a) { SetFilter(a.Length > 0 ? a[0] : __Usual._NIL, a.Length > 1 ? a[1] : __Usual._NIL, a.Length > 2 ? a[2] : __Usual._NIL); }
        /// <summary>Filters as VO gives them: one pattern or arrays of patterns and descriptions.</summary>
        public virtual void SetFilter(__Usual uFilter, __Usual uDesc = default(__Usual), __Usual nIndex = default(__Usual))
        {
            List<string> f = uFilter.UsualType == __Usual.ARRAY ? ((__Array)uFilter).Select(u => (string)u).ToList() : new List<string> { (string)uFilter };
            List<string> d = uDesc.UsualType == __Usual.ARRAY ? ((__Array)uDesc).Select(u => (string)u).ToList() : new List<string> { uDesc.IsNil ? f[0] : (string)uDesc };
            oDialog.Filter = string.Join("|", f.Select((x, i) => (i < d.Count ? d[i] : x) + "|" + x));
            if (nIndex.IsNumeric) oDialog.FilterIndex = (int)nIndex;
        }
        public virtual __Usual FilterIndex { get { return oDialog.FilterIndex; } set { oDialog.FilterIndex = (int)value; } }
        /// <summary>Extension added to a name typed without one.</summary>
        public virtual string DefExt { get { return oDialog.DefaultExt; } set { oDialog.DefaultExt = value ?? ""; oDialog.AddExtension = !string.IsNullOrEmpty(value); } }
        public const uint OFN_READONLY = 0x1, OFN_OVERWRITEPROMPT = 0x2, OFN_HIDEREADONLY = 0x4, OFN_SHOWHELP = 0x10, OFN_ALLOWMULTISELECT = 0x200,
            OFN_PATHMUSTEXIST = 0x800, OFN_FILEMUSTEXIST = 0x1000, OFN_CREATEPROMPT = 0x2000;
        /// <summary>OFN_ style bits, on or off (lEnable NIL = on), as far as the WinForms dialog has them.</summary>
        public virtual void SetStyle(__Usual kStyle, __Usual lEnable = default(__Usual))
        {
            uint s = (uint)kStyle;
            bool on = lEnable.IsNil || (bool)lEnable;
            SWF.OpenFileDialog od = oDialog as SWF.OpenFileDialog;
            SWF.SaveFileDialog sd = oDialog as SWF.SaveFileDialog;
            if ((s & OFN_ALLOWMULTISELECT) != 0 && od != null) od.Multiselect = on;
            if ((s & OFN_READONLY) != 0 && od != null) od.ReadOnlyChecked = on;
            if ((s & OFN_HIDEREADONLY) != 0 && od != null) od.ShowReadOnly = !on;
            if ((s & OFN_SHOWHELP) != 0) oDialog.ShowHelp = on;
            if ((s & OFN_OVERWRITEPROMPT) != 0 && sd != null) sd.OverwritePrompt = on;
            if ((s & OFN_CREATEPROMPT) != 0 && sd != null) sd.CreatePrompt = on;
            if ((s & OFN_PATHMUSTEXIST) != 0) oDialog.CheckPathExists = on;
            if ((s & OFN_FILEMUSTEXIST) != 0) oDialog.CheckFileExists = on;
        }
        /// <summary>The show state some callers pass is of no use to a modal file dialog.</summary>
        public bool Show(__Usual nShowState) { return Show(); }
        public virtual bool Show()
        {
            Window w = __Usual.ToObject(Owner) as Window;
            return (w != null ? oDialog.ShowDialog(w.Form) : oDialog.ShowDialog()) == SWF.DialogResult.OK;
        }
    }
    public class SaveAsDialog : StandardFileDialog
    {
        [ClipperCallingConvention(new string[] { "oOwnWnd", "cInitPath" })]
        public SaveAsDialog(params __Usual[] a) : base(new SWF.SaveFileDialog(), a) { }
    }
    public class OpenDialog : StandardFileDialog
    {
        [ClipperCallingConvention(new string[] { "oOwnWnd", "cInitPath" })]
        public OpenDialog(params __Usual[] a) : base(new SWF.OpenFileDialog(), a) { }
    }
}

namespace Vulcan.Windows.Forms
{
    /// <summary>
    /// VO application whose message loop is the WinForms one: every key-down message is first
    /// handed to BeforeDispatch(hWnd, uMsg, wParam, lParam); false there swallows it.
    /// </summary>
    public class VOWinFormApp : Vulcan.VO.App, SWF.IMessageFilter
    {
        public const int WM_KEYDOWN = 256;
        [ClipperCallingConvention(new string[] { })]
        public VOWinFormApp(params __Usual[] a) : base(a) { }

        [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam" })]
        public virtual __Usual BeforeDispatch(params __Usual[] args) { return true; }

        public bool PreFilterMessage(ref SWF.Message m)
        {
            if (m.Msg != WM_KEYDOWN) return false;
            __Usual r = BeforeDispatch(m.HWnd, (uint)m.Msg, (uint)m.WParam.ToInt64(), (int)m.LParam.ToInt64());
            return !(bool)r;
        }

        public override __Usual Exec(params __Usual[] a)
        {
            SWF.Application.AddMessageFilter(this);
            try { return base.Exec(a); }
            finally { SWF.Application.RemoveMessageFilter(this); }
        }
    }
}
