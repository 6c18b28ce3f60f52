/// <summary>
/// The kinds of the client's tool bars, given where a tool bar takes its permission group
/// (_DropDownToolBar(oProject, nPermissionGroup)). Next: the back/forward bar of the next/previous
/// windows, whose buttons only move through a list the user already sees, so its group is the one
/// _ToolBar._PermissionAddItem always allows (888).
/// </summary>
public static class _ToolBarType
{
    public const int Next = 888;
}
