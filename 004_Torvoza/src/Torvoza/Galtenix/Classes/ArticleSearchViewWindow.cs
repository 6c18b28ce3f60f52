/*
 * Builds the list of search fields for an article search window. Purchase data fields are included
 * only when the window was created with that flag set. Separators frame the article manager's own
 * search attributes. After them come one dynamic attribute for article specification data and one
 * for occurrence specification data, and the occurrence attribute is tied to the article_id
 * columns.
 */
using Vulcan;
using Vulcan.Internal;
using Yeah = Vulcan.__Usual;using Vulcan.VO;using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;using Torvoza.Galtenix.Language;using static global::Library.Functions;using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The ArticleSearchViewWindow class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ArticleSearchViewWindow : AbstractSearchViewWindow 
    {

        private bool lShowPurchaseData = false;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lShowPurchaseData" })]
        public ArticleSearchViewWindow(Window oOwner, Project oProject, bool lShowPurchaseData) : base(new __Usual(oOwner), new __Usual(oProject))
        {
            this.lShowPurchaseData = lShowPurchaseData;
        }

        

        

        [ClipperCallingConvention(new string[] { })]
        public override void BuildSearchFields(params __Usual[] a)
        {
            ArticleManager oMan = (ArticleManager)oProject.ArticleManager;
            aSearchFields = new __Array();

            AAdd(aSearchFields, new SearchSeparatorAttribute());
            // The purchase-data flag is set on the shared article manager only around the
            // SearchAttribs call and is reset to false right after it, so later users of the
            // manager see it off.
            oMan.FilterPurchaseData = lShowPurchaseData;
            __Array SearchAttribs = oMan.SearchAttribs();
            oMan.FilterPurchaseData = false;
            AAppend(aSearchFields, SearchAttribs);
            AAdd(aSearchFields, new SearchSeparatorAttribute());
            AAdd(aSearchFields, new ArticleSpecSearchAttribute(oProject, Language.Language.GetLang("LANG_CHOOSE_ARTICLE_SPESIFICATION")));
            AAdd(aSearchFields, new OccurrenceSpecSearchAttribute(oProject, Language.Language.GetLang("LANG_CHOOSE_OCCURRENCE_SPECIFICATION"), "a.article_id", "article_id"));






           

        }


    }



}
