/*
 * Sets the cache filter's view type from the zone type name of the given item and returns whether
 * that succeeded.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza;

namespace Torvoza.Galtenix
{
    public class RfpZoneFilter : DynamicCacheFilter
    {
        public override bool SetItem(DBItem oItem)
        {
            bool lRetVal;
            // Assumes the item is a zone.
            Zone oZone = (Zone) oItem;
            bool lFilterSet = this.SetViewType(((DBRecord) oZone.ZoneType).Name);
            lRetVal = lFilterSet;
            return lRetVal;
        }
    }
}
