/*
 * A search attribute for dates using the date operators, which drops out of the query when no date
 * is given.
 */
using System.Runtime.InteropServices;
using Library;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SimpleDateSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleDateSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin,
		                                 bool lLeftJoin, __Array aJoinParams)
			: base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams) {
			this.oOperatorClass = new OperatorClassDate();
		}

		/// <summary>
		/// An empty value with an operator not containing IS NULL yields TRUE, which matches every
		/// row; e.g. an empty date with &gt; adds no restriction. Otherwise the base class builds
		/// the condition.
		/// </summary>
		public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue) {
			string result;
			if (Functions.Empty(uValue) && !Functions.InStr("IS NULL", cOperator)) {
				result = "TRUE";
			} else {
				result = base.GetWhereCondition(aParams, cOperator, uValue);
			}
			return result;
		}
	}
}
