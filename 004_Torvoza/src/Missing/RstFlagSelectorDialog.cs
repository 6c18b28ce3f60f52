using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the surface treatment flags (table room_surface_treatment_flag), by flag number; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class RstFlagSelectorDialog : ListSelectorDialog
{
    public RstFlagSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"))
    {
        _FillFromQuery(oProject, "SELECT flag_no, name FROM room_surface_treatment_flag ORDER BY flag_position, flag_no");
    }
}
