/*
 * Loads and creates StdRFPFieldData values for one standard room. Get calls get_rfp2 with only the
 * item's ID, joins each row to rfp_field for its type and read-only flag, and sorts by flag,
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
    public class StdRFPFieldDataManager : FieldDataManager
    {
        public StdRFPFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new StdRFPFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new StdRFPFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // The table_name column is returned as tablename, which StdRFPFieldData.Load reads to
            // spot rows that come from rfp_data_zone.
            oData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only, t.table_name as tablename FROM get_rfp2(?) t JOIN rfp_field f USING (flag_no, group_no, group_element_no, field_no) ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }
    }
}
