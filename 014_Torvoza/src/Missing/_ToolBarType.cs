/// <summary>
/// The kinds of the client's drop-down tool bars, given where a _DropDownToolBar takes its
/// permission group: Next is the previous/next tool bar of the list windows that step through
/// another list (NextPrevDBRecordListWindow), whose buttons every user may use (group 888).
/// </summary>
public static class _ToolBarType
{
    public const int Next = 888;
}
