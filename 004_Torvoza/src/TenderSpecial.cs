/*
 * Shows tender articles in list windows backed by database records and opens the matching article,
 * specification and view windows for the selected row. The main tender list holds accumulated
 * occurrences, so an updated article is first mapped to the occurrence that wraps it. Its context
 * menu items are enabled by selection count and the tender's Locked flag, and a subgroup submenu
 * toggles a filter on the tender and reloads the list. The offered-articles overview builds its
 * columns from one database function, then loads rows from a second function using those columns.
 * The option dialog reloads that overview after any button click.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

public class TenderMainAOWin : TenderAOWin
{
    /// <summary>
    /// Article records are swapped for the occurrence whose TenderArticle.PlannedArticle is that
    /// same object, so the base class updates the occurrence row. If no occurrence matches, a debug
    /// message is written and the base update is skipped. Other records pass through unchanged.
    /// </summary>
    public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
    {
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "ARTICLE"))
        {
            uint i;
            uint iLen = VulcanRTFuncs.Functions.ALen(aItems);
            TenderOccurrenceAccumulated oResult = null;
            object result;
            bool p = false;
            // The counter is 1-based but the element index is i - 1. With iLen 3, indexes 0, 1 and
            // 2 are checked. An empty aItems skips the loop and leaves p false.
            for (i = 1; i <= iLen; i++)
            {
                oResult = (TenderOccurrenceAccumulated)__Usual.ToObject(aItems.__GetElement((int)i - 1));
                result = oResult.TenderArticle.PlannedArticle;
                // This compares object references, not field values.
                if (result == (object)oItem)
                {
                    p = true;
                    break;
                }
            }
            if( p == false )
            {
                Library.Functions.DebugOutput((__Usual)"Offered article not found");
                return;
            } else
            {
                oItem = oResult;
            }
        }
        base._UpdateItem(oItem, sAction);
    }

    /// <summary>
    /// With no record passed, the selected record is used. The method returns silently if there is
    /// neither.
    /// </summary>
    public override void DoOpen(DBRecord oItem)
    {
        if (VulcanRTFuncs.Functions.Empty(oItem))
        oItem = GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(oItem) == true) return;

        // The cast assumes every row is an accumulated occurrence. The view window gets the
        // occurrence's Item, and ListWindow is set so it can refer back to this list.
        TenderOccurrenceAccumulated tenderOcc = (TenderOccurrenceAccumulated)oItem;
        TenderArticleViewWindow w = new TenderArticleViewWindow(oProject.ShellWindow, new __Usual(oProject), new __Usual(tenderOcc.Item));
        w.ListWindow = this;
        w.Show();
    }

    /// <summary>
    /// Opens the planned article behind the selected occurrence. Nothing happens when no row is
    /// selected.
    /// </summary>
    public virtual void ArticleMenuOpenArticle(params __Usual[] a) {
        ArticleManager ArticleManager = (ArticleManager)oProject.ArticleManager;
        TenderArticle oArticle;
        TenderOccurrenceAccumulated occurrence;
        DBRecord record = this.GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(record))
            return;
        else{
            occurrence = (TenderOccurrenceAccumulated)record;
            oArticle = occurrence.TenderArticle;
        }

        ArticleManager.OpenArticle(oArticle.PlannedArticle, this);
    }

    /// <summary>
    /// The specification window is loaded with the occurrence's tender article first and only then
    /// set read-only.
    /// </summary>
    public virtual void OpenTenderArticleSpesification(params __Usual[] a) {
        TenderArticleSpesificationWindow window = null;
        TenderOccurrenceAccumulated oItem = (TenderOccurrenceAccumulated)this.GetSelectedDBRecord();
        if (VulcanRTFuncs.Functions.Empty(oItem)) return;
        DBItem oArticle = oItem.TenderArticle;

        window = new TenderArticleSpesificationWindow(oProject.ShellWindow, oProject);
        window.ListWindow = this;
        window.Load(oArticle, false, true);
        window.SetReadOnly(true);
        window.Show();
    }

    /// <summary>
    /// Passing null makes DoOpen fall back to the selected row.
    /// </summary>
    public virtual void OpenTenderArticle(params __Usual[] a) {

        DoOpen((DBRecord)null);

    }

    /// <summary>
    /// The export runs only when the window's item is a Tender.
    /// </summary>
    public virtual void ExportArticlesToExcel(params __Usual[] a) {
        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(this.oItem), "TENDER")) return;
        PurchaseExcelExportImportManager oExcelExportImportMan = new PurchaseExcelExportImportManager(new __Usual(oProject));
        oExcelExportImportMan.ExportTenderArticles((Tender)this.oItem);
    }

    /// <summary>
    /// The context menu is built from eight array entries, including two -1 entries, and 1198 is
    /// made the default. The subgroup submenu is appended at position 3 and enabled by looking up
    /// its translated title. Both calls must use the same language key.
    /// </summary>
    public TenderMainAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base( oOwner, oProject, oListType){
        this.oListView.ContextMenu = new ContextMenu(new __Usual[] { new __Array(new __Usual[] { (__Usual)1198, (__Usual)1199, (__Usual)1069, (__Usual)(-1), (__Usual)1207, (__Usual)1151, (__Usual)(-1), (__Usual)1265 }), oProject, (__Usual)4 });
        VulcanRTFuncs.Functions.Send(new __Usual[] { this.oListView.ContextMenu, new __Symbol("SETDEFAULT"), (__Usual)1198 });
        VulcanRTFuncs.Functions.Send(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), new __Symbol("APPENDITEM"), new TenderSubgroupMenu(new __Usual[] { oProject, 4 }), 3, (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ONLY_SUBGROUP") });
        VulcanRTFuncs.Functions.Send(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), new __Symbol("ENABLESUBMENU"), (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ONLY_SUBGROUP"), true });
    }

    /// <summary>
    /// The row text is the ArticleNumber of the occurrence's Item. The cast assumes Item is an
    /// Article.
    /// </summary>
    public override __Usual GetListItemDesc(params __Usual[] a) {
        __Usual desc;
        __Usual oItem = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        __Usual cDefaultName = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
        TenderOccurrenceAccumulated occurrence = (TenderOccurrenceAccumulated)__Usual.ToObject(oItem);
        Article oArticle = (Article)occurrence.Item;
        desc = new __Usual(new DBRecordListItemDesc(new __Usual[] { oArticle.ArticleNumber, new __Usual(oArticle) }));
        return desc;
    }

    /// <summary>
    /// A FILTERINSUBGROUP event toggles the tender's subgroup filter, reloads the list and sends
    /// UPDATE to the owner's owner. Every event, including this one, is then passed on to the base
    /// class.
    /// </summary>
    public override __Usual MenuCommand(params __Usual[] a) {
        __Usual r;
        __Usual oEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        __Usual oHyperLabel = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym") == (__Usual)new __Symbol("FILTERINSUBGROUP"))
        {
            HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(oHyperLabel);
            Tender oi = (Tender)oItem;
            // Reference comparison makes choosing the same group twice clear the filter. For
            // example, picking group A sets A, and picking A again sets null.
            if( (object)oi.SubGroupFilter == oHL.Cargo )
            {
                oi.SubGroupFilter = null;
            } else
            {
                oi.SubGroupFilter = (TenderGroup)oHL.Cargo;
            }
            this.Load(oi, true);
            VulcanRTFuncs.Functions.Send(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "Owner"), new __Symbol("NOTIFY"), new __Symbol("UPDATE"), new __Usual(oItem) });
        }
        r = (__Usual)base.MenuCommand(new __Usual[] { oEvent });
        return r;
    }

    /// <summary>
    /// 1265 is always enabled. With no selection, 1198, 1199, 1069 and 1142 are disabled, 1151 is
    /// disabled, and 1207 is enabled only for an unlocked tender. With a selection, those four are
    /// enabled, and 1151 and 1207 are enabled or disabled together by the lock.
    /// </summary>
    public override __Usual MenuInit(params __Usual[] a) {
        __Usual r;
        __Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        _Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
        Tender oi = (Tender)this.oItem;
        oMenu.EnableItem(new __Usual[] { (__Usual)1265 });
        if (this.SelectedCount == 0)
        {
            oMenu.DisableItem(new __Usual[] { (__Usual)1198 });
            oMenu.DisableItem(new __Usual[] { (__Usual)1199 });
            oMenu.DisableItem(new __Usual[] { (__Usual)1069 });
            oMenu.DisableItem(new __Usual[] { (__Usual)1142 });
            if (oi.Locked)
            {
                oMenu.DisableItem(new __Usual[] { (__Usual)1207 });
                oMenu.DisableItem(new __Usual[] { (__Usual)1151 });
            }
            else
            {
                oMenu.EnableItem(new __Usual[] { (__Usual)1207 });
                oMenu.DisableItem(new __Usual[] { (__Usual)1151 });
            }
        }
        else
        {
            oMenu.EnableItem(new __Usual[] { (__Usual)1069 });
            oMenu.EnableItem(new __Usual[] { (__Usual)1198 });
            oMenu.EnableItem(new __Usual[] { (__Usual)1199 });
            oMenu.EnableItem(new __Usual[] { (__Usual)1142 });
            if (!oi.Locked)
            {
                oMenu.EnableItem(new __Usual[] { (__Usual)1151 });
                oMenu.EnableItem(new __Usual[] { (__Usual)1207 });
            } else
            {
                oMenu.DisableItem(new __Usual[] { (__Usual)1207 });
                oMenu.DisableItem(new __Usual[] { (__Usual)1151 });
            }
        }
        // The subgroup submenu is rebuilt from the current tender each time the menu opens.
        // Pointer is set to 5 before the rebuild and to 6 after it.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "TENDERSUBGROUPMENU"))
        {
            TenderSubgroupMenu oH = (TenderSubgroupMenu)oMenu;
            this.Pointer = (__Usual)new Pointer(new __Usual[] { 5 });
            oH.RebuildFromArray(oi);
            this.Pointer = (__Usual)new Pointer(new __Usual[] { 6 });
        }
        r = __Usual._NIL;
        return r;
    }

}

public partial class TenderOfferedArticlesOptionOverviewWindow : DialogWindow
{

    /// <summary>
    /// The list to reload after a button click. When it is empty, no reload happens.
    /// </summary>
    protected TenderOfferedArticlesOverviewWindow oListWin;

    public RadioButtonGroup oRBG;

    /// <summary>
    /// The base handler runs first. Any non-empty click event then reloads the whole list.
    /// </summary>
    public override __Usual ButtonClick(params __Usual[] a) {
        __Usual r;
        __Usual oCE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        base.ButtonClick(new __Usual[] { oCE });
        if (VulcanRTFuncs.Functions.Empty(oCE) || VulcanRTFuncs.Functions.Empty(oListWin))
        {
            r = __Usual._NIL;
        }
        else
        {
            oListWin.Reload();
            r = __Usual._NIL;
        }

        return r;
    }
}

public partial class TenderOfferedArticlesOverviewWindow : ListWindow
{
    /// <summary>
    /// The tender last passed to Load. Reload uses it again.
    /// </summary>
    protected Tender oTender;

    protected Project oProject;

    protected TenderOfferedArticlesOptionOverviewWindow oOption;

    /// <summary>
    /// Forces a full reload of the stored tender with the current option settings.
    /// </summary>
    public virtual void Reload(params __Usual[] a) {
        Load(oTender, true);
    }

    /// <summary>
    /// Runs two queries. The first returns one row per column, filling the four parallel column
    /// arrays and building a column definition list. The second query's result shape is declared
    /// with that list. Returns false if either query fails.
    /// </summary>
    public virtual bool Load(DBItem oItem, bool lForceReload) {
        SQLQuery oQuery;
        string cFilter = "";
        string cCols = "";
        int i = 1;
        __Array ap;
        string cSQL = "";
        // The tender is stored before any query runs, so it stays set even when loading fails.
        oTender = (Tender)oItem;
        DeleteAllColumns();
        // The filter becomes "sum" only when the selected radio text equals the translated option.
        // Otherwise an empty string is sent.
        if(oOption.oRBG.TextValue == Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_ONLY_PRICE_X_QUANTITY"))
        {
            cFilter = "sum";
        }

        oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM get_flat_offered_articles_for_tender_columns(?, ?)", new __Array(new __Usual[] { (__Usual)oTender.ID, (__Usual)cFilter }), false);
        if (oQuery.Success == false)
        {
            oQuery.Close();
            return false;
        }

        // The arrays are recreated so that repeated loads do not add columns on top of the
        // previous ones.
        aListViewColumFields = new __Array(new __Usual[] { });
        aListViewColumNames = new __Array(new __Usual[] { });
        aListViewColumWidth = new __Array(new __Usual[] { });
        aListViewColumType = new __Array(new __Usual[] { });
        cCols = " as t(";
        while (oQuery.EOF == false)
        {
            VulcanRTFuncs.Functions.AAdd(aListViewColumFields, (__Usual)Library.Functions.FromDBToString(oQuery.FieldGetByName("db_name")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumNames, (__Usual)Library.Functions.FromDBToString(oQuery.FieldGetByName("name")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, (__Usual)Library.Functions.FromDBToInt(oQuery.FieldGetByName("col_width")));
            VulcanRTFuncs.Functions.AAdd(aListViewColumType, (__Usual)Library.Functions.FromDBToString(oQuery.FieldGetByName("data_type")));
            // i counts rows so a comma goes before every name except the first.
            if (i > 1)
                cCols += ", ";
            cCols += Library.Functions.FromDBToString(oQuery.FieldGetByName("db_name"));
            // C maps to text, N to int4 and anything else to numeric. For example, rows (a, C) and
            // (b, N) give " as t(a text, b int4)".
            if (Library.Functions.FromDBToString(oQuery.FieldGetByName("data_type")) == "C") cCols += " text";
            else if (Library.Functions.FromDBToString(oQuery.FieldGetByName("data_type")) == "N") cCols += " int4";
            else cCols += " numeric";

            oQuery.Skip(1);
            i++;
        }
            
        cCols += ")";

        oQuery.Close();

        // The list view is built from the new arrays before any data rows are filled.
        BuildListView();

        cSQL = "SELECT * FROM get_flat_offered_articles_for_tender(?,?) " + cCols;
        ap = new __Array(new __Usual[] { (__Usual)oTender.ID, (__Usual)cFilter });
        // The subgroup ID is added after the tender ID and filter, matching the order of the three
        // placeholders in the SQL.
        if (VulcanRTFuncs.Functions.Empty(oTender.SubGroupFilter) == false)
        {
            cSQL += " WHERE article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
            VulcanRTFuncs.Functions.AAdd(ap, (__Usual)oTender.SubGroupFilter.ID);
        }

        oQuery = new SQLQuery(oProject.Connection, cSQL, ap, false);
        if (oQuery.Success == false)
        {
            oQuery.Close();
            return false;
        }

        // The rows are filled from the open query, which is closed afterwards.
        FillListView(new __Usual[] { new __Usual(oQuery), true });
        oQuery.Close();
        return true;
    }
}
