/*
 * A dynamic field search attribute for article specification fields: the user picks a field in a
 * tree dialog, and that field is then joined into the search query as a call to
 * get_all_article_data. The join's four placeholders are filled from the field cache in flag,
 * group, group element, field order, which is the order in which the parameters are appended here.
 */
using Vulcan;
using Yeah = Vulcan.__Usual;using Vulcan.VO;using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;using Torvoza.Galtenix.Language;using static global::Library.Functions;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The ArticleSpecSearchAttribute class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ArticleSpecSearchAttribute : DynamicFieldSearchAttribute 
    {
        public ArticleSpecSearchAttribute(Project oProject, string cName) : base(oProject, cName)
        {
            // The alias of the article data joined for the field (GetFromJoinClause).
            cDynAliasPrefix = "article_spec_";
        }

        // Instance Methods
        public override string GetFromJoinClause(__Array aParams)
        {
            string cRet;
            string cDynamicAlias = "";
            
            AAdd(aParams, oFieldCache.FlagNo);
            AAdd(aParams, oFieldCache.GroupNo);
            AAdd(aParams, oFieldCache.GroupElementNo);
            AAdd(aParams, oFieldCache.FieldNo);
            
            // The alias joins the prefix and the four numbers with no separators: flag 1, group 2,
            // element 3 and field 4 give article_spec_1234, which replaces %1 in the join text.
            cDynamicAlias = this.cDynAliasPrefix + oFieldCache.FlagNo.ToString() + oFieldCache.GroupNo.ToString() + oFieldCache.GroupElementNo.ToString() + oFieldCache.FieldNo;
            cRet = StringMerge("get_all_article_data(?,?,?,?) AS %1 USING (article_id) ", cDynamicAlias);
            

            return cRet;
        }


        public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
        {
            ArticleSpecFieldTreeSelectorDialog oDlg;
            ArticleSpecSearchAttribute          oReturnAttr;
            oDlg = new ArticleSpecFieldTreeSelectorDialog(oOwnerWin,this.oProject);

            // A new attribute is returned only when the dialog's Result equals 1 and a field was
            // selected; otherwise the caller gets null.
            oDlg.Show(3);

            if(oDlg.Result == (__Usual)1 && !Empty(oDlg.SelectedFieldCache))
            {
                oReturnAttr = new ArticleSpecSearchAttribute(this.oProject, "");
                oReturnAttr.FieldCache = oDlg.SelectedFieldCache;
                return oReturnAttr;
            }
            else
                return null;
        }
        
    }
}
