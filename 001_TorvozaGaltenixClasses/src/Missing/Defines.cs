using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>How a room got its requirements (RFP), as room.rfp_type holds it.</summary>
    public static class e_RFP
    {
        /// <summary>The room keeps its own copy of the template's requirements.</summary>
        public const int StoredRFPCopy = 3;
    }

    /// <summary>How a room got its surface treatments, as room.room_surface_treatment_type holds it.</summary>
    public static class e_RoomSurfaceTreatment
    {
        /// <summary>The room keeps its own copy of the template's surface treatments.</summary>
        public const int StoredRoomSurfaceTreatmentCopy = 3;
    }

    /// <summary>Class names of the items, as the field data checks the item it is set up for.</summary>
    public static class __ENTITY
    {
        public static readonly __Symbol OfferedArticle = new __Symbol("OFFEREDARTICLE");
    }
}
