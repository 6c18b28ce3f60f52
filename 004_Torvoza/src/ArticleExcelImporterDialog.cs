/*
 * Imports articles from spreadsheet rows into the article level tree, on top of the level-aware
 * base importer. BeforeImport builds the level tree and item factory and reads the article id
 * sequence, BuildImportAttributes merges the custom level attributes from InitializeAttributes
 * with the manager's attributes, and ImportRow creates and saves one article per row using
 * nCurrentId. AfterImport adds logical optional data in bulk and writes the id sequence back.
 */
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Dialogs;
using Torvoza.Galtenix.Language;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

public class ArticleExcelImporterDialog : ExcelImporterWithLevelsDialog
{
    /// <summary>
    /// Found by BuildImportAttributes and made mandatory; ImportRow reads its DataColInRow to skip
    /// rows whose name cell is empty.
    /// </summary>
    protected SimpleImportAttribute oNameAttribute;

    public ArticleExcelImporterDialog(Vulcan.VO.Window oOwner, Project oProject) : base(oOwner, oProject)
    {
        lEnableMatchedFields = true;
        this.Caption = Language.GetLang("LANG_IMPORT_ARTICLES_FROM_EXCEL");
        cErrMsgUnableToAddLevelBecauseHasItems = Language.GetLang("LANG_ARTICEL_LEVEL_HAS_ARTICLES");
        cNumberOfRowsAffected = Language.GetLang("LANG_ARTICLES_WERE_IMPORTED");
    }
    /// <summary>
    /// Create optional data for importet articles
    /// </summary>
    /// <returns>logical</returns>
    public override bool AfterImport(params __Usual[] a)
    {
        bool result = true;
        //used to set optional data
        if (oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport())
        {
            // For each logical field f1 named by another field f2's disabled_by entries (element 3
            // group, 2 group element, 1 field), each article holding data for f2 gets a true value
            // for f1, unless it already has f1; DISTINCT stops duplicates when several f2 fields
            // point at one f1.
            string sQuery = "INSERT INTO article_data(flag_no, group_no, group_element_no, field_no, logical_data, article_id) " +
                "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.article_id " +
                "FROM article_field f1, article_field f2, article_data d2 " +
                "WHERE f1.type='l' AND f1.flag_no=f2.flag_no " +
                "AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no " +
                "AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no " +
                "AND NOT EXISTS (select * from article_data d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.article_id=d2.article_id)";
            SQLQuery oQuery = new SQLQuery(oProject.Connection, sQuery, (__Array)null);
            result = oQuery.Success;
            oQuery.Close();
        }

        // All three must succeed; because of short-circuiting, _SetCurrentId runs only when the
        // base call and the insert both succeeded.
        return base.AfterImport() && result && _SetCurrentId("article_article_id_seq");
    }

    /// <summary>
    /// Create tree level
    /// </summary>
    /// <returns>logical</returns>
    public override bool BeforeImport(params __Usual[] a)
    {
        ArticleManager oManager = (ArticleManager)oProject.ArticleManager;
        oTopLevel = oManager.BuildLevelTree();

        // Without a level tree no row could be placed, so the import is refused.
        if (Empty(oTopLevel))
            return false;

        oLevelFactory = new ArticleLevelItemFactory(new __Usual(oProject), (EquipmentListType)null);
        
        return _ReadCurrentId("article_article_id_seq");
    }

    /// <summary>
    /// Initialize attributes
    /// </summary>
    /// <returns>array</returns>
    public override __Array BuildImportAttributes(params __Usual[] a)
    {
        __Array result, aManagerAttribs;
        uint i, nAttribs;

        ArticleManager oManager = (ArticleManager)this.oProject.ArticleManager;
        aManagerAttribs = oManager.ImportAttribs();
        nAttribs = ALen(aManagerAttribs);
        
        // The array index is zero-based while i starts at 1, hence i - 1; the loop stops at the
        // first attribute whose symbol is NAME.
        for ( i=1; i<=nAttribs; i++)
        {
            if (IsInstanceOfUsual(aManagerAttribs[(int)i - 1], "SIMPLEIMPORTATTRIBUTE"))
            {
                SimpleImportAttribute oAttrib = (SimpleImportAttribute)__Usual.ToObject(aManagerAttribs[(int)i - 1]);
                if (oAttrib.AssignSymbol == new __Symbol("NAME"))
                {

                    oNameAttribute = oAttrib;
                    oNameAttribute.IsMandatory = true;
                    break;

                }
            }
        }



        oWindowCache = oProject.ArticleTypeWindowCache;
        oFieldDataManager = new ArticleFieldDataManager(oProject);

        cDynDataName = Language.GetLang("LANG_SPESIFICATION");


        // Custom level attributes come first, followed by the manager's attributes.
        result = ArrayMerge(aCustomAttributes, aManagerAttribs);

        return result;
    }

    /// <param name="aRowData">array</param>
    /// <param name="aAttributes">array</param>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        bool lOptionalDataImport = false, lNewObject = false;

        if (!_ReadLevels(aRowData))
        {
            oLogger.LogErr("Error reading levels - aborting");
            return false;
        }

        LevelItem oLevel = oCurrentLevel;

        // Returning true skips this row but lets the import go on, whereas false aborts it.
        if (Empty(oLevel) || Empty(oLevel.ID))
        {
            oLogger.LogErr(Language.GetLang("LANG_LEVEL_NOT_FOUND"));
            return true;
        }

        // Rows without a name are skipped silently and do not advance nCurrentId.
        if (Empty(FromExcelToString(aRowData[oNameAttribute.DataColInRow - 1])))
        {
            return true;
        }

        // Articles are only placed on leaf levels.
        if (oLevel.HasChildren)
        {
            oLogger.LogErr(Language.GetLang("LANG_ARTICEL_LEVEL_HAS_SUB_LEVELS"));
            return true;
        }

        ImportArticle oArticle = new ImportArticle(nCurrentId, oProject, oLevel.ID);

        // If any attribute is dynamic, the field data manager is bound to this article so dynamic
        // attributes write their data into it.
        if (AScan(aAttributes, (__Usual)(Codeblock)new DynamicAttributeBlock()) != 0)
        {
            lOptionalDataImport = true;
            lNewObject = true;
            oFieldDataManager.Item = oArticle;
        }

        uint nAttribs = ALen(aAttributes);
        for (uint i = 1; i <= nAttribs; i++)
        {
            ImportAttribute oAttrib = (ImportAttribute)__Usual.ToObject(aAttributes[(int)i - 1]);

            // At the first dynamic attribute the article is saved once so it exists before its
            // optional data is imported; clearing the flag stops further saves here.
            if (lOptionalDataImport && IsInstanceOfUsual(new __Usual(oAttrib), "DYNAMICIMPORTATTRIBUTE"))
            {
                lOptionalDataImport = false;
                if (!oArticle.Save())
                {
                    oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ARTICLE"));
                    return false;
                }
            }


            if (!oAttrib.ImportData(oArticle, aRowData))
            {
                oLogger.LogErrCol(oAttrib, Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
                return false;
            }
        }

        // Saves again to persist attributes imported after the first save, or the whole article
        // when none is dynamic.
        if (!oArticle.Save())
        {
            oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ARTICLE"));
            return false;
        }

        if (lNewObject)
        {
            // NO_CHANGES is accepted without marking the row; any other result apart from
            // SAVE_SUCCESS aborts.
            SaveResult oRetur = oFieldDataManager.SaveOptimized();
            if (oRetur == SaveResult.SAVE_SUCCESS)
            {
                oLogger.CurrentRowAffected = true;
            }
            else if (oRetur != SaveResult.NO_CHANGES) //save error
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                return false;
            }
        }

        // The id advances only after a fully successful row, so skipped or failed rows use no id.
        nCurrentId++;
        oLogger.IncreaseAffectedRows(1);

        return true;
    }

    protected override void InitializeAttributes (params __Usual[] a)
    {
        // Rebuilt on each call, so the level attributes from LevelNames are the only custom
        // attributes.
        aCustomAttributes = new __Array();
        ArticleManager oManager = (ArticleManager)oProject.ArticleManager;
        _AddLevelAttribs(oManager.LevelNames);
    }

    /// <summary>
    /// One-argument code block for AScan that yields true when its argument is a
    /// DynamicImportAttribute instance.
    /// </summary>
    private sealed class DynamicAttributeBlock : Codeblock
    {
        internal DynamicAttributeBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] a)
        {
            return (__Usual)IsInstanceOf(__Usual.ToObject(Codeblock._BlockArg(a, 0)), "DynamicImportAttribute");
        }
    }
}
