/*
 * Creates zone field data objects for the manager's current item and reads a flag's rows from
 * rfp_data_zone for that zone.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Library;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    public class RfpZoneFieldDataManager : FieldDataManager
    {
        public RfpZoneFieldDataManager(Project oProject) : base(oProject)
        {
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            // Each new data object is built for the current oItem and registered through _Append
            // before it is returned.
            DynamicFieldData oFD = this._Append((DynamicFieldData) new RfpZoneFieldData(oQuery, oProject, oItem));
            return oFD;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oFD = this._Append((DynamicFieldData) new RfpZoneFieldData(oFieldCache, oProject, oItem));
            return oFD;
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            __Array aReturn;
            // With no current item there is no zone to filter on, so null is returned.
            if (VulcanRTFuncs.Functions.Empty(new __Usual(this.oItem)))
            {
                aReturn = null;
            }
            else
            {
                Zone oZone = (Zone) this.oItem;
                // The two placeholders take the zone type name and the zone name, in that order;
                // rows come joined with their field type and sorted by flag, group, group element
                // and field number.
                aReturn = this._Get(cFlagNo, "SELECT d.*, f.type FROM rfp_data_zone d NATURAL JOIN rfp_field f WHERE zone_type=? AND zone=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { ((DBRecord) oZone.ZoneType).Name, ((DBRecord) oZone).Name }));
            }
            return aReturn;
        }
    }
}
