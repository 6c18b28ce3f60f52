namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// A user in the database
    /// </summary>
    public interface IUser
    {
        #region Properties

        /// <summary>
        /// The name of the user
        /// </summary>
        string UserName { get; }

        string Email { get; }

        string FullName { get; }

        string Password { get; }

        /// <summary>
        /// Rights are kept per area as integers: administration, rooms, equipment and the model
        /// store.
        /// </summary>
        int AdmRights { get; }

        int RoomRights { get; }

        int EquipmentRights { get; }

        int ModelStoreRights { get; }

        #endregion
    }
}
