/*
 * Updates existing articles from spreadsheet rows. Each row's article is identified by its article
 * number, name or BIM ID, as chosen in a combo box that the dialog adds to its settings.
 * Validation reads that choice and loads every article into a map keyed by the chosen value,
 * setting aside keys shared by several articles. ImportRow then resolves each row through these
 * maps, applies each import attribute, saves the article and its specification field data, and
 * counts changed rows. After import, one SQL statement adds derived logical field rows, and users
 * restricted to certain specification flags see only their allowed dynamic attributes and can edit
 * only the chosen identification column.
 */
using System;
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public  class ArticleExcelUpdaterDialog : ExcelUpdaterDialog{
    /// <summary>
    /// Articles keyed by the selected identifier value; for a key shared by several articles it
    /// holds the first one in article_func_no order. LoadArticleMaps rebuilds it.
    /// </summary>
    private System.Collections.Generic.Dictionary<string,Torvoza.Galtenix.Classes.Article> oAllArticles;

    private  GUIElementComboBox oArticleOptions;

    /// <summary>
    /// Keys that occur on more than one article, mapped to the second article seen with that key;
    /// ImportRow refuses rows whose identifier is in here.
    /// </summary>
    private  System.Collections.Generic.Dictionary<string,Torvoza.Galtenix.Classes.Article> oDuplicateArticles;

    /// <summary>
    /// The three option labels serve both as combo items and as the attribute names passed to
    /// GetImportAttribute, SetMandatoryAttributeStatus and SetAttributeControlsReadOnly.
    /// </summary>
    private  string OPTION_ARTICLE_BIM_ID = Language.Language.GetLang("LANG_BIM_ID");

    private  string OPTION_ARTICLE_NAME = Language.Language.GetLang("LANG_NAME");

    private  string OPTION_ARTICLE_NUMBER = Language.Language.GetLang("LANG_ARTICLE_NO");

    /// <summary>
    /// Compared with AssignSymbol in BuildImportAttributes to pick out the name and BIM ID
    /// attributes for restricted users.
    /// </summary>
    private  __Symbol SYMBOL_ARTICLE_BIM_ID = new __Symbol("_BIMID");

    private  __Symbol SYMBOL_ARTICLE_NAME = new __Symbol("NAME");

    private  __Symbol SYMBOL_ARTICLE_NUMBER = new __Symbol("ARTICLENUMBER");

    /// <summary>
    /// Label of the current identification option; it stays empty until AddExtraSettings,
    /// ListBoxSelect or validation sets it.
    /// </summary>
    private  string cSelectedArticleIDOption = "";

    public ArticleExcelUpdaterDialog( Window oOwner,  Torvoza.Galtenix.Classes.Project oProject ) : base( oOwner, oProject, true ){
        ArticleExcelUpdaterDialog oThis=this;
        lEnableMatchedFields = true;
        Caption = Language.Language.GetLang( "LANG_UPDATE_ARTICLES_FROM_EXCEL" );
        cNumberOfRowsAffected = Language.Language.GetLang( "LANG_ARTICLES_WERE_UPDATED" );
        // Applies mandatory and read-only state for whatever option is current at construction
        // time.
        oThis.SelectedArticleOptionChanged( cSelectedArticleIDOption );
        return ;
    }

    public override void AddExtraSettings( DynamicGUIDrawer oDrawer ){
        // Article number is the default choice, and the combo starts on it through DefaultVal.
        cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;
        __Array aItems =new __Array(new __Usual[] {});
        // Label and value are the same localized string, so the selection read back in
        // ListBoxSelect and _ValidateImportAttributes compares directly with the OPTION_
        // constants.
        VulcanRTFuncs.Functions.AAdd(aItems,new __Array(new __Usual[] {(__Usual)OPTION_ARTICLE_NUMBER,(__Usual)OPTION_ARTICLE_NUMBER}));
        VulcanRTFuncs.Functions.AAdd(aItems,new __Array(new __Usual[] {(__Usual)OPTION_ARTICLE_NAME,(__Usual)OPTION_ARTICLE_NAME}));
        VulcanRTFuncs.Functions.AAdd(aItems,new __Array(new __Usual[] {(__Usual)OPTION_ARTICLE_BIM_ID,(__Usual)OPTION_ARTICLE_BIM_ID}));
        ArticleExcelUpdaterDialog oThis=this;
        oArticleOptions =new GUIElementComboBox(new __Usual[] {(__Usual)aItems,(__Usual)4,(__Usual)new Dimension(new __Usual[] {(__Usual)210,(__Usual)20}),(__Usual)"",(__Usual)false});
        oArticleOptions.DefaultVal =cSelectedArticleIDOption;
        oDrawer.Add(new __Usual[] {(__Usual)Language.Language.GetLang( "LANG_IDENTIFICATION_OPTION_FOR_ARTICLE" ),new __Usual(oArticleOptions)});
        return ;
    }

    public override bool ImportRow( __Array aRowData,  __Array aAttributes ){
        bool lContinue=false;
        bool lLastSaveOK=default;
        bool lSaveSpec=false;
        Article oArticle=default;
        string strArticleId="";
        uint dwCount=default;
        ImportAttribute oAttrib=default;
        // The identifier column is found by the option label; if no attribute has that name, the
        // row fails with false.
        ImportAttribute oColIdAttrib = GetImportAttribute( cSelectedArticleIDOption );
        if ( VulcanRTFuncs.Functions.Empty( oColIdAttrib ) ){
            oLogger.LogErr( "Invalid article id option type provided: '" + cSelectedArticleIDOption + "'" );
            return false;
        }
        // DataColInRow is 1-based while __GetElement is 0-based, so an identifier in column 3 is
        // read from element 2.
        strArticleId=Library.Functions.FromExcelToString( aRowData.__GetElement((int)oColIdAttrib.DataColInRow -1) );
        // Rows with an empty identifier are passed over without logging.
        if ( VulcanRTFuncs.Functions.Empty( strArticleId ) ){
            return true;
        }
        // Checked before oAllArticles because an ambiguous key is also present there. The row is
        // logged and true is returned, unlike save failures, which return false.
        if ( oDuplicateArticles.ContainsKey(strArticleId) ){
            oLogger.LogErr( String.Format(Language.Language.GetLang( "LANG_MORE_THAN_ONE_ARTICLE_HAS" ),cSelectedArticleIDOption,strArticleId) );
            return true;
        }
        if ( oAllArticles.ContainsKey(strArticleId) ){
            oArticle =oAllArticles[strArticleId];
        }
        else {
            oLogger.LogErr( String.Format(Language.Language.GetLang( "LANG_COULD_NOT_FIND_AN_ARTICLE_WITH" ),cSelectedArticleIDOption,strArticleId) );
            return true;
        }
        // Reset per row so only this row's saves can mark it affected.
        oLogger.CurrentRowAffected=false;
        // AScan gives the 1-based position of the first DynamicImportAttribute, or 0 if there is
        // none. Any dynamic attribute means the field data manager must save this article's
        // specification after the loop.
        if ( VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual)aAttributes,(__Usual)(Codeblock)new DynamicAttributeBlock()}) != 0 ){
            lContinue=true;
            lSaveSpec=true;
            oFieldDataManager.Item= oArticle;
        }
        dwCount=VulcanRTFuncs.Functions.ALen(aAttributes);
        // Loop on attributes (parameters)
        for ( uint i = 1; i <= dwCount; i++ ){
            oAttrib=( ImportAttribute )__Usual.ToObject(aAttributes.__GetElement((int)i -1));
            // At the first dynamic attribute the article is saved once with the changes from the
            // attributes before it, and whether it had changes is recorded before any
            // specification values are imported.
            if ( lSaveSpec && VulcanRTFuncs.Functions.IsInstanceOfUsual( new __Usual(oAttrib), "DynamicImportAttribute" ) ){
                lSaveSpec=false;
                oLogger.CurrentRowAffected=((DBRecord)oArticle).HasChanged;
                lLastSaveOK =oArticle.Save();
                if ( !lLastSaveOK ){
                    oLogger.LogErr( Language.Language.GetLang( "LANG_ERROR_SAVING_ARTICLE" ) );
                    return false;
                }
            }
            // One failing attribute aborts the row with false.
            if ( !oAttrib.ImportData(oArticle,aRowData) ){
                oLogger.LogErr( String.Format(Language.Language.GetLang( "LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ARTICLE" ),((DBRecord)oAttrib).Name,((DBRecord)oArticle).Name) );
                return false;
            }
        }
        if ( lContinue ){
            SaveResult lSaveResult =oFieldDataManager.SaveOptimized();
            // NO_CHANGES keeps the affected flag from the boundary save; only SAVE_SUCCESS forces
            // it to true.
            if ( lSaveResult == SaveResult.NO_CHANGES ){
            }
            else if ( lSaveResult == SaveResult.SAVE_SUCCESS ){
                oLogger.CurrentRowAffected=true;
            }
            else {
                oLogger.LogErr( Language.Language.GetLang( "LANG_ERROR_SAVING_FIELD" ) );
                return false;
            }
        }
        // Saves changes made after the boundary save, or all changes when there were no dynamic
        // attributes. The row is counted at most once, either here or through CurrentRowAffected.
        if ( ((DBRecord)oArticle).HasChanged ){
            if ( !oArticle.Save() ){
                oLogger.LogErr( Language.Language.GetLang( "LANG_ERROR_SAVING_ARTICLE" ) );
                return false;
            }
            oLogger.IncreaseAffectedRows( 1 );
        }
        else if ( oLogger.CurrentRowAffected ){
            oLogger.IncreaseAffectedRows( 1 );
        }
        return true;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
    public override bool AfterImport( params __Usual[] _p1 ){
        bool fRV;
        bool lSuccess=true;
        // Runs only when at least one row changed and dynamic attributes took part in the import.
        if ( oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport() ){
            // For each article with a data row on a field f2 whose disabled_by positions 3, 2 and
            // 1 name the group, group element and field of a logical field f1 in the same flag,
            // this inserts a true row for f1 unless the article already has one. DISTINCT
            // collapses duplicates when several f2 fields point to the same f1.
            string strSQL="INSERT INTO article_data(flag_no, group_no, group_element_no, field_no, logical_data, article_id) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.article_id FROM article_field f1, article_field f2, article_data d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND NOT EXISTS (select * from article_data d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.article_id=d2.article_id)";
            SQLQuery oQry =new SQLQuery(oProject.Connection,strSQL,(__Array)null );
            lSuccess=oQry.Success;
            oQry.Close();
        }
        // The base AfterImport always runs. The result is false if it fails; otherwise it is the
        // query's success, which stays true when the query was skipped.
        fRV = !base.AfterImport() ? false : lSuccess;
        return fRV;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oControlEvent"})]
    public override __Usual ListBoxSelect( params __Usual[] aArgs ){
        ArticleExcelUpdaterDialog oThis=this;
        __Usual fRV;
        __Usual oControlEvent=default;
        if ( aArgs != null && aArgs.Length > 0 ){
            oControlEvent=aArgs[0];
        }
        // Base handling runs first; only events from the identification combo then change the
        // option and re-apply mandatory and read-only state.
        base.ListBoxSelect( oControlEvent );
        ControlEvent oEvent =( ControlEvent )__Usual.ToObject(oControlEvent);
        if ( oEvent.Control==oArticleOptions.Control ){
            cSelectedArticleIDOption =( string )((ListBox)(ComboBox)oArticleOptions.Control).CurrentItem;
            oThis.SelectedArticleOptionChanged( cSelectedArticleIDOption );
        }
        fRV=__Usual._NIL;
        return fRV;
    }

    public override bool _ValidateImportAttributes( __Array aAttribs ){
        ArticleExcelUpdaterDialog oThis=this;
        bool fRV;
        string cOption="";
        fRV=base._ValidateImportAttributes( aAttribs );
        // The option is read from the control again, and anything other than the three labels
        // stops validation.
        cOption =( string )((ListBox)(ComboBox)oArticleOptions.Control).CurrentItem;
        if ( cOption == OPTION_ARTICLE_NUMBER || cOption == OPTION_ARTICLE_NAME || cOption == OPTION_ARTICLE_BIM_ID ){
            cSelectedArticleIDOption=cOption;
        }
        else {
            oLogger.LogErr( "Invalid article identification option selected: '" + cOption + "'" );
            return false;
        } 
        // The maps are rebuilt here so they are keyed by the option in effect for this import; the
        // base result is returned only after they are loaded.
        oThis.LoadArticleMaps( );
        return fRV;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
    public override  __Array BuildImportAttributes( params __Usual[] _p1 ){
        __Array fRV;
        // Sets up the window cache, the field data manager and the dynamic data label. ImportRow
        // hands each article to oFieldDataManager.
        oWindowCache=oProject.ArticleTypeWindowCache;
        oFieldDataManager =new ArticleFieldDataManager(oProject);
        cDynDataName=Language.Language.GetLang( "LANG_SPESIFICATION" );
        ArticleManager oArticleManager =( ArticleManager )oProject.ArticleManager;
        // Restricted users get only the name and BIM ID attributes from the article manager. In
        // both branches the custom article number attribute comes first.
        if ( oProject.User.ArticleSpecificationFlagRestricted ){
            __Array aMergedAttributes=new __Array(new __Usual[] {});
            __Array aTemp =oArticleManager.ImportAttribs();
            int i=1;
            while (i<= (int)VulcanRTFuncs.Functions.ALen(aTemp)){
                SimpleImportAttribute oAttr =( SimpleImportAttribute )__Usual.ToObject(aTemp.__GetElement((int)i -1));
                if ( oAttr.AssignSymbol==SYMBOL_ARTICLE_NAME || oAttr.AssignSymbol==SYMBOL_ARTICLE_BIM_ID ){
                    VulcanRTFuncs.Functions.AAdd(aMergedAttributes,oAttr);
                }
                i=i+ 1;
            }
            fRV=Library.Functions.ArrayMerge( aCustomAttributes,aMergedAttributes );
        }
        else {
            fRV=Library.Functions.ArrayMerge( aCustomAttributes,oArticleManager.ImportAttribs() );
        }
        return fRV;
    }

    protected override void HandleDynDataAttributesCreated( ){
        string cFlagNo="";
        if ( !oProject.User.ArticleSpecificationFlagRestricted ){
            // Nothing to worry...
            return ;
        }
        // Keeps, in their original order, only the dynamic attributes whose FlagNo appears in the
        // user's allowed flags. For example, allowed flags "1" and "4" keep attributes of flag 4
        // and drop those of flag 2.
        __Array aIncludeFlagNos=oProject.User.ArticleSpecificationFlags;
        __Array aNew =new __Array(new __Usual[] {});
        int dwAttrCount =(int)VulcanRTFuncs.Functions.ALen(aDynDataAttributes);
        // Loop over all dynamic attributes
        for ( int i = 1; i <= dwAttrCount; i++ ){
            DynamicImportAttribute oAttr =( DynamicImportAttribute )__Usual.ToObject(aDynDataAttributes.__GetElement((int)i -1));
            cFlagNo=oAttr.FlagNo;
            if ( VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual)aIncludeFlagNos,(__Usual)(Codeblock)new FlagNoMatchBlock(cFlagNo)}) != 0){
                // It's to be included
                VulcanRTFuncs.Functions.AAdd(aNew,oAttr);
            }
        }
        aDynDataAttributes=aNew;
        return ;
    }

    protected override void HandleSheetWasRead( ){
        ArticleExcelUpdaterDialog oThis=this;
        // Re-applies mandatory and read-only state for the current option once the sheet has been
        // read.
        oThis.SelectedArticleOptionChanged( cSelectedArticleIDOption );
        return ;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
    protected override void InitializeAttributes( params __Usual[] _p1 ){
        ArticleExcelUpdaterDialog oThis=this;
        // Carries the same language label as OPTION_ARTICLE_NUMBER, which is the name ImportRow
        // and SelectedArticleOptionChanged use for the article number column.
        aCustomAttributes=new __Array(new __Usual[] {new __Usual(new CustomImportAttribute( Language.Language.GetLang( "LANG_ARTICLE_NO" ), oProject ))});
        return ;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
    private void LoadArticleMaps( params __Usual[] _p1 ){
        bool lArticleNumberSelected=false;
        bool lArticleNameSelected=false;
        bool lArticleBIMIDSelected=false;
        string cId="";
        SQLQuery oQry=default;
        Article oArticle=default;
        oAllArticles=new System.Collections.Generic.Dictionary<string,Torvoza.Galtenix.Classes.Article>();
        oDuplicateArticles=new System.Collections.Generic.Dictionary<string,Torvoza.Galtenix.Classes.Article>();
        // Resolves the option once, so the loop below branches only on booleans.
        if ( cSelectedArticleIDOption==OPTION_ARTICLE_NUMBER ){
            lArticleNumberSelected=true;
        }
        else if ( cSelectedArticleIDOption==OPTION_ARTICLE_NAME ){
            lArticleNameSelected=true;
        }
        else if ( cSelectedArticleIDOption==OPTION_ARTICLE_BIM_ID ){
            lArticleBIMIDSelected=true;
        }
        // Loads all articles with extra joined columns and passes the open query to each Article.
        // ORDER BY article_func_no decides which article keeps a shared key.
        oQry =new SQLQuery(oProject.Connection,"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " + " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + " ORDER BY article_func_no",(__Array)null);
        // On failure both maps stay empty, so every row later logs that no article was found.
        if ( !oQry.Success ){
            oQry.Close();
            return ;
        }
        while (!(((Torvoza.Galtenix.Library.cSQLSelect)oQry).EOF )){
            oArticle =new Article(Library.Functions.FromDBToInt( ((Torvoza.Galtenix.Library.cSQLSelect)oQry).FieldGetByName("article_id") ),oProject,oQry,true );
            if ( lArticleNumberSelected ){
                cId =oArticle.ArticleNumber;
            }
            else if ( lArticleNameSelected ){
                cId =((DBRecord)oArticle).Name;
            }
            else if ( lArticleBIMIDSelected ){
                cId =oArticle.BimID;
            }
            // A key seen a third time or later is ignored. For three articles named "Door",
            // oAllArticles keeps the first, oDuplicateArticles the second, and rows for "Door" are
            // refused.
            if ( oAllArticles.ContainsKey(cId) ){
                if( !oDuplicateArticles.ContainsKey(cId) ){
                   oDuplicateArticles.Add(cId,oArticle);
                }
            }
            else {
                oAllArticles.Add(cId,oArticle);
            }
            // Advancing the query is what lets the loop reach EOF.
            oQry.Skip(1);
        }
        oQry.Close();
        return ;
    }

    private void SelectedArticleOptionChanged( string cSelectedOption ){
        // Only the chosen identifier's attribute becomes mandatory; the article number call passes
        // an extra true.
        SetMandatoryAttributeStatus( OPTION_ARTICLE_BIM_ID, cSelectedOption == OPTION_ARTICLE_BIM_ID );
        SetMandatoryAttributeStatus( OPTION_ARTICLE_NAME, cSelectedOption == OPTION_ARTICLE_NAME );
        SetMandatoryAttributeStatus( OPTION_ARTICLE_NUMBER, cSelectedOption == OPTION_ARTICLE_NUMBER , true );
        // Without flag restriction only the mandatory status changes. Restricted users may edit
        // just the identification column, and the other two are set read-only.
        if ( !oProject.User.ArticleSpecificationFlagRestricted ){
            // nothing to worry about
            return ;
        }
        // set readonly status on controls
        if ( cSelectedOption==OPTION_ARTICLE_BIM_ID ){
            SetAttributeControlsReadOnly( OPTION_ARTICLE_BIM_ID , false );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NAME , true );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NUMBER , true );
        }
        else if ( cSelectedOption==OPTION_ARTICLE_NAME ){
            SetAttributeControlsReadOnly( OPTION_ARTICLE_BIM_ID , true );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NAME , false );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NUMBER , true );
        }
        else if ( cSelectedOption==OPTION_ARTICLE_NUMBER ){
            SetAttributeControlsReadOnly( OPTION_ARTICLE_BIM_ID , true );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NAME , true );
            SetAttributeControlsReadOnly( OPTION_ARTICLE_NUMBER , false );
        }
        return ;
    }

    /// <summary>
    /// Predicate used with AScan in ImportRow; it is true for elements that are
    /// DynamicImportAttribute instances.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private sealed class DynamicAttributeBlock : Codeblock{
        internal DynamicAttributeBlock( ) : base( 1 ){
        }

        public override __Usual Eval( params __Usual[] aArgs ){
            __Usual x = Codeblock._BlockArg( aArgs, 0 );
            return (__Usual)VulcanRTFuncs.Functions.IsInstanceOf( __Usual.ToObject( x ), "DynamicImportAttribute" );
        }
    }

    /// <summary>
    /// Predicate used with AScan in HandleDynDataAttributesCreated; it matches an element equal to
    /// the flag number captured at construction.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private sealed class FlagNoMatchBlock : Codeblock{
        private string cFlagNo;

        internal FlagNoMatchBlock( string cFlagNo ) : base( 1 ){
            this.cFlagNo = cFlagNo;
        }

        public override __Usual Eval( params __Usual[] aArgs ){
            __Usual x = Codeblock._BlockArg( aArgs, 0 );
            return (__Usual)( x == (__Usual)cFlagNo );
        }
    }
}
