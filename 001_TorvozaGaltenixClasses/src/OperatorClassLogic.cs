/*
 * Offers a single equality operator for yes/no values, with FALSE as the default coalesce value
 * and a combobox as the value field.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassLogic : OperatorClass {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassLogic(params __Usual[] args) : base(new __Usual[0]) {
			this.aOperators =
				new __Array(new __Usual[] {
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_EQUALS"), "=" })
				});
			this.cDefaultCoalesceVal = "FALSE";
			this.nValueFieldType = ValueFieldType.Combobox;
		}
	}
}
