/// <summary>Windows message numbers the client's Dispatch methods compare event messages with.</summary>
public static class Win32Constants
{
    /// <summary>The mouse wheel was turned.</summary>
    public const int WM_MOUSEWHEEL = 0x020A;
}
