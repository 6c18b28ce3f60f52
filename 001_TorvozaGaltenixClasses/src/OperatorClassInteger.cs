/*
 * Offers the search operators for integer values. Each entry pairs a localized label with the
 * comparison token >, < or =. The default coalesce value is the literal 0, and values are entered
 * in an integer field.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassInteger : OperatorClass {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassInteger(params __Usual[] args) : base(new __Usual[0]) {
			this.aOperators =
				new __Array(new __Usual[] {
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_GREATER_THAN"), ">" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_LESS_THAN"), "<" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_EQUALS"), "=" })
				});
			this.cDefaultCoalesceVal = "0";
			this.nValueFieldType = ValueFieldType.Integer;
		}
	}
}
