/// <summary>The mouse pointers of VO's Pointer (the values its constructor takes): the hourglass while working, then the arrow.</summary>
public enum PTR_TYPE : uint
{
    HOURGLASS = 5,
    ARROW = 6
}
