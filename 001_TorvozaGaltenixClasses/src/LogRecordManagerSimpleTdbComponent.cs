/*
 * Supplies the component log screen with its queries and record objects. GetLogQuery returns three
 * query parts, each a [select, from, where, parameters] array that is presumably run separately
 * and merged. BuildLogRecord turns each fetched row from the two component log tables into an
 * editable-or-not LogRecordSimple. LimitToObject narrows a search to one component, and
 * DynFlagsForLog lists the window flags for component data.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbComponent : LogRecordManagerSimpleLogs
	{
		[ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManagerSimpleTdbComponent(params Vulcan.__Usual[] aArgs) : base(aArgs)
		{
			// The component's log rows (tdb_component_log, tdb_standard_component_log) that GetLogQuery selects.
			this.cLogName = Torvoza.Galtenix.Language.Language.GetLang("LANG_COMPONENT");
			this.cLogTable = "tdb_component_log";
			// Inserted after item_no in every SELECT, so all three parts return the same columns.
			this.cFields = "log.username, log.old_value, log.new_value, log.note, log.field, log.action";
		}

		/// <summary>
		/// Rows from any other table are ignored. A row is added to aRes only when its record
		/// loads.
		/// </summary>
		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, Vulcan.__Array aRes)
		{
			if (cLogTable != "tdb_standard_component_log" && cLogTable != "tdb_component_log")
			{
				return;
			}
			// The record is keyed by the row's log_id and labelled with this manager's log name.
			LogRecordSimple LogRecordSimple = new LogRecordSimple((int)oQuery.FieldGetByName("log_id"), this.oProject, cLogTable, this.cLogName, false);
			if (LogRecordSimple.Load(oQuery))
			{
                // Whether the entry can be edited depends on the current user's permission check
                // with arguments 6 and 2.
                LogRecordSimple.Editable = this.oProject.User.HasPermission(6, 2);
				VulcanRTFuncs.Functions.AAdd(aRes, LogRecordSimple);
			}
		}

		/// <summary>
		/// Null when the project has no TidaWindowCache. Otherwise it returns the "spec" flags
		/// followed by the "component" and "comp_and_sys" flags, in that order.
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
		/// Every part joins tdb_component as c within the current project. Any restriction
		/// WherePart is appended to each part with AND, and its parameters follow the project
		/// number.
		/// </summary>
		public override Vulcan.__Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			string cResult = "";
			string cFrom = "";
			string Where = "";
			Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
            cResult = string.Concat(new string[]
			{
				"SELECT COALESCE(c.component_number, 'id:'||log.component_id) as item_no, ",
				this.cFields,
				", 'tdb_component_log' AS tablename , '",
				this.cLogName,
				"' as log_name, log.id as log_id, log.time "
			});
            // A LEFT JOIN keeps log rows whose component is gone.
            // Their item_no falls back to 'id:' plus the logged id.
            cFrom = "FROM tdb_component_log log " +
                    "LEFT JOIN tdb_component c ON (log.component_id = c.id " +
                    "AND c.project_id = ?) ";
			aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// The project number goes first because the "?" in the FROM clause comes before any
			// placeholder in the WHERE clause.
			VulcanRTFuncs.Functions.AAdd(aParams, this.oProject.Number);
            // This first part covers components with no standard component, plus log rows whose
            // component no longer exists.
            Where = " WHERE ((c.id IS NOT NULL AND c.standard_component_id IS NULL) OR " +
                    "(c.id IS NULL AND NOT EXISTS (SELECT * FROM tdb_component oc WHERE oc.id = log.component_id))) ";
			// The restriction text is added once per part. Its parameters are appended to each
			// part's own parameter array.
			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				Where += " AND " + oRestriction.WherePart;
				// The placeholder becomes this part's item_no expression, so a restriction on item
				// number matches what the SELECT shows.
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", Where))
				{
					Where = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]
					{
						Where,
						"REPLACE_WITH_OLD_FIELD_ID",
						"COALESCE(c.component_number, 'id:'||log.component_id)"
					});
				}
				global::Library.Functions.AAppend(aParams, oRestriction.WhereParams);
			}
			Vulcan.__Array aRes = new Vulcan.__Array(new Vulcan.__Usual[0]);
			VulcanRTFuncs.Functions.AAdd(aRes, new Vulcan.__Array(new Vulcan.__Usual[]
			{
				cResult,
				cFrom,
				Where,
				aParams
			}));
            // Second part: standard component log rows, shown under every project component that
            // uses that standard component.
            cResult = string.Concat(new string[]
			{
				"SELECT COALESCE(c.component_number, 'id:'||log.standard_component_id) as item_no, ",
				this.cFields,
				", 'tdb_standard_component_log' AS tablename , '",
				this.cLogName,
				"' as log_name, log.id as log_id, log.time "
			});
			// An inner join: only components in this project that are linked to the standard
			// component produce rows.
			cFrom = "FROM tdb_standard_component_log log " +
                    "JOIN tdb_component c ON (log.standard_component_id = c.standard_component_id " +
                    "AND c.project_id = ?) ";
			aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
			VulcanRTFuncs.Functions.AAdd(aParams, this.oProject.Number);
            // Skips standard log rows for a flag, group, element and field that tdb_data_component
            // holds for this component, since that component has its own data for the field.
            Where = " WHERE c.standard_component_id IS NOT NULL AND " +
                    "NOT EXISTS (SELECT * FROM tdb_data_component rd " +
                    "WHERE flag_no=log.flag_no AND group_no=log.group_no " +
                    "AND group_element_no=log.group_element_no AND field_no=log.field_no " +
                    "AND rd.component_id=c.id) ";
			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				Where += " AND " + oRestriction.WherePart;
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", Where))
				{
					Where = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]
					{
						Where,
						"REPLACE_WITH_OLD_FIELD_ID",
						"COALESCE(c.component_number, 'id:'||log.standard_component_id)"
					});
				}
				global::Library.Functions.AAppend(aParams, oRestriction.WhereParams);
			}
			VulcanRTFuncs.Functions.AAdd(aRes, new Vulcan.__Array(new Vulcan.__Usual[]
			{
				cResult,
				cFrom,
				Where,
				aParams
			}));
            // Third part: the component's own log rows, but only for components that have a
            // standard component.
            cResult = string.Concat(new string[]
			{
				"SELECT COALESCE(c.component_number, 'id:'||log.component_id) as item_no, ",
				this.cFields,
				", 'tdb_component_log' AS tablename , '",
				this.cLogName,
				"' as log_name, log.id as log_id, log.time "
			});
            cFrom = "FROM tdb_component_log log " +
                    "JOIN tdb_component c ON (log.component_id = c.id " +
                    "AND c.project_id = ?) ";
			aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
			VulcanRTFuncs.Functions.AAdd(aParams, this.oProject.Number);
            // Together with the first part's "standard_component_id IS NULL", this splits a
            // component's own log between the two parts by whether it has a standard component.
            Where = " WHERE c.standard_component_id IS NOT NULL ";
			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				Where += " AND " + oRestriction.WherePart;
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", Where))
				{
					Where = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]
					{
						Where,
						"REPLACE_WITH_OLD_FIELD_ID",
						"COALESCE(c.component_number, 'id:'||log.component_id)"
					});
				}
				global::Library.Functions.AAppend(aParams, oRestriction.WhereParams);
			}
			VulcanRTFuncs.Functions.AAdd(aRes, new Vulcan.__Array(new Vulcan.__Usual[]
			{
				cResult,
				cFrom,
				Where,
				aParams
			}));
			// Always three parts, in the order built above.
			Vulcan.__Array result = aRes;
			return result;
		}

		/// <summary>
		/// Only a TdbComponent adds a condition. It returns true after adding it, and false
		/// otherwise without touching oRestriction.
		/// </summary>
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			bool result;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLimitToObject), "TDBCOMPONENT"))
			{
				TdbComponent TdbComponent = (TdbComponent)oLimitToObject;
				SearchViewWindowResult SearchViewWindowResult = oRestriction;
				string cType = "AND";
				// In all three GetLogQuery parts c is tdb_component, so this condition applies in
				// each part.
				string cExpr = "c.id=?";
				Vulcan.__Usual[] aParams = new Vulcan.__Usual[]
				{
					((DBRecord)TdbComponent).ID
				};
				SearchViewWindowResult.AddWhereCondition(cType, cExpr, new Vulcan.__Array(aParams), Torvoza.Galtenix.Language.Language.GetLang("LANG_COMPONENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), TdbComponent.Number);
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
