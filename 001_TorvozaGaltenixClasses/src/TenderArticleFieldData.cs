/*
 * Dynamic field data for a tender article, always reported as read-only. Built from a query, it
 * uses the project's ArticleTypeWindowCache; built from a FieldCache, it passes that cache on.
 * InitializeSettings accepts only items that _CheckItem recognises as TENDERARTICLE. It then sets
 * empty id parameters, empty id values and an empty data table, so there is no table or key to
 * write to.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;

    public class TenderArticleFieldData : global::Torvoza.Galtenix.Classes.DynamicFieldData {
        
        public TenderArticleFieldData(global::SQLQuery oQuery, global::Torvoza.Galtenix.Classes.Project oProject, global::Torvoza.Galtenix.Classes.DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache) {
        }
        
        public TenderArticleFieldData(global::Torvoza.Galtenix.Classes.FieldCache oFC, global::Torvoza.Galtenix.Classes.Project oProject, global::Torvoza.Galtenix.Classes.DBItem oItem) : 
                base(oFC, oProject, oItem) {
        }
        public override bool ReadOnly {
            get {
                bool lRet = true;
                return lRet;
            }
        }
        public override void InitializeSettings(global::Torvoza.Galtenix.Classes.DBItem oItem) {
            if ((this._CheckItem(oItem, new global::Vulcan.__Symbol("TENDERARTICLE")) == false)) {
                return;
            }
            this.aIdParams = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
            this.aIdValues = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        });
            this.cDataTable = "";
        }
    }
}
