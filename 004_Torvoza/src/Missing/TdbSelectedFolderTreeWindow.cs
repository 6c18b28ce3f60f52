using System.Runtime.InteropServices;

/// <summary>
/// The chosen document folders of the TIDA folder choice dialog (TdbChooseFolderTreeDialog): a selected-level tree whose
/// items are folders (SelectedLevels, Remove as any selected-level tree).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSelectedFolderTreeWindow : SelectedLevelItemTreeWindow
{
}
