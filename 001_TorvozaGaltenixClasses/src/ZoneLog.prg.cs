using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ZoneLog : LogRecordManagerSimpleLogs
	{
		public override WindowCache WindowCache
		{
			get
			{
				WindowCache result = oProject.RFPWindowCache;
				return result;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			// Only zone objects restrict this log; any other object returns false so the caller
			// can try another restriction.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oLimitToObject), "ZONE"))
			{
				// When a restriction was already added, the condition is skipped but true is still
				// returned, so the zone filter is never added twice.
				if (!lRestrictionAdded)
				{
					Zone oZone = (Zone)oLimitToObject;
					// The zone is matched on both type and name, because a name alone may repeat
					// across zone types.
					oRestriction.AddWhereCondition("AND", "zone_type=? AND zone=?", new __Array(new __Usual[] { oZone.ZoneTypeName, oZone.Name }), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), oZone.ZoneTypeName + " - " + oZone.Name);
				}
				return true;
			}
			return false;
		}
	}
}
