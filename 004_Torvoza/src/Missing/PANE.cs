/// <summary>Panes of a two-pane split window (SetPaneClient): the tree on the left, the detail on the right.</summary>
public static class PANE
{
    public const int LEFT = 1;
    public const int RIGHT = 2;
}
