/*
 * Detail pane that OfferedArticleSpesificationWindow creates in #NOPRICE mode. After each base
 * resize, it sends its owner SetPaneSize by name, making pane 1 as wide as the owner's canvas area
 * and 150 high.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class OfferedArticleSpesificationDetailNoPriceWindow : OfferedArticleDetailBaseWindow { 
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		public OfferedArticleSpesificationDetailNoPriceWindow(params __Usual[] a) : base(a)
		{
		}


		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRE" })] public override __Usual Resize( params __Usual[] a)
		{ 
			__Usual result = default;
			__Usual oE = default;
			if ( (a != null) && (a.Length >= 1) )
			{
				oE = a[0];
			}
			base.Resize( oE );
			// The width is read from Owner.CanvasArea at run time, so an 800-wide canvas gives
			// pane 1 a size of 800 by 150.
			VulcanRTFuncs.Functions.__InternalSend( Owner, "SetPaneSize", new __Usual[] { new Dimension( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( Owner ), "CanvasArea" ) ), "Width" ), 150 ), 1 } );
			result = __Usual._NIL;
			return result;
		}
	}
}
