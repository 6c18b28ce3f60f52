using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// Picks standard rooms (standard_room rows without a template type; columns number, name, id),
/// and the templates as well where the first logical is set (the callers that choose a room's
/// template: SelectStandardRoom…Template, ChooseStandardRoomsWithRFPTemplate, the equipment copy):
/// only those with equipment of the given equipment list types when aEquipmentListTypes is
/// given, only those with requirement (RFP) data when lRfp, only those
/// with surface treatment data when lRst. GetSelectedItem is the chosen row (GetText(#ID) its id),
/// GetSelectedItemsString the numbers of the chosen (checked) rows. The callers' second logical
/// leaves the list as it is here: what it selects is not in the callers.
/// </summary>
public class StandardRoomSelectorDialog : ListSelectorDialog
{
    public StandardRoomSelectorDialog(Window oOwner, Project oProject, bool lCallerOption1, bool lCallerOption2, List<EquipmentListType> aEquipmentListTypes, bool lRfp, bool lRst)
        : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_ROOMS"))
    {
        string cSQL = "SELECT s.room_func_no, s.name, s.id FROM standard_room s WHERE " + (lCallerOption1 ? "true" : "s.template_type IS NULL");
        List<__Usual> aParams = new List<__Usual>();
        if (aEquipmentListTypes != null && aEquipmentListTypes.Count > 0)
        {
            cSQL += " AND EXISTS (SELECT 1 FROM article_std_room_quantity q WHERE q.room_id = s.id AND q.equipment_list_type_id IN (" + string.Join(",", aEquipmentListTypes.ConvertAll(o => "?")) + "))";
            foreach (EquipmentListType oListType in aEquipmentListTypes)
                aParams.Add(oListType.Id);
        }
        if (lRfp)
            cSQL += " AND EXISTS (SELECT 1 FROM rfp_data_std_room d WHERE d.room = s.id)";
        if (lRst)
            cSQL += " AND EXISTS (SELECT 1 FROM room_surface_treatment_data_std_room d WHERE d.room = s.id)";
        _FillFromQuery(oProject, cSQL + " ORDER BY s.room_func_no, s.name", aParams.ToArray());
    }
}
