/*
 * Implements the IFC-related commands, selection handling and loading of a room list window that
 * shows Rooms, IfcSpaces or both. Load fills the list from a room level, zone, search result, IFC
 * object, spatial container or compare level, and records which level or search it used so that
 * RefreshListView can repeat it. Selection events feed the tab window, the status bar and the room
 * view window, unless Highlight has set lSuspendSelectionChanged. The IFC commands act on the
 * selected rooms or spaces through reader and writer objects, then call CurrentRoomCoreChanged on
 * success so the views pick up the changes.
 */
using System.Drawing;
using Torvoza.Galtenix.DUOSViewer;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual Vulcan.__Array GetIfcSpaces(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array x;
		// Walks the window's aItems with 1-based loop counters over a 0-based element accessor. A
		// Room adds its linked IfcSpace only when it has one, an IfcSpace is added as is, and any
		// other entry is skipped. For example, [RoomA linked to S1, RoomB unlinked, S2] yields
		// [S1, S2]. Entries are not deduplicated.
		Vulcan.__Array r = new Vulcan.__Array(new Vulcan.__Usual[0]);
		Torvoza.Galtenix.Classes.Room oItem;
		for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aItems); i++)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement(i - 1), "ROOM"))
			{
				oItem = (Torvoza.Galtenix.Classes.Room)Vulcan.__Usual.ToObject(aItems.__GetElement(i - 1));
				if (oItem.IfcSpace != null)
				{
					VulcanRTFuncs.Functions.AAdd(r, Vulcan.__Usual.op_Implicit((object)oItem.IfcSpace));
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement(i - 1), "IFCSPACE"))
			{
				VulcanRTFuncs.Functions.AAdd(r, aItems.__GetElement(i - 1));
			}
		}
		x = r;
		return x;
	}

	public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		Torvoza.Galtenix.Classes.Room oRoom;
		Torvoza.Galtenix.Classes.IfcSpace oIfcSpace;
		int i;

		// Outside the IFC data view the checks run in order: marked beats a non-empty note, which
		// beats the type. A room with RFPType 2 that is unmarked and has no note gets index 3.
		// Non-room records get 0.
		if (!ShowIfcDataView)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "ROOM"))
			{
				oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
				if (oRoom.IsMarked)
				{
					return 6;
				}
				if (!VulcanRTFuncs.Functions.Empty(oRoom.Note))
				{
					return 9;
				}
				i = oRoom.RFPType + 1;
			}
			else
			{
				i = 0;
			}
		}
		else
		{
			// In the IFC data view a linked Room or IfcSpace gets 8 and an unlinked IfcSpace gets
			// 7. An unlinked Room falls back to RFPType + 1.
			if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "ROOM"))
			{
				oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
				if (oRoom.IfcSpace == null)
				{
					i = oRoom.RFPType + 1;
				}
				else
				{
					i = 8;
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "IFCSPACE"))
			{
				oIfcSpace = (Torvoza.Galtenix.Classes.IfcSpace)oItem;
				if (oIfcSpace.Room == null)
				{
					i = 7;
				}
				else
				{
					i = 8;
				}
			}
			else
			{
				i = 0;
			}
		}

		return i;
	}

	/// <summary>
	/// Returns an IfcSpace from selection, either from a selected IfcSpace
	/// or from a selected Room.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual Torvoza.Galtenix.Classes.IfcSpace GetSelectedIfcSpace(params Vulcan.__Usual[] a)
	{
		Torvoza.Galtenix.Classes.DBRecord oItem;
		Torvoza.Galtenix.Classes.IfcSpace oIfcSpace;
		Torvoza.Galtenix.Classes.Room oRoom;
		Torvoza.Galtenix.Classes.IfcSpace x;

		oItem = this.GetSelectedDBRecord();
		if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "ROOM"))
		{
			oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
			// A selected Room with no linked space yields null here, just as a non-room, non-space
			// selection does.
			x = oRoom.IfcSpace;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "IFCSPACE"))
		{
			oIfcSpace = (Torvoza.Galtenix.Classes.IfcSpace)oItem;
			x = oIfcSpace;
		}
		else
		{
			x = null;
		}

		return x;
	}

	/// <summary>
	/// Returns a number of Rooms from selection.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual Vulcan.__Array GetSelectedRooms(params Vulcan.__Usual[] a)
	{
		// Delegates with false; the flag's effect lives in _DoGetSelectedRooms.
		Vulcan.__Array x = this._DoGetSelectedRooms(false);
		return x;
	}

	public virtual bool Highlight(Torvoza.Galtenix.Classes.DBItem oItem)
	{
		bool x;
		Vulcan.VO.ListViewItem oLVI;

		// A null item clears the selection and still reports success. lSuspendSelectionChanged is
		// raised around the change so ListViewSelectionChanged returns early and does not reload
		// the tab window.
		if (oItem == null)
		{
			lSuspendSelectionChanged = true;
			this.DeselectAll();
			lSuspendSelectionChanged = false;
			x = true;
		}
		else
		{
			oLVI = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(oListView.Seek(Vulcan.__Usual.op_Implicit((object)oItem), 1));
			// When the item is not in the list, the current selection is left untouched and false
			// is returned.
			if (oLVI == null)
			{
				x = false;
			}
			else
			{
				// The flag must be cleared again on the way out, or every later selection change
				// would be ignored.
				lSuspendSelectionChanged = true;
				this.DeselectAll();
				oLVI.Selected = true;
				oListView.SetItemAttributes(Vulcan.__Usual.op_Implicit((object)oLVI));
				oListView.EnsureVisible(oLVI.ItemIndex, false);
				lSuspendSelectionChanged = false;
				x = true;
			}
		}

		return x;
	}

	/// <summary>
	/// Method that links one IFC space to the current Room
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void IfcAssignRoomToSpace(params Vulcan.__Usual[] a)
	{
		Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader oManager;
		Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter oNeWRoomWriter;
		Torvoza.Galtenix.Classes.Room oRoom;
		ChooseIfcSpaceDialog oDialog;
		Torvoza.Galtenix.Classes.IfcSpace oSpace;

		oRoom = this.GetSelectedRoom();

		// Nothing happens if no room is selected or the room is already linked, so an existing
		// link is never replaced here.
		if (oRoom == null)
		{
			return;
		}

		if (oRoom.IfcSpace != null)
		{
			return;
		}

		this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(5));
		oManager = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(Vulcan.__Usual.op_Implicit((object)oProject));

		oDialog = new ChooseIfcSpaceDialog(Vulcan.__Usual.op_Implicit((object)this), Vulcan.__Usual.op_Implicit((object)oProject));
		// The dialog only offers spaces that have no room yet. The window's Pointer is switched to
		// Pointer(5) while the reader works and to Pointer(6) before the dialog is shown.
		oDialog.Items = oManager.GetSpacesWithNoRooms();
		this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(6));
		oDialog.Show(3);
		// Only a Result of 1 links the chosen space to the room and triggers the refresh.
		if (oDialog.Result == 1)
		{
			oSpace = (Torvoza.Galtenix.Classes.IfcSpace)oDialog.SelectedItem;
			oNeWRoomWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter(oProject);
			oNeWRoomWriter.LinkSpaceAndRoom(oSpace, oRoom, false, true, true);
			this.CurrentRoomCoreChanged();
		}

		return;
	}

	/// <summary>
	/// Method that syncs equipment between MIS and IfcSpaces
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void IFCCheckEquipment(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array aItems;
		Vulcan.__Array aCheckedItems = new Vulcan.__Array(new Vulcan.__Usual[0]);
		Torvoza.Galtenix.Classes.Room oRoom;
		Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader oManager;
		IfcEquipmentCheckResultWindow oDialog;

		this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(5));

		aItems = this.GetSelectedRooms();
		oManager = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(Vulcan.__Usual.op_Implicit((object)oProject));
		oDialog = new IfcEquipmentCheckResultWindow(Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow), Vulcan.__Usual.op_Implicit((object)oProject));

		for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aItems); i++)
		{
			// Each selected element is cast straight to Room. Rooms without an IfcSpace are
			// skipped, and the per-room check results are merged into one array for a single
			// result window.
			oRoom = (Torvoza.Galtenix.Classes.Room)Vulcan.__Usual.ToObject(aItems.__GetElement(i - 1));
			if (oRoom.IfcSpace != null)
			{
				aCheckedItems = Library.Functions.ArrayMerge(aCheckedItems, oManager.CheckEquipment(oRoom));
			}
		}

		oDialog.Items = aCheckedItems;
		oDialog.Show();
		this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(6));

		return;
	}

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void IfcCreateSpaceFromRooms(params Vulcan.__Usual[] a)
	{
		Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter oNewRoomWriter;

		oNewRoomWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter(oProject);
		// Only rooms that have no IfcSpace yet are passed, with no progress dialog. The room core
		// and the IFC status of the selected and parent levels are refreshed only when the writer
		// reports success.
		if (oNewRoomWriter.CreateSpacesFromRooms(this.GetSelectedRoomsWithoutIfcSpaces(), (ProgressBarDialog)null))
		{
			this.CurrentRoomCoreChanged();
			oRoomViewWindow.UpdateIfcStatusForSelectedAndParentLevels();
		}
	}

	/// <summary>
	/// Method that edits IfcSpace attributes
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void IfcEditObject(params Vulcan.__Usual[] a)
	{
		Torvoza.Galtenix.ProjectLibrary.IFC.IFCWriter oNewRoomWriter;
		// The space comes from a selected IfcSpace or from a selected Room's link. With neither,
		// no editor is opened.
		Torvoza.Galtenix.Classes.IfcSpace oSpace = this.GetSelectedIfcSpace();

		if (oSpace != null)
		{
			oNewRoomWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCWriter(oProject);
			oNewRoomWriter.EditIfcObject(oSpace);
			this.CurrentRoomCoreChanged();
		}
		return;
	}

	/// <summary>
	/// Does a refresh of the current listview, using the original method.</summary>
	/// <remarks>When selecting "Show zones" or similar iconbar options.</remarks>
	/// <returns>Void</returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void RefreshListView(params Vulcan.__Usual[] a)
	{
		// Load sets at most one of oCurrentLevel and oCurrentoAdvancedSearch. When neither is set,
		// the base refresh is used. Otherwise the same source is reloaded with lForceReload true,
		// and the level is checked first.
		if (oCurrentLevel == null && oCurrentoAdvancedSearch == null)
		{
			base.RefreshListView();
		}
		else
		{
			if (oCurrentLevel != null)
			{
				this.Load(oCurrentLevel, true);
			}
			else
			{
				this.Load(oCurrentoAdvancedSearch, true);
			}
		}
		return;
	}

	/// <summary>
	/// Syncs the selected rooms with their IfcSpaces.
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void IfcSync(params Vulcan.__Usual[] a)
	{
		Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter oIfcSavaManager;

		oIfcSavaManager = new Torvoza.Galtenix.ProjectLibrary.IFC.IFCRoomWriter(oProject);
		// The room core and the IFC level status are refreshed only when the sync reports success.
		// The room view window is optional here.
		if (oIfcSavaManager.IfcSyncRooms(this.GetSelectedRooms()))
		{
			this.CurrentRoomCoreChanged();
			if (oRoomViewWindow != null)
			{
				oRoomViewWindow.UpdateIfcStatusForSelectedAndParentLevels();
			}
		}

		return;
	}

	public override Vulcan.__Array Items
	{
		set
		{
			// After the base assignment, a non-empty value makes the first list row selected and
			// focused. The ItemCount check also covers a list that shows no rows even though value
			// had elements.
			base.Items = value;

			if (VulcanRTFuncs.Functions.ALen(value) != 0)
			{
				if (oListView.ItemCount > 0)
				{
					Vulcan.VO.ListViewItem oLVI;
					oLVI = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(oListView.GetItemAttributes(1));
					oLVI.Selected = true;
					oLVI.Focused = true;
					oListView.SetItemAttributes(Vulcan.__Usual.op_Implicit((object)oLVI));
				}
			}

			return;
		}
	}

	/// <summary>
	/// Starts dragging the selected records from the listview.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
	public override Vulcan.__Usual ListViewItemDrag(params Vulcan.__Usual[] a)
	{
		Vulcan.__Usual oEvent = default(Vulcan.__Usual);
		Vulcan.__Usual uOut;
		Vulcan.__Usual uRet;

		if (a != null && a.Length > 0)
		{
			// The event is the first positional argument and stays a default usual when none is
			// passed.
			oEvent = a[0];
		}

		// No drag starts while the tab window's last query-close dialog has fired. Otherwise the
		// base drag runs first, then the room view window gets the selected records and the cursor
		// is shown.
		if (oTabWindow != null && oTabWindow.LastQueryCloseDialogFired)
		{
			uOut = Vulcan.__Usual._NIL;
		}
		else
		{
			uRet = base.ListViewItemDrag(oEvent);
			oRoomViewWindow.DoStartDrag(this, this.GetSelectedDBRecords());
			VulcanVOWin32APILibrary.Functions.ShowCursor(true);
			uOut = uRet;
		}

		return uOut;
	}

	/// <summary>
	/// Method that is fired when the user selects a single or multiple rooms
	/// in the listview. This method also fires the SelectionChanged method
	/// in the oRoomViewWindow.
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oE" })]
	public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array oIfcSpaces;
		Torvoza.Galtenix.Classes.DBRecord oRecord;
		Vulcan.__Usual uOut;

		// Set by Highlight so that selection changes made in code do not reach the tab window or
		// the room view window.
		if (lSuspendSelectionChanged)
		{
			uOut = Vulcan.__Usual._NIL;
		}
		else
		{
			if (oRoomViewWindow != null)
			{
				// With several rows selected the status bar sums the selection; otherwise it is
				// given all items.
				if (this.SelectedCount > 1)
				{
					oRoomViewWindow.UpdateRoomStatusBarInfo(this.GetSelectedDBRecords(), true);
				}
				else
				{
					oRoomViewWindow.UpdateRoomStatusBarInfo(this.Items, false);
				}
			}

			if (lShowRoomCore)
			{
				// QueryClose runs before anything is loaded so the tab window can deal with its
				// current content first.
				oTabWindow.QueryClose();

				if (this.SelectedCount > 1)
				{
					// Multiple rooms go to LoadMultiple. oLastChangedItem is cleared so the next
					// single selection always reloads. The early return also skips the
					// SelectedObjectsChanged call below.
					oTabWindow.LoadMultiple(this.GetSelectedRooms());
					oLastChangedItem = null;
					return Vulcan.__Usual._NIL;
				}

				oRecord = this.GetSelectedRoom();
				// Reselecting the same room while the tab window is already in single view returns
				// at once, which also skips the room view notification.
				if ((object)oLastChangedItem == (object)oRecord && oTabWindow.IsSingleView)
				{
					return Vulcan.__Usual._NIL;
				}

				oLastChangedItem = oRecord;
				this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(5));

				oTabWindow.Load(Vulcan.__Usual.op_Implicit((object)oRecord), false);
				this.Pointer = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Pointer(6));
			}

			// Spaces and rooms of the selection are both passed to the room view window, with
			// Color.Empty as the colour argument.
			oIfcSpaces = this.GetSelectedIfcSpaces(false);

			if (oRoomViewWindow != null)
			{
				oRoomViewWindow.SelectedObjectsChanged(this.GetSelectedRooms(), oIfcSpaces, this, System.Drawing.Color.Empty);
			}

			uOut = Vulcan.__Usual._NIL;
		}

		return uOut;
	}

	/// <summary>
	/// Method only in derived classes.
	/// Links a IfcProduct with a Galtenix StandardArticle (via tabwindow)</summary>
	/// <remarks>Call method in Tabwindow to do the work which is in derived class:
	/// oTabWindow:ChangeSelectionToArticle(oIfcArticle)</remarks>
	/// <param name="oIfcArticle"></param>
	public virtual void ChangeSelectionToArticle(Torvoza.Galtenix.Classes.IfcRoot oIfcArticle)
	{
		// Does nothing when the window has no tab window.
		if (oTabWindow != null)
		{
			oTabWindow.ChangeSelectionToArticle(oIfcArticle);
		}

		return;
	}

	/// <summary>
	/// Returns true if the key that is pressed is a number between 1 and 9.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "keyPressed" })]
	public virtual bool IsNumericKey(params Vulcan.__Usual[] a)
	{
		Vulcan.__Usual keyPressed = default(Vulcan.__Usual);
		bool lIsNumber;

		if (a != null && a.Length > 0)
		{
			keyPressed = a[0];
		}
		// Both bounds are inclusive, and the comparison is made on the usual as passed.
		lIsNumber = keyPressed >= 49 && keyPressed <= 58;

		return lIsNumber;
	}

	public virtual void SelectIfcArticles(Vulcan.__Array oIfcArticles)
	{
		// Forwards the articles to the owner with a late-bound call by method name, so the owner
		// must provide SelectIfcArticles.
		VulcanRTFuncs.Functions.__InternalSend(this.Owner, "SelectIfcArticles", new Vulcan.__Usual[] { (Vulcan.__Usual)oIfcArticles });
	}

	/// <summary>
	/// The method that loads data in the window.
	/// </summary>
	/// <remarks>
	/// Called from several different places depending on circumstance.
	/// </remarks>
	public virtual bool Load(Torvoza.Galtenix.Classes.DBRecord oObject, bool lForceReload)
	{
		Vulcan.__Array oRooms;
		Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader oRoomReader = null;
		Vulcan.__Array oSpaces;
		Torvoza.Galtenix.Classes.LevelItem oLevelItem;
		Torvoza.Galtenix.Classes.SearchViewWindowResult oSearchItem;
		Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oSpaceContainer;
		Torvoza.Galtenix.Classes.IfcObject oSpace;
		IfcCompareLevelItem oIfcLevel;
		string cQuery;
		bool lOut;

		// The IFC reader is created only for the IFC data view; the branches below use it only
		// under the same condition.
		if (ShowIfcDataView)
		{
			oRoomReader = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(Vulcan.__Usual.op_Implicit((object)oProject));
		}

		// Both stored sources are cleared first, so a later RefreshListView repeats only the
		// source set by this call, or none.
		oCurrentLevel = null;
		oCurrentoAdvancedSearch = null;

		if (VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "ROOMLEVEL") || VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "SEARCHVIEWWINDOWRESULT") || VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "ZONE"))
		{
			ShowExtraCols(true);
			Vulcan.__Array oStatus = new Vulcan.__Array(new Vulcan.__Usual[0]);
			if (VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "SEARCHVIEWWINDOWRESULT"))
			{
				oSearchItem = (Torvoza.Galtenix.Classes.SearchViewWindowResult)oObject;
				cQuery = this._BuildQuery(null, null, oSearchItem, oStatus);
				oRooms = this._GetRoomsFromQuery(cQuery, oStatus);
				if (ShowIfcDataView)
				{
					oRoomReader.ReadAndAssignSpacesToRooms(oRooms, true);
				}
				this.Items = oRooms;
				oCurrentoAdvancedSearch = oSearchItem;
			}
			else
			{
				// Both ROOMLEVEL and ZONE objects reach this branch and are treated as a
				// LevelItem.
				oLevelItem = (Torvoza.Galtenix.Classes.LevelItem)oObject;
				cQuery = this._BuildQuery(oLevelItem, null, null, oStatus);
				oRooms = this._GetRoomsFromQuery(cQuery, oStatus);
				if (ShowIfcDataView)
				{
					// The depth limit is read as a string preference with default "2". A ROOMLEVEL
					// at depth 2 uses the level-specific reader, which returns the room array to
					// show. A level at depth 3, or a zone, only has spaces assigned to the queried
					// rooms.
					int nDepth = (int)VulcanRTFuncs.Functions.Val(oProject.AppData.GetPreferenceValue2("func_no_room_level_depth", "2"));
					if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLevelItem, "ROOMLEVEL") && oLevelItem.Depth <= nDepth)
					{
						oRooms = oRoomReader.ReadAndAssignSpacesToRoomsForLevel((Torvoza.Galtenix.Classes.RoomLevel)oLevelItem, oRooms);
					}
					else
					{
						oRoomReader.ReadAndAssignSpacesToRooms(oRooms, true);
					}
				}
				this.Items = oRooms;
				oCurrentLevel = oLevelItem;
			}
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "IFCOBJECT"))
		{
			ShowExtraCols(false);
			oSpace = (Torvoza.Galtenix.Classes.IfcObject)oObject;
			this.Items = oSpace.Spaces;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			oSpaces = new Vulcan.__Array(new Vulcan.__Usual[0]);
			oSpaceContainer = (Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)oObject;
			// Collects the Spaces of each child element of the container, skipping children whose
			// Spaces is empty.
			for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(oSpaceContainer.ChildElements); i++)
			{
				oSpace = (Torvoza.Galtenix.Classes.IfcObject)Vulcan.__Usual.ToObject(oSpaceContainer.ChildElements.__GetElement(i - 1));
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oSpace.Spaces))
				{
					Library.Functions.ArrayAdd(oSpaces, oSpace.Spaces);
				}
			}
			ShowExtraCols(false);
			this.Items = oSpaces;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oObject, "IFCCOMPARELEVELITEM"))
		{
			ShowExtraCols(false);
			oIfcLevel = (IfcCompareLevelItem)oObject;
			this.Items = oIfcLevel.Items;
		}
		else
		{
			// Any other object, including null, shows an empty list with the extra columns on.
			ShowExtraCols(true);
			this.Items = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}

		// aItems is read after the Items assignment. When the list ends up empty and the room core
		// is shown, the tab window is closed and then loaded with null.
		if (VulcanRTFuncs.Functions.ALen(aItems) == 0)
		{
			if (lShowRoomCore)
			{
				oTabWindow.QueryClose();
				oTabWindow.Load(Vulcan.__Usual.op_Implicit((object)null), true);
			}
		}

		this._EnableDisableToolbarItems();

		// The result is true on every path.
		lOut = true;

		return lOut;
	}

	/// <summary>
	/// Method that sets the room as a mark for deletion
	/// </summary>
	/// <returns>
	/// VOID
	/// </returns>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual void MarkRoom(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array oNooItems;
		Torvoza.Galtenix.Classes.Room oRoomItem;

		oNooItems = this.GetSelectedRooms();

		// This uses the window's oManager field, not a local reader. The list changes only when
		// MarkRooms reports success.
		if (oManager.MarkRooms(oNooItems))
		{
			// While deleted rooms are hidden, each room that is now marked is removed from the
			// list, and rooms that did not become marked stay. When deleted rooms are shown, the
			// room core is refreshed instead.
			if (lShowDeletedRooms == false)
			{
				for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(oNooItems); i++)
				{
					oRoomItem = (Torvoza.Galtenix.Classes.Room)Vulcan.__Usual.ToObject(oNooItems.__GetElement(i - 1));

					if (oRoomItem.IsMarked)
					{
						this._UpdateItem(oRoomItem, new Vulcan.__Symbol("REMOVE"));
					}
				}
			}
			else
			{
				this.CurrentRoomCoreChanged();
			}
		}

		return;
	}
}
