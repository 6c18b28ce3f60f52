/*
 * A purchase occurrence list that tells its owner when a different single row is selected, by
 * sending AGGREGATEDOCCURRENCECHANGED with that record. oLastChangedItem remembers the record last
 * sent, so selecting the same record again sends nothing.
 */
using Vulcan.VO;

using Vulcan;
using Vulcan.Internal;

public class PurchaseArticleOccurrenceWindow  : PurchaseOccurrenceWindow 
{
	/// <summary>
	/// The record last sent to the owner; a selection equal to it is ignored.
	/// </summary>
	protected Torvoza.Galtenix.Classes.DBRecord oLastChangedItem;
	/// <summary>
	/// Assigned through OccurrenceInItemWin and not read here.
	/// </summary>
	protected PurchaseOccurrenceInRoomWindow oOccurrenceInItemWin;

	/// <summary>
	/// (oOwner, oProject, uCaption, uOption, oListType): the kinds pass NIL or "" / false as the two
	/// middle arguments, which nothing here reads.
	/// </summary>
	public PurchaseArticleOccurrenceWindow(__Usual oOwner, __Usual oProject, __Usual uCaption, __Usual uOption, Torvoza.Galtenix.Classes.EquipmentListType oListType) : base(oOwner, oProject)
	{
		// The base constructor takes only owner and project, so the list type is stored here.
		this.oListType = oListType;
	}
	#region GenCode
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual ListViewSelectionChanged(params __Usual[] args)
	{
		// Multi-selection is ignored; for example, with three rows selected nothing is sent, and
		// re-selecting the last sent record does nothing.
		if (oListView.SelectedCount > 1 || (object)oLastChangedItem == __Usual.ToObject(oListView.GetSelectedItem()))
		{
			return __Usual._NIL;
		}
		
		// The owner is checked at runtime, so an owner without this method receives no notice.
		if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "AGGREGATEDOCCURRENCECHANGED"))
		{
			Torvoza.Galtenix.Classes.DBRecord oOccurrence = this.GetSelectedDBRecord();
			if (oOccurrence != null && !object.ReferenceEquals(oOccurrence, oLastChangedItem))
			{
				// The record is stored before the send, so a selection event raised during the
				// send for the same record is ignored.
				oLastChangedItem = oOccurrence;
				this.Pointer = new Pointer(5);
				VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), new __Usual(oOccurrence));
				this.Pointer = new Pointer(6);
			}
		}
		return __Usual._NIL;
	}
	
	public virtual PurchaseOccurrenceInRoomWindow OccurrenceInItemWin
	{
		set { this.oOccurrenceInItemWin = value; }
	}
	#endregion
}
