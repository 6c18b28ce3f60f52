/*
 * A level item that shows its cName as its label and neither loads nor saves anything: Load and
 * Save ignore their input and return false.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DUOSViewer
{
    public partial class IfcInfoLevelItem : LevelItem
    {
        public override string Label
        {
            get
            {
                return cName;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool lReturn = false;
            return lReturn;
        }
        public override bool Save()
        {
            bool lReturn = false;
            return lReturn;
        }


    }
}
