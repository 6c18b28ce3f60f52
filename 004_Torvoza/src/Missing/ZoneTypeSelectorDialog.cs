using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the zone types (table zone_type), by name; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class ZoneTypeSelectorDialog : ListSelectorDialog
{
    public ZoneTypeSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE_TYPE"))
    {
        _FillFromQuery(oProject, "SELECT name FROM zone_type ORDER BY name");
    }
}
