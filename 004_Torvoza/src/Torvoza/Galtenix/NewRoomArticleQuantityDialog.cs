/*
 * Builds and runs a dialog for editing the quantity, existing quantity, priority, owner, comment
 * and dynamic flag fields of one or more room article occurrences. _DrawControlsOnLoad must run
 * first: it creates the five fixed controls (all read-only when any selected item is locked), then
 * the flag-field controls limited by a view filter built from the items' articles. It also sizes
 * the window and creates the scroll bar helper. Load and LoadMultiple then fill the controls and
 * apply read-only rules by occurrence status. AfterSaveToItem and AfterSaveToItems write the
 * dynamic field values back into each occurrence's field data manager, while the event overrides
 * pass wheel, resize and scroll events to the helper.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Vulcan;
    using VulcanRTFuncs;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.ProjectLibrary;

    /// <summary>
    /// Extends the article quantity dialog with room-occurrence rules: tender status locks, the
    /// existing-quantity lock and per-occurrence dynamic field data.
    /// </summary>
    public class NewRoomArticleQuantityDialog : NewArticleQuantityDialog
    {
        /// <summary>
        /// Wraps owner and project in __Usual because the base constructor takes untyped values.
        /// </summary>
        public NewRoomArticleQuantityDialog(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject)) { }
        /// <summary>
        /// Existing-quantity control, kept typed as numeric so Load can lock it on its own.
        /// </summary>
        protected GUIElementNumeric oEQ;
        protected GUIElement oQuantity;
        protected GUIElement oPriority;
        protected GUIElement oOwner;
        protected GUIElement oComment;
        /// <summary>
        /// Status text, created only when exactly one item with StatusIndex of 2 or more is drawn;
        /// Load writes into it for status 2 and above.
        /// </summary>
        protected FixedText oHeader;
        /// <summary>
        /// Holds only the dynamic flag-field controls; the fixed controls are not part of it.
        /// </summary>
        private GUIElementCollection oDynGUIElementCollection;
        /// <summary>
        /// Stays null until _DrawControlsOnLoad ends, which is why every event handler checks
        /// IsObject before using it.
        /// </summary>
        private ScrollBarHelper oScrollBarHelper;

        /// <summary>
        /// Gathers the Article of every occurrence, duplicates included, and asks the project's
        /// view filter manager for one filter covering them all; each flag cache is drawn through
        /// this filter.
        /// </summary>
        private IDynamicCacheFilter GetViewFilterForItems(__Array aItems)
        {
            IDynamicCacheFilter viewFilter;
            List<Article> theArticles = new List<Article>();
            foreach (var luWork in aItems)
            {
                RoomArticleOccurrence thisOccurrence = (RoomArticleOccurrence)__Usual.ToObject(luWork);
                theArticles.Add(thisOccurrence.Article);
            }
            ArticleManager theArticleManager = (ArticleManager)oProject.ArticleManager;
            viewFilter = theArticleManager.ArticleViewFilterManager.GetViewFilter(theArticles);
            return viewFilter;
        }

        public override void _DrawControlsOnLoad(__Array aDrawForItems)
        {
            //  inherits from NewArticleQuantityDialog , so some of the GUI construction is done in base class

            this.lCheckBoxBeforeLabel = true;
            int lnMinWidth = 900;
            int lnMinHeight = 600;
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            this.oContainer = new GUIElementDBItemContainer();

            // One locked item is enough to make the fixed controls read-only for the whole
            // selection.
            bool disableCoreGui = CheckIfDisableCoreGui(aDrawForItems);
            if (disableCoreGui)
            {
                // Both branches use the same labels, controls and trailing strings; only the add
                // method differs, so a change to one branch must be copied into the other.
                this._AddReadOnlyControl(oDrawer, Language.Language.GetLang("LANG_QUANTITY"), this.oQuantity = new GUIElementNumeric(6, 0), @"VALUE", @"QUANTITY");
                this._AddReadOnlyControl(oDrawer, Language.Language.GetLang("LANG_EXSITING_QUANTITY"), this.oEQ = new GUIElementNumeric(6, 0), @"VALUE", @"EXISTINGQUANTITY");
                this._AddReadOnlyControl(oDrawer, Language.Language.GetLang("LANG_PRIORITY"), this.oPriority = new GUIElementComboBox((__Usual)oProject.ArticlePriorities, __Usual._NIL, new __Usual(new Dimension(170, 20)), __Usual._NIL, (__Usual)false), @"VALUE", @"PRIORITY");
                this._AddReadOnlyControl(oDrawer, Language.Language.GetLang("LANG_OWNER"), this.oOwner = new GUIElementComboBox((__Usual)oProject.ArticleOwner, (__Usual)5, new Dimension(170, 20)), @"VALUE", @"OWNER");
                this._AddReadOnlyControl(oDrawer, Language.Language.GetLang("LANG_COMMENT"), this.oComment = new GUIElementMultiLine(new __Usual[] { (__Usual)new __Array(170, 2), 2 }), @"VALUE", @"COMMENT");
                // The project's default priority is set as DefaultEnableVal in both branches.
                this.oPriority.DefaultEnableVal = (__Usual)oProject.GetDefaultPriority();
            }
            else
            {
                this._AddControl(oDrawer, Language.Language.GetLang("LANG_QUANTITY"), this.oQuantity = new GUIElementNumeric(6, 0), @"VALUE", @"QUANTITY");
                this._AddControl(oDrawer, Language.Language.GetLang("LANG_EXSITING_QUANTITY"), this.oEQ = new GUIElementNumeric(6, 0), @"VALUE", @"EXISTINGQUANTITY");
                this._AddControl(oDrawer, Language.Language.GetLang("LANG_PRIORITY"), this.oPriority = new GUIElementComboBox((__Usual)oProject.ArticlePriorities, __Usual._NIL, new __Usual(new Dimension(170, 20)), __Usual._NIL, (__Usual)false), @"VALUE", @"PRIORITY");
                this._AddControl(oDrawer, Language.Language.GetLang("LANG_OWNER"), this.oOwner = new GUIElementComboBox((__Usual)oProject.ArticleOwner, (__Usual)5, new Dimension(170, 20)), @"VALUE", @"OWNER");
                this._AddControl(oDrawer, Language.Language.GetLang("LANG_COMMENT"), this.oComment = new GUIElementMultiLine(new __Usual[] { (__Usual)new __Array(170, 2), 2 }), @"VALUE", @"COMMENT");
                this.oPriority.DefaultEnableVal = (__Usual)oProject.GetDefaultPriority();
            }

            IDynamicCacheFilter viewFilter = GetViewFilterForItems(aDrawForItems);

            DynamicGUIDrawer dynDrawer = new DynamicGUIDrawer();

            // Without a window cache no flag caches are added and dynDrawer stays empty.
            if (Functions.IsObject(oProject.AppData.ArticleInstanceWindowCache))
            {
                __Array fcs = oProject.AppData.ArticleInstanceWindowCache.Flags;
                foreach (var fc in fcs)
                {
                    FlagCache flag = (FlagCache)__Usual.ToObject(fc);
                    dynDrawer.AddFlagCache(flag, viewFilter, this, lWithCheckBoxes);
                }
            }

            // With check boxes each row has a check box column and a label column, so width is
            // measured over 2 columns instead of 1.
            int luItems = lWithCheckBoxes ? 2 : 1;

            // Taking the larger width of both drawers lines up the fixed and dynamic controls in
            // one column.
            __Usual lnMaxLabelWidth = Functions.Max(oDrawer.GetMaxLabelWidth(this, (uint)luItems), dynDrawer.GetMaxLabelWidth(this, (uint)luItems));
            __Usual lnMaxControlWidth = Functions.Max(oDrawer.GetCalculatedWidth(this, (uint)luItems), dynDrawer.GetCalculatedWidth(this, (uint)luItems));

            DrawerProperties oControlProps = new DrawerProperties();
            oControlProps.ColumnWidth = new __Array(lnMaxLabelWidth);
            oControlProps.GroupWidth = (int)(__Usual)lnMaxControlWidth;
            oControlProps.GroupWidthLastControlOwnerAlignment = 0x480;
            __Array aLu = new __Array((__Usual)2);

            if (lWithCheckBoxes)
            {
                // With check boxes a 13-pixel column comes before the label column, and the layout
                // array grows from 2 to 3 entries to match.
                aLu = new __Array((__Usual)3);
                oControlProps.ColumnWidth = new __Array(13, (__Usual)lnMaxLabelWidth);
            }

            // Both drawers share one properties object, so a later change to it affects both.
            oDrawer.DrawerProperties = oControlProps;
            dynDrawer.DrawerProperties = oControlProps;

            Dimension ouDim = new Dimension(lnMaxControlWidth + 10, 100);
            // Adds the frame width (window width minus canvas width) and a 20-pixel margin; e.g.
            // controls 400 wide, window 420 and canvas 404 give 410 + 16 + 20 = 446.
            __Usual lnMinWidthOuter = ouDim.Width + (Functions.IVarGet(__Usual.ToObject(this.Size), @"Width") - Functions.IVarGet(__Usual.ToObject(this.CanvasArea), @"Width")) + 20;
            this.Size = new Dimension(lnMinWidthOuter, Functions.IVarGet(__Usual.ToObject(this.Size), @"Height"));

            // Drawing starts 10 pixels below the canvas top edge; the returned box height becomes
            // the running content height y.
            BoundingBox boxSpace = (BoundingBox)__Usual.ToObject(this.Draw(new __Usual(oDrawer), new Point(10, Functions.IVarGet(__Usual.ToObject(this.CanvasArea), @"Height") - 10), (int)1, aLu));
            //  Y position
            int y = (int)boxSpace.Height;

            // The status header shows only for a single item with StatusIndex 2 or more; Load sets
            // its text.
            if (Functions.ALen(aDrawForItems) == 1u)
            {
                RoomArticleOccurrence oOcc = (RoomArticleOccurrence)__Usual.ToObject(aDrawForItems.__GetElement(0));
                if (oOcc.StatusIndex >= 2)
                {
                    // Placed 45 pixels below the fixed block with height 40, e.g. bottom 300 puts
                    // it at 255; the box is then grown by 45 so the next block starts below it.
                    this.oHeader = new FixedText(this, -1, new Point(10, (__Usual)boxSpace.Bottom - 45, __Usual._NIL), new Dimension(boxSpace.Width, 40));
                    this.oHeader.TextColor = new Color(4);
                    this.oHeader.Show();
                    boxSpace = new BoundingBox(new __Usual[] { new Point(boxSpace.Left, (__Usual)boxSpace.Bottom - 45), new Dimension(boxSpace.Width, boxSpace.Height + 45) });
                    y = (int)boxSpace.Height;
                }
            }

            // The dynamic fields start 10 pixels below whatever was drawn last, header included.
            boxSpace = (BoundingBox)__Usual.ToObject(this.Draw(new __Usual(dynDrawer), new Point(10, boxSpace.Bottom - 10), (int)1, aLu));

            // Only when dynamic controls were drawn are their height and a 10-pixel gap added to
            // y.
            if (boxSpace.Height > 0)
            {
                y = y + (int)(boxSpace.Height + 10);
            }
            __Array aGUIElements = dynDrawer.GUIElements;
            this.oDynGUIElementCollection = new GUIElementCollection(aGUIElements);
            // Multiple-edit mode follows lWithCheckBoxes, so the check boxes decide which fields
            // get applied.
            this.oDynGUIElementCollection.MultipleEditMode = lWithCheckBoxes;
            this.oDynGUIElementCollection.UpdateEnableDisableByControls();

            // Only the dynamic elements are passed here, not the fixed controls.
            this._PostDrawControls(aGUIElements);

            // Content height is y plus a 20-pixel margin and 30 pixels for the OK/Cancel row.
            ouDim = new Dimension(ouDim.Width, (__Usual)y + 20 + 30);
            new OKCancelButtonDrawer(this, 0x4080, (int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), @"Width"), (int)(boxSpace.Bottom - 30));
            // Caps the window at 900 by 600. E.g. outer width 446 stays 446, while 700 of content
            // plus a 30-pixel frame gives 600; 20 more pixels of height are added only when the
            // outer width went over 900.
            this.Size = new Dimension(Functions.Min(lnMinWidth, lnMinWidthOuter), Functions.Min(lnMinHeight, ouDim.Height + (Functions.IVarGet(__Usual.ToObject(this.Size), @"Height") - Functions.IVarGet(__Usual.ToObject(this.CanvasArea), @"Height"))) + ((__Usual)(lnMinWidthOuter > lnMinWidth ? 20 : 0)));

            // The helper gets the full content size, which may exceed the capped window, so the
            // overflow can be scrolled.
            this.oScrollBarHelper = new ScrollBarHelper(this, ouDim);
            this.oScrollBarHelper.EnableScrollBars();
        }
        /// <summary>
        /// Returns true at the first item that is not editable, has status above 2, or has status 2
        /// and is tender-locked; an empty array gives false.
        /// </summary>
        private bool CheckIfDisableCoreGui(__Array aItems)
        {
            bool rLock;
            foreach (var cOWork in aItems)
            {
                RoomArticleOccurrence thisOccurrence = (RoomArticleOccurrence)__Usual.ToObject(cOWork);
                if ((!thisOccurrence.Editable) || thisOccurrence.StatusIndex > 2 || (thisOccurrence.StatusIndex == 2 && thisOccurrence.TenderLocked))
                {
                    rLock = true;
                    return rLock;
                }
            }
            rLock = false;

            return rLock;
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public virtual __Usual Dispatch( params __Usual[] aParams)
        {
            __Usual result;
            // The event comes from the first parameter, or NIL when none is given.
            Event oE = (Event)__Usual.ToObject(aParams != null && aParams.Length > 0 ? aParams[0] : __Usual._NIL);
            // Wheel messages scroll the helper first; every event still goes on to the base
            // Dispatch.
            if (Functions.IsObject(oE) && oE.uMsg == (uint)(int)Win32Constants.WM_MOUSEWHEEL)
            {
                if (Functions.IsObject(this.oScrollBarHelper))
                {
                    this.oScrollBarHelper.HandleMouseScrollEvent(oE);
                }
            }
            result = base.Dispatch(oE);
            return result;
        }

        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            bool result;
            // A null item returns false without calling the base Load.
            if (oItem == null)
            {
                result = false;
            }
            else
            {
                bool base_result = base.Load(oItem, lForceReload);
                RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence)oItem;
                // Existing quantity is locked whenever the occurrence holds a real existing
                // quantity, whatever its status.
                this.oEQ.SetReadOnly(oOccurrence.ExistingQuantityIsReal);
                // Above status 2, or at status 2 when tender-locked, the four core fields are
                // locked; the comment control is not touched here.
                if (oOccurrence.StatusIndex > 2 || (oOccurrence.StatusIndex == 2 && oOccurrence.TenderLocked))
                {
                    this.oQuantity.SetReadOnly(true);
                    this.oEQ.SetReadOnly(true);
                    this.oPriority.SetReadOnly(true);
                    this.oOwner.SetReadOnly(true);
                    this.oHeader.TextValue = Language.Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT");
                }
                else
                {
                    // At status 2 and editable, only priority and owner are locked, so the
                    // quantities stay editable.
                    if (oOccurrence.StatusIndex == 2 && oOccurrence.Editable)
                    {
                        this.oPriority.SetReadOnly(true);
                        this.oOwner.SetReadOnly(true);
                        this.oHeader.TextValue = Language.Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT2");
                    }
                }
                this.Caption = (oOccurrence.Article.ArticleNumber + @" - " + oOccurrence.Article.Name);
                // Dynamic fields follow the occurrence's own data-editable flag, not the core lock
                // rules.
                this.oDynGUIElementCollection.SetReadOnly(!oOccurrence.IsOccurrenceDataEditable);
                __Array aDynData = oOccurrence.OccurrenceFieldDataManager.GetAllData();
                this.oDynGUIElementCollection.LoadFromDynamicFieldData(aDynData);
                // Reset after filling so the values Load writes are not seen as user changes.
                this.lHasChanged = false;
                result = base_result;
            }
            return result;
        }
        /// <summary>
        /// One occurrence with non-editable data makes the whole dynamic collection read-only;
        /// nothing here sets it back to editable.
        /// </summary>
        public override bool LoadMultiple(__Array aItems)
        {
            bool result = base.LoadMultiple(aItems);
            foreach (var oOccurrence in aItems)
            {
                RoomArticleOccurrence thisOccurrence = (RoomArticleOccurrence)__Usual.ToObject(oOccurrence);
                if (!thisOccurrence.IsOccurrenceDataEditable)
                {
                    this.oDynGUIElementCollection.SetReadOnly(true);
                    break;
                }
            }
            return result;
        }
        public override void AfterSaveToItem(DBRecord oItem)
        {
            RoomArticleOccurrence oOcc = (RoomArticleOccurrence)oItem;
            // The collection is saved into the manager first; then each non-fixed-text element
            // that has a FieldCache is added to the occurrence with its current value.
            this.oDynGUIElementCollection.SaveToManager(oOcc.OccurrenceFieldDataManager);
            __Array allFlagFieldElements = this.oDynGUIElementCollection.GetGUIElementsFlatNoFixedText(true);
            foreach (var luWork in allFlagFieldElements)
            {
                GUIElement thisGui = (GUIElement)__Usual.ToObject(luWork);
                if (!Functions.Empty(thisGui.FieldCache))
                {
                    oOcc.AddDynData(thisGui.FieldCache, thisGui.Value);
                }
            }
        }
        /// <summary>
        /// Collects every occurrence's manager and loads them in one batch call before saving each
        /// item one by one through AfterSaveToItem.
        /// </summary>
        public override void AfterSaveToItems(__Array aItems)
        {
            uint luLen = Functions.ALen(aItems);
            List<ArticleOccurrenceFieldDataManager> oManagers = new List<ArticleOccurrenceFieldDataManager>();
            for (uint i = 1u; i <= luLen; i += 1u)
            {
                // The loops count from 1 while __GetElement is zero-based, hence the i - 1.
                RoomArticleOccurrence loOcc = (RoomArticleOccurrence)__Usual.ToObject(aItems.__GetElement((int)i - 1));
                oManagers.Add(loOcc.OccurrenceFieldDataManager);
            }
            ArticleOccurrenceFieldDataManager.LoadMultipleManagers(oManagers, oProject);
            for (uint i2 = 1u; i2 <= luLen; i2 += 1u)
            {
                this.AfterSaveToItem((DBRecord)__Usual.ToObject(aItems.__GetElement((int)i2 - 1)));
            }
        }

        [ClipperCallingConvention(new string[] { "oResizeEvent" })]
        public override __Usual Resize( params __Usual[] aParams)
        {
            __Usual result;
            ResizeEvent oResizeEvent = (ResizeEvent)__Usual.ToObject(aParams != null && aParams.Length > 0 ? aParams[0] : __Usual._NIL);
            // The base resize runs before the helper adjusts the scroll bars; the result is always
            // NIL.
            base.Resize(oResizeEvent);
            if (Functions.IsObject(this.oScrollBarHelper))
            {
                this.oScrollBarHelper.HandleReSizeEvent(oResizeEvent);
            }
            result = __Usual._NIL;
            return result;
        }

        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public virtual __Usual VerticalScroll( params __Usual[] aParams)
        {
            __Usual result;
            ScrollEvent oScrollEvent = (ScrollEvent)__Usual.ToObject(aParams != null && aParams.Length > 0 ? aParams[0] : __Usual._NIL);
            // The helper scrolls first, then the base handler runs and its result is returned.
            if (Functions.IsObject(this.oScrollBarHelper))
            {
                this.oScrollBarHelper.HandleVerticalScrollEvent(oScrollEvent);
            }
            result = base.VerticalScroll(oScrollEvent);
            return result;
        }

        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public virtual __Usual HorizontalScroll( params __Usual[] aParams)
        {
            __Usual result;
            ScrollEvent oScrollEvent = (ScrollEvent)__Usual.ToObject(aParams != null && aParams.Length > 0 ? aParams[0] : __Usual._NIL);
            // Same order as vertical scrolling: helper first, then the base handler.
            if (Functions.IsObject(this.oScrollBarHelper))
            {
                this.oScrollBarHelper.HandleHorizontalScrollEvent(oScrollEvent);
            }
            result = base.HorizontalScroll(oScrollEvent);
            return result;
        }
    }
}

#pragma warning restore 1591
