namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The RFP elements a zone shows (RfpZoneDataWindow): the group elements its zone type has in
    /// table rfp_zone_view (view type = zone type name, as RfpZoneAdminWindow saves them). The zone is
    /// the item of the window's field data manager; the view type follows it.
    /// </summary>
    public class RfpZoneViewFilter : DynamicCacheFilter
    {
        protected FieldDataManager oFieldDataManager;

        public RfpZoneViewFilter(Project oProject, FieldDataManager oFieldDataManager) : base(oProject, "rfp_zone_view")
        {
            this.oFieldDataManager = oFieldDataManager;
        }

        public override bool Include(WindowCacheObject oWC)
        {
            Zone oZone = oFieldDataManager == null ? null : oFieldDataManager.Item as Zone;
            string cZoneType = oZone == null ? "" : oZone.ZoneTypeName;
            if (cZoneType != cViewType)
                SetViewType(cZoneType);
            // A zone type with no RFP elements chosen shows none.
            if (oIncluded == null && !VulcanRTFuncs.Functions.Empty(cViewType))
                return false;
            return base.Include(oWC);
        }
    }
}
