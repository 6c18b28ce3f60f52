using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the budget groups (table budget_group), by number; the checked rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class BudgetgroupSelectorDialogWithCheckboxes : ListSelectorDialog
{
    public BudgetgroupSelectorDialogWithCheckboxes(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGETGROUP"))
    {
        this.CheckBoxes = true;
        _FillFromQuery(oProject, "SELECT no, name FROM budget_group ORDER BY no");
    }
}
