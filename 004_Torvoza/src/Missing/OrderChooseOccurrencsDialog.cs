using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The agreement's occurrences an order can still take (the sibling of
/// AgreementChooseOccurrencesDialog and TenderChooseOccurrencsDialog): the accumulated
/// occurrences per offered article (Order.OccurrencesToInclude) with check boxes above, the room
/// occurrences of the selected one below, OK and Cancel at the bottom. OK includes the ticked
/// ones; Occurrences gives them (OrderAOWin saves them into the order).
/// (oOwner, oProject, oOrder)
/// </summary>
public class OrderChooseOccurrencsDialog : DialogWindow
{
    protected Project oProject;
    protected PurchaseArticleOccurrenceWindow oArticleWin;
    protected PurchaseOccurrenceWindow oOccurrenceWin;
    protected OKCancelButtonDrawer oBD;
    protected __Array aChecedItems;

    public OrderChooseOccurrencsDialog(Window oOwner, Project oProject, DBItem oOrder)
        : base(new __Usual(oOwner), "IDD_DEFDLG", true)
    {
        this.oProject = oProject;
        Caption = Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oOrder).Name;
        Size = new Dimension(new __Usual[] { 900, 640 });
        int nWidth = (int)CanvasArea.Width, nHeight = (int)CanvasArea.Height;

        oOccurrenceWin = new PurchaseOccurrenceWindow(this, new __Usual(oProject));
        oOccurrenceWin.AddAccessColumn(Language.GetLang("LANG_ROOM_FUNC_NO") + ":", new __Symbol("ROOM"), new __Symbol("RoomFunctionNumber"), 10, "C", 1);
        oOccurrenceWin.AddAccessColumn(Language.GetLang("LANG_ROOM") + ":", new __Symbol("ROOM"), new __Symbol("Name"), 20, "C", 1);
        oOccurrenceWin.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("Quantity"), 9, "I", 1);
        oOccurrenceWin.AddSimpleColumn(Language.GetLang("LANG_QUANTITY_OPTION") + ":", new __Symbol("QuantityOption"), 9, "I", 1);
        oOccurrenceWin.AddSimpleColumn(Language.GetLang("LANG_OWNER") + ":", new __Symbol("Owner"), 10, "C", 1);
        oOccurrenceWin.BuildListView();
        oOccurrenceWin.Origin = new Point(new __Usual[] { 0, 40 });
        oOccurrenceWin.Size = new Dimension(new __Usual[] { nWidth, 220 });

        oArticleWin = new PurchaseArticleOccurrenceWindow(this, new __Usual(oProject), __Usual._NIL, __Usual._NIL, null);
        oArticleWin.AddAccessColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", new __Symbol("ITEM"), new __Symbol("TenderArticleNumber"), 12, "C", 1);
        oArticleWin.AddAccessColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("ITEM"), new __Symbol("TenderArticleName"), 20, "C", 1);
        oArticleWin.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("Quantity"), 9, "I", 1);
        oArticleWin.AddSimpleColumn(Language.GetLang("LANG_QUANTITY_OPTION") + ":", new __Symbol("QuantityOption"), 9, "I", 1);
        oArticleWin.EnableCheckBoxes();
        oArticleWin.BuildListView();
        oArticleWin.Origin = new Point(new __Usual[] { 0, 265 });
        oArticleWin.Size = new Dimension(new __Usual[] { nWidth, nHeight - 265 });

        oArticleWin.Show();
        oOccurrenceWin.Show();
        // OccurrencesToInclude is null when its query fails: the list stays empty.
        oArticleWin.Items = ((Order)oOrder).OccurrencesToInclude;
        oBD = new OKCancelButtonDrawer(this, __Usual._NIL, nWidth, 8);
    }

    /// <summary>The selected accumulated occurrence's rooms go to the lower list (sent by the article list).</summary>
    public virtual void AggregatedOccurrenceChanged(Occurrence oO)
    {
        if (oOccurrenceWin != null)
        {
            oOccurrenceWin.Load(oO, false);
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual Cancel(params __Usual[] a)
    {
        EndDialog(0);
        return __Usual._NIL;
    }

    /// <summary>The ticked accumulated occurrences are included (their Save writes them into the order).</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual OK(params __Usual[] a)
    {
        aChecedItems = oArticleWin.ItemsChecked;
        foreach (__Usual u in aChecedItems)
        {
            ((OrderOccurrenceAccumulatedToInclude)__Usual.ToObject(u)).Include = true;
        }
        EndDialog(1);
        return __Usual._NIL;
    }

    /// <summary>The included accumulated occurrences; null unless the dialog ended with OK.</summary>
    public virtual __Array Occurrences
    {
        get { return aChecedItems; }
    }
}
