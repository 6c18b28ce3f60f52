using System.Runtime.InteropServices;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerMultipleLogs : LogRecordManager
	{
		// Wird für den Logfilter gebraucht. Muss daher von MULTIPLE logmanagers IMMER gesetzt werden.
		private LogRecordManager[] oLogs;

		protected virtual LogRecordManager[] Logs
		{
			get { return oLogs; }
			set { oLogs = value; }
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			// An empty list gives false; otherwise all sub-managers must be limitable. Each
			// sub-manager is still called, so every one can add its own condition.
			var l_sub_managers_are_limitable = Logs.Length > 0;

			foreach (var o_manager in Logs)
			{
				l_sub_managers_are_limitable = o_manager.LimitToObject(oLimitToObject, oRestriction, lRestrictionAdded) && l_sub_managers_are_limitable;
			}

			return l_sub_managers_are_limitable;
		}

		// Methode weidergeschrieben damit auch manager die KEINE fields oder actions haben bei einem log filter auswahl mit action und fields immer noch angezeigt werden
		// in einen MULTIPLE HISTORY (Bearbeitungshistorie bei PBS) müssen die normalen unendlich vielen log records gelöscht werden können und sind daher in
		// log_room. Ein room record definiert aber ein MultiplyLog aus "log_room", LogRecordManagerDeletedRoomHistory und LogRecordManagerRoomHistory.
		// Die wichtigen beiden managers (History Data) die alles unter log_room aufgelisted haben haben aber kein flag, group usw. weil sie spezial fälle sind.
		public override void AppendLog(bool lCurrentSelected, bool lLogFilterOnActionSet, bool lLogFilterOnFieldSet, bool lLogFilterOnDynamicFlagSet, __Array aLogsToAppendTo)
		{
			// Wenn der selbe manager nochmals angehängt wird - bsp: "log_room" unter Eingabeverlauf und Bearbeitungshistorie -
			// exkludiert der Mutliple Log den nachfolgenden log aus der nochmaligen manipulation der listbox
			if (lCurrentSelected && ExcludeLogWhenNotSelected)
			{
				return;
			}
			foreach (LogRecordManager o_manager in Logs)
			{
				// Sub-managers are passed as not selected, so each is filtered on its own
				// attributes.
				o_manager.AppendLog(false, lLogFilterOnActionSet, lLogFilterOnFieldSet, lLogFilterOnDynamicFlagSet, aLogsToAppendTo);
			}
		}

		protected virtual bool ExcludeLogWhenNotSelected { get; set; }
	}
}
