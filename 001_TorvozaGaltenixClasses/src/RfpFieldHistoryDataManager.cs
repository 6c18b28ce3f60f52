/*
 * Loads and creates RFPFieldHistoryData values for one item as of a date string given to the
 * constructor. Get passes the item's ID and that date to the database function get_rfp2 and joins
 * each row to rfp_field for its type and read-only flag. Both Create overloads build an
 * RFPFieldHistoryData for the manager's project and item and register it through _Append.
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
    public class RFPFieldHistoryDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new RFPFieldHistoryData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new RFPFieldHistoryData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // Rows are sorted by flag, group, group element and field number, and the row's
            // table_name column is also returned under the name tablename.
            oData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only, t.table_name as tablename FROM get_rfp2(?,?) t JOIN rfp_field f USING (flag_no, group_no, group_element_no, field_no) ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { this.oItem.ID, this.cHistoryDate }));
            return oData;
        }

        // Fields
        protected string cHistoryDate = "";

        // Constructors
        public RFPFieldHistoryDataManager(Project oProject, string cHistoryDate) : 
                base(oProject)
        {
            // Every later Get call sends this stored date as the second query parameter.
            this.cHistoryDate = cHistoryDate;
            return;
        }

    }
}
