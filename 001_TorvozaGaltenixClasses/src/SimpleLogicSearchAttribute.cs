/*
 * A search attribute for yes/no columns that offers only the equality operator.
 */
using System.Runtime.InteropServices;
using Library;
using Vulcan;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SimpleLogicSearchAttribute : AbstractSimpleSearchAttribute {
		public SimpleLogicSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin,
		                                  bool lLeftJoin, __Array aJoinParams)
			: base(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams) {
			this.oOperatorClass = new OperatorClassLogic();
			// Each combobox choice pairs a localized label with the value searched for: yes gives
			// true and no gives false.
			this.aValueOptions = new __Array(new __Usual[] {
				new __Array(new __Usual[] { Language.Language.GetLang("LANG_YES"), true }),
				new __Array(new __Usual[] { Language.Language.GetLang("LANG_ANSWER_NO"), false })
			});
		}
	}
}
