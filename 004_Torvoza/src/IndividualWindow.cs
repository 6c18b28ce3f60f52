/*
 * Lists the individuals that an offered article has for one level item. It lets the user edit one
 * individual's alternative id, serial number, bar code and note in a dynamic dialog, and can
 * remove all individuals of that level item. The inherited Load passes its item to
 * GetOccurrenceObjectsFromItem, which returns only the individuals matching oLevelItem, so
 * LevelItem should be set before loading. After a delete or a removal, UpdateAggregated reloads
 * the selected record in the article window, which relies on ArticleWin having been set. MenuInit
 * switches the context menu entries on the list's row count and selection count.
 */
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Language;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

public class IndividualWindow : PurchaseOccurrenceInRoomWindow 
{
	/// <summary>
	/// Assigned only through the LevelItem setter and never read back; it filters both the listed
	/// individuals and the ones RemoveIndividuals deletes.
	/// </summary>
	protected Torvoza.Galtenix.Classes.LevelItem oLevelItem;
	/// <summary>
	/// Holds the id that AddItem returned for the remove entry, so MenuInit can enable or disable
	/// that entry.
	/// </summary>
	protected int nRemoveMenuId;

	/// <summary>
	/// One row per individual: its number, alternative id, serial number, bar code and note
	/// (Properties edits them); the context menu opens (1151) or edits (1153) the selected one and
	/// removes the individuals of the level item (MenuInit enables these).
	/// </summary>
	public IndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
		: base(oOwner, oProject, oListType)
	{
		// Fields, names and widths are matched by position: five entries each, so a new column
		// needs an entry in all three arrays.
		aListViewColumFields = new __Array(new __Usual[] { "No", "AlternativID", "SerialNo", "BarCode", "Note" });
		aListViewColumNames = new __Array(new __Usual[] {
			Language.GetLang("LANG_INDIVIDUAL") + ":",
			Language.GetLang("LANG_ALT_ID") + ":",
			Language.GetLang("LANG_SERIAL_NO") + ":",
			Language.GetLang("LANG_BARCODE") + ":",
			Language.GetLang("LANG_NOTE") + ":" });
		aListViewColumWidth = new __Array(new __Usual[] { 10, 12, 12, 12, 20 });
		BuildListView();
		ContextMenu oMenu = new ContextMenu(new __Array(new __Usual[] { 1151, 1153 }), (Project)__Usual.ToObject(oProject), 4, 1);
		nRemoveMenuId = oMenu.AddItem(Language.GetLang("LANG_REMOVE_INDIVIDUALS"), new __Symbol("REMOVEINDIVIDUALS"), 1, false);
		oListView.ContextMenu = oMenu;
	}
	
	#region GenCode
	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] args)
	{
		// The confirmation text is the warning followed by the remove label in single quotes.
		this._Delete(Language.GetLang("LANG_CONFIRM_DELETE_INDIVIDUAL_WARNING") + " '" + Language.GetLang("LANG_REMOVE_INDIVIDUALS") + "'");
		this.UpdateAggregated();
	}
	
	/// <inheritdoc />
	public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		// Properties ignores the record passed in and edits the list's current selection.
		Properties(oItem);
	}

	/// <summary>Opens the selected individual (1151), as a double click does.</summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void DoOpenMenuCommand(params __Usual[] args)
	{
		DoOpen(GetSelectedDBRecord());
	}
	
	public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
	{
		// Only offered articles have individuals; a room or any other item yields an empty array.
		if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
		{
			Library.Functions.DebugOutput();
			return new __Array(new __Usual[0]);
		}
	
		base.GetOccurrenceObjectsFromItem(oItem);
		OfferedArticle oArticle = (OfferedArticle)oItem;
	
		// Only the individuals belonging to oLevelItem are returned.
		return oArticle.Individuals(oLevelItem);
	}
	
	
	public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		// The selection is cast to ArticleIndividual; with nothing selected the dialog is skipped
		// and null is returned.
		ArticleIndividual oIndividual = (ArticleIndividual)GetSelectedDBRecord();
		if (oIndividual == null)
		{
			return null;
		}
	
		__Array aReturn;
	
		DynamicGUIDrawer oGuiDrawer = new DynamicGUIDrawer();
		GUIElement oGuiElement;
		// The order of the Add calls fixes the order of Values: alternative id 0, serial number 1,
		// bar code 2, note 3.
		oGuiElement = new GUIElementText(new Dimension(200, 20));
		oGuiElement.DefaultVal = oIndividual.AlternativID;
		oGuiDrawer.Add(Language.GetLang("LANG_ALT_ID") + ":", oGuiElement);
		oGuiElement = new GUIElementText(new Dimension(200, 20));
		oGuiElement.DefaultVal = oIndividual.SerialNo;
		oGuiDrawer.Add(Language.GetLang("LANG_SERIAL_NO") + ":", oGuiElement);
		oGuiElement = new GUIElementText(new Dimension(200, 20));
		oGuiElement.DefaultVal = oIndividual.BarCode;
		oGuiDrawer.Add(Language.GetLang("LANG_BARCODE") + ":", oGuiElement);

		oGuiElement = new GUIElementMultiLine(new __Array(new __Usual[] { 200, 8 }), 2);
		oGuiElement.DefaultVal = oIndividual.Note;
		oGuiDrawer.Add(Language.GetLang("LANG_NOTE") + ":", oGuiElement);

		DynamicGUIDialog oDlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_EDIT"), new __Usual(oGuiDrawer));
		
		// With tender rights of 2 or more the dialog is read-only; with 1 or less it is editable.
		if (oProject.User.TenderRights > 1)
		{
			/// Read Only
			oDlg.SetReadOnly(true);
		}
		oDlg.Show();
		
		// Fields are written back, saved and the row updated only when the dialog's Result is 1;
		// otherwise the individual stays unchanged.
		if (oDlg.Result == 1)
		{
			aReturn = oDlg.Values;
			// The indices follow the order in which the fields were added to the drawer.
			oIndividual.AlternativID = (string)aReturn.__GetElement(0);
			oIndividual.SerialNo = (string)aReturn.__GetElement(1);
			oIndividual.BarCode = (string)aReturn.__GetElement(2);
			oIndividual.Note = (string)aReturn.__GetElement(3);
			
			oIndividual.Save();
			
			// The row is refreshed only after Save, so the list shows the stored values.
			this._UpdateItem(oIndividual, new __Symbol("UPDATE"));
		}
		
		// The individual is returned whether or not the dialog was confirmed.
		return oIndividual;
	}
	
	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oMenuInitEvent = default(__Usual);
		// Without arguments the event stays NIL, Empty is true, and no menu entry is changed.
		if (args != null && args.Length > 0)
		{
			oMenuInitEvent = args[0];
		}
	
		if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
		{
			// The menu is read by name from the event's Menu instance variable.
			_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
			if (oMenu != null)
			{
				// Removal depends only on whether the list has rows, not on the selection.
				if (oListView.ItemCount > 0)
				{
					oMenu.EnableItem(nRemoveMenuId);
				}
				else
				{
					oMenu.DisableItem(nRemoveMenuId);
				}
	
				// Opening needs at least one selected row and editing exactly one; with two rows
				// selected, 1151 is enabled and 1153 disabled.
				if (this.SelectedCount == 0)
				{
					oMenu.DisableItem(1151);
				}
				else
				{
					oMenu.EnableItem(1151);
				}
	
				if (this.SelectedCount == 1)
				{
					oMenu.EnableItem(1153);
				}
				else
				{
					oMenu.DisableItem(1153);
				}
			}
		}
	
		return __Usual._NIL;
	}
	
	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void RemoveIndividuals(params __Usual[] args)
	{
		// oItem is the item last passed to Load; before any load it is null and nothing happens.
		if (oItem != null)
		{
			if (Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this))
			{
				OfferedArticle oArticle = (OfferedArticle)oItem;
				// The list is refreshed and the article window updated only when the article
				// reports a successful removal.
				if (oArticle.RemoveIndividuals(oLevelItem))
				{
					this.Refresh();
					this.UpdateAggregated();
				}
			}
		}
	}
	#endregion
	
	
	/// <inheritdoc />
	public virtual Torvoza.Galtenix.Classes.LevelItem LevelItem
	{
		set { oLevelItem = value; }
	}
}
