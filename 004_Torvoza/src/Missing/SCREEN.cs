/// <summary>Mouse pointers the report window switches between (Vulcan.VO.Pointer ids).</summary>
public static class SCREEN
{
    /// <summary>Hourglass while the right pane is rebuilt.</summary>
    public const int ARROWHOURGLASS = 5;
    /// <summary>The normal arrow.</summary>
    public const int ARROW = 6;
}
