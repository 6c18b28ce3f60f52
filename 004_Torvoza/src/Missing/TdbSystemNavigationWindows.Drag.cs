using Vulcan.VO;

public partial class TdbSystemNavigationWindows
{
    /// <summary>
    /// How high the system tree's tree view stands above the bottom of the TIDA window's canvas (y up), in whose
    /// coordinates the window's drag hands on its mouse events (MouseDrag, MouseButtonUp): this pane's origin there, the
    /// tree window's in this pane and the tree view's in the tree window.
    /// </summary>
    protected virtual int _TreeViewBottom()
    {
        return (int)Origin.Y + (int)oSystemTreeWindow.Origin.Y + (int)((Control)oSystemTreeWindow.TreeView).Origin.Y;
    }
}
