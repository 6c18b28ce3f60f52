using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the equipment list types (table equipment_list_type), by name; the checked rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class EquipmentListSelectorDialogWithCheckboxes : ListSelectorDialog
{
    public EquipmentListSelectorDialogWithCheckboxes(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_LIST"))
    {
        this.CheckBoxes = true;
        _FillFromQuery(oProject, "SELECT name FROM equipment_list_type ORDER BY position, name");
    }
}
