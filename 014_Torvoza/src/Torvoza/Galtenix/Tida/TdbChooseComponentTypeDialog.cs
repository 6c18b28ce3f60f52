/*
 * Specialises the shared choose-type-and-standard-component dialog for component types. A search
 * returns the array from _SearchComponentTypes, and the suggestion list returns the array from
 * _GetSuggestionsFromSystem; both are called with no arguments and their results are returned
 * unchanged.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
namespace Torvoza.Galtenix.Tida
{
	[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TdbChooseComponentTypeDialog : TdbAbstractChooseTypeAndStandardCompDialog
	{
		[ClipperCallingConvention(new string[] { "oOwner", "oProject", "oSystem" })]
		public TdbChooseComponentTypeDialog(params Vulcan.__Usual[] a) : base(a)
		{
		}

		/// <summary>
		/// Any arguments given are ignored, and the same holds for DoShowSuggestions.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override global::Vulcan.__Array DoSearch(params Vulcan.__Usual[] a)
		{
			global::Vulcan.__Array oRes = this._SearchComponentTypes(new __Usual[] { });
			return oRes;
		}
		[ClipperCallingConvention(new string[] { })]
		public override global::Vulcan.__Array DoShowSuggestions(params Vulcan.__Usual[] a)
		{
			global::Vulcan.__Array oRes = this._GetSuggestionsFromSystem(new __Usual[] { });
			return oRes;
		}
	}
}
