/// <summary>
/// Drawer properties for the option pages of a tab or wizard window (ExportOptionWindow): label
/// and control widths, row height and gap of the page's dynamic rows.
/// </summary>
public class TabWindowDrawerProperties : DrawerProperties
{
}
