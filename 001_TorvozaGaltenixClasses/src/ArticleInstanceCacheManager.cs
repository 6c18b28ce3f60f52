/*
 * Restricts the article dynamic-GUI cache to instance elements, meaning those with element_type
 * 'I'. Flags and groups are filtered at flag level, and group elements and fields at element
 * level. Init also sets the real relation names and one dependent data table. The default name is
 * the localized LANG_ARTICLE text, and invalidation clears AppData's article window cache.
 */
using Vulcan;

using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ArticleInstanceCacheManager : DynamicCacheManager
    {
        public ArticleInstanceCacheManager()
        {
            this.Init(Language.Language.GetLang("LANG_ARTICLE"));
        }
        
        public ArticleInstanceCacheManager(string cName)
        {
            this.Init(cName);
        }
        
        private void Init(string cName)
        {
            // A flag is kept if it has any 'I' element or no 'T' element. For example, a flag with
            // no elements at all is kept, while one holding only 'T' elements is dropped. Groups
            // use the same test on their flag, not on the group itself.
            this.cQueryFlag = "SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = f.flag_no) ORDER BY flag_no";
            this.cQueryGroup = "SELECT * FROM article_group g WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = g.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = g.flag_no) ORDER BY flag_no, group_no";
            this.cQueryGroupElement = "SELECT * FROM article_group_element WHERE element_type='I' ORDER BY flag_no, group_no, group_element_no";
            // A field is kept only if its exact flag, group and group element triple belongs to an
            // 'I' element, which matches the element query above.
            this.cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM article_field f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no AND age.group_no = f.group_no AND age.group_element_no = f.group_element_no) ORDER BY flag_no, group_no, group_element_no, field_no";
            this.cName = cName;
            this.lDrawTab = true;
            this.cFlagRel = "article_flag";
            this.cGroupRel = "article_group";
            this.cGroupElementRel = "article_group_element";
            this.cFieldRel = "article_field";
            // article_room_quantity_data is listed as the single data table that depends on this
            // layout.
            this.aDataDependantTables = new Vulcan.__Array(new Vulcan.__Usual[] {
                        ((Vulcan.__Usual)("article_room_quantity_data"))});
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
