/*
 * Shows, in a split window, the article occurrences that belong to one item (an article or a
 * room), and lets the user add, flag for deletion, undelete, re-point and save them. FillData
 * stores the item and asks the subclass, through GetOccurrenceObjectsFromItem, for the occurrences
 * that fill the list pane. Edits change only the in-memory records in that list: new ones are
 * added unsaved, and saved ones get the DELETED flag. Save writes them, wrapped in a change-list
 * log when the save button controller asks for one. Key, menu and button handlers all lead into
 * the same few methods, and most of these return at once until FillData has set an item.
 * QueryClose and a column-settings notification ask before pending changes are lost.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;



using System;
using System.Runtime.CompilerServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Browser;
using VulcanVOSystemClasses;
using Functions = VulcanRTFuncs.Functions;
using Win32Functions = VulcanVOWin32APILibrary.Functions;

public abstract class ArticleQuantityWindow : NextPrevSplitWindow {
    /// <summary>
    /// The item whose occurrences are listed; it stays empty until FillData runs, and the add,
    /// delete, undelete, open and save paths return early while it is empty.
    /// </summary>
    protected DBItem oItem;
    protected ListView oListView;
    protected EquipmentListType oListType;
    protected OccurrenceListWindow oItemsListWindow;
    /// <summary>
    /// Created only when the constructor gets lUseButtonWindow as true; Save checks it for
    /// emptiness before reading the controller's change-list and log-note flags.
    /// </summary>
    protected SaveChangeListButtonDrawer oBD;
    protected ArticleManager oArticleManager;
    /// <summary>
    /// Set by QueryClose once closing is allowed; after that, Resize stops calling the _Resize
    /// hook.
    /// </summary>
    protected bool lClosing;
    /// <summary>
    /// When true, FillData also calls DisableEnableToolBarItems after loading new data.
    /// </summary>
    protected bool lNextPrevNaviagation;
    /// <summary>
    /// The list window's current Items array, which is the array FillData assigns; Save,
    /// QueryClose, Notify and DeleteAll read the pending state from it.
    /// </summary>
    public virtual __Array OccurrenceObjects {
        get {
            return ((DBRecordListWindowCommon)oItemsListWindow).Items;
        }
    }
    public virtual EquipmentListType ListType {
        get {
            return oListType;
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public abstract void CopyFrom(params __Usual[] p0);
    [ClipperCallingConvention(new string[] { })]
    public abstract void CopyTo(params __Usual[] p0);
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleMenuNewChildArticle(params __Usual[] a) {
        Article oA;
        Article oA2;
        ArticleOccurrence oOa = (ArticleOccurrence)((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord();
        oA = oOa.Article;
        if (!Functions.Empty(new __Usual(oA))) {
            oA2 = new Article(0, oProject);
            oA.CopyCoreDataTo(oA2);
            oA2.ParentArticle = oA;
            if (oA2.Save()) {
                oArticleManager.OpenArticle(oA2, (ListWindowCommon)oItemsListWindow);
                DoSwitchArticleWith(oA2);
            }
        }
    }
    /// <summary>
    /// Called by MenuInit with the menu from the menu event.
    /// </summary>
    public abstract void DoMenuInit(_Menu oMenu);
    [ClipperCallingConvention(new string[] { })]
    public abstract bool EditOccurrence(params __Usual[] p0);
    /// <summary>
    /// FillData calls this with query parts built from the list's columns; the returned array
    /// becomes the list's Items.
    /// </summary>
    public abstract __Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra);
    [ClipperCallingConvention(new string[] { })]
    public virtual void ButtonSave(params __Usual[] a) {
        oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVE"));
        Save();
    }
    /// <summary>
    /// Opens a SubArticleQuantityWindow for the selected occurrence's article, with this window's
    /// owner, project, list type and list window, and nothing happens without an item, a selection
    /// or an article on it.
    /// </summary>
    public virtual void OpenSubArticleQuantityWindow() {
        ArticleOccurrence oArticleOccurrence;
        SubArticleQuantityWindow oSaqw;
        if (Functions.Empty(new __Usual(oItem))) {
            return;
        }
        oArticleOccurrence = (ArticleOccurrence)((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord();
        if (!Functions.Empty(new __Usual(oArticleOccurrence)) && !Functions.Empty(new __Usual(oArticleOccurrence.Article))) {
            oSaqw = new SubArticleQuantityWindow(this.Owner, oProject, oListType);
            oSaqw.ListWindow = (ListWindowCommon)oItemsListWindow;
            oSaqw.FillData((DBItem)oArticleOccurrence.Article);
            oSaqw.Show();
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ButtonSaveChangeList(params __Usual[] a) {
        oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVECHANGELIST"));
        Save();
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ButtonSaveNote(params __Usual[] a) {
        oBD.SaveButtonController.SaveMethodCalled(new __Symbol("BUTTONSAVENOTE"));
        Save();
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual bool DeleteSelectedOccurrence(params __Usual[] a) {
        Occurrence o;
        __Array aI = ((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecords();
        // Indexes are 1-based and mapped to __GetElement's 0-based ones; ALen is read again on
        // every pass.
        for (uint i = 1u; i <= Functions.ALen(aI); i++) {
            o = (Occurrence)__Usual.ToObject(aI.__GetElement((int)i - 1));
            if (Functions.Empty(new __Usual(o)) || !o.Editable) {
                return false;
            }
            if (o.IsNew) {
                ((DBRecordListWindowCommon)oItemsListWindow).Remove(new __Usual(o));
            } else {
                o.DELETED = true;
                oItemsListWindow._UpdateItem(o, new __Symbol("NOREMOVE"));
            }
        }
        return true;
    }
    /// <summary>
    /// Reloads the list for the given item, and Save, Notify and the F5 path reach it too.
    /// </summary>
    public virtual unsafe void FillData(DBItem oItem) {
        FieldQueryParts aExtra;

        this.oItem = oItem;
        // Extra query parts come from the list's current columns, so a column change calls for a
        // reload, which is why Notify calls this method.
        aExtra = AbstractDynamicDBRecordColumnByMethod.CreateDynDataQueryParts(oItemsListWindow.Columns);
        ((DBRecordListWindowCommon)oItemsListWindow).Items = GetOccurrenceObjectsFromItem(oItem, aExtra);
        if (lNextPrevNaviagation) {
            DisableEnableToolBarItems();
        }
        // LockWindowUpdate keeps the list from redrawing while it is refilled, and the call with
        // null below releases the lock.
        Win32Functions.LockWindowUpdate(((Window)oItemsListWindow).Handle());
        ((DBRecordListWindowCommon)oItemsListWindow).RefreshListView();
        if (!((Control)oListView).IsEnabled()) {
            ((Control)oListView).Enable();
        }
        Win32Functions.LockWindowUpdate(null);
        // Focus goes to the list only when the owner is a PROJECTWINDOW instance.
        if (Functions.IsInstanceOf(__Usual.ToObject(this.Owner), "PROJECTWINDOW")) {
            ((Control)oListView).SetFocus();
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowDropDownButtonMenu(params __Usual[] a) {
        ((SplitButtonController)oBD.SaveButtonController).ShowDropDownButtonMenu();
    }
    /// <summary>
    /// Puts the given article on the selected occurrence and redraws that row with NOADD; nothing
    /// is written to storage until Save.
    /// </summary>
    public virtual void DoSwitchArticleWith(Article oArticle) {
        ArticleOccurrence oOA;
        oOA = (ArticleOccurrence)((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord();
        oOA.Article = oArticle;
        oItemsListWindow._UpdateItem(oOA, new __Symbol("NOADD"));
    }
    /// <summary>
    /// Empty here; it is the target of Ctrl+P in OnKey.
    /// </summary>
    public virtual void PrintReport() {
    }
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a) {
        __Usual oEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        // An article of the "switch article" sub menu comes as its label's cargo.
        if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO")) {
            HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
            // Only a label named SWITCHARTICLEWITH whose cargo is an Article switches the article;
            // base.MenuCommand is still called in every case.
            if (oHL.NameSym == (__Usual)new __Symbol("SWITCHARTICLEWITH") && Functions.IsInstanceOfUsual(new __Usual(oHL.Cargo), "ARTICLE")) {
                DoSwitchArticleWith((Article)oHL.Cargo);
            }
        }
        return base.MenuCommand(a);
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void SwitchArticle(params __Usual[] a) {
        DBItem oItem;

        ArticleChooseDialog oD;
        oD = new ArticleChooseDialog((Window)this, oProject, false, null, oListType, false);
        oD.Show(new __Usual[] { 3 });
        oItem = oD.ChoosenItem;
        if (((DialogWindow)oD).Result == (__Usual)1 && !Functions.Empty(new __Usual(oItem))) {
            DoSwitchArticleWith((Article)oItem);
        }
    }
    /// <summary>
    /// Export goes through the list window, so it covers the list's contents.
    /// </summary>
    public virtual void Export2Excel() {
        oItemsListWindow.Export2Excel();
    }
    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a) {
        __Usual oME = default;
        if (a != null && a.Length > 0) {
            oME = a[0];
        }
        if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU")) {
            DoMenuInit((_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu")));
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleMenuOpenArticle(params __Usual[] a) {
        ArticleOccurrence oOa;
        if (Functions.Empty(new __Usual(oItem))) {
            return;
        }
        oOa = (ArticleOccurrence)((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecord();
        if (!Functions.Empty(new __Usual(oOa))) {
            if (Functions.IsInstanceOfUsual(new __Usual(oOa), "ROOMARTICLEOCCURRENCE")) {
                oArticleManager.OpenArticleFromOccurrence((RoomArticleOccurrence)oOa, (ListWindowCommon)oItemsListWindow);
            } else {
                oArticleManager.OpenArticle(oOa.Article, (ListWindowCommon)oItemsListWindow);
            }
        }
    }
    public virtual void Export2Word() {
        ((ListWindowCommon)oItemsListWindow).Export2Word();
    }
    [ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
    public virtual __Usual OnKey(params __Usual[] a) {
        __Usual wKeyCode = default;
        if (a != null && a.Length > 1) {
            wKeyCode = a[1];
        }
        if (Win32Functions.GetKeyState(17) < 0 && wKeyCode == (__Usual)80u) {
            PrintReport();
        } else if (wKeyCode == (__Usual)116u) {
            // Reloads by way of FillDataSavingFirst with the current item.
            FillDataSavingFirst(new __Usual(oItem));
        } else if (wKeyCode == (__Usual)65u) {
            if (!(oProject.User.EquipmentRights > 2)) {
                ArticleQuantityMenuNewQuantity();
            }
        } else if (wKeyCode == (__Usual)46u || wKeyCode == (__Usual)68u) {
            if (!(oProject.User.EquipmentRights > 2)) {
                if (Win32Functions.GetKeyState(17) < 0) {
                    DeleteAll();
                } else {
                    DeleteSelectedOccurrence();
                }
            }
        } else if (wKeyCode == (__Usual)85u) {
            if (!(oProject.User.EquipmentRights > 2)) {
                UndeleteSelectedQuantity();
            }
        } else if (Win32Functions.GetKeyState(17) < 0 && wKeyCode == (__Usual)83u) {
            if (!(oProject.User.EquipmentRights > 2)) {
                Save();
            }
        }
        return __Usual._NIL;
    }
    /// <summary>
    /// Empty hook, called by Resize and ToolBarHeightChanged to lay out the panes.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void _Resize(params __Usual[] a) {
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleQuantityMenuDeleteAll(params __Usual[] a) {
        DeleteAll();
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleQuantityMenuDeleteQuantity(params __Usual[] a) {
        DeleteSelectedOccurrence();
    }
    [ClipperCallingConvention(new string[] { "oCon" })]
    public override __Usual OnReturnKeyDown(params __Usual[] a) {
        if (Win32Functions.GetKeyState(17) < 0) {
            ArticleMenuOpenArticle();
        } else {
            EditOccurrence();
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleQuantityMenuNewQuantity(params __Usual[] a) {
        __Array aItems;
        ArticleOccurrence oQ;
        Article oArticle;
        uint cnt;
        if (Functions.Empty(new __Usual(oItem))) {
            return;
        }
        this.Pointer = new __Usual(new Pointer(new __Usual[] { 5 }));
        ArticleChooseDialog oD = new ArticleChooseDialog((Window)this, oProject, true, "article_permission <= 2", oListType);
        oD.Show(new __Usual[] { 3 });
        if (((DialogWindow)oD).Result == (__Usual)0) {
            this.Pointer = new __Usual(new Pointer(new __Usual[] { 6 }));
            return;
        }
        aItems = oD.ChoosenItems;
        cnt = Functions.ALen(aItems);
        for (uint i = 1u; i <= cnt; i++) {
            oArticle = (Article)__Usual.ToObject(aItems.__GetElement((int)i - 1));
            // Each chosen article that passes CheckRights gets a new occurrence built by the item
            // itself, which must be an Article or an AbstractRoom; any other item type raises
            // ApplicationException.
            if ((bool)CheckRights(new __Usual[] { new __Usual(oArticle) })) {
                if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ARTICLE")) {
                    oQ = ((Article)oItem).CreateOccurrence(oArticle, (Article)oItem, oListType);
                } else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOM")) {
                    oQ = ((AbstractRoom)oItem).CreateOccurrence(oArticle, (AbstractRoom)oItem, oListType);
                } else {
                    throw new ApplicationException();
                }
                // New occurrences start at quantity 1 and are only added to the list; they stay
                // unsaved until Save.
                oQ.Quantity = 1;
                ((DBRecordListWindowCommon)oItemsListWindow).Add(oQ);
            }
        }
        this.Pointer = new __Usual(new Pointer(new __Usual[] { 6 }));
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ArticleQuantityMenuUndeleteQuantity(params __Usual[] a) {
        UndeleteSelectedQuantity();
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void LogMenuShowQuantityLogWindow(params __Usual[] a) {
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual SendCloseWindow(params __Usual[] a) {
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "SENDCLOSEWINDOW")) {
            Functions.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("SENDCLOSEWINDOW") });
        } else {
            EndWindow();
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { "oArticle" })]
    public virtual __Usual CheckRights(params __Usual[] a) {
        return (__Usual)true;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteAll(params __Usual[] a) {
        uint cnt;
        ArticleOccurrence oA;
        if (Functions.Empty(new __Usual(oItem))) {
            return;
        }
        // Loops over a copy made with AClone, so the loop's count and indexes stay fixed while
        // Remove takes new records off the list.
        __Array aOccs = Functions.AClone(OccurrenceObjects);
        cnt = Functions.ALen(aOccs);
        for (uint i = 1u; i <= cnt; i++) {
            oA = (ArticleOccurrence)__Usual.ToObject(aOccs.__GetElement((int)i - 1));
            if (oA.IsNew) {
                ((DBRecordListWindowCommon)oItemsListWindow).Remove(new __Usual(oA));
            } else {
                oA.DELETED = true;
                oItemsListWindow._UpdateItem(oA, new __Symbol("NOREMOVE"));
            }
        }
    }
    [ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
    public override __Usual Notify(params __Usual[] a) {
        __Usual sEvent = default;
        if (a != null && a.Length > 0) {
            sEvent = a[0];
        }
        if (sEvent == (__Usual)new __Symbol("COLUMNSETTINGSCHANGED") && !Functions.Empty((__Usual)OccurrenceObjects)) {
            __Array aOccs = OccurrenceObjects;
            int cnt = (int)Functions.ALen(aOccs);
            int wResult;
            Occurrence o;
            bool lN = false;
            for (int i = 1; i <= cnt; i++) {
                o = (Occurrence)__Usual.ToObject(aOccs.__GetElement(i - 1));
                if (!Functions.Empty(new __Usual(o)) && (o.HasChanged || o.IsNew || o.IsDeleted)) {
                    lN = true;
                }
            }
            if (lN) {
                wResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this);
                if (wResult == 1) {
                    Save();
                }
            }
            FillData(oItem);
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { "oRE" })]
    public override __Usual Resize(params __Usual[] a) {
        __Usual oRE = default;
        if (a != null && a.Length > 0) {
            oRE = a[0];
        }
        base.Resize(new __Usual[] { oRE });
        if (!Functions.Empty(new __Usual(oListView)) && !Functions.Empty(((ChildAppWindow)this).ToolBar)) {
            if (lClosing) {
                return __Usual._NIL;
            }
            _Resize();
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { "l" })]
    public override __Usual EndWindow(params __Usual[] a) {
        __Usual l = default;
        if (a != null && a.Length > 0) {
            l = a[0];
        }
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "ENDWINDOWPARENT")) {
            Functions.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ENDWINDOWPARENT") });
        }
        return base.EndWindow(new __Usual[] { l });
    }
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ToolBarHeightChanged(params __Usual[] a) {
        this.__ResizeSplitView();
        _Resize();
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { "oFCE" })]
    public override __Usual FocusChange(params __Usual[] a) {
        __Usual oFCE = default;
        if (a != null && a.Length > 0) {
            oFCE = a[0];
        }
        if ((bool)Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus")) {
            ((ListWindowCommon)oItemsListWindow).SetFocus();
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { })]
    public override __Usual QueryClose(params __Usual[] a) {
        uint cnt;
        int wResult;
        Occurrence o;
        __Array aOccs = OccurrenceObjects;
        cnt = Functions.ALen(aOccs);
        for (uint i = 1u; i <= cnt; i++) {
            o = (Occurrence)__Usual.ToObject(aOccs.__GetElement((int)i - 1));
            if (o.HasChanged || o.IsNew || o.IsDeleted) {
                wResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this);
                if (wResult == 1) {
                    Save();
                } else if (wResult == 3) {
                    return (__Usual)false;
                }
                break;
            }
        }
        lClosing = true;
        return (__Usual)true;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a) {
        ChangeListManager oCLM = null;
        bool lChanged = false;
        Occurrence oOcc;
        __Array aOccs;
        uint cnt;

        if (Functions.Empty(new __Usual(oItem))) {
            return false;
        }
        aOccs = OccurrenceObjects;
        for (uint i = 1u; i <= Functions.ALen(aOccs); i++) {
            oOcc = (Occurrence)__Usual.ToObject(aOccs.__GetElement((int)i - 1));
            if (oOcc.IsNew || oOcc.IsDeleted || oOcc.HasChanged) {
                lChanged = true;
                break;
            }
        }
        if (!lChanged) {
            return true;
        }
        this.Pointer = new __Usual(new Pointer(new __Usual[] { 5 }));
        bool lStartLog = false;
        // Change-list logging is started only when a button drawer exists and its controller asks
        // for a change list or a log note. If BeginLogToChangeList fails, the method returns
        // before any record is written.
        if (!Functions.Empty(new __Usual(oBD))) {
            bool lChangeList = oBD.SaveButtonController.SaveUsingChangeList;
            bool lLog = oBD.SaveButtonController.SaveUsingLogNote;
            if (lChangeList || lLog) {
                oCLM = (ChangeListManager)oProject.ChangeListManager;
                if (!oCLM.BeginLogToChangeList(lLog, (Window)this)) {
                    this.Pointer = new __Usual(new Pointer(new __Usual[] { 6 }));
                    return false;
                }
                lStartLog = true;
            }
        }
        bool lSuccess = true;
        // The array is read again here, after the log dialog, rather than reusing the one from the
        // change check.
        aOccs = OccurrenceObjects;
        cnt = Functions.ALen(aOccs);
        // Deleted records are deleted (their Save) and taken off the list first, and all others are
        // saved in list order; the first failure stops the loop, so later records stay unsaved and
        // the change-list log is rolled back below.
        for (uint i = 1u; i <= cnt; i++) {
            oOcc = (Occurrence)__Usual.ToObject(aOccs.__GetElement((int)i - 1));
            if (oOcc.IsDeleted) {
                if (oOcc.Save() && ((DBRecordListWindowCommon)oItemsListWindow).Remove(new __Usual(oOcc))) {
                    // Decrementing i and cnt makes the next pass read the same position with a
                    // count one smaller, following a list that has just lost this record; with cnt
                    // 3 and record 1 deleted, i returns to 1 and cnt becomes 2.
                    --i;
                    --cnt;
                } else {
                    lSuccess = false;
                    break;
                }
            } else if (!oOcc.Save()) {
                lSuccess = false;
                break;
            }
        }
        // Commit or rollback happens only when this call started the log.
        if (lStartLog) {
            if (lSuccess) {
                oCLM.CommitLogToChangeList();
            } else {
                oCLM.RollbackLogToChangeList();
            }
        }
        // Reloading from the item shows the stored state whether or not every record was saved.
        FillData(oItem);
        this.Pointer = new __Usual(new Pointer(new __Usual[] { 6 }));
        return true;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void UndeleteSelectedQuantity(params __Usual[] a) {
        Occurrence oA;
        if (Functions.Empty(new __Usual(oItem))) {
            return;
        }
        __Array aSelected = ((DBRecordListWindowCommon)oItemsListWindow).GetSelectedDBRecords();
        for (uint i = 1u; i <= Functions.ALen(aSelected); i++) {
            oA = (Occurrence)__Usual.ToObject(aSelected.__GetElement((int)i - 1));
            oA.DELETED = false;
        }
        ((DBRecordListWindowCommon)oItemsListWindow).UpdateSelectedItems();
    }
    protected _Menu oMenu;
    /// <summary>
    /// Panes: 1 the owner's information (the subclass sets it), 2 the occurrence list, 3 the canvas
    /// of the sum line and, with lUseButtonWindow, the save and close buttons.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lUseButtonWindow", "oDim", "oListType" })]
    public ArticleQuantityWindow(__Usual oOwner, __Usual oProject, __Usual lUseButtonWindow, __Usual oDim, EquipmentListType oListType)
        : base(oOwner, oProject)
    {
        // The constructor stores the list type, which NewQuantity, SwitchArticle and the sub
        // window pass on.
        this.oListType = oListType;
        this.oArticleManager = (ArticleManager)this.oProject.ArticleManager;
        // The occurrence list fills pane 2, and its ListView is kept for enabling and focusing in
        // FillData.
        this.oItemsListWindow = new OccurrenceListWindow(this, oProject);
        this.oListView = ((ListWindowCommon)this.oItemsListWindow).ListView;
        this.SetPaneClient(this.oItemsListWindow, 2);
        // A 600 by 50 dialog canvas fills pane 3 and hosts the save buttons when they are drawn.
        DialogWindow oCanvas = new DialogWindow(this, "IDD_DEFDLG", false);
        oCanvas.Size = new Dimension(600, 50);
        this.SetPaneClient(oCanvas, 3);
        // Buttons are drawn only when lUseButtonWindow is a logic value set to true; otherwise oBD
        // stays unset and Save skips change-list logging.
        if (Functions.IsLogic(lUseButtonWindow) && (bool)lUseButtonWindow)
            this.oBD = new SaveChangeListButtonDrawer(oCanvas, this.oProject);
        // A NIL oDim leaves the window at the base class's size.
        if (!oDim.IsNil)
            this.Size = (Dimension)__Usual.ToObject(oDim);
        // This runs last, after both panes are set. Because BuildListView is virtual, a subclass
        // override runs before that subclass's own constructor body.
        this.BuildListView();
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildListView(params __Usual[] a) {
        this.oItemsListWindow.BuildListView();
    }
}
