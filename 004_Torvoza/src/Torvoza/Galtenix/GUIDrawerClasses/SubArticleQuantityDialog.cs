/*
 * Edits a sub-article occurrence's quantity and its `QuantityCalculate` flag. `FillData` puts the
 * flag into the second control, and `OKButton` writes both values back and ends the dialog with 1.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.GUIDrawerClasses
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SubArticleQuantityDialog : DynamicArticleQuantityDialog
	{
		public SubArticleQuantityDialog(params __Usual[] a) : base(a) { }
		public override void FillData(ArticleOccurrence oAO)
		{
			var a = (SubArticleOccurrence)oAO;
			base.FillData(oAO);
			Functions.IVarPut(__Usual.ToObject(aElems.__GetElement(1)), "Value", (__Usual)a.QuantityCalculate);
		}

		public override void OKButton()
		{
			var c = (SubArticleOccurrence)oArticleOccurrence;
			__Array a = Values;
			// `Val` parses the text, and the cast to `int` drops any fraction.
			c.Quantity = (int)Functions.Val((string)a.__GetElement(0));
			// Only the exact value ".F." clears the flag; anything else sets it.
			if (a.__GetElement(1) == (__Usual)".F.")
			{
				c.QuantityCalculate = false;
			}
			else
			{
				c.QuantityCalculate = true;
			}

			EndDialog(new __Usual[] {1});
		}
	}
}
