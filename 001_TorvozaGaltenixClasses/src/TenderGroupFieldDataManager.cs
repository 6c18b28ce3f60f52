/*
 * Loads and creates TenderGroupFieldData values for one tender group. Get reads tender_group_data
 * joined with purchase_field for each field's type, filtered by the item's ID and sorted by flag,
 * group, element and field number. The Create overloads build values for the manager's project and
 * item and register them through _Append.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;
    using Vulcan;

    using Library; // Functions

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TenderGroupFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new TenderGroupFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new TenderGroupFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // Field definitions come from purchase_field, and the natural join pairs rows on every
            // column name the two tables share.
            oData = this._Get(cFlagNo, "SELECT d.*, f.type FROM tender_group_data d NATURAL JOIN purchase_field f WHERE tender_group_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }

        // Constructors
        public TenderGroupFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

    }
}
