/*
 * A button bar dialog whose SelectAll and DeSelectAll act on the list in oSelectionWin. When it is
 * resized, it also resizes pane 1 of its owner. oSelectionWin must be set before either selection
 * command runs.
 */
using Torvoza.Galtenix.Language;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;


namespace Torvoza.Galtenix.Excel
{
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ItemFieldsSelectionButtonWindow : Vulcan.VO.DialogWindow
{
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected ItemFieldsSelectionWindow oSelectionWin;








	[ClipperCallingConvention(new string[] { })]
	public virtual void DeSelectAll(params __Usual[] args)
	{
		((global::Torvoza.Galtenix.Classes.ListWindowCommon)this.oSelectionWin).DeselectAll();
	}

	[ClipperCallingConvention(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] args)
	{
		__Usual oRE = default(__Usual);
		__Usual RetVal;
		if (args != null && args.Length > 0) oRE = args[0];

		base.Resize(oRE);
		// With an empty event only the base resize runs.
		if ( Empty(oRE) )
		{
			RetVal = __Usual._NIL;
		}
		else
		{
			// The owner's pane 1 becomes the owner's canvas width plus 30 wide and 26 high, so a
			// 600-wide canvas gives 630 × 26. The owner must support SetPaneSize and CanvasArea.
			__InternalSend(Owner, "SetPaneSize", new Dimension(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(Owner), "CanvasArea")), "Width") + 80 -50, 26), 1);
			RetVal = __Usual._NIL;
		}
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void SelectAll(params __Usual[] args)
	{
		((global::Torvoza.Galtenix.Classes.ListWindowCommon)this.oSelectionWin).SelectAll();
	}


}

}
