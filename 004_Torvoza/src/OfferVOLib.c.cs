using Vulcan;
using Vulcan.VO;
using System.Diagnostics.CodeAnalysis;

using Torvoza.Galtenix.Classes;

using System.Runtime.InteropServices;

#pragma warning disable 0626

#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OfferChooseOccurrencesDialog : DialogWindow
{
	protected Project oProject;
	protected OfferChooseAOWin oArticleWin;
	protected Offer oOffer;
	protected OKCancelButtonDrawer oBD;

	protected __Array aChecedItems;

	public virtual __Usual Cancel(params __Usual[] args)
	{
		this.EndDialog(0);
		return __Usual._NIL;
	}

	public virtual __Usual OK(params __Usual[] args)
	{
		// The ticked items are captured before the dialog ends, so Occurrences keeps them after
		// closing.
		aChecedItems = ((DBRecordListWindowCommon)oArticleWin).ItemsChecked;
		EndDialog(1);
		return __Usual._NIL;
	}

	public virtual __Array Occurrences
	{
		get
		{
			// This stays null after Cancel or before OK, because only OK assigns it.
			return aChecedItems;
		}
	}
}
