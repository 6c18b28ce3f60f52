/*
 * Configures the simple log manager for standard components through table, field, FROM and
 * item-number settings. It also lists the window flags that apply to them and narrows a search to
 * one standard component. No query building is shown here, so the base class is expected to
 * combine these settings.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbStandardComponent : LogRecordManagerSimpleLogs
	{
		[ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManagerSimpleTdbStandardComponent(params Vulcan.__Usual[] aArgs) : base(aArgs)
		{
			// The standard component's log rows (tdb_standard_component_log), c being the standard component.
			this.cLogName = Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_COMPONENT");
			this.cLogTable = "tdb_standard_component_log";
			// Each row is tagged with its table name, and the standard component's name is shown
			// as item_no.
			this.cFields = "'tdb_standard_component_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, c.name as item_no";
			this.cFromClause = "FROM tdb_standard_component_log log JOIN tdb_standard_component c ON c.id = log.standard_component_id ";
			this.cItemNoAttr = "c.id";
			// Permission group 6 decides whether a log record may be edited.
			this.nEditLogRecordPermissionGroup = 6;
		}

		/// <summary>
		/// Null when the project has no TidaWindowCache. Otherwise it returns the "spec",
		/// "component" and "comp_and_sys" flags, in that order.
		/// </summary>
		public override Vulcan.__Array DynFlagsForLog
		{
			get
			{
				Vulcan.__Array result;
				WindowCache tidaWindowCache = this.oProject.TidaWindowCache;
				if (VulcanRTFuncs.Functions.Empty(tidaWindowCache))
				{
					result = null;
				}
				else
				{
					Vulcan.__Array aRes = tidaWindowCache.GetFlagsFromPlacement("spec");
					global::Library.Functions.AAppend(aRes, tidaWindowCache.GetFlagsFromPlacement("component"));
					global::Library.Functions.AAppend(aRes, tidaWindowCache.GetFlagsFromPlacement("comp_and_sys"));
					result = aRes;
				}
				return result;
			}
		}

		/// <summary>
		/// Only a TdbStandardComponent adds "c.id=?" with its ID, labelled with its name. Any other
		/// object returns false and leaves the restriction unchanged.
		/// </summary>
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			bool result;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLimitToObject), "TDBSTANDARDCOMPONENT"))
			{
				TdbStandardComponent TdbStandardComponent = (TdbStandardComponent)oLimitToObject;
				SearchViewWindowResult SearchViewWindowResult = oRestriction;
				string cType = "AND";
				string cExpr = "c.id=?";
				Vulcan.__Usual[] aParams = new Vulcan.__Usual[]
				{
					((DBRecord)TdbStandardComponent).ID
				};
				SearchViewWindowResult.AddWhereCondition(cType, cExpr, new Vulcan.__Array(aParams), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), TdbStandardComponent.Name);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
