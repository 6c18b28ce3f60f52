/*
 * Lists purchase occurrences of a room or of an offered article. Load stores the item, fills
 * aItems through GetOccurrenceObjectsFromItem and refreshes the list view, so subclasses change
 * the rows by overriding that method. Menu commands act on the selected occurrence: they open the
 * room quantity window, the log or the room summary window. UpdateAggregated reloads the selected
 * record of the article window given through ArticleWin.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;


public class PurchaseOccurrenceInRoomWindow : PurchaseOccurrenceWindow
{
	/// <summary>
	/// Set through ArticleWin and used by UpdateAggregated.
	/// </summary>
	protected PurchaseArticleOccurrenceWindow oArticleWin;

	public PurchaseOccurrenceInRoomWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject)
	{
		this.oListType = oListType;
	}


	#region GenCode
	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenRoomArticleQuantityWindow(params __Usual[] args)
	{
		PurchaseOccurrence oOccurrence = (PurchaseOccurrence)this.GetSelectedDBRecord();
		if (oOccurrence != null && oOccurrence.Room != null)
		{
			// The room is loaded before it is handed to the room manager.
			oOccurrence.Room.Load(null);

			((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(oOccurrence.Room, this, ((Occurrence)oOccurrence).ListType, false);
		}
	}

	/// <inheritdoc />
	public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
	{
		// Anything that is not a room is cast to OfferedArticle, so another item type causes an
		// InvalidCastException.
		if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ROOM"))
		{
			Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
			return oRoom.Occurrences;
		}
		else
		{
			Torvoza.Galtenix.Classes.OfferedArticle oArticle = (Torvoza.Galtenix.Classes.OfferedArticle)oItem;
			return ((DBItem)oArticle).Occurrences;
		}
	}
	
	public virtual PurchaseArticleOccurrenceWindow ArticleWin
	{
		set { oArticleWin = value; }
	}
		
	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] args)
	{
		base.Delete();
		
		// When the last row is deleted, the owner is asked to reload, if it has a RELOAD method.
		if (this.Empty)
		{
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "RELOAD"))
			{
				VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("RELOAD"));
			}
		}
	}
		

	#endregion

	/// <inheritdoc />
	public override bool Load(DBItem oItem, bool lForceReload)
	{
		// The pointer is switched before loading and back afterwards in both branches, and the
		// method returns true in both.
		this.Pointer = new Pointer(5);
		if (oItem == null)
		{
			// A null item empties the list but keeps the previous oItem.
			aItems = new __Array(new __Usual[0]);

			this.RefreshListView();
			this.Pointer = new Pointer(6);
			return true;
		}
		else
		{
			this.oItem = oItem;
			aItems = this.GetOccurrenceObjectsFromItem(oItem);

			this.RefreshListView();
			this.Pointer = new Pointer(6);
			return true;
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowLog(params __Usual[] args)
	{
		PurchaseOccurrence oItem = (PurchaseOccurrence)this.GetSelectedDBRecord();
		// With nothing selected the command does nothing.
		if (oItem == null)
		{
		}
		else
		{
			LogViewWindowItem oWindow = new LogViewWindowItem(oProject.ShellWindow, oProject, "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE", oItem);
			oWindow.Show();
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenPurchaseSummaryOccurrenceWindow(params __Usual[] args)
	{
		Occurrence oPurchaseOccurrence = (Occurrence)this.GetSelectedDBRecord();
		if (oPurchaseOccurrence != null)
		{
			this.Pointer = new Pointer(5);
			PurchaseRoomSummaryOccurrenceWindow oWindow = new PurchaseRoomSummaryOccurrenceWindow(oProject.ShellWindow, oProject);

			oWindow.Size = new Dimension(920, 400);

			// The summary window is loaded with the item the selected occurrence occurs in, not
			// with the occurrence itself.
			oWindow.Load(oPurchaseOccurrence.OccursIn, false);
			oWindow.Show();
			
			this.Pointer = new Pointer(6);
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void UpdateAggregated(params __Usual[] args)
	{
		oArticleWin.ReloadSelectedItem();
	}

}
