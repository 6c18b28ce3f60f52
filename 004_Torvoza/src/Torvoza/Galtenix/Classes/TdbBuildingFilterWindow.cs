/*
 * Filters a tree window by the text typed into a search line edit. Search and SetFilter both pass
 * the edit's current text to oTreeWindow.SetFilter. ClearFilter empties the edit and also gives
 * the tree an empty filter. Resize sizes the owner's pane from the owner's canvas area, so the
 * pane follows the window.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbBuildingFilterWindow : Vulcan.VO.DialogWindow
{
protected TdbSystemTreeWindow oTreeWindow;
protected SearchSingleLineEdit oSLE;

[ClipperCallingConvention(new string[] { })]
public virtual void ClearFilter(params __Usual[] a)
{

                  // The edit is cleared before the tree's filter is reset, so the text on screen
                  // and the filter applied both end up empty.
                  oSLE.CurrentText = "";
                  oTreeWindow.SetFilter( "" );
                  return;
}


[ClipperCallingConvention(new string[] { "oRE" })]
public override __Usual Resize(params __Usual[] a)
{
			 __Usual    xRetVal;
__Usual oRE;
if(a != null && a.Length > 0 ) oRE = a[0]; else oRE=__Usual._NIL;

                  // The base resize runs first, so the owner's CanvasArea read next already
                  // reflects the new window size.
                  base.Resize( oRE );

                  // resize pane size to fit window
                  Dimension oSize = new Dimension(
                        VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( Owner ), "CanvasArea" ) ), "Width" ) + 20,
                        VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( Owner ), "CanvasArea" ) ), "Height" ) - 35 );
                  // The pane is the canvas width plus 20 and the canvas height minus 35. For
                  // example, a 400 by 300 canvas gives a 420 by 265 pane.
                  VulcanRTFuncs.Functions.__InternalSend( Owner, "SetPaneSize", new __Usual[] { oSize, 1 } );
                    xRetVal = __Usual._NIL;
                  return xRetVal ;
}


[ClipperCallingConvention(new string[] { })]
public virtual void Search(params __Usual[] a)
{
                  // Search adds nothing of its own and always applies the current edit text
                  // through SetFilter.
                  SetFilter();
                  return;
}


[ClipperCallingConvention(new string[] { })]
public virtual void SetFilter(params __Usual[] a)
{

                        // Whatever is in the edit is passed as the filter. An empty edit gives the
                        // same empty filter that ClearFilter sets.
                        oTreeWindow.SetFilter( (string) oSLE.CurrentText );
                        return;
}


}
}
