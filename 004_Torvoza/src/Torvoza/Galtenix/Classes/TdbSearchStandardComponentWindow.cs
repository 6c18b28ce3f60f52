/*
 * A search pane whose properties read the query text and the row limit from two GUI elements.
 * TdbNavigateStandardComponentWindow.Search uses both of these to query standard components.
 * Resize keeps the owner's pane at the canvas width and a fixed height.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbSearchStandardComponentWindow : Vulcan.VO.DialogWindow
{
protected GUIElementText oSearchQueryGE;
protected GUIElementNumeric oMaxRowsGE;


		public virtual int MaxRows
		{
		get{
			 int    nRetVal;
			// The element's value is cast to int. A negative value makes the checked uint cast in
			// TdbNavigateStandardComponentWindow.Search throw.
			nRetVal = (int)this.oMaxRowsGE.Value;
			return nRetVal;
		}
		} // MaxRows


[ClipperCallingConvention(new string[] { "oRE" })]
public override __Usual Resize(params __Usual[] a)
{
			 __Usual    xRetVal;
__Usual oRE;
if(a != null && a.Length > 0 ) oRE = a[0]; else oRE=__Usual._NIL;

                  // The base resize runs first so that the canvas width read next is current.
                  base.Resize( oRE );

                  // resize pane size to fit window
                  Dimension oSize = new Dimension(
                        VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( Owner ), "CanvasArea" ) ), "Width" ),
                        85 );
                  // Only the width follows the window and the height stays 85. For example, a
                  // canvas 600 wide gives a 600 by 85 pane.
                  VulcanRTFuncs.Functions.__InternalSend( Owner, "SetPaneSize", new __Usual[] { oSize, 1 } );
                    xRetVal = __Usual._NIL;
                  return xRetVal ;
}


		public virtual string SearchQuery
		{
		get{
			 string    cRetVal;
			// The element's value is cast to string and handed unchanged to the manager's standard
			// component search.
			cRetVal = (string)this.oSearchQueryGE.Value;
			return cRetVal;
		}
		} // SearchQuery


}
}
