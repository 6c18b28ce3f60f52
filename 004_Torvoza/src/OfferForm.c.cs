/*
 * A checkbox list of an offer's occurrences, showing article number, BIM id, name and budget
 * price, with every box ticked by default. The constructor sets up the columns and builds the
 * list. Load takes the offer's OccurrencesToOffer and refreshes, changing the mouse pointer while
 * it works.
 */
using Vulcan;
using Vulcan.VO;
using System.Diagnostics.CodeAnalysis;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

#pragma warning disable 0626

#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OfferChooseAOWin : PurchaseArticleOccurrenceWindow
{
	public OfferChooseAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, "", false, oListType)
	{
		// The four column arrays line up by index and are set before BuildListView at the end of
		// the constructor, so the list is built from them.
		this.aListViewColumFields = new __Array(new __Usual[] { "ArticleNumber", "_BimID", "Name", "Price" });
		this.aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO") + ":", Language.GetLang("LANG_BIM_ID") + ":", Language.GetLang("LANG_NAME") + ":", Language.GetLang("LANG_BUDGET_PRICE") + ":" });
		this.aListViewColumWidth = new __Array(new __Usual[] { 15, 10, 36, 12 });
		this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "Price" });

		((ListView)oListView).CheckBoxes = true;
		this.EnableCheckBoxes();
		this.DefaultCheckBoxValue = true;
		((Control)oListView).SetExStyle(512u, true);

		BuildListView();
	}

	public override bool Load(DBItem oItem, bool lForceReload)
	{
		bool lSuccess;

		// The pointer is changed for the load and set again after the refresh.
		this.Pointer = new __Usual(new Pointer(5));
		this.oItem = oItem;

		// The cast throws if a non-null item is not an Offer.
		Offer oOccurance = (Offer)oItem;

		aItems = oOccurance.OccurrencesToOffer;
		this.Caption = Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oItem).Name;
		this.RefreshListView();
		this.Pointer = new __Usual(new Pointer(6));
		lSuccess = true;

		return lSuccess;
	}
}
