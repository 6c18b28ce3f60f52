/*
 * Shows accumulated purchase occurrences for one item and lets the user create or remove
 * individuals for the selected row through a context menu. The constructor builds that menu and
 * stores its item ids. MenuInit uses the ids to enable both entries only when exactly one row is
 * selected. GenerateIndividuals and RemoveIndividuals act on the selected record's offered
 * article, passing the window's own item, and then refresh the list.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;

public class AggregatedIndividualWindow : PurchaseArticleOccurrenceWindow
{
	/// <summary>
	/// Menu id returned by AddItem, which MenuInit uses to enable or disable the generate entry.
	/// </summary>
	protected int nGenerateMenuId;

	protected int nRemoveMenuId;

	/// <summary>
	/// Deleting does nothing in this window, so no rows can be removed from it here.
	/// </summary>
	[ClipperCallingConvention(new string[0])]
	public override void Delete(params __Usual[] a)
	{
	}

	[ClipperCallingConvention(new string[0])]
	public virtual void GenerateIndividuals(params __Usual[] a)
	{
		PurchaseOccurrenceAccumulated purchaseOccurrenceAccumulated = (PurchaseOccurrenceAccumulated)GetSelectedDBRecord();
		// Nothing happens when no row is selected or when the user answers no to the confirmation.
		if (!Functions.Empty(purchaseOccurrenceAccumulated) && Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_GENERATE_INDIVIDUAL"), this))
		{
			OfferedArticle offeredArticle = (OfferedArticle)purchaseOccurrenceAccumulated.Item;
			// The selected record's Item is cast to OfferedArticle, and the window's oItem is
			// passed as the level item that receives the individuals.
			offeredArticle.CreateIndividuals((LevelItem)(object)oItem);
			Refresh();
		}
	}

	public virtual int GetOverlayImageIndex(DBRecord oItem)
	{
		return 0;
	}

	public AggregatedIndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
	{
		// The two entries are registered with symbols whose names match the GenerateIndividuals
		// and RemoveIndividuals methods.
		ContextMenu contextMenu = new ContextMenu(new __Usual[]
		{
			(__Usual)new __Array(new __Usual[0]),
			new __Usual(this.oProject),
			4,
			1
		});
		nGenerateMenuId = contextMenu.AddItem(Language.GetLang("LANG_GENERATE_INDIVIDUALS"), new __Symbol("GENERATEINDIVIDUALS"), 1, false);
		nRemoveMenuId = contextMenu.AddItem(Language.GetLang("LANG_REMOVE_INDIVIDUALS"), new __Symbol("REMOVEINDIVIDUALS"), 1, false);
		oListView.ContextMenu = contextMenu;
	}

	[ClipperCallingConvention(new[] { "oMenuInitEvent" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual oMenuInitEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oMenuInitEvent = a[0];
		}
		if (!Functions.Empty(oMenuInitEvent))
		{
			Menu menu = (Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
			if (!Functions.Empty(menu))
			{
				// Both actions work on a single selected record, so zero or several selected rows
				// disable them.
				if (SelectedCount == 1)
				{
					menu.EnableItem(nGenerateMenuId);
					menu.EnableItem(nRemoveMenuId);
				}
				else
				{
					menu.DisableItem(nGenerateMenuId);
					menu.DisableItem(nRemoveMenuId);
				}
			}
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[0])]
	public virtual void RemoveIndividuals(params __Usual[] a)
	{
		PurchaseOccurrenceAccumulated purchaseOccurrenceAccumulated = (PurchaseOccurrenceAccumulated)GetSelectedDBRecord();
		if (!Functions.Empty(purchaseOccurrenceAccumulated) && Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this))
		{
			OfferedArticle offeredArticle = (OfferedArticle)purchaseOccurrenceAccumulated.Item;
			offeredArticle.RemoveIndividuals((LevelItem)(object)oItem);
			Refresh();
		}
	}
}
