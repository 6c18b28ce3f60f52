/*
 * Offers the text search operators, each a localized label paired with a PostgreSQL operator:
 * ILIKE and NOT ILIKE for case-insensitive LIKE matching, SIMILAR TO and its negation for SQL
 * patterns, and ~ and !~ for POSIX regular expressions. The default coalesce value is an empty SQL
 * string literal, and values are typed into a text field.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassText : OperatorClass {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassText(params __Usual[] args) : base(new __Usual[0]) {
			this.aOperators =
				new __Array(new __Usual[] {
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_CONTAINS"), "ILIKE" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_SEARCH_NOT_CONTAINS"), "NOT ILIKE" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_PATTERN"), "SIMILAR TO" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_NOT_PATTERN"), "NOT SIMILAR TO" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_REG_EXP"), "~" }),
					new __Array(new __Usual[] { Language.Language.GetLang("LANG_NOT_REG_EXP"), "!~" })
				});
			this.cDefaultCoalesceVal = "''";
			this.nValueFieldType = ValueFieldType.Text;
		}
	}
}
