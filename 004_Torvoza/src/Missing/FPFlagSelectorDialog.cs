using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the function program flags (table function_program_flag), by flag number; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class FPFlagSelectorDialog : ListSelectorDialog
{
    public FPFlagSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM"))
    {
        _FillFromQuery(oProject, "SELECT flag_no, name FROM function_program_flag ORDER BY flag_position, flag_no");
    }
}
