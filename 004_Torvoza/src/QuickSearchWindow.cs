using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class QuickSearchWindow : Vulcan.VO.DialogWindow
{
	SearchSingleLineEdit oQuickSearch;




	public virtual void ClearSearch()
	{
		this.oQuickSearch.TextValue = "";
		this.Search();
	}

	public virtual void Search()
	{
		// Passes the text to the owner, which runs the search; an empty string is sent as is.
		__InternalSend(Owner, "Search", this.oQuickSearch.TextValue);
	}

	public virtual void SetFocusInQuickSearch()
	{
		this.oQuickSearch.SetFocus( );
		// Selects all text so typing replaces the previous search.
		this.oQuickSearch.Selection = new Selection(0, -1);
	}


}
