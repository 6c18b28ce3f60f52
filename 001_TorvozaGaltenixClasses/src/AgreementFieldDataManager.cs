/*
 * Connects an agreement's extra field values to the shared field data manager. Both Create
 * overloads wrap either a query row or a cached field in a DynamicAgreementFieldData bound to the
 * manager's project and item, then register it through _Append. Get loads the stored values for
 * one flag. The manager's item must be an Agreement, since Get casts it before reading its tender
 * id and record id.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class AgreementFieldDataManager : FieldDataManager
    {
		public AgreementFieldDataManager(Project oProject) : base(oProject)
		{
		}


        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oResult = this._Append(new DynamicAgreementFieldData(oQuery, this.oProject, this.oItem));
            return oResult;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oResult = this._Append(new DynamicAgreementFieldData(oFieldCache, this.oProject, this.oItem));
            return oResult;
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array Return = default(Vulcan.__Array);
            
            Agreement oAgreement = (Agreement)(object)this.oItem;
            
            // The two placeholders take the tender id and then the agreement id, in that order.
            // Rows come back sorted by flag, group, group element and field number.
            Return = this._Get(cFlagNo, "SELECT d.*, f.type FROM agreement_data d NATURAL JOIN purchase_field f WHERE tender_id=? AND agreement_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new Vulcan.__Array(new Vulcan.__Usual[] {
                                oAgreement.TenderId, 
                                ((DBRecord)oAgreement).ID}));
            return Return;
        }

    }
}
