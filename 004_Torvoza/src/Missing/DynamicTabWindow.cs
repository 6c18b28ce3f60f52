using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
    /// <summary>
    /// The tabs of a DynamicTabWindow: fixed pages the window appends (AppendTab) and a
    /// DynamicFlagWindow per flag of the window cache that the view filter includes
    /// (AppendDynamicTabs, tab named after the flag number). Load shows the values of the field
    /// data manager's item in the pages, Save writes the changed ones back through the manager.
    /// A save button (split: plain, with change list, with log note) runs the owner's Save.
    /// (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicTabDialog : ChildAppWindow
    {
        protected Project oProject;
        protected Window oOwnerWindow;
        protected TabControl oTabControl;
        protected SaveChangeListSplitButtonController oSaveButton;
        protected FieldDataManager oFieldDataManager;
        protected bool lMarkElements;
        protected bool lReadOnly;
        protected int nTabCounter;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public DynamicTabDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            oOwnerWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as Window : null;
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            oTabControl = new TabControl(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 600, 500 }) });
            oTabControl.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
            System.Windows.Forms.Panel oButtonPanel = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 34 };
            oSaveButton = new SaveChangeListSplitButtonController(new __Usual(oProject), "DynamicTabDialogSave", false, true, true);
            oSaveButton.Draw(this, new Point(new __Usual[] { 10, 5 }), new Dimension(new __Usual[] { 140, 24 }));
            this.Form.Controls.Add(oButtonPanel);
            foreach (System.Windows.Forms.Control oControl in new System.Collections.Generic.List<System.Windows.Forms.Control>(System.Linq.Enumerable.OfType<System.Windows.Forms.Button>(this.Form.Controls)))
            {
                this.Form.Controls.Remove(oControl);
                oButtonPanel.Controls.Add(oControl);
                oControl.Top = 5;
            }
            oTabControl.Surface.BringToFront();
        }

        public virtual TabControl TabControl
        {
            get { return oTabControl; }
        }

        /// <summary>The manager of the dynamic field values the flag pages show.</summary>
        public virtual FieldDataManager FieldDataManager
        {
            get { return oFieldDataManager; }
            set { oFieldDataManager = value; }
        }

        /// <summary>Whether inherited or overwritten values are marked (tool tips with the standard value).</summary>
        public virtual bool MarkElements
        {
            get { return lMarkElements; }
            set { lMarkElements = value; }
        }

        public virtual bool SaveUsingChangeList
        {
            get { return oSaveButton.SaveUsingChangeList; }
        }

        public virtual bool SaveUsingLogNote
        {
            get { return oSaveButton.SaveUsingLogNote; }
        }

        /// <summary>Adds a fixed page (pictures, equipment lists …) as a tab; a page draws its controls, as the flag pages do.</summary>
        public virtual void AppendTab(Window oPage, string cCaption)
        {
            nTabCounter++;
            oTabControl.AppendTab(new __Symbol("TAB" + nTabCounter.ToString()), cCaption, new __Usual(oPage));
            if (oPage is TabDialogPage oTabPage)
                oTabPage.DrawControls();
        }

        /// <summary>
        /// Adds a flag page for each enabled flag of oWindowCache (in its order) that oFilter
        /// includes (no filter: all); the pages draw their fields at once.
        /// </summary>
        public virtual void AppendDynamicTabs(WindowCache oWindowCache, IDynamicCacheFilter oFilter)
        {
            if (oWindowCache == null || oWindowCache.Flags == null)
                return;
            foreach (__Usual uFlag in oWindowCache.Flags)
            {
                FlagCache oFlag = __Usual.ToObject(uFlag) as FlagCache;
                if (oFlag == null || !oFlag.Enable)
                    continue;
                if (oFilter != null && !oFilter.Include(oFlag))
                    continue;
                DynamicFlagWindow oPage = new DynamicFlagWindow(new __Usual[] { this, new __Usual(oProject), new __Usual(oFlag) });
                oPage.DynamicCacheFilter = oFilter;
                oTabControl.AppendTab(new __Symbol("FLAG" + oFlag.FlagNo), oFlag.Label, new __Usual(oPage));
                oPage.DrawControls();
                if (lReadOnly)
                    oPage.SetReadOnly(true);
            }
        }

        /// <summary>The flag pages drawn anew with oFilter (after the fixed pages) and filled with the manager's values.</summary>
        public virtual void RedrawDynamicTabs(WindowCache oWindowCache, IDynamicCacheFilter oFilter)
        {
            foreach (DynamicFlagWindow oPage in _FlagPages())
            {
                oTabControl.DeleteTab(new __Symbol("FLAG" + oPage.FlagNo));
                oPage.Destroy();
            }
            AppendDynamicTabs(oWindowCache, oFilter);
            Load();
        }

        /// <summary>The flag page of cFlagNo, or null.</summary>
        public virtual DynamicFlagWindow GetFlagPage(string cFlagNo)
        {
            return __Usual.ToObject(oTabControl.GetTabPage(new __Symbol("FLAG" + cFlagNo))) as DynamicFlagWindow;
        }

        public virtual void SelectFlag(string cFlagNo)
        {
            oTabControl.SelectTab(new __Symbol("FLAG" + cFlagNo));
        }

        public virtual void SetTabReadOnly(string cFlagNo, bool lReadOnly)
        {
            DynamicFlagWindow oPage = GetFlagPage(cFlagNo);
            if (oPage != null)
                oPage.SetReadOnly(lReadOnly);
        }

        /// <summary>Makes every flag page read-only (or editable again) and hides the save button when read-only.</summary>
        public virtual void SetReadOnly(bool lReadOnly)
        {
            this.lReadOnly = lReadOnly;
            foreach (DynamicFlagWindow oPage in _FlagPages())
                oPage.SetReadOnly(lReadOnly);
            if (lReadOnly) HideSaveButton(); else ShowSaveButton();
        }

        public virtual void ShowSaveButton()
        {
            oSaveButton.Show();
        }

        public virtual void HideSaveButton()
        {
            oSaveButton.Hide();
        }

        protected virtual System.Collections.Generic.List<DynamicFlagWindow> _FlagPages()
        {
            var aPages = new System.Collections.Generic.List<DynamicFlagWindow>();
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                DynamicFlagWindow oPage = __Usual.ToObject(oTabControl.GetTabPage(oTabControl.GetTabPageSymName(i))) as DynamicFlagWindow;
                if (oPage != null)
                    aPages.Add(oPage);
            }
            return aPages;
        }

        /// <summary>Shows the manager's values in the flag pages (a field without a value is emptied).</summary>
        public virtual bool Load()
        {
            if (oFieldDataManager == null || oFieldDataManager.Item == null)
                return false;
            foreach (DynamicFlagWindow oPage in _FlagPages())
            {
                if (oPage.GUIElementCollection == null)
                    continue;
                foreach (__Usual uElement in oPage.GUIElementCollection.GetGUIElementsFlatNoFixedText(true))
                {
                    GUIElement oElement = __Usual.ToObject(uElement) as GUIElement;
                    if (oElement == null || oElement.FieldCache == null)
                        continue;
                    DynamicFieldData oData = oFieldDataManager.GetField(oElement.FieldCache);
                    oElement.DynamicFieldData = oData;
                    if (oData == null)
                        oElement.Clear();
                    else
                        oElement.Value = oData.Value;
                }
            }
            // The fixed pages (pictures and documents …) show the same item.
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                TabDialogPage oFixedPage = __Usual.ToObject(oTabControl.GetTabPage(oTabControl.GetTabPageSymName(i))) as TabDialogPage;
                if (oFixedPage != null && !(oFixedPage is DynamicFlagWindow))
                    oFixedPage.Load(oFieldDataManager, true);
            }
            return true;
        }

        /// <summary>
        /// Writes the values that differ from the manager's (a new value makes its field data) and
        /// saves the manager; false when saving fails.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            if (oFieldDataManager == null || oFieldDataManager.Item == null)
                return true;
            foreach (DynamicFlagWindow oPage in _FlagPages())
            {
                if (oPage.GUIElementCollection == null)
                    continue;
                foreach (__Usual uElement in oPage.GUIElementCollection.GetGUIElementsFlatNoFixedText(true))
                {
                    GUIElement oElement = __Usual.ToObject(uElement) as GUIElement;
                    if (oElement == null || oElement.FieldCache == null)
                        continue;
                    __Usual uValue = oElement.Value;
                    DynamicFieldData oData = oFieldDataManager.GetField(oElement.FieldCache);
                    if (oData == null)
                    {
                        if (Functions.Empty(uValue))
                            continue;
                        oData = oFieldDataManager.Create(oElement.FieldCache);
                    }
                    else if (__Usual.__InexactEquals(oData.Value, uValue))
                    {
                        continue;
                    }
                    oData.Value = uValue;
                }
            }
            // The fixed pages (the article's NS 3420 page …) write their item back too.
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                TabDialogPage oFixedPage = __Usual.ToObject(oTabControl.GetTabPage(oTabControl.GetTabPageSymName(i))) as TabDialogPage;
                if (oFixedPage != null && !(oFixedPage is DynamicFlagWindow))
                    oFixedPage.Save();
            }
            return oFieldDataManager.Save();
        }

        /// <summary>Closes the tabs (the window drops this dialog and makes a new one when it redraws).</summary>
        public virtual __Usual EndDialog(params __Usual[] a)
        {
            this.Form.Hide();
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSave(params __Usual[] a)
        {
            _SaveOwner(new __Symbol("BUTTONSAVE"));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSaveChangeList(params __Usual[] a)
        {
            _SaveOwner(new __Symbol("BUTTONSAVECHANGELIST"));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ButtonSaveNote(params __Usual[] a)
        {
            _SaveOwner(new __Symbol("BUTTONSAVENOTE"));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowDropDownButtonMenu(params __Usual[] a)
        {
            oSaveButton.ShowDropDownButtonMenu();
        }

        protected virtual void _SaveOwner(__Symbol symSave)
        {
            oSaveButton.SaveMethodCalled(symSave);
            if (oOwnerWindow != null && Functions.IsMethod(oOwnerWindow, "SAVE"))
                Functions.Send(new __Usual(oOwnerWindow), new __Symbol("SAVE"));
            else
                Save();
        }

        /// <summary>An edit in a page: the owner window is told (#EDITED).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Edited(params __Usual[] a)
        {
            if (oOwnerWindow != null && Functions.IsMethod(oOwnerWindow, "EDITED"))
                Functions.Send(new __Usual(oOwnerWindow), new __Symbol("EDITED"));
        }

        /// <summary>Exports the fields of every tab (tab caption, then label and value) to Excel, as a ;-separated file.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Export2Excel(params __Usual[] a)
        {
            string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + System.DateTime.Now.Ticks + ".csv");
            System.IO.File.WriteAllText(cFile, _ExportText("{0}\r\n", ";{0};{1}\r\n", false), System.Text.Encoding.UTF8);
            System.Diagnostics.Process.Start(cFile);
        }

        /// <summary>Exports the fields of every tab to Word (a heading per tab, a line per field).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Export2Word(params __Usual[] a)
        {
            string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + System.DateTime.Now.Ticks + ".doc");
            System.IO.File.WriteAllText(cFile, "<html><body>" + _ExportText("<h2>{0}</h2>", "<p><b>{0}</b>: {1}</p>", true) + "</body></html>", System.Text.Encoding.UTF8);
            System.Diagnostics.Process.Start(cFile);
        }

        protected virtual string _ExportText(string cPageFormat, string cFieldFormat, bool lHtml)
        {
            var oText = new System.Text.StringBuilder();
            System.Func<string, string> fText = c => lHtml ? System.Net.WebUtility.HtmlEncode(c ?? "") : (c ?? "").Replace(";", ",");
            foreach (DynamicFlagWindow oPage in _FlagPages())
            {
                oText.AppendFormat(cPageFormat, fText(VulcanRTFuncs.Functions.AsString(oPage.Caption)));
                if (oPage.GUIElementCollection != null)
                    foreach (__Usual u in oPage.GUIElementCollection.GetGUIElementsFlatNoFixedText(false))
                    {
                        GUIElement oElement = (GUIElement)__Usual.ToObject(u);
                        if (oElement.FieldCache != null)
                            oText.AppendFormat(cFieldFormat, fText(oElement.FieldCache.Label), fText(VulcanRTFuncs.Functions.AsString(oElement.Value)));
                    }
            }
            return oText.ToString();
        }
    }

    /// <summary>
    /// The detail window of an item with dynamic fields (article, tender article, offered article,
    /// existing equipment, room requirements): a DynamicTabDialog in pane nTabDialogPane shows the
    /// item's fields of the window cache (oWindowCache) that the view filter includes, through the
    /// item's field data manager (oFieldDataManager; both set by the kind); it steps through its
    /// list window (NextPrevSplitWindow). Load shows an item, Save writes the fields and the item.
    /// (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicTabWindow : NextPrevSplitWindow
    {
        protected DynamicTabDialog oTabDialog;
        protected FieldDataManager oFieldDataManager;
        protected WindowCache oWindowCache;
        protected IDynamicCacheFilter oDynamicCacheFilter;
        protected DBItem oItem;
        protected bool lEdited;
        protected bool lIsReadOnly;
        protected int nTabDialogPane = 1;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public DynamicTabWindow(params __Usual[] a) : base(a)
        {
            oTabDialog = new DynamicTabDialog(new __Usual[] { new __Usual(this), new __Usual(oProject) });
        }

        public virtual IDynamicCacheFilter DynamicCacheFilter
        {
            get { return oDynamicCacheFilter; }
            set
            {
                oDynamicCacheFilter = value;
                // A drawn window shows the view's elements at once.
                if (__Usual.ToObject(GetPaneClient(nTabDialogPane)) == oTabDialog)
                {
                    oTabDialog.RedrawDynamicTabs(oWindowCache, value);
                    lEdited = false;
                }
            }
        }

        public virtual DBItem Item
        {
            get { return oItem; }
        }

        /// <summary>Puts the flag tabs of the window cache into the tab dialog and the dialog into its pane.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void DrawDynamicTabDialog(params __Usual[] a)
        {
            oTabDialog.FieldDataManager = oFieldDataManager;
            oTabDialog.AppendDynamicTabs(oWindowCache, oDynamicCacheFilter);
            this.SetPaneClient(oTabDialog, nTabDialogPane);
            if (lIsReadOnly)
                oTabDialog.SetReadOnly(true);
        }

        /// <summary>The item of id nId (the kinds make their own).</summary>
        public virtual DBItem CreateDbItemFromId(int nId)
        {
            return null;
        }

        /// <summary>Shows the item xin (an id or the item), saving the current one first.</summary>
        public override bool FillDataSavingFirst(__Usual xin)
        {
            DBItem oNew = Functions.IsNumeric(xin) ? CreateDbItemFromId((int)xin) : __Usual.ToObject(xin) as DBItem;
            if (oNew == null)
                return false;
            return Load(oNew, true, true);
        }

        /// <summary>
        /// Shows oItem: with lSavingFirst unsaved edits are offered for saving first (declining
        /// keeps the current item); the same item is read again only with lForceReload.
        /// </summary>
        public virtual bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
        {
            if (lSavingFirst && !_QuerySave())
                return false;
            if (oItem == null)
                return false;
            if (oItem == this.oItem && !lForceReload && oFieldDataManager != null && oFieldDataManager.Item == oItem)
                return true;
            this.oItem = oItem;
            if (oFieldDataManager != null)
            {
                oFieldDataManager.Item = oItem;
                oTabDialog.FieldDataManager = oFieldDataManager;
            }
            oTabDialog.Load();
            lEdited = false;
            return true;
        }

        /// <summary>Unsaved edits: asks whether to save them (Yes saves, No drops them, Cancel gives false).</summary>
        public virtual bool _QuerySave()
        {
            if (!lEdited || lIsReadOnly)
                return true;
            int nAnswer = (int)new TextBox(new __Usual[] { new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), 3 + 32 }).Show();
            if (nAnswer == 6)
                return Save();
            if (nAnswer == 7)
            {
                lEdited = false;
                return true;
            }
            return false;
        }

        /// <summary>Writes the fields and the item; nothing when read-only.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            if (lIsReadOnly || oItem == null)
                return false;
            bool lOk = oTabDialog.Save() && oItem.Save();
            if (lOk)
                lEdited = false;
            return lOk;
        }

        public virtual void SetReadOnly(bool lValue)
        {
            lIsReadOnly = lValue;
            oTabDialog.SetReadOnly(lValue);
        }

        /// <summary>A page was edited.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Edited(params __Usual[] a)
        {
            lEdited = true;
        }

        /// <summary>An edit notified (#EDITED, as ArticleWindow.Edited sends it) marks the window edited.</summary>
        [ClipperCallingConvention(new string[] { "kNotification", "uDescription" })]
        public override __Usual Notify(params __Usual[] a)
        {
            if (a.Length > 0 && a[0] == new __Symbol("EDITED"))
                lEdited = true;
            return base.Notify(a);
        }

        /// <summary>Closing with unsaved edits asks first; Cancel keeps the window open.</summary>
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            return _QuerySave();
        }

        public virtual void PrintReport()
        {
        }

        /// <summary>Height of the tab control that the kinds set before drawing the tab dialog (0: not set).</summary>
        protected int nTabControlHeight;
    }
}
