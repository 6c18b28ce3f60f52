/*
 * Loads and creates TdbComponentFieldData values for one TdbComponent. Get first checks that the
 * manager's item is a TDBCOMPONENT, then reads all columns from the database function
 * tdb_component_data for its ID, sorted by flag, group, element and field number. The Create
 * overloads build values for the manager's project and item and register them through _Append.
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
    public class TdbComponentFieldDataManager : FieldDataManager
    {
        public TdbComponentFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new TdbComponentFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new TdbComponentFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array aData = (__Array)null;
            // For any other item, Get writes a debug message with the item and returns an empty
            // array rather than null, and no query is run.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(this.oItem), "TDBCOMPONENT"))
            {
                __Usual[] argv = new __Usual[] { "Error - item is not component!!", new Vulcan.__Usual(this.oItem) };
                global::Library.Functions.DebugOutput(argv);
                return new __Array(new __Usual[0]);
            }
            aData = this._Get(cFlagNo, "SELECT * FROM tdb_component_data(?) ORDER BY flag_no, group_no, group_element_no, field_no ", new __Array(new __Usual[] { this.oItem.ID }));
            return aData;
        }
    }
}
