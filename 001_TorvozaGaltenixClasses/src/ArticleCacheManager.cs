/*
 * Configures a DynamicCacheManager to cache article flags, groups, group elements and fields with
 * unfiltered queries, so every element type is loaded. Both constructors go through Init, which
 * only sets inherited fields. Invalidation is passed to AppData's article window cache, the same
 * call the instance and type managers make.
 */
using Vulcan;

using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ArticleCacheManager : DynamicCacheManager
    {
        public ArticleCacheManager()
        {
            // With no caller-supplied name, the localized LANG_ARTICLE text becomes the cache
            // name.
            this.Init(Language.Language.GetLang("LANG_ARTICLE"));
        }
        
        public ArticleCacheManager(string cName)
        {
            this.Init(cName);
        }
        
        private void Init(string cName)
        {
            // Each query sorts by the key hierarchy flag, group, element, field, so rows arrive
            // already nested. The enable column holds the database function's per-flag access
            // result.
            this.cQueryFlag = "SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag ORDER BY flag_no";
            this.cQueryGroup = "SELECT * FROM article_group ORDER BY flag_no, group_no";
            this.cQueryGroupElement = "SELECT * FROM article_group_element ORDER BY flag_no, group_no, group_element_no";
            this.cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM article_field ORDER BY flag_no, group_no, group_element_no, field_no";
            this.cName = cName;
            this.lDrawTab = true;
            // All four relation names are "NA" here, while the filtered article managers name the
            // real tables.
            this.cFlagRel = "NA";
            this.cGroupRel = "NA";
            this.cGroupElementRel = "NA";
            this.cFieldRel = "NA";
            // The empty array registers no data tables as dependent for this manager.
            this.aDataDependantTables = new Vulcan.__Array(new Vulcan.__Usual[0]);
            this.lContainsElementType = true;
        }
        
        public override WindowCache GetCache(AppData oAppData)
        {
            WindowCache oWindowCache = default(WindowCache);
            return oWindowCache;
        }
        
        public override void InvalidateCache(AppData oAppData)
        {
            oAppData.InvalidateArticleWindowCache();
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a)
        {
            string cRet = default(string);
            cRet = Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE");
            return cRet;
        }
    }
    
}
