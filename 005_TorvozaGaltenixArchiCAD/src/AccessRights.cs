namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Values of a user's rights columns (users.room_rights, equipment_rights, ...): a lower value
    /// is a stronger right, 4 is no access.
    /// </summary>
    public static class AccessRights
    {
        public const int Read = 3;
        public const int No = 4;
    }
}
