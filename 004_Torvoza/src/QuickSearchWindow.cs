using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class QuickSearchWindow : Vulcan.VO.DialogWindow
{
	SearchSingleLineEdit oQuickSearch;




	public override void ClearSearch()
	{
		this.oQuickSearch.TextValue = "";
		this.Search();
	}

	public override void Search()
	{
		// Passes the text to the owner, which runs the search; an empty string is sent as is.
		__InternalSend(Owner, "Search", this.oQuickSearch.TextValue);
	}

	public override void SetFocusInQuickSearch()
	{
		this.oQuickSearch.SetFocus( );
		// Selects all text so typing replaces the previous search.
		this.oQuickSearch.Selection = new Selection(0, -1);
	}


}
