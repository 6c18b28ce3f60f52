using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A split window that shows one item of a list window and steps to the next or previous one
/// (tool bar items 1091 next, 1092 previous) through a NextPrevContainer: the container finds the
/// row (CheckListItemDesc decides which rows count) and calls FillDataSavingFirst with its id.
/// (Article quantities, tender articles, offered article details.)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class NextPrevSplitWindow : FixedSplitWindow
{
    protected const int IDM_NEXT = 1091;
    protected const int IDM_PREVIOUS = 1092;

    protected Project oProject;
    protected NextPrevContainer oContainer;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public NextPrevSplitWindow(params __Usual[] a) : base(a)
    {
        if (a != null && a.Length > 1)
            oProject = __Usual.ToObject(a[1]) as Project;
    }

    public virtual Project Project
    {
        get { return oProject; }
    }

    /// <summary>The list the window steps through; setting it picks the container for the list's kind.</summary>
    public virtual ListWindowCommon ListWindow
    {
        get { return oContainer == null ? null : oContainer.ListWindow; }
        set
        {
            if (Functions.IsInstanceOf(value, "DBRECORDLISTWINDOW") || Functions.IsInstanceOf(value, "DBRECORDLISTWINDOW2"))
                oContainer = new DBRecordNextPrevContainer(this);
            else
                oContainer = new NextPrevContainer(this);
            oContainer.ListWindow = value;
        }
    }

    /// <summary>Whether a row of the list counts for next/previous (by default every included row).</summary>
    public virtual bool CheckListItemDesc(ListItemDesc oLID)
    {
        return oLID.IncludeItem(0);
    }

    /// <summary>Shows the item xin (its id), saving the current one first; the subclass loads it.</summary>
    public virtual bool FillDataSavingFirst(__Usual xin)
    {
        return false;
    }

    /// <summary>Adds the previous/next buttons to the tool bar (making one when the window has none); an icon tool bar has its own (1092/1091).</summary>
    public virtual void _DrawNextPrevMenus(int nGroupRight)
    {
        ToolBar oBar = __Usual.ToObject(this.ToolBar) as ToolBar;
        if (oBar == null)
            this.ToolBar = oBar = new ToolBar(new __Usual[] { this });
        if (!(oBar is _DropDownToolBar))
        {
            oBar.AppendItem(new __Usual[] { IDM_PREVIOUS, IDM_PREVIOUS, __Usual._NIL, __Usual._NIL, "<" });
            oBar.AppendItem(new __Usual[] { IDM_NEXT, IDM_NEXT, __Usual._NIL, __Usual._NIL, ">" });
        }
        DisableEnableToolBarItems();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DisableEnableToolBarItems(params __Usual[] a)
    {
        if (oContainer != null)
        {
            oContainer.DisableEnableToolBarItems();
            return;
        }
        ToolBar oBar = __Usual.ToObject(this.ToolBar) as ToolBar;
        if (oBar != null)
        {
            oBar.DisableItem(IDM_NEXT);
            oBar.DisableItem(IDM_PREVIOUS);
        }
    }

    /// <summary>Sets the window's accelerator table; the kinds set their own.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void EnableAccelerators(params __Usual[] a)
    {
    }

    /// <summary>The list window is gone: stop stepping through it.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteViewWindowPointer(params __Usual[] a)
    {
        if (oContainer != null)
            oContainer.ListWindow = null;
        DisableEnableToolBarItems();
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        base.MenuCommand(a);
        if (oContainer != null)
        {
            oContainer.MenuCommand(a);
            DisableEnableToolBarItems(); // the buttons follow the step
        }
        return __Usual._NIL;
    }
}
