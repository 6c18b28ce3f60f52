/*
 * Imports a cell holding an article function number by loading the matching article and storing it
 * in the target item's property named by the attribute's symbol.
 */
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;
using Vulcan;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public  class ArticleImportAttribute : SimpleImportAttribute{

    public ArticleImportAttribute(string cName, __Symbol symAssign, string cType, Project oProject) : base(cName, symAssign, cType, oProject)
    {
    }

    protected override bool DoImportData( DBItem oItem,  __Usual uValue, [Vulcan.Internal.DefaultParameterValueAttribute(null, 0)]  string cUType, [Vulcan.Internal.DefaultParameterValueAttribute(null, 0)]  string cUName, [Vulcan.Internal.DefaultParameterValueAttribute(null, 0)]  string cUPrefix ){
        bool fRV;
        string cFuncNo="";
        cFuncNo=Library.Functions.FromExcelToString( uValue );
        // An empty cell leaves the property unchanged and still reports success.
        if ( VulcanRTFuncs.Functions.Empty( cFuncNo ) ){
            fRV=true;
            return fRV;
        }
        Article oArticle =new Article(0,oProject,(SQLQuery)null,false );
        // An unknown number is logged against this column but still returns true, so the row
        // continues and the property keeps its old value.
        if ( !oArticle.LoadFromFuncNo(cFuncNo) ){
            oLogger.LogErrCol( this, Language.Language.GetLang( "LANG_ARTICLE_NOT_FOUND" ) + ": " + cFuncNo );
            fRV=true;
            return fRV;
        }
        // Assign data to object
        VulcanRTFuncs.Functions.IVarPut( oItem, symAssign, new __Usual(oArticle) );
        fRV=true;
        return fRV;
    }

    
}
