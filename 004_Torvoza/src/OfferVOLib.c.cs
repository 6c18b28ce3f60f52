/*
 * A modal dialog for choosing which of an offer's occurrences to keep. The constructor places an
 * OfferChooseAOWin list inside the canvas, loads the offer into it and adds OK and Cancel buttons.
 * OK copies the checked items and ends the dialog with 1; Cancel ends it with 0. Callers read
 * Occurrences after Show.
 */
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

	/// <summary>
	/// Stays null unless OK is pressed, so after Cancel, Occurrences returns null.
	/// </summary>
	protected __Array aChecedItems;

	/// <summary>
	/// The tender's occurrences the offer can take (OfferChooseAOWin, all ticked at first) above
	/// OK and Cancel; OK keeps the ticked ones.
	/// </summary>
	public OfferChooseOccurrencesDialog(Window oOwner, Project oProject, DBItem oOffer)
		: base(new __Usual(oOwner), "IDD_DEFDLG", true)
	{
		this.oProject = oProject;
		this.oOffer = (Offer)oOffer;
		Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oOffer).Name;
		Size = new Dimension(new __Usual[] { 700, 500 });
		oArticleWin = new OfferChooseAOWin(this, new __Usual(oProject), null);
		oArticleWin.Origin = new Point(new __Usual[] { 0, 40 });
		// The list is offset by 40 and made 40 shorter, so it fits within the canvas and leaves a
		// 40-high band.
		oArticleWin.Size = new Dimension(new __Usual[] { (int)CanvasArea.Width, (int)CanvasArea.Height - 40 });
		oArticleWin.Show();
		oArticleWin.Load(oOffer, false);
		oBD = new OKCancelButtonDrawer(this, __Usual._NIL, (int)CanvasArea.Width, 8);
	}

	public virtual __Usual Cancel(params __Usual[] args)
	{
		this.EndDialog(0);
		return __Usual._NIL;
	}

	public virtual __Usual OK(params __Usual[] args)
	{
		// The checked items are read from the list window at the moment OK is pressed.
		aChecedItems = ((DBRecordListWindowCommon)oArticleWin).ItemsChecked;
		EndDialog(1);
		return __Usual._NIL;
	}

	public virtual __Array Occurrences
	{
		get
		{
			return aChecedItems;
		}
	}
}
