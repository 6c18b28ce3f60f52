/*
 * Field values for one agreement, stored in agreement_data and keyed by tender id and agreement
 * id. The constructor that takes a query row passes the project's TenderWindowCache to the base.
 * InitializeSettings sets the key names and values only when _CheckItem accepts the item for
 * AGREEMENT, and leaves the settings unchanged otherwise.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DynamicAgreementFieldData : DynamicFieldData
    {

        public DynamicAgreementFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
        }

        public DynamicAgreementFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (!_CheckItem(oItem, new Vulcan.__Symbol("AGREEMENT")))
            {
                return;
            }
            Agreement oAgreement = (Agreement)(object)oItem;
            // The key names and their values are paired by position, tender first and then
            // agreement.
            this.aIdParams = new Vulcan.__Array(new Vulcan.__Usual[] {
                        "tender_id", 
                        "agreement_id"});
            this.aIdValues = new Vulcan.__Array(new Vulcan.__Usual[] {
                        oAgreement.TenderId, 
                        ((DBRecord)oAgreement).ID});
            cDataTable = "agreement_data";
        }

    }
}
