/*
 * Loads and creates TdbStandardComponentFieldData values for one standard component. Get reads
 * tdb_data_standard_component joined with tdb_field for each field's type, filtered by the item's
 * ID and sorted by flag, group, element and field number. The Create overloads build values for
 * the manager's project and item and register them through _Append.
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
    public class TdbStandardComponentFieldDataManager : FieldDataManager
    {
        public TdbStandardComponentFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new TdbStandardComponentFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new TdbStandardComponentFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // With an empty item, Get returns null, not an empty array, and runs no query, so
            // callers must allow for null.
            if (VulcanRTFuncs.Functions.Empty(this.oItem))
            {
                return (__Array)null;
            }
            oData = this._Get(cFlagNo, "SELECT d.*, f.type FROM tdb_data_standard_component d NATURAL JOIN tdb_field f WHERE standard_component_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }
    }
}
