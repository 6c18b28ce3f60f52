/*
 * Mirrors the instance manager for type elements. Flags and groups are kept when their flag has a
 * 'T' element or no 'I' element, and fields are kept only when their own group element is typed
 * 'T'. The only constructor needs a User, whose TenderRights value decides which data tables are
 * registered as dependent. Invalidation and the confirmation text are the same as for the other
 * article managers.
 */
using Vulcan;

using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ArticleTypeCacheManager : DynamicCacheManager
    {
        public ArticleTypeCacheManager(User oUser)
        {
            // The name is always the localized LANG_ARTICLE text, since this class has no
            // constructor that takes a name.
            this.Init(Language.Language.GetLang("LANG_ARTICLE"), oUser);
        }
        
        private void Init(string cName, User oUser)
        {
            // For example, a flag with only 'I' elements fails both tests and is left out, while a
            // flag with no elements passes the NOT EXISTS test and is kept.
            this.cQueryFlag = "SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = f.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no) ORDER BY flag_no";
            this.cQueryGroup = "SELECT * FROM article_group g WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = g.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = g.flag_no) ORDER BY flag_no, group_no";
            // This uses <> 'I' rather than = 'T', so elements of any other type also load here,
            // while the field query below keeps only 'T'. Rows with a NULL element_type match
            // neither comparison.
            this.cQueryGroupElement = "SELECT * FROM article_group_element WHERE element_type <> 'I' ORDER BY flag_no, group_no, group_element_no";
            this.cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM article_field f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = f.flag_no AND age.group_no = f.group_no AND age.group_element_no = f.group_element_no) ORDER BY flag_no, group_no, group_element_no, field_no";
            this.cName = cName;
            this.lDrawTab = true;
            this.cFlagRel = "article_flag";
            this.cGroupRel = "article_group";
            this.cGroupElementRel = "article_group_element";
            this.cFieldRel = "article_field";
            // Only a TenderRights value of exactly 1 adds the offered and tender tables. Any other
            // value, including 0, leaves just article_data and existing_article_data.
            if ((oUser.TenderRights == 1))
            {
                this.aDataDependantTables = new Vulcan.__Array(new Vulcan.__Usual[] {
                            ((Vulcan.__Usual)("article_data")),
                            ((Vulcan.__Usual)("existing_article_data")),
                            ((Vulcan.__Usual)("offered_article_data")),
                            ((Vulcan.__Usual)("tender_article_data"))});
            }
            else
            {
                this.aDataDependantTables = new Vulcan.__Array(new Vulcan.__Usual[] {
                            ((Vulcan.__Usual)("article_data")),
                            ((Vulcan.__Usual)("existing_article_data"))});
            }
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
