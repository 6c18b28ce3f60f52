/*
 * Shows a single search edit box and passes its text to the owner window's Search method.
 * ClearSearch empties the box and runs the search again, so the owner's list goes back to its
 * unfiltered state.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class QuickSearchWindow : Vulcan.VO.DialogWindow
{
	SearchSingleLineEdit oQuickSearch;

	[ClipperCallingConvention(new string[] { "oOwner" })]
	public QuickSearchWindow(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, __Usual._NIL, false })
	{
		this.oQuickSearch = new SearchSingleLineEdit(this, 100, new Point(2, 4), new Dimension(300, 22));
		this.oQuickSearch.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH");
	}




	public virtual void ClearSearch()
	{
		this.oQuickSearch.TextValue = "";
		this.Search();
	}

	public virtual void Search()
	{
		// The call is late-bound, so the owner must define a Search method that accepts one
		// string.
		__InternalSend(Owner, "Search", this.oQuickSearch.TextValue);
	}

	public virtual void SetFocusInQuickSearch()
	{
		this.oQuickSearch.SetFocus( );
		// A start of 0 and an end of -1 selects all of the text, so typing replaces the previous
		// search.
		this.oQuickSearch.Selection = new Selection(0, -1);
	}


}
