namespace Classes
{
    /// <summary>
    /// Module functions and defines of the Classes assembly.
    /// </summary>
    public sealed partial class Functions
    {
        /// <summary>
        /// Permission level that lets a user edit or create. A user's rights in a permission
        /// group run from 1 (write) over 2 (limited) and 3 (read) to 4 (none); User.HasPermission
        /// grants when the rights are at most the level asked for.
        /// </summary>
        public const int ePerm_EditOrCreate = 2;

        /// <summary>
        /// The library's init routine, which the executable's start calls once before using it.
        /// Classes has no init procedures of its own, so there is nothing to set up.
        /// </summary>
        public static void __n9f7b49565799606c48825301()
        {
        }
    }
}

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Permission groups as User.HasPermission numbers them; each group has its own rights column
    /// in the user's row.
    /// </summary>
    public static class PermissionEntryType
    {
        /// <summary>Rooms: RoomRights.</summary>
        public const int EROOM = 2;

        /// <summary>Room requirements (RFP) are edited under the room rights.</summary>
        public const int EROOM_RFP = 2;

        /// <summary>Articles: EquipmentRights.</summary>
        public const int EARTICLE = 3;

        /// <summary>Equipment in rooms is edited under the equipment rights.</summary>
        public const int EEQUIPMENTINROOM = 3;
    }
}
