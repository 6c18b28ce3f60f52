/*
 * Keeps every operator of OperatorClassSelection and its default coalesce value, but uses an
 * editable combobox, so a value can be typed as well as picked.
 */
using System.Runtime.InteropServices;
using Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OperatorClassTextSelection : OperatorClassSelection {
		[ClipperCallingConvention(new string[] { })]
		public OperatorClassTextSelection(params __Usual[] args) : base(new __Usual[0]) {
			this.nValueFieldType = ValueFieldType.EditableCombobox;
		}
	}
}
