using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The list of articles in the articles module (ArticleViewWindow): one row per article (or IFC
/// element type) — a level's articles, a search's or an advanced search's; the article window
/// steps through it and writes a saved article's row again (UpdateSelectedItems). A new
/// selection, its menu's MenuInit and the commands it has no method for go to the module window.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleListWindow : DBRecordListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ArticleListWindow(params __Usual[] a) : base(a)
    {
        MultipleSelect = true;
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO"), new __Symbol("ArticleNumber"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 30, __Usual._NIL, 1);
        // the article columns an IFC element type has not (ShowExtraCols)
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY"), new __Symbol("Responsibility"), 10, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGETGROUP"), new __Symbol("BudgetGroup"), 10, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE"), new __Symbol("Price"), 10, "N", 1);
        oProperties.lEnableDelete = true;
        BuildListView();
    }

    /// <summary>The occurrence list shows the purchase data of the occurrences too (the article module copies it to its occurrence window).</summary>
    public bool lAddPurchaseInfo;

    // the query of the articles with the columns Article loads from (ArticleItemFactory's)
    private const string cArticleSelect = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code";

    /// <summary>Lists the articles of the query (ordered by number); the list stays as it was when the query fails.</summary>
    protected virtual void _FillFromQuery(string cQuery, __Array aParams)
    {
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery + " ORDER BY a.article_func_no, a.name", aParams);
        if (oQuery.Success)
        {
            __Array aArticles = new __Array();
            while (!oQuery.EOF)
            {
                Functions.AAdd(aArticles, new Article(oQuery.FieldGetIntByName("article_id"), oProject, oQuery, true));
                oQuery.Skip(1);
            }
            Items = aArticles;
        }
        oQuery.Close();
        _UpdateCountInOwner();
    }

    /// <summary>The number of listed articles in the owner's status bar (NOARTICLES).</summary>
    protected virtual void _UpdateCountInOwner()
    {
        AppWindow oOwner = __Usual.ToObject(this.Owner) as AppWindow;
        if (oOwner != null && oOwner.StatusBar != null)
            oOwner.StatusBar.SetText(Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT_ARTICLES") + " " + Functions.AsString(oListView.ItemCount), new __Symbol("NOARTICLES"));
    }

    /// <summary>Lists the articles of the level (not those of the levels below it).</summary>
    public virtual void FillFromArticleLevel(ArticleLevel oLevel)
    {
        if (oLevel == null)
            return;
        _FillFromQuery(cArticleSelect + " WHERE a.level_id = ?", new __Array(new __Usual[] { oLevel.ID }));
    }

    /// <summary>Lists the articles whose number or name contain cSearch (any case).</summary>
    public virtual void Search(string cSearch)
    {
        string cLike = "%" + (cSearch ?? "").Trim() + "%";
        _FillFromQuery(cArticleSelect + " WHERE (a.article_func_no ILIKE ? OR a.name ILIKE ?)", new __Array(new __Usual[] { cLike, cLike }));
    }

    /// <summary>
    /// Lists the articles of an advanced search: oRes (a saved search) or, when null, the one the
    /// user makes in the article search window. Returns the search; null when the user cancelled.
    /// </summary>
    public virtual SearchViewWindowResult _SearchAdvanced(SearchViewWindowResult oRes)
    {
        if (oRes == null)
            oRes = ((ArticleManager)oProject.ArticleManager).GetAdvancedSearch();
        if (oRes == null)
            return null;
        __Array aParams = new __Array();
        string cQuery = cArticleSelect + oRes.FromPart;
        Library.Functions.AAppend(aParams, oRes.FromParams);
        cQuery += oRes.LeftFromPart;
        Library.Functions.AAppend(aParams, oRes.LeftFromParams);
        if (!Functions.Empty(oRes.WherePart))
        {
            cQuery += " WHERE " + oRes.WherePart;
            Library.Functions.AAppend(aParams, oRes.WhereParams);
        }
        _FillFromQuery(cQuery, aParams);
        return oRes;
    }

    /// <summary>Shows the article columns (lists of articles) or only number and name (lists of IFC element types).</summary>
    public virtual void ShowExtraCols(bool lShow)
    {
        uint nColumns = Functions.ALen(aColumns);
        for (uint n = 3; n <= nColumns; n++)
            ((DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1))).IncludeOption = lShow ? 1 : 0;
        BuildListView();
    }

    /// <summary>The selected article; null when none (or the selected row is no article).</summary>
    public virtual Article GetSelectedArticle()
    {
        return GetSelectedDBRecord() as Article;
    }

    /// <summary>The selected articles (rows of other records left out).</summary>
    public virtual __Array GetSelectedArticles()
    {
        __Array aArticles = new __Array();
        foreach (__Usual uRecord in GetSelectedDBRecords())
        {
            if (__Usual.ToObject(uRecord) is Article)
                Functions.AAdd(aArticles, uRecord);
        }
        return aArticles;
    }

    /// <summary>Selects the row of the article (the same article id) alone.</summary>
    public virtual void ChangeSelectionTo(Article oArticle)
    {
        if (oArticle == null)
            return;
        for (int i = 1; i <= oListView.ItemCount; i++)
        {
            ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
            Article oRow = oLVI == null ? null : GetDBRecord(oLVI) as Article;
            if (oRow != null && oRow.ID == oArticle.ID)
            {
                SelectDbRecord(oRow);
                return;
            }
        }
    }

    /// <summary>A new selection goes to the module window (its occurrence and sub-article panes, the 3D viewer).</summary>
    [ClipperCallingConvention(new string[] { "oListViewSelectionEvent" })]
    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        base.ListViewSelectionChanged(a);
        SplitWindowWithIfcPane oViewWindow = __Usual.ToObject(this.Owner) as SplitWindowWithIfcPane;
        if (oViewWindow != null)
            oViewWindow.SelectedObjectsChanged(GetSelectedDBRecords(), new __Array(), this, System.Drawing.Color.Empty);
        return __Usual._NIL;
    }

    /// <summary>Before the list's menu (an ArticleMenu) opens, the module window's MenuInit enables its items.</summary>
    [ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        if (oOwner != null)
            oOwner.MenuInit(a);
        return base.MenuInit(a);
    }

    /// <summary>A command of the list's menu the list has no method for goes to the module window's MenuCommand (e.g. its equipment list type items: AddToRoom).</summary>
    [ClipperCallingConvention(new string[] { "oMenuCommandEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        MenuCommandEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as MenuCommandEvent : null;
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        if (oEvent != null && oOwner != null && !Functions.IsMethod(this, oEvent.NameSym.ToString()))
            return oOwner.MenuCommand(a);
        return base.MenuCommand(a);
    }
}
