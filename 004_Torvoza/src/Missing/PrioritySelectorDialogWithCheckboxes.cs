using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the priorities of room equipment (table article_room_priority), by code; the checked rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class PrioritySelectorDialogWithCheckboxes : ListSelectorDialog
{
    public PrioritySelectorDialogWithCheckboxes(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_PRIORITY"))
    {
        this.CheckBoxes = true;
        _FillFromQuery(oProject, "SELECT priority, description FROM article_room_priority ORDER BY priority");
    }
}
