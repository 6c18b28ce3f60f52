/*
 * Field data for a single zone. InitializeSettings keys it by zone type name and zone name in
 * table rfp_data_zone, the same two values RfpZoneFieldDataManager filters on when it reads rows.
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
    public class RfpZoneFieldData : DynamicFieldData
    {
        /// <summary>
        /// Takes its cache from the project's RFPWindowCache.
        /// </summary>
        public RfpZoneFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
           
        }

        public RfpZoneFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject,
            oItem)
        {
           
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Leaves the settings untouched when the item is not a zone.
            if (!_CheckItem(oItem, new __Symbol("ZONE")))
            {
                return;
            }
            Zone oZone = (Zone) oItem;
            this.aIdParams = new __Array(new __Usual[] { "zone_type", "zone" });
            this.aIdValues = new __Array(new __Usual[] { ((DBRecord) oZone.ZoneType).Name, ((DBRecord) oZone).Name });
            this.cDataTable = "rfp_data_zone";
            return;
        }
    }
}
