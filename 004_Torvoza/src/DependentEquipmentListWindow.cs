/*
 * Shows the rooms derived from a chosen standard room that carry an equipment list of one fixed
 * EquipmentListType, using each room's state for that type as its image. ChangeRoom queries those
 * rooms and hands the result to the base FillListView. GetImageIndex, CanSeeEquipmentType and
 * GetExtraDataFor answer per-row questions about image, visibility and extra values. Menu commands
 * and double-click act on the selected rooms through the manager, and rooms whose lists are
 * deleted are removed from the view.
 */
#pragma warning disable 1591

using System;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Torvoza.Galtenix.Classes;
using global::Torvoza.Galtenix;
using global::Torvoza.Galtenix.Library;
using global::Torvoza.Galtenix.Language;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class DependentEquipmentListWindow : AbstractDependentListWindow
{
    
    /// <summary>
    /// List type fixed at construction; it is used in the room query, the extra column SQL, the
    /// image index and deletion.
    /// </summary>
    private EquipmentListType oListType;

    public DependentEquipmentListWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject)
    {
        // Stored before AddAdditionalColumns because the extra columns build their SQL from
        // oListType.Id; the view is then built with those columns in place.
        this.oListType = oListType;
        this.AddAdditionalColumns();
        this.BuildListView();
    }
    
    public override void ChangeRoom(StandardRoom oRoom)
    {
        // An empty room leaves the current list untouched.
        if ((((!(VulcanRTFuncs.Functions.Empty(new __Usual(oRoom)))) ? 1 : 0) != 0))
        {
            // Selects rooms whose standard_room_id is the given room's ID and that have a
            // room_equipment_type row for this list type; the two parameters bind in that order.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name, re.equipment_list_type_id FROM room r JOIN room_equipment_type re ON r.id = re.room_id JOIN room_function_structure fs ON r.level=fs.id JOIN project p ON fs.project_id=p.id WHERE standard_room_id=? AND re.equipment_list_type_id=? ORDER BY room_func_no", new __Array(new __Usual[] {((__Usual)(((DBRecord)(oRoom)).ID)), ((__Usual)(oListType.Id))}));
            // The list is filled only on success; the query is closed either way.
            if ((oQuery.Success != false))
            {
                base.FillListView(new __Usual(oQuery));
            }
            ((cSQLSelect)(oQuery)).Close();
        }
    }
    
    public override int GetImageIndex(DBRecord oItem)
    {
        int result = default(int);
        Room oRoom = ((Room)(oItem));
        // The image comes from the room's equipment state for this window's list type.
        result = oRoom.EquipmentTypeFor(oListType);
        return result;
    }
    
    public override __Usual CanSeeEquipmentType(SQLQuery oQuery)
    {
        __Usual result = default(__Usual);
        // True when the project's room preferences resolve the row's equipment_list_type_id to a
        // non-empty type, false otherwise.
        result = ((__Usual)((((!(VulcanRTFuncs.Functions.Empty(new __Usual(this.oProject.RoomPreferencesManager.EquipmentListTypeByID (oQuery.FieldGetIntByName ("equipment_list_type_id"))))))) ? 1 : 0) != 0));
        return result;
    }
    
    public override __Array GetExtraDataFor(Room oRoom, SQLQuery oQuery)
    {
        __Array result = default(__Array);
        __Array aReturn = default(__Array);
        // Values are added in a fixed order: type name, the room's status text for that type, room
        // function number, type ID.
        EquipmentListType oType = this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id"));
        aReturn = new __Array(new __Usual[] {});
        VulcanRTFuncs.Functions.AAdd(aReturn, ((__Usual)(oType.Name)));
        VulcanRTFuncs.Functions.AAdd(aReturn, ((__Usual)(oRoom.EquipmentTypeTextFor(oType))));
        VulcanRTFuncs.Functions.AAdd(aReturn, ((__Usual)(oRoom.RoomFunctionNumber)));
        VulcanRTFuncs.Functions.AAdd(aReturn, ((__Usual)(oType.Id)));
        result = aReturn;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public override void AddAdditionalColumns(params __Usual[] a)
    {
        // The list type ID is formatted into the column SQL, so the name and status columns
        // reflect this window's type, evaluated per room r.
        this.AddColumn(((DBRecordListColumn)(new DBRecordListColumnExtra(Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_LIST"), new __Symbol("EQUIPMENTLISTNAME"), 20, "C", 1, 3, String.Format("(SELECT name FROM equipment_list_type WHERE id = {0})", oListType.Id), "ret_name", "", false, null))));
        this.AddColumn(((DBRecordListColumn)(new DBRecordListColumnExtra(Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_STATUS"), new __Symbol("EQUIPMENTLISTSTATUS"), 20, "C", 1, 3, String.Format("room_equipment_type(r.id, {0})", oListType.Id), "x", "", false, null))));
    }
    
    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual OpenEquipmentList(params __Usual[] a)
    {
        // Opens the quantity window only when exactly one room is selected; otherwise it does
        // nothing.
        if ((VulcanRTFuncs.Functions.ALen(this.GetSelectedRooms()) == 1))
        {
            this.OpenRoomArticleQuantityWindow(oListType);
        }
        __Usual result = __Usual._NIL;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual DeleteEquipmentLists(params __Usual[] a)
    {
        __Usual result = default(__Usual);
        __Array aRooms = this.GetSelectedRooms();
        // Rooms are removed from the list only after the manager reports the deletion succeeded;
        // && skips the manager call when nothing is selected.
        if (((VulcanRTFuncs.Functions.ALen(aRooms) > 0) && (this.oManager.DeleteEquipment(((__Usual)(aRooms)), this.oListType) != false)))
        {
            uint i = VulcanRTFuncs.Functions.ALen(aRooms);
            // The counter runs 1-based like ALen, and each element is read at i_up - 1.
            for (uint i_up = 1; i_up <= i; ++i_up)
            {
                this._UpdateItem(((DBRecord)(__Usual.ToObject(aRooms.__GetElement(((int)(i_up)) - 1)))), new __Symbol("REMOVE"));
            }
        }
        result = __Usual._NIL;
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        __Usual result = this.OpenEquipmentList();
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
        // Only a ROOMMENU is cleared and rebuilt; other menus are left as they are.
        if ((VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "ROOMMENU") != false))
        {
            _Menu oMenu = ((_Menu)(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"))));
            oMenu.ClearMenu();
            // Open is offered for exactly one selected room and delete for one or more; the
            // symbols name this class's OpenEquipmentList and DeleteEquipmentLists methods.
            if ((this.oListView.SelectedCount == ((__Usual)(1))))
            {
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_OPEN_EQUIPMENT_LIST"), new __Symbol("OPENEQUIPMENTLIST"), 3, true, 3);
            }
            if ((this.oListView.SelectedCount > ((__Usual)(0))))
            {
                oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EQUIPMENT"), new __Symbol("DELETEEQUIPMENTLISTS"), 1, true, 3);
            }
        }
        result = __Usual._NIL;
        return result;
    }
}

#pragma warning restore 1591
