using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;

/// <summary>
/// One row of an Excel import dialog (ExcelUpdaterDialog): the attribute, the check box that
/// includes it in the import and the text field with its Excel column (e.g. "C").
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExcelImportAttribute
{
    public ExcelImportAttribute(ImportAttribute oAttribute, GUIElementLogical oCheckBox, GUIElementText oTextField)
    {
        Attribute = oAttribute;
        CheckBox = oCheckBox;
        TextField = oTextField;
    }

    public ImportAttribute Attribute { get; private set; }
    public GUIElementLogical CheckBox { get; private set; }
    public GUIElementText TextField { get; private set; }
}
