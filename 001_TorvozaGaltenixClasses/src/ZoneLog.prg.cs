/*
 * Configures a log view over log_rfp_data_zone. The constructor sets the table, the selected
 * columns and the joins, and LimitToObject adds a zone filter when it is given a Zone.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ZoneLog : LogRecordManagerSimpleLogs
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public ZoneLog(params __Usual[] aArgs) : base(aArgs)
		{
			// The zone's requirement values, logged by the trigger of rfp_data_zone under the zone
			// type and zone names; the field is named by its label.
			cLogName = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP");
			cLogTable = "log_rfp_data_zone";
			// The aliases field, action and item_no (taken from log.zone) name the columns read
			// for each record; LogRecordSimple.Load reads item_no and action.
			cFields = "'log_rfp_data_zone' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, log.change_list, cl.name as cl_name, log.zone as item_no";
			// The LEFT JOINs keep log rows whose field keys or change list match nothing; field
			// and cl_name are then null.
			cFromClause = "FROM log_rfp_data_zone log LEFT JOIN rfp_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) LEFT JOIN change_list cl ON cl.id = log.change_list ";
			nEditLogRecordPermissionGroup = PermissionEntryType.EROOM_RFP;
			lUseChangeList = true;
		}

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
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oLimitToObject), "ZONE"))
			{
				// When a restriction is already present nothing is added, but a Zone still returns
				// true; any other object returns false.
				if (!lRestrictionAdded)
				{
					Zone oZone = (Zone)oLimitToObject;
					oRestriction.AddWhereCondition("AND", "zone_type=? AND zone=?", new __Array(new __Usual[] { oZone.ZoneTypeName, oZone.Name }), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), oZone.ZoneTypeName + " - " + oZone.Name);
				}
				return true;
			}
			return false;
		}
	}
}
