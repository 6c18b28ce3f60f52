/// <summary>
/// The stored type of a room's requirements (room.rfp_type; room_rfp_type() gives its text): 0 none
/// yet (no member: RoomItemListWindow's EnableRFPMenuSection takes it in its last branch, the
/// "create" entries), then the four kinds a room can hold, numbered from 1 in declaration order
/// as the database numbers them (1 unique, 2 standard, 3 derived, 4 copied; types above 1 follow a
/// standard room).
/// </summary>
public enum RoomRFPType
{
    RFP = 1,
    DD = 2,
    FINAL = 3,
    BUILT = 4
}

/// <summary>
/// The stored type of a room's surface treatment (room.room_surface_treatment_type), numbered as
/// RoomRFPType: 0 none (EnableFinishesMenuSelection's last branch), 1 to 4 the four kinds in
/// declaration order.
/// </summary>
public enum RoomFinishesType
{
    FINISHES = 1,
    SD = 2,
    DD = 3,
    FINAL = 4
}
