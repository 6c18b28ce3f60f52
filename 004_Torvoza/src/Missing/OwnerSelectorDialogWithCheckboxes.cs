using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the owners of room equipment (table article_room_owner), by code; the checked rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class OwnerSelectorDialogWithCheckboxes : ListSelectorDialog
{
    public OwnerSelectorDialogWithCheckboxes(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_OWNER"))
    {
        this.CheckBoxes = true;
        _FillFromQuery(oProject, "SELECT owner, name FROM article_room_owner ORDER BY owner");
    }
}
