using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The dialog to choose one article (or several, lMultiple) of the catalogue (copy of
/// specifications, the article of existing equipment or of an offered article, report options):
/// the articles matching cWhereCondition (a condition on table article, e.g.
/// "article_permission &lt;= 1") are listed on the SEARCH tab, narrowed by the search text.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleChooseDialog : DBItemChooseDialog
{
    public ArticleChooseDialog(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition) : base(oOwner, oProject, lMultiple)
    {
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE");
        Pointer = new Vulcan.VO.Pointer(5);
        ArticleSearchListWindow oList = new ArticleSearchListWindow(this, oProject, cWhereCondition, lMultiple);
        oSearchWindow = oList;
        oTabControl.AppendTab(new __Symbol("SEARCH"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH"), (Window)oList, 0);
        oTabControl.SelectTab(new __Symbol("SEARCH"));
        oList.Search("");
        Pointer = new Vulcan.VO.Pointer(6);
    }

    /// <summary>
    /// As above, offering only the articles for the equipment list type oListType (those whose
    /// responsibility is one of the list type's responsibilities, all when it has none). lOption is
    /// false in every caller; nothing in them tells what true would change.
    /// </summary>
    public ArticleChooseDialog(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition, EquipmentListType oListType, bool lOption = false) : this(oOwner, oProject, lMultiple, cWhereCondition)
    {
        if (oListType == null)
            return;
        ArticleSearchListWindow oList = (ArticleSearchListWindow)oSearchWindow;
        oList.ListType = oListType;
        oList.Search("");
    }
}

/// <summary>
/// The SEARCH tab of ArticleChooseDialog: the articles matching cWhereCondition whose number or name
/// contain the search text (Enter searches), by number; a double click chooses.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleSearchListWindow : DBRecordListWindow
{
    protected string cWhereCondition;
    protected SearchSingleLineEdit oSearchSLE;

    public ArticleSearchListWindow(Window oOwner, Project oProject, string cWhereCondition, bool lMultiple) : base(new __Usual[] { oOwner, new __Usual(oProject) })
    {
        this.cWhereCondition = cWhereCondition ?? "";
        MultipleSelect = lMultiple;
        oSearchSLE = new SearchSingleLineEdit(new __Usual[] { this, 101, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 300, 22 }) });
        oSearchSLE.Surface.Dock = System.Windows.Forms.DockStyle.Top;
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO"), new __Symbol("ArticleNumber"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 30, __Usual._NIL, 1);
        BuildListView();
    }

    /// <summary>Lists the articles whose number or name contain cText.</summary>
    [ClipperCallingConvention(new string[] { "cText" })]
    public virtual __Usual Search(params __Usual[] a)
    {
        string cText = a != null && a.Length > 0 ? Functions.AsString(a[0]).Trim() : "";
        string cLike = "%" + cText + "%";
        string cSelect = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE (a.article_func_no ILIKE ? OR a.name ILIKE ?)";
        if (!Functions.Empty(cWhereCondition))
            cSelect += " AND " + cWhereCondition;
        __Array aParams = new __Array(new __Usual[] { cLike, cLike });
        if (oListType != null)
        {
            cSelect += " AND ((SELECT count(*) FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id = ?) = 0 OR a.responsibility IN (SELECT responsibility FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id = ?))";
            Functions.AAdd(aParams, oListType.Id);
            Functions.AAdd(aParams, oListType.Id);
        }
        DeleteAll();
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cSelect + " ORDER BY a.article_func_no, a.name", aParams);
        while (oQuery.Success && !oQuery.EOF)
        {
            Add(new Article(oQuery.FieldGetIntByName("article_id"), oProject, oQuery, true));
            oQuery.Skip(1);
        }
        oQuery.Close();
        return __Usual._NIL;
    }

    /// <summary>A double click chooses the article (OK of the dialog).</summary>
    public override void DoOpen(DBRecord oItem)
    {
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "OKBUTTON"))
            Functions.Send(this.Owner, new __Symbol("OKBUTTON"));
    }

    protected EquipmentListType oListType;

    /// <summary>The equipment list type whose articles are offered (null: no such limit).</summary>
    public virtual EquipmentListType ListType
    {
        get { return oListType; }
        set { oListType = value; }
    }
}
