/*
 * Offers the same operators as the integer class, > < and =, each paired with a localized label,
 * and the literal 0 as the default coalesce value. Only the value field type differs, Numeric
 * instead of Integer.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassNumeric : OperatorClass {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassNumeric(params __Usual[] args) : base(new __Usual[0]) {
			this.aOperators =
				new __Array(new __Usual[] {
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_GREATER_THAN"), ">" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_LESS_THAN"), "<" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_EQUALS"), "=" })
				});
			this.cDefaultCoalesceVal = "0";
			this.nValueFieldType = ValueFieldType.Numeric;
		}
	}
}
