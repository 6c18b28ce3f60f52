/*
 * Loads and creates TdbSystemFieldData values for one Tdb system. Get reads tdb_data_system joined
 * with tdb_field for each field's type, filtered by the item's ID and sorted by flag, group,
 * element and field number. The Create overloads build values for the manager's project and item
 * and register them through _Append.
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
    public class TdbSystemFieldDataManager : FieldDataManager
    {
        public TdbSystemFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new TdbSystemFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new TdbSystemFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // An empty item makes Get return null without running the query.
            if (VulcanRTFuncs.Functions.Empty(this.oItem))
            {
                return (__Array)null;
            }
            // The natural join pairs rows on every column name the two tables share.
            oData = this._Get(cFlagNo, "SELECT d.*, f.type FROM tdb_data_system d NATURAL JOIN tdb_field f WHERE system_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }
    }
}
