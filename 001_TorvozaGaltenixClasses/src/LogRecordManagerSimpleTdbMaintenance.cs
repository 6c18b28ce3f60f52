/*
 * Narrows a log search to a single maintenance item when the object passed in is a TDBMAINTENANCE.
 * It does this by adding an "m.id=?" condition labelled with the item's name. For any other object
 * it adds nothing and returns false.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbMaintenance : LogRecordManagerSimpleLogs
	{
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			bool result;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLimitToObject), "TDBMAINTENANCE"))
			{
				DBItem DBItem = (DBItem)oLimitToObject;
				SearchViewWindowResult SearchViewWindowResult = oRestriction;
				string cType = "AND";
				string cExpr = "m.id=?";
				Vulcan.__Usual[] aParams = new Vulcan.__Usual[]
				{
					((DBRecord)DBItem).ID
				};
				SearchViewWindowResult.AddWhereCondition(cType, cExpr, new Vulcan.__Array(aParams), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), DBItem.Name);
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
