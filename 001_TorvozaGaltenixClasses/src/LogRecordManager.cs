using System.Runtime.InteropServices;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	// Ein Basis Klasse für log anzeige auf der RaumForm
	// Es wird von der Raumform der Log abgefragt und dann angezeigt.
	// Das sql Statement build diese Klasse. Diese Klasse muss von anderen Log Anzeiger geerbt werden.
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManager
	{
		/// <summary>
		/// Every field below starts with a placeholder in the constructor; subclasses are expected
		/// to overwrite them before a query is built.
		/// </summary>
		protected Project oProject;
		protected string cLogName;
		protected string cLogTable;
		protected string cLogUniqueId;
		protected bool lLogHasActionAttribute;
		protected bool lLogHasFieldAttribute;

		protected string cLogViewSubType;

		// Dynamische Logs müssen die WindowCache property überschreiben, deren Flags werden für den Log verwendet
		public virtual __Array DynFlagsForLog
		{
			// Returns null when no window cache is given, which is the case for every manager that
			// does not override WindowCache.
			get
			{
				var o_window_cache = WindowCache;
				if (VulcanRTFuncs.Functions.Empty(o_window_cache))
				{
					return null;
				}
				return o_window_cache.Flags;
			}
		}

		public virtual bool LogHasFieldAttribute
		{
			get { return lLogHasFieldAttribute; }
		}

		//  Die Methode wird bei der Ausgabe der Queryresults benutzt
		public virtual void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
		}

		//  Die Methode gibt die Teile des SQL statements aus.
		public virtual __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			global::Library.Functions.DebugOutput("ERROR - must be overwritten");
			return null;
		}

		/// <summary>
		/// With an empty unique id this is just the table name; otherwise, for example, table
		/// "log_x" with id "7" gives "log_x_7", so several managers on one table can tell their
		/// rows apart.
		/// </summary>
		protected virtual string LogTableUnique
		{
			get { return VulcanRTFuncs.Functions.Empty(cLogUniqueId) ? cLogTable : cLogTable + "_" + cLogUniqueId; }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManager(params __Usual[] aArgs)
		{
			__Usual uProject = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				uProject = aArgs[0];
			}

			cLogName					=	"Log must be given a name!";
			cLogTable					=	"must_give_log_relation_name";
			cLogUniqueId				=	"";
			lLogHasActionAttribute		=	true;
			// Both flags default to true, so AppendLog keeps this log under an action or field
			// filter unless a subclass turns one off.
			lLogHasFieldAttribute		=	true; // default, most logs do have fields and actions attached, but logs that only have one of them should turn the other off
			cLogViewSubType				=	"";

			this.oProject				=	(Project)__Usual.ToObject(uProject);
		}

		// Muss für dynamische Logs überschrieben werden
		public virtual WindowCache WindowCache
		{
			get { return null; }
		}

		public virtual bool LogHasActionAttribute
		{
			get { return lLogHasActionAttribute; }
		}

		public virtual string LogName
		{
			get { return cLogName; }
		}

		// Muss für typ spezifische Logs überschrieben werden.
		public virtual bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			return false;
		}

		// gibt den namen der Log Tabelle aus.
		public virtual string LogTable
		{
			get { return cLogTable; }
		}

		public virtual string LogTableToGetActionsFrom
		{
			get { return LogTable; }
		}

		public virtual string LogViewSubType
		{
			get { return cLogViewSubType; }
		}

		/// <summary>
		/// Adds this manager to the list when it is the selected one or no filter is set; an action
		/// filter also checks the field flag when a field filter is set, and otherwise the action
		/// flag. A dynamic flag filter is only checked when no action filter is set.
		/// </summary>
		public virtual void AppendLog(bool lCurrentSelected, bool lLogFilterOnActionSet, bool lLogFilterOnFieldSet, bool lLogFilterOnDynamicFlagSet, __Array aLogsToAppendTo)
		{
			var l_append = false;
			if (lCurrentSelected || (!lLogFilterOnActionSet && !lLogFilterOnFieldSet && !lLogFilterOnDynamicFlagSet))
			{
				l_append = true;
			}
			else if (lLogFilterOnActionSet)
			{
				if (lLogFilterOnFieldSet)
				{
					l_append = LogHasFieldAttribute;
				}
				else
				{
					l_append = LogHasActionAttribute;
				}
			}
			else if (lLogFilterOnDynamicFlagSet)
			{
				// Keeps the log only when its window cache has at least one flag; with no cache
				// the flags are null.
				l_append = (VulcanRTFuncs.Functions.ALen(DynFlagsForLog) != 0);
			}

			if (l_append)
			{
				VulcanRTFuncs.Functions.AAdd(aLogsToAppendTo, this);
			}
		}
	}
}
