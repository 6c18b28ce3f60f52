namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Levels of the users' IFC and model store rights (User.IfcRights, ModelStoreRights): the
    /// lower the number the more the user may do, 1 may change the model, 4 has no access.
    /// </summary>
    public static class UserRightsExtension
    {
        public const int OWNER = 1;
        public const int READER = 3;
        public const int NONE = 4;
    }
}
