/*
 * Builds parenthesized SQL conditions from arrays of filter values, with one ? placeholder per
 * bound value. Each value is appended to the caller's aParams in the same order as its placeholder
 * appears in the text. Every method joins one clause per element with OR. The caller must pass the
 * parameter array that the finished query will use. When no element produces a clause, the result
 * is "()".
 */
using Vulcan;
using Library;
using static VulcanRTFuncs.Functions;

namespace ProjectLibrary
{
	public static partial class Functions
	{
		/// <summary>
		/// The form of each element's clause depends on its hyphen count. No hyphen, two or more
		/// hyphens, or any double quote gives an equality test. Exactly one hyphen gives a range.
		/// For example, ["A1", "10-20"] on field f gives "( f=? OR (f&gt;=? AND f&lt;=?))" with
		/// parameters A1, 10, 20.
		/// </summary>
		public static string BuildConditionFromArray(__Array aElems, string cField, __Array aParams)
		{
			string cCondition;

			string cTmpCondition = "";

			for (uint i = 1; i <= ALen(aElems); i++)
			{
				if (i > 1)
				{
					cTmpCondition += " OR";
				}
				string cTmp = (string)aElems.__GetElement((int)i - 1);
				uint nMinus = Occurs("-", cTmp);
				if (nMinus == 0 || nMinus >= 2 || Occurs("\"", cTmp) > 0)
				{
					// Quotes let a value that contains one hyphen be matched exactly. "\"A-B\""
					// becomes " A-B " and then A-B after trimming, instead of being split into a
					// range.
					if (Occurs("\"", cTmp) > 0)
					{
						cTmp = cTmp.Replace('"', ' ');
						cTmp = cTmp.Trim();
					}
					cTmpCondition += " " + cField + "=?";
					AAdd(aParams, cTmp);
				}
				else if (nMinus == 1)
				{
					// The split parts are bound as strings, so the range is compared against the
					// values as they stand.
					__Array aParts = Library.Functions.SplitString(cTmp, "-");
					if (ALen(aParts) > 1)
					{
						cTmpCondition += " (" + cField + ">=? AND " + cField + "<=?)";
						AAdd(aParams, aParts.__GetElement(0));
						AAdd(aParams, aParts.__GetElement(1));
					}
					else
					{
						cTmpCondition += " (" + cField + ">=?)";
						AAdd(aParams, aParts.__GetElement(0));
					}
				}
			}

			cCondition = "(" + cTmpCondition + ")";

			return cCondition;
		}

		/****J* sys_function/BuildLevelConditionFromArray
		*  SYNOPSIS
		* 	string = BuildLevelConditionFromArray( array, string, array, string )
		*  INPUTS
		*    array - array över värden som ska sökas på
		*    string - fält som värdena ska sökas på
		*    array - array med parametrar till SQLQuery
		*    string - funktionnamn som skickas med
		*  RESULT
		*    string - en tempsträngsom SQL förstår
		******/
		public static string BuildLevelConditionFromArray(__Array aElems, string cField, __Array aParams, string cFunction)
		{
			string cCondition;

			string cTmpCondition = "";

			for (uint i = 1; i <= ALen(aElems); i++)
			{
				if (i > 1)
				{
					cTmpCondition += " OR";
				}
				// Each element adds two placeholders, and both are bound to the same value. One is
				// the first argument of cFunction with the field as its second argument; the other
				// is an exact equality test.
				cTmpCondition += " " + cFunction + "(?," + cField + ")" + " OR " + cField + "=?";
				AAdd(aParams, aElems.__GetElement((int)i - 1));
				AAdd(aParams, aElems.__GetElement((int)i - 1));
			}

			cCondition = "(" + cTmpCondition + ")";

			return cCondition;
		}

		public static string BuildConditionFromArrayNoRange(__Array aElems, string cField, __Array aParams)
		{
			string cCondition;

			string cTmpCondition = "";

			for (uint i = 1; i <= ALen(aElems); i++)
			{
				if (i > 1)
				{
					cTmpCondition += " OR";
				}
				// Unlike BuildConditionFromArray, hyphens and quotes are not parsed, so every
				// value is matched exactly.
				cTmpCondition += " " + cField + "=?";
				AAdd(aParams, aElems.__GetElement((int)i - 1));
			}

			cCondition = "(" + cTmpCondition + ")";

			return cCondition;
		}

		public static string BuildILikeConditionFromArray(__Array aElems, string cField, __Array aParams)
		{
			string cCondition;

			string cTmpCondition = "";

			for (uint i = 1; i <= ALen(aElems); i++)
			{
				if (i > 1)
				{
					cTmpCondition += " OR ";
				}
				cTmpCondition += cField + " ILIKE ?";
				// Asterisks in the values are turned into % wildcards for ILIKE.
				AAdd(aParams, StrTran(aElems.__GetElement((int)i - 1), "*", "%"));
			}

			cCondition = "(" + cTmpCondition + ")";
			return cCondition;
		}

		public static string BuildRoomZonesConditionFromArray(string[] oValues, string cProjectId, __Array aParams)
		{
			string cCondition;

			string cTmpCondition = "";
			string cZone = "";

			// The first element is the zone, and each later element is a value matched within it.
			// The loop starts at 2, so index i - 1 begins at the second element. Each value adds
			// three parameters: zone, value and project id.
			cZone = oValues[0];

			for (int i = 2; i <= oValues.Length; i++)
			{
				if (i > 2)
				{
					cTmpCondition += " OR ";
				}
				cTmpCondition += "r.id IN (SELECT * FROM rooms_in_zone(?, ?, ?))";
				AAdd(aParams, cZone);
				AAdd(aParams, oValues[i - 1]);
				AAdd(aParams, cProjectId);
			}

			cCondition = "(" + cTmpCondition + ")";
			return cCondition;
		}

		public static string BuildRoomTemplateZonesConditionFromArray(string[] oValues, string cProjectId, __Array aParams)
		{
			string cCondition;

			string cTmpCondition = "";
			string cZoneType = "";

			// The first element is the zone type, and each later element adds one subquery bound
			// to that type and the element.
			cZoneType = oValues[0];

			for (int i = 2; i <= oValues.Length; i++)
			{
				if (i > 2)
				{
					cTmpCondition += " OR ";
				}
				cTmpCondition += "r.id IN (SELECT room FROM zone_std_room_map zm WHERE zm.zone_type = ? AND zm.zone = ?)";
				AAdd(aParams, cZoneType);
				AAdd(aParams, oValues[i - 1]);
			}

			cCondition = "(" + cTmpCondition + ")";
			return cCondition;
		}
	}
}
