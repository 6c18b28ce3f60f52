/*
 * Loads and creates RoomLevelFieldData values for one room level. Get reads
 * function_program_data_function_structure joined with function_program_field for each field's
 * type. It can narrow the rows to the single group element held in oLimitToElement, and the Create
 * overloads build values for the manager's project and item and register them through _Append.
 */
namespace Torvoza.Galtenix.Classes
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;
    using Vulcan;

    using Library; // Functions

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomLevelFieldDataManager : FieldDataManagerWithGroupElementLimit
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new RoomLevelFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new RoomLevelFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array aData = (__Array)null;
            __Array aParams = (__Array)null;
            RoomLevel oRoomLevel = (RoomLevel)this.oItem;
            string cSqlQuery = "SELECT d.*, f.type FROM function_program_data_function_structure d NATURAL JOIN function_program_field f WHERE level_id=? ";
            // When oLimitToElement is set, the query gains flag, group and group element filters
            // and the parameter array grows to match, so placeholders and values stay in step;
            // e.g. level 7 limited to element 2 of group 3 in flag A sends 7, A, 3, 2.
            if (!VulcanRTFuncs.Functions.Empty(this.oLimitToElement))
            {
                cSqlQuery = String.Concat(cSqlQuery, " AND flag_no=? AND group_no=? AND group_element_no=? ");
                aParams = new __Array(new __Usual[] { oRoomLevel.ID, this.oLimitToElement.Group.Flag.FlagNo, this.oLimitToElement.Group.GroupNo, this.oLimitToElement.GroupElementNo });
            }
            else
            {
                aParams = new __Array(new __Usual[] { oRoomLevel.ID });
            }
            // Both earlier pieces of the query end in a space, so appending ORDER BY still gives
            // valid SQL.
            cSqlQuery = String.Concat(cSqlQuery, "ORDER BY flag_no, group_no, group_element_no, field_no");
            aData = this._Get(cFlagNo, cSqlQuery, aParams);
            return aData;
        }

        // Constructors
        public RoomLevelFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

    }
}
