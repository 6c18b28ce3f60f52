using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// The tab window of one item (room, purchase, TDB component): a heading (oHeading) over a tab
    /// control whose pages are the item's fixed tabs and a DynamicFlagWindow per flag of the
    /// placement (AppendDynamicTabs, by the user's rights); Load shows an item, Save / SaveAll
    /// write the pages back. (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DbItemTabWindow : ChildAppWindow
    {
        protected Project oProject;
        protected DBItem oItem;
        protected FixedText oHeading;
        protected TabControl oTabControl;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public DbItemTabWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            // the canvas the controls are placed in (y up): the tab control, the heading over it and the kinds' buttons at the top (585 + 24)
            Form.ClientSize = new System.Drawing.Size(620, 610);
            oHeading = new FixedText(new __Usual[] { this, 100, new Point(new __Usual[] { 10, 560 }), new Dimension(new __Usual[] { 580, 20 }), "" });
            oTabControl = new TabControl(new __Usual[] { this, 101, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 600, 550 }) });
        }

        /// <summary>The canvas's top (the heading and the kinds' buttons) over the tab controls.</summary>
        protected const int HEADING_HEIGHT = 60;

        /// <summary>The window's tab controls (the kinds may have several, one shown) fill its canvas under the heading.</summary>
        [ClipperCallingConvention(new string[] { "oResizeEvent" })]
        public override __Usual Resize(params __Usual[] a)
        {
            __Usual uResult = base.Resize(a);
            foreach (__Usual uChild in (__Array)GetAllChildren())
            {
                TabControl oTab = __Usual.ToObject(uChild) as TabControl;
                if (oTab != null && __Usual.ToObject(oTab.Owner) == this)
                {
                    oTab.Size = new Dimension(new __Usual[] { CanvasArea.Width, Math.Max(0, CanvasArea.Height - HEADING_HEIGHT) });
                    oTab.Origin = new Point(new __Usual[] { 0, 0 });
                }
            }
            return uResult;
        }

        /// <summary>Adds a tab per flag of cPlacement (the kinds read their window cache and rights).</summary>
        public virtual void AppendDynamicTabs(string cPlacement, int nPermission)
        {
        }

        public virtual void AppendDynamicTabs(string cPlacement, int nPermissionGroup, int nPermission)
        {
        }

        /// <summary>Load(oItem, lForceReload): shows the item; false without one.</summary>
        public virtual bool Load(params __Usual[] args)
        {
            __Usual uItem = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
            oItem = __Usual.ToObject(uItem) as DBItem;
            return oItem != null;
        }

        /// <summary>Saves each page that can save, tab pages and detail dialogs alike (a page answering Save with false stops it); then nothing is edited.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                __Usual uPage = oTabControl.GetTabPage(oTabControl.GetTabPageSymName(i));
                if (Functions.IsMethod(__Usual.ToObject(uPage), "SAVE") && !(bool)Functions.Send(uPage, new __Symbol("SAVE")))
                    return false;
            }
            lEdited = false;
            return true;
        }

        /// <summary>A flag page told of an edit (TabDialogPage: #EDITED); the kinds clear it once Load has filled their pages.</summary>
        protected bool lEdited;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Edited(params __Usual[] a)
        {
            lEdited = true;
        }

        /// <summary>Unsaved edits: a page told of one, or a page of the tab control shown has changed (HasChanged); lClear drops them.</summary>
        protected virtual bool _HasChanged(bool lClear)
        {
            bool lChanged = lEdited;
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                object oPage = __Usual.ToObject(oTabControl.GetTabPage(i));
                if (oPage != null && Functions.IsAccess(oPage, "HASCHANGED") && (bool)Functions.IVarGet(oPage, "HASCHANGED"))
                {
                    lChanged = true;
                    if (lClear && Functions.IsAssign(oPage, "HASCHANGED"))
                        Functions.IVarPut(oPage, "HASCHANGED", false);
                }
            }
            if (lClear)
                lEdited = false;
            return lChanged;
        }

        /// <summary>Unsaved edits: asks whether to save them (Yes saves, No drops them, Cancel gives false).</summary>
        public virtual bool _QuerySave()
        {
            if (!_HasChanged(false))
                return true;
            int nAnswer = (int)new TextBox(new __Usual[] { new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), 3 + 32 }).Show();
            if (nAnswer == 6)
                return Save();
            if (nAnswer == 7)
            {
                _HasChanged(true);
                return true;
            }
            return false;
        }

        /// <summary>Closing (or leaving the item shown, as the callers ask) with unsaved edits asks first; Cancel answers false.</summary>
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            return _QuerySave();
        }

        /// <summary>Saves the pages and the item itself.</summary>
        public virtual bool SaveAll()
        {
            return Save() && (oItem == null || oItem.Save());
        }

        /// <summary>The item shown.</summary>
        public virtual DBItem Item
        {
            get { return oItem; }
        }

        /// <summary>Selects the next tab (lNext) or the previous one, wrapping round.</summary>
        public virtual void SelectNextTab(bool lNext)
        {
            int nCount = oTabControl.TabCount;
            if (nCount == 0)
                return;
            int nCurrent = 1;
            for (int i = 1; i <= nCount; i++)
            {
                if (string.Equals(oTabControl.GetTabPageSymName(i).ToString(), oTabControl.SelectedTab.ToString(), StringComparison.OrdinalIgnoreCase))
                    nCurrent = i;
            }
            int nNew = lNext ? (nCurrent % nCount) + 1 : ((nCurrent + nCount - 2) % nCount) + 1;
            oTabControl.SelectTab(oTabControl.GetTabPageSymName(nNew));
        }

        /// <summary>Shows the item's heading (the kinds write their own text).</summary>
        public virtual void LoadHeading(DBItem oItem)
        {
            oHeading.TextValue = oItem == null ? "" : oItem.ToString();
        }

        /// <summary>Hooks of the TDB kinds: read the specification / standard component pages again.</summary>
        public virtual void ReloadSpesification(params __Usual[] args)
        {
        }

        public virtual void ReloadStandardComponentData(params __Usual[] args)
        {
        }

        /// <summary>Read-only or editable (the kinds pass it to their pages).</summary>
        public virtual void SetReadOnly(bool lValue)
        {
        }

        /// <summary>Opens the item's change log (the kinds name the log type).</summary>
        public virtual void ShowFullLog(params __Usual[] args)
        {
        }

        /// <summary>The icon beside the heading that marks an item that cannot be edited (hidden until a kind shows it).</summary>
        protected FixedIcon oFixedIcon
        {
            get
            {
                if (_oFixedIcon == null)
                {
                    // in the heading's row, wherever the window's resizing has left it
                    _oFixedIcon = new FixedIcon(new __Usual[] { this, 102, new Point(new __Usual[] { 590, oHeading.Origin.Y }), new Dimension(new __Usual[] { 20, 20 }) });
                    _oFixedIcon.Hide();
                }
                return _oFixedIcon;
            }
        }
        private FixedIcon _oFixedIcon;

        /// <summary>Objects dropped on the window (dragged from a list or tree): the current page takes them if it can.</summary>
        public virtual void DropObjects(__Array aObjects)
        {
            object oPage = __Usual.ToObject(oTabControl.CurrentPage);
            if (Functions.IsMethod(oPage, "DROPOBJECTS"))
                Functions.Send(new __Usual(oPage), new __Symbol("DROPOBJECTS"), new __Usual(aObjects));
        }
    }
}
