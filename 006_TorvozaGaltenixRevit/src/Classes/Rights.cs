namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Values of the users' *_rights columns: 1 is read and write (the admin row has 1 everywhere,
    /// rooms are editable with 1); a value of 4 or more gives no access (rooms' RDS status is loaded
    /// only below 4).
    /// </summary>
    public enum ItemRights
    {
        R_NONE = 4
    }

    /// <summary>The room_rights value that allows changing rooms.</summary>
    public static class RoomRights
    {
        public const int ReadWrite = 1;
    }

    /// <summary>The article Permission value that allows changing the item (see Article.IsEditable).</summary>
    public static class ArticlePermission
    {
        public const int Write = 1;
    }
}
