/*
 * Priced detail pane that OfferedArticleSpesificationWindow uses in any mode other than #NOPRICE.
 * After the base resize, it asks its owner by name to size pane 1 to the owner's canvas width and
 * a fixed 150 height.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class OfferedArticleSpesificationDetailWindow : OfferedArticleDetailBaseWindow { 
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		public OfferedArticleSpesificationDetailWindow(params __Usual[] a) : base(a)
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
			// The base resize runs before the pane size message, so the owner's pane follows each
			// resize of this window.
			base.Resize( oE );
			// For example, a CanvasArea 640 wide sets pane 1 to 640 by 150.
			VulcanRTFuncs.Functions.__InternalSend( Owner, "SetPaneSize", new __Usual[] { new Dimension( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( Owner ), "CanvasArea" ) ), "Width" ), 150 ), 1 } );
			result = __Usual._NIL;
			return result;
		}
	}
}
