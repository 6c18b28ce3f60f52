/*
 * A search attribute for integer columns that only swaps in OperatorClassInteger, giving >, < and
 * = with an integer value field; conditions come from the base class.
 */
using System.Runtime.InteropServices;
using Library;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SimpleIntegerSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleIntegerSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin,
		                                    bool lLeftJoin, __Array aJoinParams)
			: base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams) {
			this.oOperatorClass = new OperatorClassInteger();
		}
	}
}
