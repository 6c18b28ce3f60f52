/*
 * Converts raw database values to plain types. Any non-string, including DBNull, becomes an empty
 * string; null or DBNull becomes 0 or false; other values are cast directly.
 */
using System;

namespace Torvoza.Galtenix.Classes
{
	public static class DBUtil
	{
		public static string ToString(object s)
		{
			return s is string ? (string)s : string.Empty;
		}

		public static int ToInt(object s)
		{
			return s == null || s is System.DBNull ? 0 : (int)s;
		}

		public static bool ToBoolean(object s)
		{
			return s == null || s is System.DBNull ? false : (bool)s;
		}

		public static string[] ToArray(object s)
		{
			// Returns null, not an empty array, for anything other than a string array.
			return s is string[] ? (string[])s : null;
		}

		public static void TimeExecution(Action a, string message)
		{
			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			watch.Start();
			a.Invoke();
			watch.Stop();
		}
	}
}
