/*
 * Fits the simple log manager to systems. It lists the window flags that cover system data and can
 * narrow a search to one system.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbSystem : LogRecordManagerSimpleLogs
	{
		/// <summary>
		/// Null without a TidaWindowCache. Otherwise it returns "spec", then "system", then
		/// "comp_and_sys" flags, the same order the component managers use but with "system" in
		/// place of "component".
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
					global::Library.Functions.AAppend(aRes, tidaWindowCache.GetFlagsFromPlacement("system"));
					global::Library.Functions.AAppend(aRes, tidaWindowCache.GetFlagsFromPlacement("comp_and_sys"));
					result = aRes;
				}
				return result;
			}
		}

		/// <summary>
		/// Only a TdbSystem adds "s.id=?" with its ID, labelled with the system number. Anything
		/// else returns false with no condition added.
		/// </summary>
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			bool result;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLimitToObject), "TDBSYSTEM"))
			{
				TdbSystem oSys = (TdbSystem)oLimitToObject;
				SearchViewWindowResult oRestriction2 = oRestriction;
				string cType = "AND";
				string cExpr = "s.id=?";
				Vulcan.__Usual[] aParams = new Vulcan.__Usual[]
				{
					((DBRecord)oSys).ID
				};
                oRestriction2.AddWhereCondition(cType, cExpr, new Vulcan.__Array(aParams), Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), oSys.Number);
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
