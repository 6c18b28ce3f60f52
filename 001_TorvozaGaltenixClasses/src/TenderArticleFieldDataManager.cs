/*
 * Creates and collects TenderArticleFieldData objects for the item it manages, and fetches their
 * values. Each Create wraps new field data for that item, registers it through _Append and returns
 * what _Append returns. Get reads values through the get_tender_article_data database function,
 * keyed on the tender article's id and its tender's id, joined with article_field for the field
 * type, and ordered by flag, group, group element and field. The managed item must be a
 * TenderArticle (the cast fails otherwise) with its tender set.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;

    public class TenderArticleFieldDataManager : global::Torvoza.Galtenix.Classes.FieldDataManager {
        
        public TenderArticleFieldDataManager(global::Torvoza.Galtenix.Classes.Project oProject) : 
                base(oProject) {
        }
        public override global::Torvoza.Galtenix.Classes.DynamicFieldData Create(global::SQLQuery oQuery) {
            global::Torvoza.Galtenix.Classes.DynamicFieldData result = this._Append(new global::Torvoza.Galtenix.Classes.TenderArticleFieldData(oQuery, this.oProject, this.oItem));
            return result;
        }
        public override global::Torvoza.Galtenix.Classes.DynamicFieldData Create(global::Torvoza.Galtenix.Classes.FieldCache oFieldCache) {
            global::Torvoza.Galtenix.Classes.DynamicFieldData result = this._Append(new global::Torvoza.Galtenix.Classes.TenderArticleFieldData(oFieldCache, this.oProject, this.oItem));
            return result;
        }
        public override global::Vulcan.__Array Get(string cFlagNo) {
            global::Vulcan.__Array result = default(global::Vulcan.__Array);
            global::Torvoza.Galtenix.Classes.TenderArticle oArticle = ((global::Torvoza.Galtenix.Classes.TenderArticle)(this.oItem));
            result = this._Get(cFlagNo, "SELECT d.*, f.type FROM get_tender_article_data(?,?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                                oArticle.ID,
                                oArticle.Tender.ID}));
            return result;
        }
    }
}
