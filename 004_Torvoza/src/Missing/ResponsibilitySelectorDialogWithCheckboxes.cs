using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the responsibilities of room equipment (table article_responsibility), by code; the checked rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class ResponsibilitySelectorDialogWithCheckboxes : ListSelectorDialog
{
    public ResponsibilitySelectorDialogWithCheckboxes(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY"))
    {
        this.CheckBoxes = true;
        _FillFromQuery(oProject, "SELECT responsibility, name FROM article_responsibility ORDER BY responsibility");
    }
}
