/*
 * Holds one field value for a room level, built from a query row with the project's
 * FunctionProgramWindowCache or from a FieldCache. When _CheckItem accepts the item as ROOMLEVEL,
 * InitializeSettings keys the value by level_id set to the level's ID and stores it in
 * function_program_data_function_structure.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;

    using Vulcan;

    using Library; // Functions
    
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomLevelFieldData : DynamicFieldDataNoDeleteOnEmpty
    {
        public RoomLevelFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.FunctionProgramWindowCache)
        {
            return;
        }

        public RoomLevelFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // For an item that _CheckItem rejects, this method sets nothing.
            if (this._CheckItem(oItem, new __Symbol("ROOMLEVEL")))
            {
                RoomLevel oRoomLevel = ((RoomLevel)(oItem));
                this.aIdParams = new __Array(new __Usual[] { "level_id" });
                this.aIdValues = new __Array(new __Usual[] { oRoomLevel.ID });
                this.cDataTable = "function_program_data_function_structure";
            }
            return;
        }
    }
}
