using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the room requirement (RFP) flags (table rfp_flag), by flag number; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class RfpFlagSelectorDialog : ListSelectorDialog
{
    public RfpFlagSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_FLAG"))
    {
        _FillFromQuery(oProject, "SELECT flag_no, name FROM rfp_flag ORDER BY flag_position, flag_no");
    }
}
