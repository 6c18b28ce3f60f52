using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza;

/// <summary>
/// Dialog with an article list and an occurrence list; OK keeps the checked articles, Cancel keeps
/// nothing.
/// </summary>
public class AgreementChooseOccurrencesDialog : DialogWindow {
    protected Project oProject;
    protected AgreementChooseAOWin oArticleWin;
    protected AgreementChooseOIRWin oOccurrenceWin;
    protected OKCancelButtonDrawer oBD;
    protected Vulcan.__Array aChecedItems;




    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual Vulcan.__Usual Cancel(params Vulcan.__Usual[] a) {
        EndDialog(0);
        return new Vulcan.__Usual();
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual Vulcan.__Usual OK(params Vulcan.__Usual[] a) {
        // Read before EndDialog so the checked rows come from the live window.
        this.aChecedItems = ((DBRecordListWindowCommon)oArticleWin).ItemsChecked;
        this.EndDialog(1);
        return new Vulcan.__Usual();
    }

    public virtual void AggregatedOccurrenceChanged(Occurrence oO) {
        if (!VulcanRTFuncs.Functions.Empty(this.oOccurrenceWin)) {
            this.oOccurrenceWin.Load(oO, false);
        }
    }
    /// <summary>
    /// Null unless the dialog ended with OK.
    /// </summary>
    public virtual Vulcan.__Array Occurrences {
        get { return aChecedItems; }
    }
}
