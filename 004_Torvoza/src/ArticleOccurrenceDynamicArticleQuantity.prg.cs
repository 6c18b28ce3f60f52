/// <summary>
/// Edits one article occurrence's quantity as text. FillData stores the occurrence and its item's
/// project, then seeds the one-element Values array with the quantity as a string. OKButton parses
/// that first element back into an integer, writes it to the occurrence and ends the dialog with 1,
/// so FillData must run first.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DynamicArticleQuantityDialog : _DialogWindow {
    public DynamicArticleQuantityDialog(params Vulcan.__Usual[] a) : base(a) { }

    protected Torvoza.Galtenix.Classes.ArticleOccurrence oArticleOccurrence;
    protected Torvoza.Galtenix.Classes.Project oProject;

    public override void FillData(Torvoza.Galtenix.Classes.ArticleOccurrence oAO) {
        this.oProject = ((Torvoza.Galtenix.Classes.DBRecord) ((Torvoza.Galtenix.Classes.Occurrence) oAO).Item).Project;
        this.oArticleOccurrence = oAO;
        Values = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual) VulcanRTFuncs.Functions.AsString((Vulcan.__Usual) this.oArticleOccurrence.Quantity) });
    }

    public override void OKButton() {
        var a = Values;
        // Index 1 - 1 = 0 reaches the single element that FillData placed in Values.
        this.oArticleOccurrence.Quantity = (int) VulcanRTFuncs.Functions.Val((string) a.__GetElement(checked((int) 1 - 1)));
        this.EndDialog(new Vulcan.__Usual((int) 1));
        return;
    }
}
