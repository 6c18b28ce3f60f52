// Stand-in for the Vulcan VO Win32 API library (VulcanVOWin32APILibrary; outside library no
// registry serves): the Win32 calls the project makes, answered over the WinForms controls of
// the VO wrappers so they work under Mono as well (no user32.dll there).
using System;
using System.Linq;
using SWF = System.Windows.Forms;
using SD = System.Drawing;
using Vulcan;
using Vulcan.VO;

namespace Vulcan.VO
{
    /// <summary>NMLISTVIEW notification header of a list view item change.</summary>
    public struct _winNM_LISTVIEW
    {
        public IntPtr hwndFrom; public UIntPtr idFrom; public uint code;
        public int iItem; public int iSubItem; public uint uNewState; public uint uOldState; public uint uChanged;
        public int ptActionX; public int ptActionY; public IntPtr lParam;
    }
}

namespace VulcanVOWin32APILibrary
{
    public sealed unsafe class Functions
    {
        private Functions() { }
        public static void __n9f7b49565799606c48825301() { }

        private static GuiObject Gui(void* h) { return h == null ? null : GuiObject.FromHandle(new IntPtr(h)); }

        public const uint DM_GETDEFID = 1024, DM_SETDEFID = 1025, TVM_SETBKCOLOR = 0x1100 + 29, TVM_GETNEXTITEM = 0x1100 + 10;
        public const int DC_HASDEFID = 0x534B;
        public const int VK_F3 = 0x72;
        public const uint WM_CLOSE = 0x10;

        /// <summary>The messages the project sends, answered by the WinForms control behind hWnd; others give 0.</summary>
        public static int SendMessage(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            GuiObject g = Gui(hWnd);
            if (g == null) return 0;
            Window w = g as Window;
            switch (uMsg)
            {
                case WM_CLOSE:
                    if (w != null) w.Form.Close();
                    return 0;
                case DM_GETDEFID:
                    if (w != null && w.Form.AcceptButton != null)
                    {
                        Control c = GuiObject.FromSurface((SWF.Control)w.Form.AcceptButton) as Control;
                        if (c != null) return (DC_HASDEFID << 16) | (int)(c.ControlID & 0xFFFF);
                    }
                    return 0;
                case DM_SETDEFID:
                    if (w != null)
                    {
                        Control c = w.GetAllChildren().Value is __Array ? ((__Array)w.GetAllChildren()).Select(u => __Usual.ToObject(u)).OfType<Control>().FirstOrDefault(x => x.ControlID == wParam) : null;
                        w.Form.AcceptButton = c == null ? null : c.__Surface as SWF.IButtonControl;
                    }
                    return 1;
                case TVM_SETBKCOLOR:
                    {
                        SD.Color old = g.__Surface.BackColor;
                        g.__Surface.BackColor = lParam == -1 ? SD.SystemColors.Window : SD.ColorTranslator.FromWin32(lParam);
                        // Always returns the old color as a COLORREF, unlike Windows, which
                        // returns -1 when the system color was in use.
                        return SD.ColorTranslator.ToWin32(old);
                    }
            }
            return 0;
        }
        public static int SendMessage(IntPtr hWnd, uint uMsg, uint wParam, int lParam) { return SendMessage(hWnd.ToPointer(), uMsg, wParam, lParam); }
        public static bool PostMessage(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            GuiObject g = Gui(hWnd);
            if (g == null) return false;
            g.__Surface.BeginInvoke((Action)(() => SendMessage(hWnd, uMsg, wParam, lParam)));
            return true;
        }
        /// <summary>Handle of the selected node of the tree view hWnd.</summary>
        public static void* TreeView_GetSelection(void* hWnd)
        {
            TreeView tv = Gui(hWnd) as TreeView;
            if (tv == null || tv.Tree.SelectedNode == null) return null;
            return tv.Tree.SelectedNode.Handle.ToPointer();
        }
        public static uint GetSysColor(int nIndex)
        {
            SD.Color c;
            switch (nIndex)
            {
                case 5: c = SD.SystemColors.Window; break;
                case 8: c = SD.SystemColors.WindowText; break;
                case 13: c = SD.SystemColors.Highlight; break;
                case 14: c = SD.SystemColors.HighlightText; break;
                case 15: c = SD.SystemColors.Control; break;
                case 18: c = SD.SystemColors.ControlText; break;
                // Other indexes give the Control color here, unlike Windows, which returns each
                // index's own color.
                default: c = SD.SystemColors.Control; break;
            }
            return (uint)SD.ColorTranslator.ToWin32(c);
        }
        public static byte GetRValue(uint rgb) { return (byte)(rgb & 0xFF); }
        public static byte GetGValue(uint rgb) { return (byte)((rgb >> 8) & 0xFF); }
        public static byte GetBValue(uint rgb) { return (byte)((rgb >> 16) & 0xFF); }
        public const int GWL_STYLE = -16;
        public static int GetWindowLong(void* hWnd, int nIndex)
        {
            GuiObject g = Gui(hWnd);
            return g != null && nIndex == GWL_STYLE ? (int)g.GetStyle() : 0;
        }
        /// <summary>Z-order (tab order) and, without SWP_NOMOVE/SWP_NOSIZE, position and size.</summary>
        public static bool SetWindowPos(void* hWnd, void* hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags)
        {
            GuiObject g = Gui(hWnd);
            if (g == null) return false;
            SWF.Control c = g.__Surface;
            if ((uFlags & 1u) == 0) c.Size = new SD.Size(cx, cy);
            if ((uFlags & 2u) == 0) c.Location = new SD.Point(x, y);
            GuiObject after = Gui(hWndInsertAfter);
            if ((uFlags & 4u) == 0 && after != null && c.Parent != null && after.__Surface.Parent == c.Parent)
            {
                c.TabIndex = after.__Surface.TabIndex + 1;
                c.Parent.Controls.SetChildIndex(c, Math.Max(0, c.Parent.Controls.GetChildIndex(after.__Surface)));
            }
            return true;
        }
        public static bool InvalidateRect(void* hWnd, void* lpRect, bool bErase)
        {
            GuiObject g = Gui(hWnd);
            if (g != null) g.__Surface.Invalidate();
            return g != null;
        }
        private static GuiObject _locked;
        /// <summary>Suspends drawing of one window; null resumes it.</summary>
        public static bool LockWindowUpdate(void* hWnd)
        {
            // Suspends layout, not drawing, and replaces an already locked window instead of
            // failing as Windows does while another window is locked.
            if (_locked != null) { _locked.__Surface.ResumeLayout(); _locked = null; }
            GuiObject g = Gui(hWnd);
            if (g != null) { g.__Surface.SuspendLayout(); _locked = g; }
            return true;
        }
        /// <summary>
        /// Only Shift, Control and Alt are read, so other keys such as VK_F3 always give 0, unlike
        /// Windows, which reports every key.
        /// </summary>
        public static short GetKeyState(int nVirtKey) { return (SWF.Control.ModifierKeys & KeyOf(nVirtKey)) != 0 ? unchecked((short)0x8000) : (short)0; }
        public static short GetAsyncKeyState(int nVirtKey) { return GetKeyState(nVirtKey); }
        private static SWF.Keys KeyOf(int vk)
        {
            switch (vk) { case 0x10: return SWF.Keys.Shift; case 0x11: return SWF.Keys.Control; case 0x12: return SWF.Keys.Alt; default: return SWF.Keys.None; }
        }
        private static int _cursorCount;
        /// <summary>
        /// Only counts; unlike Windows, the cursor is never hidden when the count drops below zero.
        /// </summary>
        public static int ShowCursor(bool bShow) { _cursorCount += bShow ? 1 : -1; return _cursorCount; }
        /// <summary>Cursor for a standard id (IDC_ARROW 32512, IDC_WAIT 32514, IDC_HAND 32649 ...).</summary>
        public static void* LoadCursor(void* hInstance, void* lpCursorName)
        {
            // Returns the id itself as the handle, which SetCursor reads back, unlike Windows,
            // which returns a loaded cursor handle.
            return new IntPtr(lpCursorName).ToPointer();
        }
        public static void* SetCursor(void* hCursor)
        {
            SWF.Cursor old = SWF.Cursor.Current;
            switch ((int)new IntPtr(hCursor).ToInt64())
            {
                case 32514: SWF.Cursor.Current = SWF.Cursors.WaitCursor; break;
                case 32649: SWF.Cursor.Current = SWF.Cursors.Hand; break;
                case 32648: SWF.Cursor.Current = SWF.Cursors.No; break;
                default: SWF.Cursor.Current = SWF.Cursors.Default; break;
            }
            // Always returns null, unlike Windows, which returns the previous cursor.
            return null;
        }
        public static void* SetCapture(void* hWnd) { GuiObject g = Gui(hWnd); if (g != null) g.__Surface.Capture = true; return null; }
        public static int GetScrollPos(void* hWnd, int nBar)
        {
            SWF.ScrollableControl s = Gui(hWnd) == null ? null : Gui(hWnd).__Surface as SWF.ScrollableControl;
            return s == null ? 0 : (nBar == 1 ? -s.AutoScrollPosition.Y : -s.AutoScrollPosition.X);
        }
        public static void* GetParent(void* hWnd)
        {
            GuiObject g = Gui(hWnd);
            return g == null || g.__Surface.Parent == null ? null : g.__Surface.Parent.Handle.ToPointer();
        }
        /// <summary>
        /// Frees nothing and always returns true, unlike Windows, which frees the GDI object.
        /// </summary>
        public static bool DeleteObject(void* hObject) { return true; }
        public static bool ReleaseCapture()
        {
            foreach (SWF.Form f in SWF.Application.OpenForms)
                foreach (SWF.Control c in f.Controls.Cast<SWF.Control>().Concat(new[] { (SWF.Control)f }))
                    if (c.Capture) c.Capture = false;
            return true;
        }
        /// <summary>The edit box of a list view label being edited: WinForms keeps it to itself, so none (null).</summary>
        public static void* ListView_GetEditControl(void* hWnd) { return null; }
        /// <summary>Sets the attributes of a file (FILE_ATTRIBUTE_* have the values of FileAttributes).</summary>
        public static bool SetFileAttributes(__Psz lpFileName, uint dwFileAttributes)
        {
            try { System.IO.File.SetAttributes(lpFileName.ToString(), (System.IO.FileAttributes)dwFileAttributes); return true; }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException) { return false; }
        }
    }
}
