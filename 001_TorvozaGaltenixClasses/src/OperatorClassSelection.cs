/*
 * Offers equals and not-equals for a value picked from a combobox, then passes the Operators of a
 * new OperatorClassText to AAppend on the same list.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassSelection : OperatorClass {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassSelection(params __Usual[] args) : base(new __Usual[0]) {
			this.aOperators =
				new __Array(new __Usual[] {
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_EQUALS"), "=" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_NOT_EQUALS"), "<>" })
				});
			global::Library.Functions.AAppend(this.aOperators, new OperatorClassText().Operators);
			// An empty SQL string literal is the default coalesce value.
			this.cDefaultCoalesceVal = "''";
			this.nValueFieldType = ValueFieldType.Combobox;
		}
	}
}
