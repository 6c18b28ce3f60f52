/// <summary>
/// The client's right levels, as User compares them (a right is granted when the user's level is
/// at most the level asked): 2 write (edit, add, delete, save), 3 read only, 4 none (the list or
/// window is not opened). The windows name them in these groups.
/// </summary>
public static class RightsKey
{
    public const int WRITE = 2;
    public const int READ_ONLY = 3;
    public const int NONE = 4;
}

/// <summary>The right levels of a responsibility (User.HasResponsibilityPermission), as RightsKey.</summary>
public static class RespKey
{
    public const int WRITE = RightsKey.WRITE;
    public const int READ_ONLY = RightsKey.READ_ONLY;
    public const int NONE = RightsKey.NONE;
}

/// <summary>The write level of a responsibility (as RightsKey.WRITE).</summary>
public static class ResponsibilityPermission
{
    public const int Write = RightsKey.WRITE;
}

/// <summary>The read-only level under the name the room name editors use (as RightsKey.READ_ONLY).</summary>
public static class GaltenixUserRightType
{
    public const int GaltenixUserRightType_Read_Only = RightsKey.READ_ONLY;
}

/// <summary>The edit level of the user's equipment rights (as RightsKey.WRITE).</summary>
public static class Rights
{
    public const int EDIT = RightsKey.WRITE;
}
