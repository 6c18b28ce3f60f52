/*
 * Zone data pane that uses the project's RFPWindowCache, a zone field data manager and a view
 * filter built on that manager. After each successful load it becomes read-only when the user's
 * RoomRights exceeds 2.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix
{
    public class RfpZoneDataWindow : FlatFlagWindow
    {
        public RfpZoneDataWindow(Window oOwner, Project oProject) : base(oOwner, oProject)
        {
            this.oWindowCache = oProject.RFPWindowCache;
            this.oFieldDataManager = new RfpZoneFieldDataManager(oProject);
            this.oDynamicCacheFilter = new RfpZoneViewFilter(oProject, this.oFieldDataManager);
        }

        public override bool Load(DBItem oItem, bool lSavingFirst)
        {
            bool lRetVal;
            if (!base.Load(oItem, lSavingFirst))
            {
                lRetVal = false;
            }
            else
            {
                // Checked on each successful load; a failed load has already returned false.
                if (this.oProject.User.RoomRights > 2)
                    this.SetReadOnly(true);
                lRetVal = true;
            }
            return lRetVal;
        }
    }
}
