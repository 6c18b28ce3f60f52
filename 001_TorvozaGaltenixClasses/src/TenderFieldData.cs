/*
 * Dynamic field data for a tender, using the project's TenderWindowCache when built from a query.
 * InitializeSettings accepts only items that _CheckItem recognises as TENDER. It then keys the
 * data on the tender_data table, with tender_id set to that tender's ID; any other item leaves the
 * settings untouched.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;

    public class TenderFieldData : global::Torvoza.Galtenix.Classes.DynamicFieldData {
        
        public TenderFieldData(global::SQLQuery oQuery, global::Torvoza.Galtenix.Classes.Project oProject, global::Torvoza.Galtenix.Classes.DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TenderWindowCache) {
        }
        
        public TenderFieldData(global::Torvoza.Galtenix.Classes.FieldCache oFC, global::Torvoza.Galtenix.Classes.Project oProject, global::Torvoza.Galtenix.Classes.DBItem oItem) : 
                base(oFC, oProject, oItem) {
        }
        public override void InitializeSettings(global::Torvoza.Galtenix.Classes.DBItem oItem) {
            if ((this._CheckItem(oItem, new global::Vulcan.__Symbol("TENDER")) == false)) {
                return;
            }
            global::Torvoza.Galtenix.Classes.Tender oTender = ((global::Torvoza.Galtenix.Classes.Tender)(oItem));
            this.aIdParams = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        "tender_id"});
            this.aIdValues = new global::Vulcan.__Array(new global::Vulcan.__Usual[] {
                        oTender.ID});
            this.cDataTable = "tender_data";
        }
    }
}
