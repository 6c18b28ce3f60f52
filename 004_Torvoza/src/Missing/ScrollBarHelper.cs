using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

/// <summary>Which scroll bars a ScrollBarHelper gives the window.</summary>
public enum ScrollBarHelperStyle
{
    Both = 0,
    Vertical = 1,
    Horizontal = 2
}

/// <summary>
/// Makes a window's content of the size oContentSize scrollable when the window is smaller: the
/// window's form scrolls its controls (scroll bars, wheel); the window passes its resize, scroll
/// and wheel events on, and the wheel scrolls even when the content is not focused.
/// (oWindow, oContentSize)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ScrollBarHelper
{
    protected const int WHEEL_STEP = 40;

    protected Window oWindow;
    protected Dimension oContentSize;
    protected ScrollBarHelperStyle eStyle = ScrollBarHelperStyle.Both;

    public ScrollBarHelper(Window oWindow, Dimension oContentSize)
    {
        this.oWindow = oWindow;
        this.oContentSize = oContentSize;
    }

    public virtual void EnableScrollBars(ScrollBarHelperStyle eStyle = ScrollBarHelperStyle.Both)
    {
        this.eStyle = eStyle;
        System.Windows.Forms.Form oForm = oWindow.Form;
        oForm.AutoScroll = true;
        oForm.AutoScrollMinSize = new System.Drawing.Size(
            eStyle == ScrollBarHelperStyle.Vertical ? 0 : (int)oContentSize.Width,
            eStyle == ScrollBarHelperStyle.Horizontal ? 0 : (int)oContentSize.Height);
    }

    /// <summary>The form keeps its scroll range itself when it is resized.</summary>
    public virtual void HandleReSizeEvent(ResizeEvent oEvent)
    {
        oWindow.Form.PerformLayout();
    }

    /// <summary>The form moves its controls itself for scroll bar events.</summary>
    public virtual void HandleVerticalScrollEvent(ScrollEvent oEvent)
    {
    }

    public virtual void HandleHorizontalScrollEvent(ScrollEvent oEvent)
    {
    }

    /// <summary>Scrolls by the wheel turn in the event (high word of wParam, 120 a notch).</summary>
    public virtual void HandleMouseScrollEvent(Event oEvent)
    {
        if (oEvent == null || eStyle == ScrollBarHelperStyle.Horizontal)
            return;
        int nDelta = (short)((oEvent.wParam >> 16) & 0xFFFF);
        System.Windows.Forms.Form oForm = oWindow.Form;
        System.Drawing.Point oPos = oForm.AutoScrollPosition;
        int nY = Math.Max(0, -oPos.Y - nDelta / 120 * WHEEL_STEP);
        oForm.AutoScrollPosition = new System.Drawing.Point(-oPos.X, nY);
    }

    public virtual void ScrollToTop()
    {
        oWindow.Form.AutoScrollPosition = new System.Drawing.Point(0, 0);
    }
}
