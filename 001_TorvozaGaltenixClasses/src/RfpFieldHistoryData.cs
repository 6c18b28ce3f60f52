/*
 * Holds one field value for a room, built either from a query row or from a FieldCache.
 * InitializeSettings binds the value to its room through the room parameter and the room's ID. It
 * marks the value derived when the room's RFPType is StoredRFPCopy, and Revert is replaced by a
 * method that does nothing.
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
    public class RFPFieldHistoryData : DynamicDerivedFieldData
    {
        /// <summary>
        /// The query-row constructor hands the project's RFPWindowCache to the base class; the
        /// FieldCache constructor passes no cache.
        /// </summary>
        public RFPFieldHistoryData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
            return;
        }

        public RFPFieldHistoryData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("ROOM")))
            {
                Room oRoom = ((Room)(oItem));
                this.cDataTable = "error_table";
                this.aIdParams = new __Array(new __Usual[] { "room" });
                this.aIdValues = new __Array(new __Usual[] { oRoom.ID });
                this.lIsDerived = (oRoom.RFPType == e_RFP.StoredRFPCopy);
            }
            return;
        }

        public override void Revert()
        {
            return;
        }
    }
}
