/*
 * Implements a dialog for choosing folders. SelectTdbFolderTreeWindow lists folders and, on Add or
 * a double click, passes only items without children to oSelectedWindow. Its OnKey override
 * returns NIL and does nothing else. TdbChooseFolderTreeDialog passes Add and Remove to its two
 * tree windows. Ok copies the selected levels into aLevels and ends the dialog with 1; Cancel ends
 * it with 0 and leaves aLevels as it was.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;

public class SelectTdbFolderTreeWindow : TdbFolderTreeWindow
{
    /// <summary>
    /// Must be set before any selection, because SelectLevelItem calls it directly.
    /// </summary>
    public SelectedLevelItemTreeWindow oSelectedWindow;

    public override void Add()
    {
        LevelItem oLI;

        if (!VulcanRTFuncs.Functions.Empty(oTreeView.GetSelectedItem()))
        {
            oLI = (LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
            SelectLevelItem(oLI);
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
    public override __Usual OnKey(params __Usual[] aArgs)
    {
        return __Usual._NIL;
    }

    /// <summary>
    /// Items with children are ignored; the selected window adds any missing ancestors of a leaf
    /// itself.
    /// </summary>
    public override void SelectLevelItem(LevelItem oLI)
    {
        if (oLI.HasChildren)
        {
            return;
        }

        oSelectedWindow.AddLevelItem(oLI);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] aArgs)
    {
        __Usual oEvent = default(__Usual);
        if (aArgs != null && aArgs.Length > 0)
        {
            oEvent = aArgs[0];
        }

        if (!VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")))
        {
            LevelItem oLI;
            oLI = (LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")), "Value"));
            SelectLevelItem(oLI);
        }

        return __Usual._NIL;
    }
}

public class TdbChooseFolderTreeDialog : ResizableDialog
{
    protected PushButton oOKButton;
    protected PushButton oCancelButton;
    protected SelectTdbFolderTreeWindow oTreeWindow;
    protected TdbSelectedFolderTreeWindow oSelectedTreeWindow;
    protected Project oProject;
    protected __Array aLevels;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Add(params __Usual[] aArgs)
    {
        oTreeWindow.Add();
    }

    /// <summary>
    /// Holds only what Ok copied; it is unset until Ok runs.
    /// </summary>
    public virtual __Array SelectedLevels
    {
        get
        {
            return aLevels;
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Ok(params __Usual[] aArgs)
    {
        aLevels = oSelectedTreeWindow.SelectedLevels;
        this.EndDialog(1);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] aArgs)
    {
        this.EndDialog(0);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Remove(params __Usual[] aArgs)
    {
        oSelectedTreeWindow.Remove();
    }
}
