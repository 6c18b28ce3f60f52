using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;
using SWF = System.Windows.Forms;

/// <summary>
/// The lost constructor of TenderOfferedArticlesOverviewWindow (the purchase tab window's page of a
/// tender's offered articles and their prices): the window's own project (it redeclares oProject)
/// and its option bar above the list (TenderOfferedArticlesOptionOverviewWindow); Load takes its
/// columns from the database. (oOwner, oProject)
/// </summary>
public partial class TenderOfferedArticlesOverviewWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderOfferedArticlesOverviewWindow(params __Usual[] a) : base(a)
    {
        this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oOption = new TenderOfferedArticlesOptionOverviewWindow(this);
        oOption.Form.TopLevel = false;
        oOption.Form.FormBorderStyle = SWF.FormBorderStyle.None;
        oOption.Form.Dock = SWF.DockStyle.Top;
        this.Form.Controls.Add(oOption.Form);
        oListView.Surface.BringToFront();
        oOption.Form.Show();
    }
}

/// <summary>
/// The lost constructor of TenderOfferedArticlesOptionOverviewWindow: the radio group choosing all of
/// the offered articles' columns or only price x quantity; a choice reloads the list (ButtonClick).
/// (oListWin)
/// </summary>
public partial class TenderOfferedArticlesOptionOverviewWindow
{
    public TenderOfferedArticlesOptionOverviewWindow(TenderOfferedArticlesOverviewWindow oListWin) : base(new __Usual(oListWin), __Usual._NIL, false)
    {
        this.Form.ClientSize = new System.Drawing.Size(600, 34);
        oRBG = new RadioButtonGroup(new __Usual[] { this, 100, new Point(new __Usual[] { 4, 2 }), new Dimension(new __Usual[] { 560, 30 }), "" });
        RadioButton oAll = new RadioButton(new __Usual[] { this, 101, new Point(new __Usual[] { 10, 6 }), new Dimension(new __Usual[] { 240, 20 }), Language.GetLang("LANG_SHOW_ALL") });
        new RadioButton(new __Usual[] { this, 102, new Point(new __Usual[] { 260, 6 }), new Dimension(new __Usual[] { 290, 20 }), Language.GetLang("LANG_SHOW_ONLY_PRICE_X_QUANTITY") });
        oRBG.Surface.SendToBack();
        oAll.Pressed = true;
        this.oListWin = oListWin;
    }
}
