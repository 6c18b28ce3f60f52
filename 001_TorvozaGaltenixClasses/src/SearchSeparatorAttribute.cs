/*
 * A search entry with no project, name, attribute or table. It offers no operators and reports the
 * Separator value field type instead of a value field.
 */
using System.Runtime.InteropServices;
using Library;
using Vulcan;
using VulcanRTFuncs;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SearchSeparatorAttribute : AbstractSimpleSearchAttribute {
		[ClipperCallingConvention(new string[] { })]
		public SearchSeparatorAttribute(params __Usual[] args)
			: base(null, "", "", "", false, null) {
		}

		public override __Array OperatorOptions {
			get { return new __Array(new __Usual[0]); }
		}

		public override ValueFieldType ValueFieldType {
			get { return ValueFieldType.Separator; }
		}
	}
}
