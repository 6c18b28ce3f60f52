/// <summary>
/// Permission levels of menu items (_Menu.Add's nPermission): a user's right in the item's group
/// (1 full … 4 none) must be at most the level. ALL: every user, whatever his right.
/// </summary>
public static class MP
{
    public const int ALL = 888;
}

/// <summary>Menu item flags (Win32 MF_), as the menus pass them on: POPUP = MF_POPUP.</summary>
public static class MF
{
    public const int POPUP = 0x0010;
}
