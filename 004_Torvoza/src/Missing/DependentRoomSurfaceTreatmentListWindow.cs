using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The rooms whose surface treatment (finishes) was made from a room template
/// (room.room_surface_treatment_standard_room; RoomSurfaceTreatmentTemplateWindow shows them for
/// the chosen template), as DependentRFPListWindow lists the rooms of a template's requirements:
/// open a room's surface treatment (double click / menu), delete the surface treatments of the
/// selected rooms. (oOwner, oProject)
/// </summary>
public class DependentRoomSurfaceTreatmentListWindow : AbstractDependentListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public DependentRoomSurfaceTreatmentListWindow(params __Usual[] a) : base(a)
    {
    }

    public DependentRoomSurfaceTreatmentListWindow(__Usual oOwner, Project oProject) : this(new __Usual[] { oOwner, new __Usual(oProject) })
    {
    }

    public override void ChangeRoom(StandardRoom oRoom)
    {
        if (!VulcanRTFuncs.Functions.Empty(new __Usual(oRoom)))
        {
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name FROM room r JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE r.room_surface_treatment_standard_room=? ORDER BY room_func_no", new __Array(new __Usual[] { ((DBRecord)oRoom).ID }));
            if (oQuery.Success)
                base.FillListView(new __Usual(oQuery));
            oQuery.Close();
        }
    }

    /// <summary>The surface treatment kind of the room (0 none … 4 copied) shifted by one, as the requirement list shows its kind.</summary>
    public override int GetImageIndex(DBRecord oItem)
    {
        return ((Room)oItem).RoomSurfaceTreatmentType + 1;
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        object oMenuObject = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
        if (VulcanRTFuncs.Functions.IsInstanceOf(oMenuObject, "ROOMMENU"))
        {
            _Menu oMenu = (_Menu)oMenuObject;
            oMenu.ClearMenu();
            if (this.oListView.SelectedCount == 1)
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), new __Symbol("OPENROOMSURFACETREATMENT"), 1, true, 2);
            if (this.oListView.SelectedCount > 0)
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), new __Symbol("DELETEROOMSURFACETREATMENTS"), 1, true, 2);
        }
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OpenRoomSurfaceTreatment(params __Usual[] a)
    {
        this.EditRoomSurfaceTreatment();
        return __Usual._NIL;
    }

    /// <summary>Deletes the surface treatments of the selected rooms (the manager asks first); the rooms leave the list.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual DeleteRoomSurfaceTreatments(params __Usual[] a)
    {
        __Array aRooms = this.GetSelectedRooms();
        if (VulcanRTFuncs.Functions.ALen(aRooms) > 0 && this.oManager.DeleteRoomSurfaceTreatment(new __Usual(aRooms)))
        {
            for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aRooms); i++)
                this._UpdateItem((DBRecord)__Usual.ToObject(aRooms.__GetElement(i - 1)), new __Symbol("REMOVE"));
        }
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        return this.OpenRoomSurfaceTreatment();
    }
}
