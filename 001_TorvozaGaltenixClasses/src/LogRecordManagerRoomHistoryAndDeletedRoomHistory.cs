using System.Runtime.InteropServices;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerRoomHistoryAndDeletedRoomHistory : LogRecordManagerMultipleLogs
	{
		public override string LogTableToGetActionsFrom
		{
			// Actions are read from the whole log_room table, covering both existing and deleted
			// rooms.
			get { return "log_room"; }		// everything unter log_room (unabhängig ob raum noch existiert oder nicht)
		}
	}
}
