/*
 * Shows the rooms whose RFP was created from a chosen standard room, using each room's RFP type as
 * its image. ChangeRoom reloads the list from a query on rfp_standard_room. The context menu and
 * double-click open the selected room's RFP or delete the RFPs of the selected rooms through the
 * manager, and rooms whose RFPs are deleted are removed from the list.
 */
#pragma warning disable 1591

using global::Vulcan;
using global::Vulcan.Internal;
using global::Torvoza.Galtenix.Classes;
using global::Torvoza.Galtenix;
using global::Torvoza.Galtenix.Library;
using global::Torvoza.Galtenix.Language;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class DependentRFPListWindow : AbstractDependentListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public DependentRFPListWindow(params __Usual[] a) : base(a)
    {
    }
    
    public override void ChangeRoom(StandardRoom oRoom)
    {
        // An empty room leaves the current list untouched.
        if ((((!(VulcanRTFuncs.Functions.Empty(new __Usual(oRoom)))) ? 1 : 0) != 0))
        {
            // Matches rooms by rfp_standard_room against the room's ID; the guid column is
            // selected as an empty string for every row.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name, room_surface_treatment_type, room_surface_treatment_type(r.id) as room_surface_treatment_status, '' AS guid FROM room r JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE rfp_standard_room=? ORDER BY room_func_no", new __Array(new __Usual[] {((__Usual)(((DBRecord)(oRoom)).ID))}));
            base.FillListView(new __Usual(oQuery));
            ((cSQLSelect)(oQuery)).Close();
        }
    }
    
    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual DeleteRFPs(params __Usual[] a)
    {
        __Usual result = default(__Usual);
        __Array aRooms = this.GetSelectedRooms();
        // Rooms leave the list only after the manager reports the RFP deletion succeeded; with no
        // selection the manager is not called.
        if (((VulcanRTFuncs.Functions.ALen(aRooms) > 0) && (this.oManager.DeleteRFP(((__Usual)(aRooms))) != false)))
        {
            uint i = VulcanRTFuncs.Functions.ALen(aRooms);
            // The counter runs 1-based, each element is read at i_up - 1, and each deleted room is
            // removed with the REMOVE symbol.
            for (uint i_up = 1; i_up <= i; ++i_up)
            {
                this._UpdateItem(((DBRecord)(__Usual.ToObject(aRooms.__GetElement(((int)(i_up)) - 1)))), new __Symbol("REMOVE"));
            }
        }
        result = __Usual._NIL;
        return result;
    }
    
    public override int GetImageIndex(DBRecord oItem)
    {
        int result = default(int);
        Room oRoom = ((Room)(oItem));
        // The RFP type is shifted by one, so type 0 uses image 1 and type 2 uses image 3.
        result = oRoom.RFPType+1;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {"oME"})]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual result = default(__Usual);
        __Usual oME = default(__Usual);
        if ((a != null))
        {
            if ((a.Length > 0))
            {
                oME = a[0];
            }
        }
        // Only a ROOMMENU is cleared and rebuilt; other menus are untouched.
        if ((VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "ROOMMENU") != false))
        {
            _Menu oMenu = ((_Menu)(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"))));
            oMenu.ClearMenu();
            // Open is offered for exactly one selected room and delete for one or more; the
            // symbols name this class's OpenRFP and DeleteRFPs methods.
            if ((this.oListView.SelectedCount == ((__Usual)(1))))
            {
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP"), new __Symbol("OPENRFP"), 1, true, 2);
            }
            if ((this.oListView.SelectedCount > ((__Usual)(0))))
            {
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_RFP"), new __Symbol("DELETERFPS"), 1, true, 2);
            }
        }
        result = __Usual._NIL;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual OpenRFP(params __Usual[] a)
    {
        // Delegates to EditRFP and always returns NIL.
        this.EditRFP();
        __Usual result = __Usual._NIL;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        // Double-clicking opens the RFP the same way as the menu entry.
        __Usual result = this.OpenRFP();
        return result;
    }
}

#pragma warning restore 1591
