/*
 * A modal dialog that pairs a room-occurrence list, AgreementChooseOIRWin, with an article list,
 * AgreementChooseAOWin, for one agreement. Only the article list is loaded at first. Its user
 * ticks reach AggregatedOccurrenceChanged, which loads that row's room occurrences into the other
 * list, and ticks there in turn make the article list redraw. OK stores the ticked article rows
 * for Occurrences; Cancel stores nothing.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza;

public class AgreementChooseOccurrencesDialog : DialogWindow {
    protected Project oProject;
    protected AgreementChooseAOWin oArticleWin;
    protected AgreementChooseOIRWin oOccurrenceWin;
    protected OKCancelButtonDrawer oBD;
    protected Vulcan.__Array aChecedItems;

    /// <summary>
    /// The agreement's occurrences still to include: the accumulated occurrences per article
    /// above (ticked = include), the room occurrences of the selected one below (a tick there
    /// changes the article's total), OK and Cancel at the bottom.
    /// </summary>
    public AgreementChooseOccurrencesDialog(Vulcan.VO.Window oOwner, Project oProject, DBItem oAgreement)
        : base(new Vulcan.__Usual(oOwner), "IDD_DEFDLG", true) {
        this.oProject = oProject;
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oAgreement).Name;
        Size = new Dimension(new Vulcan.__Usual[] { 900, 640 });
        // Measured after the resize above, so both lists span the canvas left by the 900 by 640
        // size.
        int nWidth = (int)CanvasArea.Width, nHeight = (int)CanvasArea.Height;
        oOccurrenceWin = new AgreementChooseOIRWin(this, new Vulcan.__Usual(oProject), null);
        // Room occurrences take the band from y 40 down to 260; the article list starts at 265 and
        // fills the rest of the canvas height.
        oOccurrenceWin.Origin = new Point(new Vulcan.__Usual[] { 0, 40 });
        oOccurrenceWin.Size = new Dimension(new Vulcan.__Usual[] { nWidth, 220 });
        oArticleWin = new AgreementChooseAOWin(this, new Vulcan.__Usual(oProject), null);
        oArticleWin.Origin = new Point(new Vulcan.__Usual[] { 0, 265 });
        oArticleWin.Size = new Dimension(new Vulcan.__Usual[] { nWidth, nHeight - 265 });
        // Linked before either window is shown or loaded, because the room list's item-change
        // handler reads the article window on every event.
        oOccurrenceWin.AccumulatedWin = oArticleWin;
        oArticleWin.Show();
        oOccurrenceWin.Show();
        // The room list stays empty until a tick in the article list loads it.
        oArticleWin.Load(oAgreement, false);
        oBD = new OKCancelButtonDrawer(this, Vulcan.__Usual._NIL, nWidth, 8);
    }




    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a) {
        EndDialog(0);
        return new Vulcan.__Usual();
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual Vulcan.__Usual OK(params Vulcan.__Usual[] a) {
        // Captured before EndDialog so that Occurrences can hand the ticked rows back after the
        // dialog closes.
        this.aChecedItems = ((DBRecordListWindowCommon)oArticleWin).ItemsChecked;
        this.EndDialog(1);
        return new Vulcan.__Usual();
    }

    public virtual void AggregatedOccurrenceChanged(Occurrence oO) {
        // Skips the load when the room list is not set.
        if (!VulcanRTFuncs.Functions.Empty(this.oOccurrenceWin)) {
            this.oOccurrenceWin.Load(oO, false);
        }
    }
    public virtual Vulcan.__Array Occurrences {
        // Holds nothing until OK is chosen, so after Cancel the caller gets null.
        get { return aChecedItems; }
    }
}
