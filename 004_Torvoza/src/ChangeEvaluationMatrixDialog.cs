/*
 * Edits the weighted evaluation criteria of one tender article, stored as rows of
 * tender_article_evaluation_matrix_criteria keyed by tender_id and article_id. InitializeSettings
 * takes the passed item as the TenderArticle and sets the table, columns, row filter and buttons
 * that the inherited editor works from. Add inserts one row, while Copy and CopyStandard fill this
 * article's matrix through database functions and then refresh the list. CopyTo pushes this matrix
 * to chosen articles of the same tender. EndDialog checks that the weights add up to at least 1
 * before it lets the dialog close.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Functions = Library.Functions;


public class ChangeEvaluationMatrixDialog : TableEditorDialog
{
    /// <summary>
    /// Set in InitializeSettings; every query here reads its ID and Tender.ID, so it must be set
    /// before any button action runs.
    /// </summary>
    protected TenderArticle oTA;

    public ChangeEvaluationMatrixDialog(Window oOwner, Project oProject, DBItem oItem) : base(new __Usual(oOwner), new __Usual(oProject), new __Usual(oItem))
    {
    }
    [ClipperCallingConvention]
    public override void Add(params __Usual[] a)
    {
        DynamicGUIDialog oDialog;
        SQLQuery oQ;
        string cFields = "";
        // The input form is built from the column names, the C/N types and the pixel widths set in
        // InitializeSettings.
        oDialog = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_ADD"), this.aListViewColumNames, this.aColumnTypes, (__Array)null, true, this.aColumnWidth);
        oDialog.Show();
        // Only a result of 1 writes a row; any other result leaves the table untouched.
        if ((int)oDialog.Result == 1)
        {
            cFields = " (";
            uint i;
            // All fields but the last get a trailing comma, and the last is joined after the loop.
            // With fields criteria and weight this yields " (criteria, weight, tender_id,
            // article_id) VALUES (?, ?,?,?)", which has four placeholders for four columns.
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - 1; i++)
            {
                cFields = (string) (__Usual) (cFields + (this.aListViewColumFields[(int) i - 1] + (__Usual) ", "));
            }
            cFields = (string) (__Usual) (cFields + (this.aListViewColumFields[(int) i - 1] + (__Usual) ", tender_id, article_id) VALUES ("));
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(this.aListViewColumFields) - 1; i++)
            {
                cFields += (String) "?, ";
            }
            cFields += (string) "?,?,?)";
            // The dialog values come in field order, so the tender id and then the article id are
            // appended to match the tail of the column list.
            __Array oValues = oDialog.Values;
            VulcanRTFuncs.Functions.AAdd(oValues, (__Usual) oTA.Tender.ID);
            VulcanRTFuncs.Functions.AAdd(oValues, (__Usual) oTA.ID);
            oQ = new SQLQuery(this.oProject.Connection,"INSERT INTO " + this.cTableName + cFields, oValues);
            oQ.Close();
            this.RefreshListView();
        }
    }
    [ClipperCallingConvention]
    public override void Copy(params __Usual[] a)
    {
        ListSelectorDialog oDialog;
        // Only tender articles that already own at least one criterion row are offered as sources,
        // sorted by tender name and then article number.
        SQLQuery oQ = new SQLQuery(this.oProject.Connection,"SELECT t.name as tender_name, ta.name, a.article_func_no, ta.tender_id, ta.article_id FROM tender_article ta, tender t, article a WHERE ta.tender_id=t.tender_id AND ta.article_id=a.article_id AND EXISTS (SELECT * FROM tender_article_evaluation_matrix_criteria e WHERE ta.tender_id=e.tender_id AND ta.article_id=e.article_id) ORDER BY t.name, a.article_func_no;");
        if (oQ.Success)
        {
            oDialog = new ListSelectorDialog(this, new __Usual(this.oProject));
            // tender_id and article_id get empty headers and zero width, so they stay hidden but
            // can still be read from the selected item below.
            oDialog.ListViewColumFields = (__Array) new __Usual[5]
            {
                "tender_name",
                "article_func_no",
                "name",
                "tender_id",
                "article_id"
            };
            oDialog.ListViewColumNames = (__Array) new __Usual[5]
            {
                Language.GetLang("LANG_TENDER"),
                Language.GetLang("LANG_ARTICLE_NO"),
                Language.GetLang("LANG_NAME"),
                "",
                ""
            };
            oDialog.ListViewColumWidth = (__Array) new __Usual[5]
            {
                10,
                8,
                10,
                0,
                0
            };
            oDialog.BuildListView();
            oDialog.FillListView((cSQLSelect)oQ);
            oQ.Close();
            ((ResizableDialog) oDialog).Show((__Usual) 3);
        }
        else
        {
            // On a failed query no list is shown and nothing is copied.
            oQ.Close();
            return;
        }
        if ((int) oDialog.Result == 1)
        {
            ListViewItem oLVI = oDialog.GetSelectedItem;
            if (!VulcanRTFuncs.Functions.Empty((__Usual) oLVI))
            {
                // The selected article and tender are passed first as the source, and this article
                // and tender follow as the target. CopyTo uses the same order with the current
                // article as the source.
                oQ = new SQLQuery(this.oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new __Array(new __Usual[4]
                {
                    oLVI.GetValue((__Usual) new __Symbol("ARTICLE_ID")),
                    oLVI.GetValue((__Usual) new __Symbol("TENDER_ID")),
                    (__Usual) oTA.ID,
                    (__Usual) oTA.Tender.ID
                }));
                oQ.Close();
                this.RefreshListView();              
            }
        }
    }
    [ClipperCallingConvention]
    public override void CopyStandard(params __Usual[] a)
    {
        // Copies the standard matrix into this article. The list is refreshed only when the query
        // reports success.
        SQLQuery oQ = new SQLQuery(this.oProject.Connection, "SELECT copy_standard_evaluation_matrix(?,?)", new __Array(new __Usual[2]
        { 
            (__Usual)this.oTA.ID,
            (__Usual)this.oTA.Tender.ID
        }));
        if (oQ.Success)
            this.RefreshListView();
        oQ.Close();
    }
    [ClipperCallingConvention]
    public override void CopyTo(params __Usual[] a)
    {
        // Offers the other articles of the same tender as targets, because the current article is
        // excluded by its id.
        SQLQuery oQ = new SQLQuery(this.oProject.Connection, "SELECT article_func_no, ta.name, ta.article_id FROM tender_article ta join article using (article_id) "
            + "WHERE ta.tender_id=? AND article_id != ?", new __Array(new __Usual[2] { (__Usual) this.oTA.Tender.ID, (__Usual) this.oTA.ID }));
        if (!oQ.Success)
            oQ.Close();
        else
        {
            ListSelectorDialog oDialog = new ListSelectorDialog(this, new __Usual(this.oProject), (__Usual) 300, (__Usual) 400);
            oDialog.Caption = Language.GetLang("LANG_REPORT_TENDER_ARTICLES");
            // Check boxes let several target articles be chosen in one pass.
            oDialog.CheckBoxes = true;
            oDialog.ListViewColumFields = (__Array) new __Usual[3]
            {
        "article_func_no",
        "name",
        "article_id"
            };
            oDialog.ListViewColumNames = (__Array) new __Usual[3]
            {
        Language.GetLang("LANG_ARTICLE_NO"),
        Language.GetLang("LANG_NAME"),
        ""
            };
            oDialog.ListViewColumWidth = (__Array) new __Usual[3]
            {
        10,
        15,
        0
            };
            oDialog.BuildListView();
            oDialog.FillListView((cSQLSelect) oQ);
            oQ.Close();
            ((ResizableDialog) oDialog).Show((__Usual) 3);
            if ((int) oDialog.Result == 1)
            {
                // The ids come back as strings and are converted with Val. A value whose number is
                // empty (zero) is skipped, not sent.
                __Array aArticleIds = oDialog.GetSelectedValues(new __Symbol("ARTICLE_ID"));
                uint iVal = VulcanRTFuncs.Functions.ALen(aArticleIds);
                for (uint i = 1; i <= iVal; ++i)
                {
                    if (!VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.Val((string) aArticleIds[(int) i - 1])))
                    {
                        // The current article is the source and each checked article is the
                        // target. Both sit in the same tender, so the tender id is passed twice.
                        // The current list does not change, so it is not refreshed.
                        oQ = new SQLQuery(this.oProject.Connection, "SELECT copy_evaluation_matrix(?,?,?,?)", new __Array(new __Usual[4]
                        {
                            (__Usual) oTA.ID,
                            (__Usual) oTA.Tender.ID,
                            VulcanRTFuncs.Functions.Val((string) aArticleIds[(int) i - 1]),
                            (__Usual) oTA.Tender.ID
                        }));
                        oQ.Close();
                    }
                }
            }
        }
    }
    [ClipperCallingConvention]
    public override __Usual EndDialog(params __Usual[] a)
    {
        __Usual oEndDialogResult = default(__Usual);
        // The smallest total weight that is accepted without a prompt.
        int iMatrixWeight = 1;
        if (a != (__Usual[])null && a.Length > 0)
        {
            oEndDialogResult = a[0];
        }
        // Sums the weights of this article's criteria. With no rows the sum is empty, and that
        // case is treated like a too-low total.
        SQLQuery oQ = new SQLQuery(this.oProject.Connection, "SELECT sum(weight) FROM tender_article_evaluation_matrix_criteria WHERE article_id=? AND tender_id=?", new __Array(new __Usual[2]
        {
            (__Usual) this.oTA.ID,
            (__Usual) this.oTA.Tender.ID
        }));
        if (oQ.Success)
        {
            // For example, weights 0.3 and 0.5 sum to 0.8, which is below 1, so the user is asked
            // to confirm. Answering no returns without closing. A total above 1 is not questioned,
            // and when the query fails the dialog closes unchecked.
            if (VulcanRTFuncs.Functions.Empty(((cSQLSelect) oQ).FieldGet(1)) || ((cSQLSelect) oQ).FieldGetDecimal(1) < (Decimal) iMatrixWeight)
            {
                if (!Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_ERROR_EVALUTION_WEIGHT_TO_LOW"), this))
                    return __Usual._NIL;
            }
        }
        // Passes the caller's first argument, or NIL if none was given, on to the base close.
        base.EndDialog(new __Usual[1]
        {
      oEndDialogResult
        });
        return __Usual._NIL;
    }
    protected override void InitializeSettings(DBItem oItem)
    {
        // The editor only works on a TenderArticle, because the item's ID and Tender.ID build
        // every query.
        this.oTA = (TenderArticle) oItem;
        this.cTableName = "tender_article_evaluation_matrix_criteria";
        this.aListViewColumFields = (__Array) new __Usual[2]
        {
      "criteria",
      "weight"
        };
        this.aListViewColumNames = (__Array) new __Usual[2]
        {
      Language.GetLang("LANG_CRITERIA"),
      Language.GetLang("LANG_WEIGHT")
        };
        this.aListViewColumWidth = (__Array) new __Usual[2]{ 15, 10 };
        this.aListViewColumType = (__Array) new __Usual[3]
        {
      "",
      "N",
      ""
        };
        // Input types for the add form: C makes criteria a character field and N makes weight
        // numeric.
        this.aColumnTypes = (__Array) new __Usual[2]{ "C", "N" };
        // Despite its name, this holds the WHERE clause that limits the listed rows to this tender
        // and article. The ids are written in as text.
        this.cOrderField = " WHERE tender_id=" + VulcanRTFuncs.Functions.AsString((__Usual) this.oTA.Tender.ID) + " AND article_id=" + VulcanRTFuncs.Functions.AsString((__Usual) this.oTA.ID) + "";
        this.aColumnWidth = (__Array) new __Usual[2]{ 250, 50 };
        // Each entry pairs an action symbol with its caption. ADD, COPYSTANDARD, COPYTO, COPY and
        // ENDDIALOG match the methods of this class.
        this.aButtons = (__Array) new __Usual[7]
        {
            (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("ADD"), (__Usual) Language.GetLang("LANG_NEW") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("REMOVE"), (__Usual) Language.GetLang("LANG_DELETE") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("PROPERTIES"), (__Usual) Language.GetLang("LANG_EDIT") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("COPYSTANDARD"), (__Usual) Language.GetLang("LANG_COPY_FROM_STANDARD") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("COPYTO"), (__Usual) Language.GetLang("LANG_COPY_TO") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("COPY"), (__Usual) Language.GetLang("LANG_COPY_FROM_ARTICLE") }),
           (__Usual) new __Array(new __Usual[2] { (__Usual) new __Symbol("ENDDIALOG"), (__Usual) Language.GetLang("LANG_CLOSE") })
        };
    }
}
