/*
 * Edits one group element cache level in a flat flag window. EditGroupElementCacheLevel replaces
 * the flag caches with a single new flag that holds a copy of the level's group, loads it through
 * the base window, and records the only drawn sub window as the element sub window. Optional note
 * and picture sub windows are inserted below it by _ShowSubWin and removed by _HideSubWin. Both
 * shift the following sub windows and shrink or grow the element sub window by the same height.
 * Resize also passes every height change of the window to the element sub window. The general Load
 * is refused, so editing must start with EditGroupElementCacheLevel.
 */
using System;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Windows;

public class FunctionProgramElementFlatWindow : FlatFlagWindow
{
    public FunctionProgramElementFlatWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject) { }

    /// <summary>
    /// Window height seen at the previous Resize, so the next Resize can pass only the difference
    /// to the element sub window.
    /// </summary>
    protected int nPrevHeight;
    // index in aSubWindows of the element sub window - set in EditGroupElementCacheLevel
    protected uint nElementSubWindowIndex;
    // set in ShowNoteWindow and ShowPictureWindow
    protected FunctionProgramPictureWindow oPictureWin;
    protected YellowNoteTabPage oNoteWin;

    /// <summary>
    /// Level being edited, set by EditGroupElementCacheLevel; the note and picture windows load
    /// from it, and RemoveCurrentGroupElement removes its group element cache.
    /// </summary>
    protected GroupElementCacheContainerLevel oGELItem;

    /// <summary>
    /// Track whether each optional sub window is currently in aSubWindows, so a hide request skips
    /// a window that is not shown.
    /// </summary>
    protected bool lPictureWindowIsShown;
    protected bool lNoteWindowIsShown;


    /// <summary>
    /// Removes oWin from aSubWindows and hides it. The gap is closed by raising the following sub
    /// windows by its height and adding that height back to the element sub window; both lookups
    /// are 1-based and treat 0 as not found.
    /// </summary>
    public override void _HideSubWin(Window oWin)
    {
        if (Functions.Empty(nElementSubWindowIndex))
        {
            Library.Functions.DebugOutput((__Usual)("ERROR - no element window"));
            return;
        }

        FlatFlagSubWindow oElementSub = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];

        uint nWinPos = Functions.AScan(aSubWindows, oWin);
        if (Functions.Empty(nWinPos))
        {
            Library.Functions.DebugOutput((__Usual)("ERROR - unable to find subwindow"));
            return;
        }

        // ADel shifts the later entries down and leaves a NIL at the end, which ASize then cuts
        // off.
        Functions.ADel(aSubWindows, nWinPos);
        Functions.ASize(aSubWindows, Functions.ALen(aSubWindows) - 1);

        Int32 nHeightOfSubFlag = (Int32)Functions.IVarGet(oWin.Size, "Height");
        oWin.Hide();

        nHeight = (Int32)(nHeight - Functions.IVarGet(oWin.Size, "Height"));

        // move next subflag on top of win
        for (uint ptr = nWinPos; ptr <= Functions.ALen(aSubWindows); ptr++)
        {
            // After the delete, the window that followed oWin now sits at nWinPos, so the loop
            // starts there; e.g. with element, note and picture, hiding the note (position 2)
            // raises the picture, now at 2, by the note's height.
            TabDialogPage oSubTemp = (TabDialogPage)aSubWindows[(int)(ptr - 1)];
            oSubTemp.Origin = new Point(Functions.IVarGet(oSubTemp.Origin, "X"), Functions.IVarGet(oSubTemp.Origin, "Y") + Functions.IVarGet(oWin.Size, "Height"));

        }


        // The element sub window grows by the freed height so the total stays the same, and
        // ResizeAndMove then lays it out again.
        oElementSub.DrawSize = new Dimension(Functions.IVarGet(oElementSub.Size, "Width"), Functions.IVarGet(oElementSub.Size, "Height") + nHeightOfSubFlag);

        ResizeAndMove(nElementSubWindowIndex);

    }

    /// <summary>
    /// Inserts oWin at the 1-based nIndexToShow, gives it the width of the window above, and places
    /// it directly below that window. Later sub windows are pushed down and the element sub window
    /// shrinks by oWin's height.
    /// </summary>
    public override void _ShowSubWin(TabDialogPage oWin, uint nIndexToShow)
    {
        // An index past the end means append: with only the element window (length 1), asking for
        // 3 gives 2.
        if (nIndexToShow > Functions.ALen(aSubWindows) + 1)
        {
            nIndexToShow = Functions.ALen(aSubWindows) + 1;
        }
        // Index 1 belongs to the element window, and placement needs a window above, so 2 is the
        // lowest allowed index.
        if (nIndexToShow < 2)
        {
            Library.Functions.DebugOutput((__Usual)("ERROR - unable to show sub win at index"), nIndexToShow, " out of bounce");
            Library.Functions.DebugArray(aSubWindows);
            return;
        }
        if (Functions.Empty(nElementSubWindowIndex))
        {
            Library.Functions.DebugOutput((__Usual)("ERROR - no element window"));
            return;
        }
        FlatFlagSubWindow oElementSub = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];

        // The array is grown first, and then AIns shifts entries from nIndexToShow one slot right
        // into the new NIL slot, which frees that position for oWin.
        Functions.ASize(aSubWindows, Functions.ALen(aSubWindows) + 1);
        Functions.AIns(aSubWindows, nIndexToShow);
        aSubWindows[(int)(nIndexToShow - 1)] = oWin;

        TabDialogPage oWinUnderneath = (TabDialogPage)aSubWindows[(int)(nIndexToShow - 1) - 1];

        oWin.Size = new Dimension(Functions.IVarGet(oWinUnderneath.Size, "Width"), Functions.IVarGet(oWin.Size, "Height"));
        // Y is lowered by the new window's height, so the stack runs in decreasing Y from the
        // window above.
        oWin.Origin = new Point(Functions.IVarGet(oWinUnderneath.Origin, "X"), Functions.IVarGet(oWinUnderneath.Origin, "Y") - Functions.IVarGet(oWin.Size, "Height"));


        oWin.Show();

        // move subflags underneath:

        uint ptrLen = Functions.ALen(aSubWindows);
        // Starts after oWin; each later window goes down by oWin's height.
        for (uint ptr = nIndexToShow + 1; ptr <= ptrLen; ptr++)
        {
            oWinUnderneath = (TabDialogPage)aSubWindows[(int)ptr - 1];
            oWinUnderneath.Origin = new Point(Functions.IVarGet(oWinUnderneath.Origin, "X"), Functions.IVarGet(oWinUnderneath.Origin, "Y") - Functions.IVarGet(oWin.Size, "Height"));
        }

        int nHeightOfSubFlag = (int)Functions.IVarGet(oWin.Size, "Height");
        nHeight = (Int32)(nHeight + Functions.IVarGet(oWin.Size, "Height"));


        // The element sub window gives up the same height that the inserted window takes.
        oElementSub.DrawSize = new Dimension(Functions.IVarGet(oElementSub.Size, "Width"), Functions.IVarGet(oElementSub.Size, "Height") - nHeightOfSubFlag);

        ResizeAndMove(nElementSubWindowIndex);
    }

    // properties:

    public override bool NoteWindowIsShown
    {
        get
        {
            bool lTemp = lNoteWindowIsShown;
            return lTemp;
        }

    }

    public override GroupElementCacheContainerLevel CurrentGroupElementCacheLevel
    {
        get
        {
            GroupElementCacheContainerLevel oTemp = oGELItem;
            return oTemp;
        }

    } 

    /// <summary>
    /// Draws with the inherited label width.
    /// </summary>
    public override void DrawControls()
    {
        base.DrawControls(nLabelWidth);
    }

    /// <summary>
    /// Picks the field data manager from the item's class and builds a flag whose only group copies
    /// the level's group, with the level's group element cache as its only child; base.Load then
    /// draws from it. Returns false for an unknown item type, a failed load, or a load that does
    /// not produce exactly one sub window.
    /// </summary>
    public override bool EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL, Torvoza.Galtenix.Classes.DBItem oItem)
    {


        Torvoza.Galtenix.Classes.FieldDataManagerWithGroupElementLimit oFDM;
        if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVEL"))
        {
            oFDM = new Torvoza.Galtenix.Classes.RoomLevelFieldDataManager(oProject);
        }
        else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVELTOPITEM"))
        {
            oFDM = new Torvoza.Galtenix.Classes.ProjectFieldDataManager(oProject);
        }
        else
        {
            Library.Functions.DebugOutput((__Usual)("ERROR: Unknown item in load - aborting load"));
            return false;
        }
        oFDM.LimitToGroupElementCache = oCL.GroupElementCache; // must be set, because loading works with this reference to show data

        oFieldDataManager = oFDM;

        oGELItem = oCL;


        Torvoza.Galtenix.Classes.GroupElementCache oGE = oCL.GroupElementCache;
        Torvoza.Galtenix.Classes.GroupCache oGroup = oGE.Group;
        Torvoza.Galtenix.Classes.FlagCache oFlag = oGroup.Flag;
        Torvoza.Galtenix.Classes.FlagCache oFC = new Torvoza.Galtenix.Classes.FlagCache(null, oFlag.Name, oFlag.FlagNo, true, 1, ""); // all is set inside

        Torvoza.Galtenix.Classes.GroupCache oGroupCopy = oFC.NewGroup();

        oGroupCopy.GroupNo = oGroup.GroupNo;
        oGroupCopy.Frame = oGroup.Frame;
        oGroupCopy.Label = oGroup.Label;

        Functions.AAdd(oGroupCopy.Children, oGE); //must add group element cache - window cache only has group and flag, but render depends on values in group element cache

        // replace old flag caches with new one:
        aFlagCaches = new __Array(new __Usual[] { new __Usual(oFC) });

        // Hiding both optional windows before loading removes any left from a previous level, so
        // after the load the element sub window can be the only entry.
        ShowPictureWindow(false);
        ShowNoteWindow(false);

        if (base.Load(oItem, false) == false)
        {
            return false;
        }

        if (Functions.ALen(aSubWindows) != 1)
        {
            Library.Functions.DebugOutput((__Usual)("ERROR - only one subwindow should be created during draw - unable to edit element"));
            return false;
        }

        nElementSubWindowIndex = 1; // must be first subwindow
        FlatFlagSubWindow oElesub = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];

        // (Width, Height - 20)
        oElesub.DrawSize = new Dimension(Functions.IVarGet(oElesub.Size, "Width"), Functions.IVarGet(this.CanvasArea, "Height") - 20);
        ResizeAndMove(nElementSubWindowIndex);
        // These steps come after nElementSubWindowIndex is set, because _ShowSubWin needs the
        // element sub window; the note is shown only when the level has non-empty note text.
        if ((oCL.Note != null) && !Functions.Empty(oCL.Note.Note))
        {
            ShowNoteWindow(true);
        }
        // images just would potentially look funny to the user, so if he opens it, show images - otherwise not
        if (oCL.HasImages)
        {
            ShowPictureWindow(true);
        }
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + ": " + oGE.FullName;
        if (oGELItem.IsNew)
        {
            // aControls is an array of arrays of GUI elements, and every element in every inner
            // array gets flagged.
            __Array aControls = oElesub.GUIElementCollection.GUIElements;
            for (uint ptr = 1; ptr <= Functions.ALen(aControls); ptr++)
            {
                for (uint ptrCount = 1; ptrCount <= Functions.ALen((__Array)aControls[(int)(ptr - 1)]); ptrCount++)
                {
                    GUIElement oElement = (GUIElement)__Usual.ToObject((((__Array)aControls[(int)(ptr - 1)]))[(int)(ptrCount - 1)]);
                    oElement.ForceChanged = true; // triggers save to at least make group and element cache exist and get an ID, even if no values are set
                }
            }
            Save();
        }

        if (oProject.User.RoomRights > 2) // no write
        {
            SetReadOnly(true);
        }



        return true;
    }

    /// <summary>
    /// Always refuses and returns false; EditGroupElementCacheLevel narrows the flag caches and
    /// then calls base.Load itself.
    /// </summary>
    public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst)
    {
        // disallowed, because it loads all levels
        Library.Functions.DebugOutput((__Usual)("ERROR - cannot load element window. Use EditGroupElementCacheLevel instead"));
        return false;
    }


    // properties:

    public override bool PictureWindowIsShown
    {
        get
        {
            bool lTemp = lPictureWindowIsShown;
            return lTemp;
        }
    }

    /// <summary>
    /// Removes the edited level's group element cache through the element sub window and saves.
    /// Returns false if no level, element index or sub windows exist, or if the removal fails.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override bool RemoveCurrentGroupElement(params __Usual[] args)
    {
        // args: none
        if (Functions.Empty(oGELItem) || Functions.Empty(nElementSubWindowIndex) || Functions.Empty(aSubWindows))
        {
            return false;
        }
        FlatFlagSubWindow oElesub = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];

        if (oElesub.__RemoveGroupElementCache(oGELItem.GroupElementCache))
        {
            return Save();
        }
        return false;
    }

    /// <summary>
    /// After the base resize, the full height change since the last call goes to the element sub
    /// window, so the note and picture windows keep their heights.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oResizeEvent" })]
    public override __Usual Resize(params __Usual[] args)
    {
        __Usual @ulTempResult;
        __Usual oResizeEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);

        base.Resize(oResizeEvent);

        FlatFlagSubWindow oSub;
        int nElementDeltaHeight = (int)(Functions.IVarGet(this.Size, "Height") - nPrevHeight);
        nPrevHeight = (int)Functions.IVarGet(this.Size, "Height");

        if ((!Functions.Empty(aSubWindows) && !Functions.Empty(nElementSubWindowIndex)))
        {
            oSub = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];
            oSub.DrawSize = new Dimension(Functions.IVarGet(oSub.Size, "Width"), Functions.IVarGet(oSub.Size, "Height") + nElementDeltaHeight);
            ResizeAndMove(nElementSubWindowIndex);
        }



        @ulTempResult = __Usual._NIL;
        return @ulTempResult;
    }

    /// <summary>
    /// After base focus handling, focus moves to the first tab control of the element sub window
    /// when one is set.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Usual SetFocus(params __Usual[] args)
    {
        __Usual @ulTempResult;
        base.SetFocus();

        if (!Functions.Empty(nElementSubWindowIndex))
        {
            FlatFlagSubWindow oSubWin = (FlatFlagSubWindow)aSubWindows[(int)(nElementSubWindowIndex - 1)];
            oSubWin.SetFirstTabControl();
        }


        @ulTempResult = __Usual._NIL;
        return @ulTempResult;
    }

    /// <summary>
    /// Creates the note page on its first show and then inserts it at index 2, directly below the
    /// element window. A hide only acts when the note is shown, so a repeated hide is ignored; the
    /// flag records the requested state and the method always returns true.
    /// </summary>
    public override bool ShowNoteWindow(bool lShow)
    {
        if (lShow)
        {
            if (Functions.Empty(oNoteWin))
            {
                oNoteWin = new YellowNoteTabPage(this, new __Usual(oProject));
                oNoteWin.DrawControls();
            }
            _ShowSubWin(oNoteWin, 2);

            // The note filled from the level is no edit (the page's EditChange notifies #EDITED).
            bool lWasEdited = lEdited;
            oNoteWin.LoadFromItem(oGELItem);
            lEdited = lWasEdited;
        }
        else
        {
            if (!Functions.Empty(oNoteWin) && lNoteWindowIsShown)
            {
                _HideSubWin(oNoteWin);
            }
        }

        lNoteWindowIsShown = lShow;
        return true;
    }

    /// <summary>
    /// Builds the picture window on its first show, and _ShowSubWin replaces its 500 width with the
    /// width of the window above. Index 3 puts it below the note; when the note is hidden the index
    /// is clamped to the end, e.g. 2 with only the element window.
    /// </summary>
    public override bool ShowPictureWindow(bool lShow)
    {
        if (lShow)
        {
            if (Functions.Empty(oPictureWin))
            {
                oPictureWin = new FunctionProgramPictureWindow(this, oProject);
                oPictureWin.Size = new Dimension(500, 200);
                oPictureWin.DrawButtonsVertically = false;
                oPictureWin.HeadingText = Torvoza.Galtenix.Language.Language.GetLang("LANG_PICTURES");
                oPictureWin.DrawControls();
            }

            _ShowSubWin(oPictureWin, 3);

            // The read-only state is passed on before the level's images are loaded.
            oPictureWin.SetReadOnly(lIsReadOnly);

            oPictureWin.LoadFromItem(oGELItem, false);

        }
        else
        {
            if (!Functions.Empty(oPictureWin) && lPictureWindowIsShown)
            {
                _HideSubWin(oPictureWin);
            }
        }

        lPictureWindowIsShown = lShow;
        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public override bool SwitchShowNote(params __Usual[] args)
    {
        // Toggles by passing the opposite of the current flag, and ShowNoteWindow then updates
        // that flag.
        bool lTempResult = ShowNoteWindow(lNoteWindowIsShown ? false : true);
        return lTempResult;
    }

    [ClipperCallingConvention(new string[] { })]
    public override bool SwitchShowPicture(params __Usual[] args)
    {
        bool ulTempResult = ShowPictureWindow(lPictureWindowIsShown ? false : true);
        return ulTempResult;
    }


}
