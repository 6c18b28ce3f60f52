/*
 * Points the multiple-log manager at the project's TidaWindowCache, the same cache the system and
 * component log managers read flags from.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerTdbSystemAndComponent : LogRecordManagerMultipleLogs
	{
		public override WindowCache WindowCache
		{
			get
			{
				WindowCache result = this.oProject.TidaWindowCache;
				return result;
			}
		}
    }
}
