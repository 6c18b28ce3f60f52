/*
 * A single-line edit that, on gaining focus, makes the control with ID 100 the default push button
 * of its owner dialog, then runs the normal focus handling.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
namespace Torvoza.Galtenix.Tida
{
	[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TdbComponentDialogSearch : global::Vulcan.VO.SingleLineEdit
	{
		[ClipperCallingConvention(new string[] { "oFCE" })]
		public override global::Vulcan.__Usual FocusChange(params Vulcan.__Usual[] a)
		{
			global::Vulcan.__Usual oFCE = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
			// The owner is cast to DialogWindow, so this edit must sit on a dialog window. Losing
			// focus changes nothing.
			if ((bool) VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFCE), "GotFocus"))
			{
				global::Library.Functions.DialogWindow_ChangeDefaultPB((global::Vulcan.VO.DialogWindow) Vulcan.__Usual.ToObject(this.Owner), 100);
			}
			base.FocusChange(new __Usual[] { oFCE });
			return Vulcan.__Usual._NIL;
		}
	}
}
