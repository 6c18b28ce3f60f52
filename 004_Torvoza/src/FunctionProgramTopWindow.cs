/*
 * Builds and runs a two-pane tab page for a room level's function program: a field tree selector
 * always fills pane 1, and pane 2 shows one of three views chosen by a layout symbol
 * (single-element editor, multi-element function program window, or an info text page). Load
 * checks the item, builds the toolbar once and starts on the info page. It then builds a
 * top/flag/group/element container tree from the project's window cache and hands it to the tree.
 * Finally it reopens whatever container was open before. LevelItemChanged (also reached after
 * adding an element) first asks the current flat window to save pending edits, then opens the
 * single-element editor or turns the element toggles off. Toolbar, menu and notify events lead to
 * removals, layout switches, reports and the log view. Removals delete stored field data through a
 * field data manager chosen by the current item's type. The tree position (left or above) is kept
 * under the current user's registry key.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Windows;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using Lib = Library.Functions;

public class FunctionProgramTopWindow : DynFlatTabPageWrapper
{
    /// <summary>
    /// Toolbar and menu identifiers. IDT_DOCUMENT_ADD and IDT_PRINTER are used again when their
    /// drop-downs are attached, so they must match the IDs given to AppendItemAID.
    /// </summary>
    private const int ADD_GROUP_ELEMENT_MENU_ID = 888;
    private const int IDT_DOCUMENT_ADD = 1223;
    private const int IDT_LOG = 1224;
    private const int IDT_DISC_BLUE = 1225;
    private const int IDT_PRINTER = 1226;
    /// <summary>
    /// Both built-in report entries share this report ID; only the RTF entry adds output options.
    /// </summary>
    private const int FUNCTION_PROGRAM_REPORT_ID = 50;
    /// <summary>
    /// MenuCommand treats item IDs above this value that carry a hyper label as dynamic add-field
    /// items.
    /// </summary>
    private const int MAX_STANDARD_MENU_ID = 2048;
    /// <summary>
    /// RemoveSelectedElement returns at once when the user's RoomRights value is greater than this.
    /// </summary>
    private const int USER_RIGHTS_READ_ONLY = 2;
    /// <summary>
    /// Cursor values for Vulcan.VO.Pointer: the hourglass is shown during Load and
    /// SetFilterFromLevelItem, and the arrow afterwards.
    /// </summary>
    private const int POINTERARROWHOURGLASS = 5;
    private const int POINTERARROW = 6;
    /// <summary>
    /// Root key handle passed to FabRegistry in DoShowLeft.
    /// </summary>
    private const uint HKEY_CURRENT_USER = 0x80000001u;

    /// <summary>
    /// Created in the constructor and placed in pane 1; never replaced afterwards.
    /// </summary>
    protected FPFieldTreeSelectorWin oFieldTreeWin;
    /// <summary>
    /// Pane 2 views are created lazily by _SetEditLayout and kept for reuse, so each one stays null
    /// until its layout is first requested.
    /// </summary>
    protected FunctionProgramElementFlatWindow oEditWin;
    protected FunctionProgramWindow oFunctionProgramWin;
    protected FunctionProgramInfoWindow oInfoWin;
    protected RoomViewTabWindow oRoomTabWindow;
    protected FPAddItemDynMenu oAddFieldDropDownMenu;

    /// <summary>
    /// Toolbar item IDs returned by AppendItemParams; they hold values only after _AddToolbar has
    /// run, which Load does first.
    /// </summary>
    protected int nRemoveFieldMenuId;
    protected int nShowAboveMenuId;
    protected int nShowLeftMenuId;
    protected int nShowTreeExpandedMenuId;
    protected int nShowNoteWinMenuId;
    protected int nShowPictureWinMenuId;
    /// <summary>
    /// The container last opened in pane 2. After Load rebuilds the tree, it uses this to reopen
    /// the same element or filter.
    /// </summary>
    protected GUICacheContainerLevel oPreviosLoadedLI;
    /// <summary>
    /// The last item passed to LevelItemChanged; RemoveSelectedElement acts on it.
    /// </summary>
    protected GUICacheContainerLevel oSelectedLI;

    /// <summary>
    /// True until the first Load, which is the only call that reads the tree position from the
    /// registry.
    /// </summary>
    protected bool lFirstLoad;

    /// <summary>
    /// Symbol of the current pane 2 layout; NIL until the first _SetEditLayout, which returns early
    /// when asked for the layout already shown.
    /// </summary>
    protected __Usual symCurrentEditLayout;

    /// <summary>The function program page of a room level's tab window: the requirement tree in pane 1, the editor in pane 2.</summary>
    public FunctionProgramTopWindow(RoomViewTabWindow oOwner, Project oProject) : base(new __Usual(oOwner))
    {
        this.oProject = oProject;
        this.oRoomTabWindow = oOwner;
        this.lFirstLoad = true;
        this.oFieldTreeWin = new FPFieldTreeSelectorWin(new __Usual(this), new __Usual(oProject));
        this.SetPaneClient(oFieldTreeWin, 1);
    }

    public override void _AddToolbar(params __Usual[] args)
    {
        // Load calls this on every load, so the flag makes the toolbar and menus get built only
        // once.
        if (lToolbarAdded)
        {
            return;
        }

        lToolbarAdded = true;

        _Menu oAddGEMenu = new _Menu(new __Usual(oProject), ADD_GROUP_ELEMENT_MENU_ID);

        // The menu is set on the window first and then given as owner to most toolbar items
        // appended below.
        this.Menu = oAddGEMenu;

        _ToolbarWithIcons oToolbar = new _ToolbarWithIcons(oProject, 2);
        oToolbar.AppendItemAID(IDT_DOCUMENT_ADD, new Resource_IDT_DOCUMENT_ADD(), null);
        oToolbar.AppendItemAID(IDT_DISC_BLUE, new Resource_IDT_DISC_BLUE(), oAddGEMenu);

        nRemoveFieldMenuId = oToolbar.AppendItemParams(new __Symbol("REMOVESELECTEDELEMENT"), Language.GetLang("LANG_DELETE"), "", new Resource_IDT_X(),
                                    2, 2, 0, oAddGEMenu);
        // Remove, note and picture buttons start disabled; EditGroupElementCacheLevel enables them
        // once an element is open.
        oToolbar.DisableItem(nRemoveFieldMenuId);

        nShowNoteWinMenuId = oToolbar.AppendItemParams(new __Symbol("SWITCHSHOWNOTE"), Language.GetLang("LANG_SHOW_OR_HIDE") + " " + RT.Lower(Language.GetLang("LANG_NOTE")), "", new Resource_IDT_DOCUMENT_NOTE_16(),
                                    3, 2, 0, oAddGEMenu);
        oToolbar.DisableItem(nShowNoteWinMenuId);

        nShowPictureWinMenuId = oToolbar.AppendItemParams(new __Symbol("SWITCHSHOWPICTURE"), Language.GetLang("LANG_SHOW_OR_HIDE") + " " + RT.Lower(Language.GetLang("LANG_PICTURES")), "", new Resource_IDT_IMAGES(),
                                    3, 2, 0, oAddGEMenu);
        oToolbar.DisableItem(nShowPictureWinMenuId);

        oToolbar.AppendSeperator();

        oToolbar.AppendItemAID(IDT_LOG, new Resource_IDT_LOG(), oAddGEMenu);
        oToolbar.AppendItemAID(IDT_PRINTER, new Resource_IDT_PRINTER(), null);

        oToolbar.AppendSeperator();

        nShowLeftMenuId = oToolbar.AppendItemParams(new __Symbol("SHOWLEFT"), Language.GetLang("LANG_CHANGE_VIEW"), Language.GetLang("LANG_SHOW_TREE_PANE_LEFT"), new Resource_IDT_SHOW_PANE_LEFT(),
                                    3, 2, 0, oAddGEMenu);

        nShowAboveMenuId = oToolbar.AppendItemParams(new __Symbol("SHOWABOVE"), Language.GetLang("LANG_CHANGE_VIEW"), Language.GetLang("LANG_SHOW_TREE_PANE_ABOVE"), new Resource_IDT_SHOW_PANE_ABOVE_16(),
                                    3, 2, 0, oAddGEMenu);

        nShowTreeExpandedMenuId = oToolbar.AppendItemParams(new __Symbol("SWITCHEXPANDTREE"), Language.GetLang("LANG_SHOW_EXPANDED_TREE"), "", new Resource_IDT_TREE_VIEW_EXPANDED(),
                                    3, 2, 0, oAddGEMenu);
        // Presses the toggle so the button matches the tree's initial expand state.
        if (oFieldTreeWin.TreeIsExpanded)
        {
            oToolbar.ClickItem(nShowTreeExpandedMenuId);
        }

        this.ToolBar = oToolbar;

        _Menu oAddFieldMenu = new _Menu(new __Usual(oProject), 2);
        // The add drop-down's entries are rebuilt in MenuInit each time it opens, from the tree
        // that Load assigns to BuildAddMenuForItem.
        this.oAddFieldDropDownMenu = new FPAddItemDynMenu(oProject, 2, oAddGEMenu);
        oAddFieldMenu.AppendItem(oAddFieldDropDownMenu, 3, "AddMenu");

        oToolbar.EnableButtonDropDown(IDT_DOCUMENT_ADD, oAddFieldMenu, true);

        List<JrxmlReportInfo> oReports;

        oReports = new List<JrxmlReportInfo>();

        oReports.Add(new JrxmlReportInfo(FUNCTION_PROGRAM_REPORT_ID, Language.GetLang("LANG_FUNCTION_PROGRAM") + " (PDF)"));
        oReports.Add(new JrxmlReportInfo(FUNCTION_PROGRAM_REPORT_ID, Language.GetLang("LANG_FUNCTION_PROGRAM") + " (RTF)", "&output-format=application/rtf&output-file=report.rtf"));

        // The two built-in PDF/RTF entries come first, followed by the project's custom function
        // program reports.
        oToolbar.EnablePrintDropDown(IDT_PRINTER, oAddGEMenu, oReports, JrxmlReportInfo.GetCustomFunctionProgramReports(oProject), false);
    }

    public virtual GUICacheContainerLevel _BuildLevelItemTreeFromCache(WindowCache oCache, DynamicCacheFilter oDynamicCacheFilter, AbstractRoomLevel oRoomLevelItem)
    {
        // Without a window cache there is no tree; the caller gets null.
        if (RT.Empty(oCache))
        {
            return null;
        }

        __Array aImagesForGroupElements;
        string cLastImageCachElementNo;
        string cGEFullNo = "";

        //Bestill bilder
        aImagesForGroupElements = oRoomLevelItem.ImagesAssignedToGroupElements;
        cLastImageCachElementNo = "";
        __Array uAImagesForGroupElements = new __Array();
        // Collects the distinct group element numbers that have pictures. Only repeats that follow
        // each other are skipped, so picture numbers B, B, A, B give B, A, B, which sorts to A, B,
        // B; the exact binary scan still finds both numbers.
        int nImageCount = (int)RT.ALen(aImagesForGroupElements);
        for (int i = 1; i <= nImageCount; i++)
        {
            DBItemPicture oImage = (DBItemPicture)__Usual.ToObject(aImagesForGroupElements.__GetElement(i - 1));

            // Diagram pictures are skipped before the cast below, since they are not read as
            // element-linked pictures.
            if (RT.IsInstanceOf(oImage, "FUNCTIONPROGRAMDIAGRAMPICTURE"))
            {
                //Fikser diagram
                continue;
            }
            DBItemPictureWithGUICacheElement oImageWithElementNo = (DBItemPictureWithGUICacheElement)oImage;
            if (oImageWithElementNo.CacheElementNo != cLastImageCachElementNo)
            {
                cLastImageCachElementNo = oImageWithElementNo.CacheElementNo;
                RT.AAdd(uAImagesForGroupElements, cLastImageCachElementNo);
            }
        }

        // AScanBinExact further down does a binary search, so this list must be in ascending
        // order. The notes array from GetAllFunctionProgramElementNotes is searched the same way
        // and so must be ordered by CacheElementNo.
        RT.ASort(uAImagesForGroupElements);

        __Array aFunctionProgramElementNotes = oRoomLevelItem.GetAllFunctionProgramElementNotes();

        // The tree is built as top level, then flags, then groups, then group elements. Each level
        // keeps two lists: Children for shown items and ChildrenNotAdded for items the filter left
        // out.
        GUICacheContainerLevel oTLI = new GUICacheContainerTopLevel(oProject);

        FlagCache oFlagCache;
        __Array aFlags = oCache.Flags;
        int nFlagCount = (int)RT.ALen(aFlags);
        for (int i = 1; i <= nFlagCount; i++)
        {
            oFlagCache = (FlagCache)__Usual.ToObject(aFlags.__GetElement(i - 1));
            GUICacheContainerLevel oLI = new GUICacheContainerLevel(oFlagCache, oProject);
            GroupCache oGroupCache;
            __Array aGroups = oFlagCache.Groups;
            int nGroupCount = (int)RT.ALen(aGroups);
            for (int j = 1; j <= nGroupCount; j++)
            {
                oGroupCache = (GroupCache)__Usual.ToObject(aGroups.__GetElement(j - 1));
                GUICacheContainerLevel oGroupLI = new GUICacheContainerLevel(oGroupCache, oProject);
                GroupElementCache oGeCache;
                __Array aElements = oGroupCache.Elements;
                int nElementCount = (int)RT.ALen(aElements);
                for (int k = 1; k <= nElementCount; k++)
                {
                    oGeCache = (GroupElementCache)__Usual.ToObject(aElements.__GetElement(k - 1));

                    // An element is kept only if at least one of its fields is non-GUI; elements
                    // with only GUI fields are dropped from both lists.
                    bool lAddElement = false;
                    __Array aFields = oGeCache.Fields;
                    int nFieldCount = (int)RT.ALen(aFields);
                    for (int ii = 1; ii <= nFieldCount; ii++)
                    {
                        FieldCache oField;
                        oField = (FieldCache)__Usual.ToObject(aFields.__GetElement(ii - 1));
                        if (!oField.IsGui)
                        {
                            lAddElement = true;
                            break;
                        }
                    }

                    if (lAddElement)
                    {
                        GroupElementCacheContainerLevel oGCContainer;
                        oGCContainer = new GroupElementCacheContainerLevel(oGeCache, oProject);

                        // An element with an empty label takes its group's label.
                        oGCContainer.Name = RT.Empty(oGeCache.Label) ? oGroupCache.Label : oGeCache.Label;
                        oGCContainer.RoomLevelItem = oRoomLevelItem;

                        cGEFullNo = oGeCache.No;
                        // AScanBinExact returns a 1-based position, or 0 when nothing matches;
                        // that is why 1 is subtracted before the 0-based element read.
                        uint oNote = RT.AScanBinExact(aFunctionProgramElementNotes, new NoteElementNoCompareBlock(cGEFullNo));

                        if (oNote != 0)
                        {
                            oGCContainer.Note = (FunctionProgramElementNote)__Usual.ToObject(aFunctionProgramElementNotes.__GetElement((int)oNote - 1));
                        }

                        uint oImageIndex = RT.AScanBinExact(uAImagesForGroupElements, cGEFullNo);
                        if (oImageIndex != 0)
                        {
                            oGCContainer.HasImages = true;
                        }

                        // With no filter every element is shown. With a filter, elements it
                        // rejects go to the not-added list; Load passes an OnlyWithDataFilter
                        // here.
                        if (!RT.Empty(oDynamicCacheFilter) && !oDynamicCacheFilter.Include(oGeCache)) //* Dynamic cache filter
                        {
                            oGroupLI.AppendChildNotAdded(oGCContainer);
                        }
                        else
                        {
                            oGroupLI.AppendChild(oGCContainer);
                        }
                    }
                }
                //* Kun ett barn? Flytt opp et nivå.
                if (RT.ALen(oGroupLI.Children) + RT.ALen(oGroupLI.ChildrenNotAdded) == 1)
                {
                    if (RT.ALen(oGroupLI.Children) == 1)
                    {
                        oLI.AppendChild((LevelItem)__Usual.ToObject(oGroupLI.Children.__GetElement(0)));
                    }
                    else
                    {
                        oLI.AppendChildNotAdded((LevelItem)__Usual.ToObject(oGroupLI.ChildrenNotAdded.__GetElement(0)));
                    }
                }
                else
                {
                    if (RT.ALen(oGroupLI.Children) != 0)
                    {
                        oLI.AppendChild(oGroupLI);
                    }
                    if (RT.ALen(oGroupLI.ChildrenNotAdded) != 0)
                    {
                        oLI.AppendChildNotAdded(oGroupLI);
                    }
                }
            }

            // A flag with both kinds of children goes into both top-level lists; a flag with
            // neither is dropped.
            if (RT.ALen(oLI.Children) != 0)
            {
                oTLI.AppendChild(oLI);
            }
            if (RT.ALen(oLI.ChildrenNotAdded) != 0)
            {
                oTLI.AppendChildNotAdded(oLI);
            }
        }

        return oTLI;
    }

    public virtual bool _SetEditLayout(__Symbol symType)
    {
        // Pending edits are checked before the early return, so a call that keeps the same layout
        // still triggers the save prompt.
        if (!RT.Empty(oFlatWindow))
        {
            //*Sjekk valg
            oFlatWindow._QuerySave();
        }

        if ((__Usual)symType == symCurrentEditLayout)
        {
            return true;
        }

        // Builds the single-element editor on first use and makes it the flat window that later
        // _QuerySave calls go to.
        if (symType == new __Symbol("SINLGEELEMENT"))
        {
            if (RT.Empty(oEditWin))
            {
                oEditWin = new FunctionProgramElementFlatWindow(this, oProject);
            }

            oFlatWindow = oEditWin;
            this.SetPaneClient(oEditWin, 2);
        }
        if (symType == new __Symbol("MULTIPLEELEMENT"))
        {
            if (RT.Empty(oFunctionProgramWin))
            {
                oFunctionProgramWin = new FunctionProgramWindow(this, oProject);
            }

            oFlatWindow = oFunctionProgramWin;
            this.SetPaneClient(oFunctionProgramWin, 2);
        }
        else if (symType == new __Symbol("INFO"))
        {
            if (RT.Empty(oInfoWin))
            {
                oInfoWin = new FunctionProgramInfoWindow(this, oProject);
            }

            // The info page has no flat window, so LevelItemChanged and the next _SetEditLayout
            // skip _QuerySave while it is shown.
            oFlatWindow = null;

            this.SetPaneClient(oInfoWin, 2);
        }

        // Unknown symbols change no pane but are still recorded as the current layout; the method
        // returns true in every case.
        symCurrentEditLayout = symType;
        return true;
    }

    public virtual unsafe void DoShowLeft(bool lLeft, bool lReadFromRegistry)
    {
        FabRegistry oReg;
        string cRegKey;
        // Settings are stored per class: the key is "Windows\" followed by this object's class
        // name.
        oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)new UIntPtr(HKEY_CURRENT_USER));
        cRegKey = "Windows\\" + RT.Symbol2String((__Symbol)RT.ClassName(this));

        if (lReadFromRegistry)
        {
            // When read from the registry, only the stored value "Left" puts the tree on the left;
            // a missing value defaults to "Above".
            lLeft = oReg.GetString(cRegKey, "ShowTreeIndex", "Above") == "Left";
        }

        // Stops the window redrawing while the layout changes; the lock is released at the end of
        // the method.
        Win32.LockWindowUpdate(Handle());

        // Remembers pane 2's client so it can be put back after Layout is changed.
        Window oCurrentPaneClient = (Window)__Usual.ToObject(GetPaneClient(2));

        Dimension oPaneSize;
        if (lLeft)
        {
            // Left layout: two columns, the tree pane 200 wide and full canvas height, and only
            // the "show above" button visible.
            Layout = new Dimension(2, 1);
            RT.__InternalSend(ToolBar, "HideItem", new __Usual[] { nShowLeftMenuId });
            RT.__InternalSend(ToolBar, "ShowItem", new __Usual[] { nShowAboveMenuId });
            oPaneSize = new Dimension(200, RT.IVarGet(__Usual.ToObject(CanvasArea), "Height"));
        }
        else
        {
            Layout = new Dimension(1, 2);
            RT.__InternalSend(ToolBar, "HideItem", new __Usual[] { nShowAboveMenuId });
            RT.__InternalSend(ToolBar, "ShowItem", new __Usual[] { nShowLeftMenuId });
            // Above layout: the tree pane spans the full width and its height is the smaller of
            // 200 and 30% of the canvas height. A 500-high canvas gives 150; a 1000-high one gives
            // 200.
            oPaneSize = new Dimension(RT.IVarGet(__Usual.ToObject(CanvasArea), "Width"), RT.Min(200, RT.IVarGet(__Usual.ToObject(CanvasArea), "Height") * 30 / 100));
        }

        SetPaneClient(oFieldTreeWin, 1);
        if (!RT.Empty(oCurrentPaneClient))
        {
            SetPaneClient(oCurrentPaneClient, 2);
        }

        SetPaneSize(oPaneSize, 1);

        //* Skriv til register
        oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)new UIntPtr(HKEY_CURRENT_USER));
        cRegKey = "Windows\\" + RT.Symbol2String((__Symbol)RT.ClassName(this));
        // Saves the choice on every call, so a layout picked with ShowLeft or ShowAbove is
        // restored on the next first load.
        oReg.WriteString(cRegKey, "ShowTreeIndex", lLeft ? "Left" : "Above");

        Win32.LockWindowUpdate(null);
    }

    public virtual void _ClickToolbarItem(int nMenuItemId, bool lClick)
    {
        // Sets a toggle button's pressed state to match the given flag rather than flipping it.
        if (lClick)
        {
            RT.__InternalSend(ToolBar, "ClickItem", new __Usual[] { nMenuItemId });
        }
        else
        {
            RT.__InternalSend(ToolBar, "UnClickItem", new __Usual[] { nMenuItemId });
        }
    }

    public virtual void AddGroupElementsFromLevelItem(LevelItem oLevelItem)
    {
        // Only group element containers can be added; any other type is logged and ignored.
        if (!RT.IsInstanceOfUsual(new __Usual(oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
        {
            Lib.DebugOutput("ERROR - unable to add group element from object other than GroupElementCacheContainerLevel! Got:", new __Usual(oLevelItem));
            return;
        }

        GroupElementCacheContainerLevel oLI_to_add = (GroupElementCacheContainerLevel)oLevelItem;

        this.oFieldTreeWin.AddLevelItemAndParents(oLI_to_add);
        // The container goes into the tree with its parent levels before it is marked new and
        // opened.
        oLI_to_add.IsNew = true;

        // For a group element, LevelItemChanged leads to EditGroupElementCacheLevel, which
        // switches to the single-element layout and so creates oEditWin before SetFocus below.
        this.LevelItemChanged(oLI_to_add);

        this.oEditWin.SetFocus();
    }

    public virtual void EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL)
    {
        // Clears bold on every tree item and bolds only the element being edited.
        this.oFieldTreeWin.ClearAllBold();
        this.oFieldTreeWin.SetStrIdBold(oCL.StrId, true, false);

        this._SetEditLayout(new __Symbol("SINLGEELEMENT"));
        // The editor receives both the element and the room level item loaded by Load.
        this.oEditWin.EditGroupElementCacheLevel(oCL, oCurrentItem);

        RT.__InternalSend(ToolBar, "EnableItem", new __Usual[] { nRemoveFieldMenuId });
        RT.__InternalSend(ToolBar, "EnableItem", new __Usual[] { nShowNoteWinMenuId });
        RT.__InternalSend(ToolBar, "EnableItem", new __Usual[] { nShowPictureWinMenuId });

        // The note and picture toggles are synced with the editor's current panel state instead of
        // being reset.
        this._ClickToolbarItem(nShowNoteWinMenuId, this.oEditWin.NoteWindowIsShown);
        this._ClickToolbarItem(nShowPictureWinMenuId, this.oEditWin.PictureWindowIsShown);

        // Stored so that a later Load can reopen this element.
        this.oPreviosLoadedLI = oCL;
    }

    public override void PrintReport(JrxmlReportInfo oReport)
    {
        // With no item loaded there is nothing to report on.
        if (RT.Empty(oCurrentItem))
        {
            return;
        }

        JrxmlReportManager oRM = (JrxmlReportManager)oProject.ReportManager;
        // The selected entry's extra option is passed through unchanged; for the RTF entry this
        // carries the output format and file name.
        oRM.RunReport(oReport.ReportID, oReport.ExtraOption);
    }

    public virtual void LevelItemChanged(LevelItem oLevelItem)
    {
        // Cleared first; EditGroupElementCacheLevel sets it again for elements, and for other
        // items it stays null until SetFilterFromLevelItem is called.
        oPreviosLoadedLI = null;
        // The cast means every item passed here must be a GUICacheContainerLevel; any other type
        // throws.
        oSelectedLI = (GUICacheContainerLevel)oLevelItem;

        if (!RT.Empty(oFlatWindow))
        {
            //*Sjekk valg
            oFlatWindow._QuerySave();
        }

        // The remove button is enabled for any selection, while the note and picture toggles apply
        // only to group elements.
        RT.__InternalSend(ToolBar, "EnableItem", new __Usual[] { nRemoveFieldMenuId });
        if (RT.IsInstanceOfUsual(new __Usual(oLevelItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
        {
            GroupElementCacheContainerLevel oCL = (GroupElementCacheContainerLevel)oLevelItem;
            this.EditGroupElementCacheLevel(oCL);
        }
        else
        {
            RT.__InternalSend(ToolBar, "DisableItem", new __Usual[] { nShowNoteWinMenuId });
            RT.__InternalSend(ToolBar, "DisableItem", new __Usual[] { nShowPictureWinMenuId });
            this._ClickToolbarItem(nShowNoteWinMenuId, false);
            this._ClickToolbarItem(nShowPictureWinMenuId, false);
        }

        this.oFieldTreeWin.SetFocus();
    }

    public virtual unsafe bool Load(DBItem oItem, bool lForceReload)
    {
        // Only room level items can be loaded; anything else is logged and rejected with false.
        if (!RT.IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOMLEVEL"))
        {
            Lib.DebugOutput("ERROR - unknown item to load function program with", new __Usual(oItem));
            return false;
        }

        this.Pointer = new Vulcan.VO.Pointer(POINTERARROWHOURGLASS);
        Win32.LockWindowUpdate(this.Handle());

        // The toolbar must exist before any layout or edit call, because those enable and press
        // items by the stored IDs.
        this._AddToolbar();

        // Every load starts on the info page with the navigation hint; the steps below may replace
        // that text or open another view.
        this._SetEditLayout(new __Symbol("INFO"));

        this.oInfoWin.SetInfoText(Language.GetLang("LANG_NAVIGATE_FUNCTION_PROGRAM"));

        if (lFirstLoad)
        {
            this.DoShowLeft(false, true);
            this.lFirstLoad = false;
        }

        this.oCurrentItem = (LevelItem)oItem;
        GUICacheContainerLevel oCache;
        FieldDataManager oFieldDataManager;
        // The field data manager is chosen by item type: room levels use the room level manager
        // and top items use the project manager. Any other room level type stops the load and
        // returns false.
        if (RT.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVEL"))
        {
            oFieldDataManager = new RoomLevelFieldDataManager(oProject);
        }
        else if (RT.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVELTOPITEM"))
        {
            oFieldDataManager = new ProjectFieldDataManager(oProject);
        }
        else
        {
            Lib.DebugOutput("ERROR: Unknown item in load - aborting load", new __Usual(oItem));
            return false;
        }
        oFieldDataManager.Item = oItem;
        OnlyWithDataFilter oDynamicCacheFilter = new OnlyWithDataFilter(oProject, oFieldDataManager);

        // The filter sends elements it rejects into the not-added lists of the new tree.
        oCache = this._BuildLevelItemTreeFromCache(oProject.FunctionProgramWindowCache, oDynamicCacheFilter, (AbstractRoomLevel)oItem);

        this.oFieldTreeWin.ReBuildTree(oCache);
        // An empty tree, with nothing shown and nothing left out, replaces the hint with a
        // no-settings message.
        if (RT.Empty(oCache.Children) && RT.Empty(oCache.ChildrenNotAdded))
        {
            oInfoWin.SetInfoText(Language.GetLang("LANG_NO_FUNCTION_PROGRAM_SETTINGS"));
        }

        if (!RT.Empty(this.oPreviosLoadedLI))
        {
            //Elementer er normalt først, men det kan være andre elementer også..
            if (RT.IsInstanceOfUsual(new __Usual(oPreviosLoadedLI), "GROUPELEMENTCACHECONTAINERLEVEL"))
            {
                // The old container belongs to the previous tree, so the element is looked up in
                // the new tree by its GUI cache. If it is not found, the info page stays.
                GUICacheContainerLevel oNewGelevel = this.oFieldTreeWin.GetLevelItemFromWindowCache(oPreviosLoadedLI.GUICache);
                if (!RT.Empty(oNewGelevel))
                {
                    this.EditGroupElementCacheLevel((GroupElementCacheContainerLevel)oNewGelevel);
                    this.oFieldTreeWin.TreeView.EnsureVisible(RT.String2Symbol(oNewGelevel.StrId));
                }
            }
            else
            {
                // A previous flag or group selection is applied again as a filter in the
                // multi-element view.
                this.SetFilterFromLevelItem(this.oPreviosLoadedLI);
            }
        }

        // Gives the add drop-down the newly built tree, which it uses when rebuilding its entries.
        this.oAddFieldDropDownMenu.BuildAddMenuForItem = oCache;

        Win32.LockWindowUpdate(null);

        this.Pointer = new Vulcan.VO.Pointer(POINTERARROW);

        return true;
    }

    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }

        // Only dynamic items above the standard ID range that have a hyper label are checked for
        // the ADDFIELD name.
        if (RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") > MAX_STANDARD_MENU_ID && !RT.Empty(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
        {
            if (RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == new __Symbol("ADDFIELD"))
            {
                HyperLabelWithCargo oHLwithC;
                oHLwithC = (HyperLabelWithCargo)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));

                // The hyper label's cargo holds the level item to add. The event is still passed
                // on to the base handler afterwards.
                this.AddGroupElementsFromLevelItem((LevelItem)oHLwithC.Cargo);
            }
        }

        return base.MenuCommand(oEvent);
    }

    public virtual void RemoveSelectedElement(params __Usual[] args)
    {
        if (oProject.User.RoomRights > USER_RIGHTS_READ_ONLY)
        {
            return;
        }

        // In single-element layout with an element selected, the editor performs the removal. The
        // tree is updated and the info page shown only when it reports success; in this branch no
        // confirmation box is shown here.
        if (symCurrentEditLayout == new __Symbol("SINLGEELEMENT") && RT.IsInstanceOf(oSelectedLI, "GROUPELEMENTCACHECONTAINERLEVEL"))
        {
            if (oEditWin.RemoveCurrentGroupElement())
            {
                GUICacheContainerLevel oEditWinGELevel = oEditWin.CurrentGroupElementCacheLevel;
                if (!RT.Empty(oEditWinGELevel))
                {
                    this.oFieldTreeWin.RemoveLevelItemAndParents(oEditWinGELevel);
                }
                this._SetEditLayout(new __Symbol("INFO"));
            }
            return;
        }

        if (!Lib.YesNoWarningBox(Language.GetLang("LANG_CONFIRM_DELETE"), Language.GetLang("LANG_CONFIRM_DELETE") + " " + oSelectedLI.Label, this))
        {
            return;
        }

        if (RT.IsInstanceOf(oSelectedLI, "GUICACHECONTAINERTOPLEVEL"))
        {
            // Loops over a copy of the children list, so the count and positions stay fixed while
            // items are removed from the tree.
            __Array aChildren = RT.AClone(oSelectedLI.Children);
            int nChildCount = (int)RT.ALen(aChildren);
            for (int i = 1; i <= nChildCount; i++)
            {
                object oChild = __Usual.ToObject(aChildren.__GetElement(i - 1));

                this.Remove((WindowCacheObject)__Usual.ToObject(RT.IVarGet(oChild, "GUICache")));

                this.oFieldTreeWin.RemoveLevelItemAndParents((GUICacheContainerLevel)oChild);
            }

            return;
        }

        // Remove deletes data only for group and flag caches. For other cache types no data is
        // deleted, but the tree item is still removed.
        this.Remove(oSelectedLI.GUICache);
        //* Remove tree item
        this.oFieldTreeWin.RemoveLevelItemAndParents(oSelectedLI);
    }

    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oME = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oME = args[0];
        }

        // The dynamic add menu is cleared and rebuilt each time it opens, so it reflects the tree
        // from the latest Load.
        if (RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oME), "Menu"), "FPADDITEMDYNMENU"))
        {
            FPAddItemDynMenu oAddMenu = (FPAddItemDynMenu)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oME), "Menu"));
            oAddMenu.ClearMenu();
            oAddMenu.BuildMenu(null);
        }

        return base.MenuInit(oME);
    }

    public override __Usual Notify(params __Usual[] args)
    {
        __Usual uEvent = default(__Usual);
        __Usual uValue = default(__Usual);
        if (args != null && args.Length > 0)
        {
            uEvent = args[0];
            if (args.Length > 1)
            {
                uValue = args[1];
            }
        }

        // Only the tree-update event is handled. The method returns NIL for every event without
        // calling the base Notify.
        if (uEvent == new __Symbol("UPDATETREELEVELITEM"))
        {
            if (RT.IsInstanceOfUsual(uValue, "LEVELITEM"))
            {
                oFieldTreeWin.UpdateLevelItem((LevelItem)__Usual.ToObject(uValue));
            }
            else
            {
                Lib.DebugOutput("ERROR - not a level item", uValue, "unable to update tree. Event:", uEvent);
            }
        }
        return __Usual._NIL;
    }

    public virtual __Usual OnTabKey(params __Usual[] args)
    {
        __Usual oControl = default(__Usual);
        __Usual lNext = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oControl = args[0];
            if (args.Length > 1)
            {
                lNext = args[1];
            }
        }

        // Tab key handling is forwarded to the owning room tab window.
        oRoomTabWindow.OnTabKey(oControl, lNext);
        return __Usual._NIL;
    }

    public virtual void SwitchShowPicture(params __Usual[] args)
    {
        if (!RT.Empty(oEditWin))
        {
            // The toggle is updated only when the editor reports that it switched; without an
            // editor nothing happens.
            if (oEditWin.SwitchShowPicture())
            {
                this._ClickToolbarItem(nShowPictureWinMenuId, oEditWin.PictureWindowIsShown);
            }
        }
    }

    public virtual void Remove(WindowCacheObject oWC)
    {
        FlagCache oFlag;
        // The flag number selects the stored rows. A group cache narrows them to its own group,
        // and a flag cache deletes every row of the flag; any other cache type returns with no
        // change.
        if (RT.IsInstanceOfUsual(new __Usual(oWC), "GROUPCACHE"))
        {
            oFlag = ((GroupCache)oWC).Flag;
        }
        else if (RT.IsInstanceOfUsual(new __Usual(oWC), "FLAGCACHE"))
        {
            oFlag = (FlagCache)oWC;
        }
        else
        {
            return;
        }

        FieldDataManagerWithGroupElementLimit oFieldDataManager;
        if (RT.IsInstanceOfUsual(new __Usual(oCurrentItem), "ROOMLEVEL"))
        {
            oFieldDataManager = new RoomLevelFieldDataManager(oProject);
        }
        else if (RT.IsInstanceOfUsual(new __Usual(oCurrentItem), "ROOMLEVELTOPITEM"))
        {
            oFieldDataManager = new ProjectFieldDataManager(oProject);
        }
        else
        {
            Lib.DebugOutput("ERROR: Unknown item in load - aborting load", new __Usual(oCurrentItem));
            return;
        }

        oFieldDataManager.Item = oCurrentItem;
        // Worked case: removing group 3 from a flag whose rows have group numbers 1, 3, 3 deletes
        // the two rows of group 3 and keeps the first.
        __Array aFieldData = oFieldDataManager.Get(oFlag.FlagNo);
        int nDataCount = (int)RT.ALen(aFieldData);
        for (int i = 1; i <= nDataCount; i++)
        {
            DynamicFieldData oData = (DynamicFieldData)__Usual.ToObject(aFieldData.__GetElement(i - 1));
            if (RT.IsInstanceOfUsual(new __Usual(oWC), "GROUPCACHE"))
            {
                GroupCache oGroupCache = (GroupCache)oWC;
                if (oGroupCache.GroupNo != oData.GroupNo)
                {
                    continue;
                }
            }
            oData.Delete();
        }
        // Saved once, after all deletions have been made.
        oFieldDataManager.SaveOptimized();
    }

    public virtual void RemoveGroupElement(GroupElementCache oGEC, bool lRemoveFromFlatWindow)
    {
        if (RT.Empty(oGEC))
        {
            Lib.DebugOutput("ERROR - unable to remove empty group element cache");
            return;
        }

        // Acts only in the multi-element layout. With lRemoveFromFlatWindow set, the window must
        // first report a successful removal; otherwise only the tree is updated.
        if (symCurrentEditLayout == new __Symbol("MULTIPLEELEMENT"))
        {
            if (lRemoveFromFlatWindow)
            {
                if (!oFunctionProgramWin.RemoveGroupElement(oGEC))
                {
                    return;
                }
            }

            GUICacheContainerLevel oGL = this.oFieldTreeWin.GetLevelItemFromWindowCache(oGEC);
            if (!RT.Empty(oGL))
            {
                this.oFieldTreeWin.RemoveLevelItemAndParents(oGL);
            }
        }
    }

    public virtual void SetFilterFromLevelItem(GUICacheContainerLevel oCLI)
    {
        this.Pointer = new Vulcan.VO.Pointer(POINTERARROWHOURGLASS);

        // Recorded before the layout switch so a later Load reapplies this filter.
        this.oPreviosLoadedLI = oCLI;

        this._SetEditLayout(new __Symbol("MULTIPLEELEMENT"));

        this.oFieldTreeWin.TreeView.EnsureVisible(RT.String2Symbol(this.oPreviosLoadedLI.StrId));
        this.oFieldTreeWin.ClearAllBold();
        this.oFieldTreeWin.SetStrIdBold(this.oPreviosLoadedLI.StrId, true, false);

        SimpleDynCacheFilter oCache = oCLI.CacheFilter;
        // The container's own cache filter decides which elements the multi-element window shows
        // for the loaded item.
        this.oFunctionProgramWin.LoadWithFilter(this.oCurrentItem, true, oCache);

        this.Pointer = new Vulcan.VO.Pointer(POINTERARROW);
    }

    public virtual void ShowAbove(params __Usual[] args)
    {
        this.DoShowLeft(false, false);
    }

    public virtual void ShowFunctionProgramLogWindow(params __Usual[] args)
    {
        // The log view needs a loaded item to show entries for.
        if (RT.Empty(oCurrentItem))
        {
            return;
        }

        LogViewWindowItem oLVW = new LogViewWindowItem(oProject.ShellWindow, oProject, "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM", oCurrentItem);
        oLVW.Show();
    }

    public virtual void ShowLeft(params __Usual[] args)
    {
        this.DoShowLeft(true, false);
    }

    public virtual void SwitchExpandTree(params __Usual[] args)
    {
        // Like the note and picture toggles, the button state follows the tree only when the
        // switch reports success.
        if (this.oFieldTreeWin.SwhichExpandTree())
        {
            this._ClickToolbarItem(nShowTreeExpandedMenuId, this.oFieldTreeWin.TreeIsExpanded);
        }
    }

    public virtual void SwitchShowNote(params __Usual[] args)
    {
        if (!RT.Empty(oEditWin))
        {
            if (oEditWin.SwitchShowNote())
            {
                this._ClickToolbarItem(nShowNoteWinMenuId, oEditWin.NoteWindowIsShown);
            }
        }
    }

    /// <summary>
    /// Compare block for RT.AScanBinExact over notes. It returns 1 while the target number sorts
    /// after the note's CacheElementNo, -1 while before it, and 0 for the note of the number.
    /// </summary>
    private sealed class NoteElementNoCompareBlock : Codeblock
    {
        /// <summary>
        /// The element number searched for, fixed for the whole binary scan.
        /// </summary>
        private readonly string cGEFullNo;

        internal NoteElementNoCompareBlock(string cGEFullNo) : base(1)
        {
            this.cGEFullNo = cGEFullNo;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            // Reads only the first block argument, the note being probed by the scan, and compares
            // its CacheElementNo using __Usual ordering.
            __Usual oNote = Codeblock._BlockArg(args, 0);
            __Usual uNoteElementNo = RT.IVarGet(__Usual.ToObject(oNote), "CacheElementNo");
            __Usual uGEFullNo = cGEFullNo;
            if (uGEFullNo > uNoteElementNo)
            {
                return 1;
            }
            if (uGEFullNo < uNoteElementNo)
            {
                return -1;
            }
            return 0;
        }
    }
}
