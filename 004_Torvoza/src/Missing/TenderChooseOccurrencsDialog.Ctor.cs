using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderChooseOccurrencsDialog (TenderAOWin.AddMenuCommand): the
/// tender's occurrences still to buy (Tender.OccurrencesToPurchase, check box = Include) above,
/// the rooms of the selected one below; an owner box (no restriction or one article owner, which
/// ListBoxSelect writes to Tender.RestrictToOwner), the buttons SearchRoomAdvanced /
/// ClearSearchRoomAdvanced (the tender's room filter), OK and Cancel.
/// The priority radio groups (aGUIElementRadio, one per article priority with the tender's
/// tender_priority type) are not drawn: only the type "N" (none) is named anywhere, so the array
/// stays empty. (oOwner, oProject, oTender)
/// </summary>
public partial class TenderChooseOccurrencsDialog
{
    public TenderChooseOccurrencsDialog(Window oOwner, Project oProject, Tender oTender)
        : base(new __Usual(oOwner), "IDD_DEFDLG", true)
    {
        this.oProject = oProject;
        this.oTender = oTender;
        Caption = Language.GetLang("LANG_OCCURRENCES") + " - " + oTender.Name;
        Size = new Dimension(new __Usual[] { 900, 680 });
        int nWidth = (int)CanvasArea.Width, nHeight = (int)CanvasArea.Height;
        aGUIElementRadio = new __Array();

        __Array aOwners = new __Array(new __Usual[] { new __Array(new __Usual[] { Language.GetLang("LANG_NO_RESTRICTION") }) });
        foreach (__Usual u in oProject.ArticleOwner ?? new __Array())
            VulcanRTFuncs.Functions.AAdd(aOwners, u);
        oGEOwner = new GUIElementComboBox(aOwners, 5, new Dimension(new __Usual[] { 200, 20 })) { DefaultVal = Language.GetLang("LANG_NO_RESTRICTION") };
        new FixedText(new __Usual[] { this, 200, new Point(new __Usual[] { 10, nHeight - 28 }), new Dimension(new __Usual[] { 90, 20 }), Language.GetLang("LANG_OWNER") + ":" }).Show();
        oGEOwner.Draw(this, 201, new Point(new __Usual[] { 100, nHeight - 30 })).Show();
        oGEC = new GUIElementCollection(new __Array(new __Usual[] { new __Usual(oGEOwner) }));
        PushButton oSearch = new PushButton(new __Usual[] { this, 202, new Point(new __Usual[] { 320, nHeight - 30 }), new Dimension(new __Usual[] { 140, 22 }), Language.GetLang("LANG_SEARCH") });
        oSearch.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("SEARCHROOMADVANCED"), Language.GetLang("LANG_SEARCH") });
        oSearch.Show();
        PushButton oClear = new PushButton(new __Usual[] { this, 203, new Point(new __Usual[] { 470, nHeight - 30 }), new Dimension(new __Usual[] { 140, 22 }), Language.GetLang("LANG_CLEAR") });
        oClear.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CLEARSEARCHROOMADVANCED"), Language.GetLang("LANG_CLEAR") });
        oClear.Show();

        oOccurrenceWin = new TenderChooseOIRWin(new __Usual(this), new __Usual(oProject), null);
        oOccurrenceWin.Origin = new Point(new __Usual[] { 0, 40 });
        oOccurrenceWin.Size = new Dimension(new __Usual[] { nWidth, 220 });
        oArticleWin = new TenderChooseAOWin(new __Usual(this), new __Usual(oProject), null);
        oArticleWin.Origin = new Point(new __Usual[] { 0, 265 });
        oArticleWin.Size = new Dimension(new __Usual[] { nWidth, nHeight - 305 });
        oOccurrenceWin.AccumulatedWin = oArticleWin;
        oArticleWin.Show();
        oOccurrenceWin.Show();
        oArticleWin.Load(oTender, true);
        oBD = new OKCancelButtonDrawer(this, __Usual._NIL, nWidth, 8);
    }
}
