/*
 * Shows a project's room-level tree alongside the IFC spatial structure read from the model, and
 * keeps the two linked. Dragged rooms and IFC spaces are turned into room copies or moves, new
 * rooms, or space moves, depending on what they are dropped onto. Levels are copied or moved
 * through a dialog, a uniqueness loop on their number and database calls, after which the tree is
 * rebuilt. IFC zones are attached to room levels by matching each level's FullNo to the zone name.
 * aIfcProjects and nContainerCounter are shared state. ShowIFCLevels fills them through
 * _UpdateIfcStatusForLevels, IfcAddLevel advances the counter, and HideIFCLevels resets the
 * projects so the next show reads them again.
 */
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;

using Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

using TaskDialogInterop;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.DUOSViewer;
using Torvoza.Galtenix.Modules.IFC;
using Torvoza.Galtenix.Library;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class RoomLevelTreeWindow : LevelItemTreeWindow
{
	#region Members

	/// <summary>
	/// IFC project roots read from the model. The array is filled only when it is empty and the
	/// project has an EDM connection (see _UpdateIfcStatusForLevels), and HideIFCLevels replaces it
	/// with an empty array. When it holds exactly one entry, the top item is refreshed after a
	/// status update.
	/// </summary>
	protected __Array aIfcProjects;
	protected RoomManager oRoomManager;
	protected RoomItemListWindow oRoomListWindow;
	/// <summary>
	/// Assigned only through the write-only ZoneTreeView property. IfcSync refreshes this view when
	/// it is set.
	/// </summary>
	protected ZoneTreeView oZoneTreeView;

	/// <summary>
	/// ID handed to the next spatial-structure container that IfcAddLevel creates. It is seeded
	/// from the first IFC project's ContainerCounter and post-incremented, so a value of 17 gives
	/// the new container ID 17 and leaves 18.
	/// </summary>
	private int nContainerCounter;

	#endregion Members

	#region Overrides

	/// <summary>
	/// Turns a mixed selection of Room and IfcSpace records into Rooms. With lOnlyWithoutSpace
	/// false, every Room passes and each IfcSpace adds its linked Room if it has one. With true,
	/// only Rooms with an empty IfcSpace are kept and spaces add nothing. Example: [Room A linked,
	/// space S linked to Room B, Room C unlinked] gives [A, B, C] for false and [C] for true.
	/// Duplicates are kept, so selecting A together with its space yields A twice.
	/// </summary>
	public virtual __Array _GetRoomsFromArray(__Array aObjects, bool lOnlyWithoutSpace)
	{
		__Array aReturn;

		IfcSpace oIfcSpace;
		Room oRoom;

		DBRecord oObject;

		uint nCounter, nLen;

		nLen = ALen(aObjects);

		aReturn = new __Array();

		for (nCounter = 1; nCounter <= nLen; nCounter++)
		{
			// The loop counts from 1 like the array functions, so the element index is nCounter -
			// 1. Each element is cast to DBRecord before its type is tested.
			oObject = (DBRecord)__Usual.ToObject(aObjects.__GetElement((int)nCounter - 1));

			if (IsInstanceOfUsual(new __Usual(oObject), "ROOM"))
			{
				oRoom = (Room)oObject;

				if ((!(lOnlyWithoutSpace)) || (Empty(new __Usual((oRoom.IfcSpace)))))
				{
					AAdd(aReturn, new __Usual((oObject)));
				}
			}
			else
			if (IsInstanceOfUsual(new __Usual(oObject), "IFCSPACE"))
			{
				oIfcSpace = (IfcSpace)oObject;
				// Spaces with no linked Room are skipped. Under lOnlyWithoutSpace every space is
				// skipped.
				if ((!(lOnlyWithoutSpace)) && (!(Empty(new __Usual((oIfcSpace.Room))))))
				{
					AAdd(aReturn, new __Usual(oIfcSpace.Room));

				}
			}

		}

		return aReturn;
	}
	#endregion Override

	[ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
	public override __Usual TreeViewSelectionChanged(params __Usual[] a)
	{
		__Usual uReturn = __Usual._NIL;

		__Usual oTreeViewSelectionEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

		base.TreeViewSelectionChanged(oTreeViewSelectionEvent);

		// The toolbar exists only between ShowIFCLevels creating it and HideIFCLevels destroying
		// it, so no toggling happens while IFC levels are hidden.
		if (!(Empty(((ChildAppWindow)this).ToolBar)))
		{
			global::Torvoza.Galtenix.Classes.LevelItem oLevelItem = (global::Torvoza.Galtenix.Classes.LevelItem)this.GetSelectedLevelItem();

			if (IsInstanceOfUsual(new __Usual(oLevelItem), "ROOMLEVEL")
				|| IsInstanceOfUsual(new __Usual(oLevelItem), "ROOMLEVELTOPITEM")
				|| IsInstanceOfUsual(new __Usual(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
			{
				// Containers also pass the outer test, so they are sent to the disable branch
				// here.
				if (IsInstanceOfUsual(new __Usual(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
					__InternalSend(((ChildAppWindow)this).ToolBar, "DisableItem", (__Usual)1306, (__Usual)oMenu);
				else
					__InternalSend(((ChildAppWindow)this).ToolBar, "EnableItem", (__Usual)1306, (__Usual)oMenu);

			}
			else
			{
				__InternalSend(((ChildAppWindow)this).ToolBar, "DisableItem", (__Usual)1306, (__Usual)oMenu);
			}
		}

		return uReturn;
	}

	#region Forwards

	public virtual bool CopyLevel()
	{
		bool lReturn = CopyOrMoveLevel(true);
		return lReturn;
	}

	public virtual __Array IfcProjects
	{
		get
		{
			__Array uReturn = aIfcProjects;
			return uReturn;
		}
	}

	#endregion Forwards

	[ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
	public virtual __Usual TreeViewFocusChanged(params __Usual[] a)
	{
		__Usual uReturn = __Usual._NIL;

		__Usual oTreeView = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
		__Usual oFocusChangeEvent = a != null && a.Length > 1 ? a[1] : __Usual._NIL;

		if ((!(Empty(oFocusChangeEvent))) && ((bool)IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus")))
		{
			if ((!(Empty(this.Owner))) && IsMethod(__Usual.ToObject(this.Owner), "CHILDGOTFOCUS"))
			{
				Send(this.Owner, (__Usual)new __Symbol("CHILDGOTFOCUS"), (__Usual)new __Symbol("TREE"), new __Usual(this.GetSelectedLevelItem()));
			}

		}

		return uReturn;
	}

	#region functions

	/// <summary>
	/// Shows MarkRoomDialog, and on Result 1 copies each room resolved from the selection to
	/// nLevelID through RoomManager.CopyRoom. The dialog's first value is passed as the bool and
	/// its second as the string. Any other result leaves everything unchanged.
	/// </summary>
	public virtual void _CopyMoveRoom(__Array aObjects, int nLevelID)
	{
		__Array aRooms;

		RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
		MarkRoomDialog oDialog;

		uint nCounter;
		Room oRoom;

		__Array value;

		oDialog = new MarkRoomDialog(this, oProject);
		oDialog.Show((__Usual)3);

		if (oDialog.Result == (__Usual)1)
		{
			value = oDialog.Values;

			// false keeps all rooms, including those reached through a selected space's link.
			aRooms = this._GetRoomsFromArray(aObjects, false /* lOnlyWithoutSpace */);

			for (nCounter = 1; nCounter <= ((uint)ALen(aRooms)); nCounter++)
			{
				oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)nCounter - 1));

				if (!(Empty(new __Usual(oRoom))))
				{
					oRoomManager.CopyRoom(oRoom.ID, nLevelID, (bool)value.__GetElement(0), (string)value.__GetElement(1));
				}
			}
		}
	}
	#endregion Functions

	[ClipperCallingConvention(new string[] { })]
	public override void AddLevel(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem;
		global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oNewContainer;

		oItem = this.GetSelectedLevelItem();
		// Stays null unless a container node was selected, and IfcAddLevel receives it as is.
		oNewContainer = default(IfcSpatialStructureElementContainer);

		if (IsInstanceOfUsual(new __Usual(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			oNewContainer = (IfcSpatialStructureElementContainer)oItem;
			// The container's first child element stands for the whole container when choosing the
			// child type.
			oItem = (global::Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oNewContainer.ChildElements.__GetElement(0));
		}

		if (IsInstanceOfUsual(new __Usual(oItem), "IFCPROJECT"))
		{
			IfcAddLevel(oNewContainer, (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)oItem, "IFCSITE");
		}
		else
			if (IsInstanceOfUsual(new __Usual(oItem), "IFCSITE"))
		{
			IfcAddLevel(oNewContainer, (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)oItem, "IFCBUILDING");
		}
		else
			if (IsInstanceOfUsual(new __Usual(oItem), "IFCBUILDING"))
		{
			IfcAddLevel(oNewContainer, (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)oItem, "IFCBUILDINGSTOREY");
		}
		else
			if (IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOMLEVEL"))
		{
			base.AddLevel();
		}
	}

	#region functions

	/// <summary>
	/// Creates one new Room in oLevel for each selected IFC space that has no room yet, and links
	/// them. Selected Rooms and already linked spaces are ignored because lOnlyModelObjects is
	/// true. Returns false if no such space exists or the user declines.
	/// </summary>
	public virtual bool _CreateRoomsFromSelectedSpaces(__Array aObjects, RoomLevel oLevel)
	{
		bool lReturn;

		__Array aIfcSpaces;

		uint nCounter, nLen;

		IfcSpace oIfcSpace;
		Room oRoom;

		IFCRoomWriter oIfcLinker;
		ProgressBarDialog oProgressBar;

		aIfcSpaces = this._GetIfcSpacesFromArray(aObjects, true /* lOnlyModelObjects */);
		nLen = ALen(aIfcSpaces);

		if (nLen == 0)
		{
			lReturn = false;
		}
		else
			if (!(Library.Functions.YesNoBox(Language.Language.GetLang("LANG_IFC_CREATE_ROOM"), Language.Language.GetLang("LANG_IFC_CREATE_ROOM_LONG"), this)))
		{
			lReturn = false;
		}
		else
		{
			oIfcLinker = new IFCRoomWriter(oProject);
			oProgressBar = new ProgressBarDialog(this);
			// The range runs 0..nLen and the position is set to the 1-based counter, so after the
			// last space the bar stands at nLen.
			oProgressBar.Range = new Range((__Usual)0, (__Usual)nLen);
			oProgressBar.Show((__Usual)3);

			for (nCounter = 1; nCounter <= nLen; nCounter++)
			{
				oIfcSpace = (IfcSpace)__Usual.ToObject(aIfcSpaces.__GetElement((int)nCounter - 1));

				oProgressBar.AppendProgress(oIfcSpace.Name);
				oProgressBar.Position = nCounter;

				oRoom = Room.Create(oLevel);

				// Room.Create returned nothing, so the loop stops here. Spaces processed before
				// this one have already been linked, and the dialog is closed before the early
				// return.
				if (Empty(new __Usual(oRoom)))
				{
					oProgressBar.EndDialog((__Usual)1);
					lReturn = false;

					return lReturn;
				}
				else
				{
					oIfcLinker.LinkSpaceAndRoom(oIfcSpace, oRoom, true, true, true);
				}
			}
			oProgressBar.EndDialog((__Usual)1);
			lReturn = true;
		}

		return lReturn;
	}
	#endregion functions

	#region Functions

	/// <summary>
	/// Lets the user pick exactly one target level (the top item is allowed), then either copies
	/// the selected level there or re-parents it. Returns false on cancel, on more or fewer than
	/// one selected level, on a failed or blocking check, or if the number prompt is abandoned.
	/// Returns true once the copy or move path has run.
	/// </summary>
	public virtual bool CopyOrMoveLevel(bool lCopy)
	{
		RoomLevel oNewParent = default(RoomLevel);

		bool lReturn;

		uint nCounter;

		RoomLevel oLevel = (RoomLevel)this.GetSelectedLevelItem();

		__Array aLevels;
		Torvoza.Galtenix.Classes.AbstractRoomLevel oNewParentLevel;

		SQLQuery oQuery;
		RoomLevelChooseDialog oLevelChooseDialog;

		oLevelChooseDialog = new RoomLevelChooseDialog(this, oProject, true /* lAllowTopItem */, Language.Language.GetLang("LANG_CHOOSE_LEVEL_TO_MOVE_TO"));
		oLevelChooseDialog.Show((__Usual)3);


		aLevels = oLevelChooseDialog.SelectedLevels;
		nCounter = ALen(aLevels);

		if ((oLevelChooseDialog.Result == (__Usual)1) && (nCounter == 1))
		{
			oNewParentLevel = (Torvoza.Galtenix.Classes.AbstractRoomLevel)__Usual.ToObject(aLevels.__GetElement(0));

			if (IsInstanceOfUsual(new __Usual(oNewParentLevel), "ROOMLEVEL"))
			{
				// The query returns the target's id only if no room uses it as its level, so EOF
				// means the target level already holds rooms and cannot receive sub-levels.
				oQuery = new SQLQuery(oProject.Connection, "SELECT id FROM room_function_structure f WHERE f.id = ? AND id NOT IN (SELECT level FROM room WHERE level = f.id)", new __Array((__Usual)oNewParentLevel.ID), (__Usual)new __Array((__Usual)false /* lUseDataBaseSpecifics */));

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				if (oQuery.EOF)
				{
					oQuery.Close();
					Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_SELECTED_ROOM_LEVEL_HAS_ROOMS"), this);
					return false;
				}
				oQuery.Close();
			}

		}
		else
		{
			return false;
		}

		if (lCopy)
		{
			// The copy works on a fresh RoomLevel with the same values, so renumbering in the loop
			// below does not touch the object behind the selected tree node.
			oLevel = new RoomLevel(oLevel.ID, oLevel.Name, oLevel.Project, oLevel.Number, oLevel.ParentID);
		}

		//Check if number is already in Level
		while(true)
		{
			// check if number is already set in a level
			if (IsInstanceOfUsual(new __Usual(oNewParentLevel), "RoomLevelTopItem"))
			{
				// Levels directly under the top item have a NULL parent, so they are matched by
				// project number instead.
				oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM room_function_structure WHERE parent IS NULL AND project_id=? AND no=?", new __Array((__Usual)oNewParentLevel.Project.Number, (__Usual)oLevel.Number), (__Usual)new __Array((__Usual)false /* lWriteAccess */, (__Usual)false /* lUseDataBaseSpecifics */));
			}
			else
			{
				oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM room_function_structure WHERE parent=? AND no=?", new __Array((__Usual)oNewParentLevel.ID, (__Usual)oLevel.Number), (__Usual)new __Array((__Usual)false, (__Usual)false));
			}

			if (oQuery.Success && oQuery.RowCount > 0)
			{
				Library.Functions.InformationBox(Language.Language.GetLang("LANG_ENTER_FUNCTION_NUMBER_CAPTION"), Language.Language.GetLang("LANG_ENTER_FUNCTION_NUMBER"), this);
				// Properties edits oLevel, and its number is queried again on the next pass. A
				// false return abandons the whole operation.
				if (!(Properties(oLevel, false)))
				{
					oQuery.Close();
					return false;
				}
			}
			else
			{
				break;
			}
		}
		oQuery.Close();

		if (lCopy)
		{
			// The database function copy_room_level receives the source id, the new parent id, the
			// target project number and the possibly changed number, and returns the new level's
			// id.
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_room_level(?,?,?,?) as id", new __Array((__Usual)oLevel.ID, (__Usual)oNewParentLevel.ID, (__Usual)oNewParentLevel.Project.Number, (__Usual)oLevel.Number), (__Usual)new __Array((__Usual)false, (__Usual)true, (__Usual)false, (__Usual)true));

			if (oQuery.Success)
			{
				int nNewID = oQuery.FieldGetIntByName("id");

				// Only a copy inside the current project is loaded and named here. The copy takes
				// its name from oLevel, so a target in another project gets no tree node in this
				// window.
				if (oProject.Number == oNewParentLevel.Project.Number)
				{
					oNewParent = new RoomLevel(nNewID, "", oProject, "", 0);

					oNewParent.Load((SQLQuery)null);
					oNewParent.Name = oLevel.Name;
					oNewParent.Save();
					this._AddLevelItem(oNewParent);
				}

			}
			else
			{
				oQuery.Close();
				return false;
			}

			oQuery.Close();

			//Rebuilt Tree
			oTreeView.DeleteAll();

			// The tree is rebuilt from a fresh top item. The expand-and-select step runs under the
			// same project test as above, so oNewParent is only used when it was actually created.
			oTopLevelItem = new RoomLevelTopItem(0, oProject.Name, oProject);
			this.BuildTreeView();

			if (oProject.Number == oNewParentLevel.Project.Number)
			{
				oTreeView.Expand((__Usual)String2Symbol(oNewParentLevel.StrId));
				oTreeView.EnsureVisible((__Usual)String2Symbol(oNewParent.StrId));
				oTreeView.SelectItem((__Usual)String2Symbol(oNewParent.StrId));
			}
		}
		else
		{
			// set Parent levelitem
			if (IsInstanceOfUsual(new __Usual(oNewParentLevel), "RoomLevelTopItem"))
			{
				// A parent ID of 0 places the level directly under the project top item.
				oLevel.ParentID = 0;
			}
			else
			{
				oLevel.ParentID = oNewParentLevel.ID;
			}

			oLevel.HasChanged = true;
			// Assigning the target's project lets a level move into another project.
			oLevel.Project = oNewParentLevel.Project;

			if (oLevel.Save())
			{
				// The old node is removed first. For a move into another project the tree is not
				// rebuilt, so the level simply disappears from this window.
				this._DeleteLevelItem((TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem()));
				oTreeView.SetFocus();

				if (oProject.Number == oNewParentLevel.Project.Number)
				{
					oTreeView.DeleteAll();

					//Treeview neu Aufbauen
					oTopLevelItem = new RoomLevelTopItem(0, this.oProject.Name, oProject);
					this.BuildTreeView();

					oTreeView.Expand((__Usual)String2Symbol(oNewParentLevel.StrId));
					oTreeView.EnsureVisible((__Usual)String2Symbol(oLevel.StrId));
					oTreeView.SelectItem((__Usual)String2Symbol(oLevel.StrId));
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Counterpart of _GetRoomsFromArray that resolves a selection to IFC spaces. With
	/// lOnlyModelObjects false, Rooms add their linked space if they have one and every space
	/// passes. With true, Rooms are skipped and only spaces without a Room pass. Example: [Room A
	/// linked to S1, space S2 unlinked, space S3 linked] gives [S1, S2, S3] for false and [S2] for
	/// true.
	/// </summary>
	public virtual __Array _GetIfcSpacesFromArray(__Array aObjects, bool lOnlyModelObjects)
	{
		__Array aReturn;

		Room oRoom;
		IfcSpace oIfcSpace;

		uint nCounter, nLen;

		aReturn = new __Array();

		nLen = ALen(aObjects);

		for (nCounter = 1; nCounter <= nLen; nCounter++)
		{
			if (IsInstanceOfUsual(aObjects.__GetElement((int)nCounter - 1), "ROOM") && (!(lOnlyModelObjects)))
			{
				oRoom = (Room)__Usual.ToObject(aObjects.__GetElement((int)nCounter - 1));
				if (!(Empty(new __Usual((oRoom.IfcSpace)))))
					AAdd(aReturn, new __Usual(oRoom.IfcSpace));
			}
			else
				if (IsInstanceOfUsual(aObjects.__GetElement((int)nCounter - 1), "IFCSPACE"))
			{
				oIfcSpace = (IfcSpace)__Usual.ToObject(aObjects.__GetElement((int)nCounter - 1));
				if ((!(lOnlyModelObjects)) || (Empty(new __Usual((oIfcSpace.Room)))))
					AAdd(aReturn, new __Usual(oIfcSpace));
			}
		}
		return aReturn;
	}
	#endregion functions

	#region Forwards

	[ClipperCallingConvention(new string[] { })]
	public virtual void IfcOpenRuleWindow(params __Usual[] a)
	{
		IfcRuleCheckerWindow oDialog = new IfcRuleCheckerWindow(this.oProject.ShellWindow, oProject);

		Library.Functions.CenterWin((__Usual)oDialog);

		((FixedSplitWindow)oDialog).Show();
	}

	/// <summary>
	/// Moves selected rooms and spaces into the spatial element oLevel. It returns false if the EDM
	/// connection is read-only, if the user declines, or if creating spaces fails.
	/// </summary>
	public virtual bool _MoveSelectedItemsToSpatialStructure(__Array aObjects, global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement oLevel)
	{
		bool lReturn;
		bool lRetVal;

		__Array aObj;
		Torvoza.Galtenix.Library.EDMIConnection oEdmc;

		IFCRoomWriter oIfcLinker;

		lRetVal = false;

		oEdmc = oProject.EDM;
		if (oEdmc.ReadOnly)
		{
			return false;
		}

		if (!Library.Functions.YesNoBox(Language.Language.GetLang("LANG_MOVE_IN_BIM"), Language.Language.GetLang("LANG_MOVE_SELECTED_ROOMS_TO") + " " + oLevel.Label, this))
		{
			return false;
		}

		this.Pointer = new Pointer((__Usual)5);

		// Rooms without a space first get one created from them. Spaces are collected only after
		// this step, by reading each room's IfcSpace at that point.
		aObj = this._GetRoomsFromArray(aObjects, true /* lOnlyWithoutSpace */);
		if (ALen(aObj) != 0)
		{
			oIfcLinker = new IFCRoomWriter(oProject);
			if (!(oIfcLinker.CreateSpacesFromRooms(aObj, (ProgressBarDialog)null)))
			{
				return false;
			}
		}


		aObj = this._GetIfcSpacesFromArray(aObjects, false /* lOnlyModelObjects */);

		lRetVal = oLevel.MoveSpaces(aObj);

		this.Pointer = new Pointer((__Usual)6);

		return lRetVal;

	}

	/// <summary>
	/// Drop handler for dragged items. For a room level with ID &gt; 0 and a non-empty selection,
	/// the type of the first element decides the action for the whole batch: Rooms are moved or
	/// copied, and IfcSpaces become new rooms. A container target passes its first child element as
	/// the destination. Every other target returns false.
	/// </summary>
	public virtual bool DoMove(__Array aObjects, global::Torvoza.Galtenix.Classes.LevelItem oToLevelItem)
	{
		bool lReturn;

		bool lDone = false;

		if (IsInstanceOfUsual(new __Usual(oToLevelItem), "ROOMLEVEL"))
		{
			RoomLevel oRoomLevel = (RoomLevel)oToLevelItem;

			if (((int)oRoomLevel.ID) > 0)
			{
				if (ALen(aObjects) != 0)
				{
					if (IsInstanceOf(__Usual.ToObject(aObjects.__GetElement(0)), "ROOM"))
					{
						lDone = this._MoveSelectedRoomsToFunctionStructure(aObjects, oRoomLevel);
					}
					else
						if (IsInstanceOf(__Usual.ToObject(aObjects.__GetElement(0)), "IFCSPACE"))
					{
						lDone = this._CreateRoomsFromSelectedSpaces(aObjects, oRoomLevel);
					}
				}
			}
		}
		else
			if (IsInstanceOfUsual(new __Usual(oToLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oContainer = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)oToLevelItem;
			lDone = this._MoveSelectedItemsToSpatialStructure(aObjects, (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements.__GetElement(0)));
		}
		lReturn = lDone;

		return lReturn;
	}

	/// <summary>
	/// Admins (AdmRights == 1) choose copy, move or cancel in a task dialog. Everyone else always
	/// goes to the copy path. Returns false only on a cancelled choice, and true otherwise, even
	/// when the copy dialog itself is cancelled.
	/// </summary>
	public virtual bool _MoveSelectedRoomsToFunctionStructure(__Array aObjects, RoomLevel oLevel)
	{
		bool lReturn;

		int lID, lResult;

		__Array aRooms;
		Room oRoom;

		RoomManager oRoomManager;
		TaskDialogInterop.TaskDialogOptions options;

		uint nCounter, nLen;


		oRoomManager = (RoomManager)oProject.RoomManager;

		lID = oLevel.ID;

		if (oProject.User.AdmRights == 1)
		{
			options = new TaskDialogOptions();

			options.MainInstruction = Language.Language.GetLang("LANG_MOVE_COPY_ROOM") + " " + oLevel.Label;
			options.Title = Language.Language.GetLang("LANG_COPY");
			// The dialog is owned by the handle of this window's owner's owner.
			options.OwnerHandle = (IntPtr)__InternalSend(IVarGet(__Usual.ToObject(this.Owner), "Owner"), "Handle");


			options.CommandButtons = new string[] {
				Language.Language.GetLang("LANG_COPY") + " - " + Language.Language.GetLang("LANG_MOVE_COPY_ROOM_CMD1"),
				Language.Language.GetLang("LANG_MOVE") + " - " + Language.Language.GetLang("LANG_MOVE_COPY_ROOM_CMD2"),
				Language.Language.GetLang("LANG_CANCEL") };

			TaskDialogInterop.TaskDialogResult result = TaskDialogInterop.TaskDialog.Show(options);

			// Command buttons are indexed in the order defined above: 0 is copy, 1 is move, and 2
			// is cancel, which falls to the final else.
			if (result.CommandButtonResult.Value == 1)
			{
				aRooms = this._GetRoomsFromArray(aObjects, false /* lOnlyWithoutSpace */);

				nLen = ALen(aRooms);
				for (nCounter = 1; nCounter <= nLen; nCounter++)
				{
					oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)nCounter - 1));

					if (!(Empty(new __Usual(oRoom))))
					{
						oRoomManager.MoveRoom(oRoom.ID, lID);
					}
				}
			}
			else
				if (result.CommandButtonResult.Value == 0)
			{
				this._CopyMoveRoom(aObjects, lID);
			}
			else
			{
				return false;
			}

		}
		else
		{
			this._CopyMoveRoom(aObjects, lID);
		}

		return true;
	}
	#endregion Forwards

	/// <summary>
	/// Attaches IFC zones to room levels. Each RoomLevel in aRoomLevels first loses its IfcObject,
	/// then takes every zone whose Name equals its FullNo, and its node is refreshed for each
	/// match. Example: a level with FullNo "2.1" and zones named "2" and "2.1" gets only the "2.1"
	/// zone. An empty aZones, as HideIFCLevels passes, clears every level without refreshing its
	/// node.
	/// </summary>
	public virtual void _UpdateIfcStatusForLevels(__Array aRoomLevels, __Array aZones)
	{
		uint nCounter, nCounter2;
		uint nZones, nRoomLevels;

		nZones = ALen(aZones);
		nRoomLevels = ALen(aRoomLevels);

		// The spatial structure is read and added as top items only once, while aIfcProjects is
		// empty and the project has an EDM connection.
		if (Empty((__Usual)aIfcProjects) && !Empty(new __Usual(this.oProject.EDM)))
		{
			IfcRoomReader oReader = new IfcRoomReader(new __Usual(this.oProject));
			aIfcProjects = oReader.GetSpatialStructure();

			if (!(Empty((__Usual)aIfcProjects)))
			{
				// Seeds the container ID counter from the first project so that new containers
				// continue its numbering.
				nContainerCounter = (int)IVarGet(__Usual.ToObject(aIfcProjects.__GetElement(0)), "ContainerCounter");
			}

			for (nCounter = 1; nCounter <= ALen(aIfcProjects); nCounter++)
			{
				AddTopItemWithChilds((Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(aIfcProjects.__GetElement((int)nCounter - 1)));
			}
		}

		for (nCounter = 1; nCounter <= nRoomLevels; nCounter++)
		{
			// gehe alle Raumfunktionen durch
			if (IsInstanceOfUsual(aRoomLevels.__GetElement((int)nCounter - 1), "ROOMLEVEL"))
			{
				RoomLevel oLevel = (RoomLevel)__Usual.ToObject(aRoomLevels.__GetElement((int)nCounter - 1));
				//remove ifc-object
				oLevel.IfcObject = null;
				// If several zones share the level's FullNo, each one is assigned in turn and the
				// last one stays attached.
				for (nCounter2 = 1; nCounter2 <= nZones; nCounter2++)
				{
					IfcZone oZone = (IfcZone)__Usual.ToObject(aZones.__GetElement((int)nCounter2 - 1));
					// is the Items Zone we added
					if (oLevel.FullNo == oZone.Name)
					{
						oLevel.IfcObject = oZone;
						UpdateLevelItem(oLevel);
					}

				}
			}
			/* end level iteration */
		}

		// if after processing the level items only one ifc project was founded
		// always show ifc output in top element
		if (ALen(aIfcProjects) == 1)
		{
			// The top item is refreshed only when exactly one IFC project is loaded.
			UpdateLevelItem(oTopLevelItem);
		}
	}

	public virtual bool MoveLevel()
	{
		bool lReturn = CopyOrMoveLevel(false);
		return lReturn;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AddLevel2(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oLevelItem = this.GetSelectedLevelItem();
		global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oContainer = default(IfcSpatialStructureElementContainer);

		if (IsInstanceOfUsual(new __Usual(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			oContainer = (IfcSpatialStructureElementContainer)oLevelItem;
			oLevelItem = (global::Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(oContainer.ChildElements.__GetElement(0));
		}

		IfcAddLevel(oContainer, (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)oLevelItem, Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(oLevelItem)));
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void DeleteAllLevels(params __Usual[] a)
	{
		if (oProject.User.AdmRights == 1)
		{
			if (oTopLevelItem.Remove())
			{
				oTreeView.DeleteAll();
				this.BuildTreeView();
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void DeleteLevelItem(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem;

		oItem = this.GetSelectedLevelItem();

		if (IsInstanceOfUsual(new __Usual(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			IfcDeleteObject();
		}
		else if (IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVEL"))
		{
			if (oProject.User.RoomRights == 1)
			{
				base.DeleteLevelItem();
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void HideIFCLevels(params __Usual[] a)
	{
		Vulcan.VO.TreeViewItem oItem, oNextSibling;

		__Array aLevelItems = this.GetLevelItems();
		_UpdateIfcStatusForLevels(aLevelItems, new __Array());

		oNextSibling = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetRootItem());
		while (!(Empty((__Usual)(oItem = oNextSibling))))
		{
			// The next sibling is read before the current node may be deleted, so the walk can
			// continue past deleted items.
			oNextSibling = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oItem.NextSibling);

			if (IsInstanceOf(__Usual.ToObject(oItem.Value), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
			{
				oTreeView.DeleteItem(oItem.NameSym);
			}
		}

		// delete Ifc - part of items
		oTreeView.DeleteItem((__Usual)new __Symbol("IFCCOMPARELEVELITEM"));

		// destory toolbar
		aIfcProjects = new __Array();

		// The toolbar is hidden and destroyed, and both references to it are cleared, so the
		// selection handler stops toggling and the split view is resized to the freed space.
		if (!(Empty(((ChildAppWindow)this).ToolBar)))
		{
			__InternalSend(((ChildAppWindow)this).ToolBar, "Hide");
			__InternalSend(((ChildAppWindow)this).ToolBar, "Destroy");
			oToolBar = null;
			oImp.ToolBar = __Usual._NIL;

			this.__ResizeSplitView();
		}
		base.HideIFCLevels();
	}

	/// <summary>
	/// For a selected IFC container, runs the model query fix_equipment_containment once per child
	/// element ID, then reloads the viewer model. EDM errors are shown in an error box, the wait
	/// pointer is restored in finally, and any other selection shows an error.
	/// </summary>
	public virtual void FixEquipment()
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem;
		global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oContainer;

		oItem = this.GetSelectedLevelItem();
		if (Empty(new __Usual(oItem)))
		{
			return;
		}

		if (IsInstanceOfUsual(new __Usual(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			this.Pointer = new Pointer((__Usual)5);

			try
			{
				oContainer = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)oItem;

				global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement oSpatialElement;

				for (int i = 1; i <= (int)ALen(oContainer.ChildElements); i++)
				{
					oSpatialElement = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements.__GetElement(i - 1));
					oProject.EDM.ExecuteQuerySimpleWithSession("galtenix", "fix_equipment_containment", new __Array((__Usual)oSpatialElement.ID), false /* lIfc */);
					oProject.EDM.Success();
				}

				EDMConnectionManager oEdmcm;
				oEdmcm = EDMConnectionManager.CreateWithExistingProjectConnection(oProject);
				oEdmcm.UpdateViewerModel(true /* lReload */);
			}
			catch (ApplicationException e)
			{

				// The exact-type test means subclasses of these two exceptions are rethrown rather
				// than shown. Exceptions that are not ApplicationException are never caught here.
				if (e.GetType() == typeof(Torvoza.Galtenix.Library.EdmException) || e.GetType() == typeof(Torvoza.Galtenix.ProjectLibrary.EdmManagerException))
				{
					Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message, this);

				}
				else
				{
					throw e;
				}
			}
			finally
			{
				this.Pointer = new Pointer((__Usual)6);
			}
		}
		else
		{
			Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), "Invalid selection", this);
		}
	}

	/// <summary>
	/// Asks for a name and a description (two character fields, 250 wide), trims them and creates a
	/// cType child under oParent. The new element joins the sibling container that has the same
	/// label, so equal labels share one tree node. Otherwise a new container is created with the
	/// next counter ID, typed by oContainer's child class name.
	/// </summary>
	public virtual void IfcAddLevel(global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oContainer, global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement oParent, string cType)
	{
		DynamicGUIDialog oDialog;
		__Array aValues;

		string cName = "", cDescription = "";

		oDialog = new DynamicGUIDialog(this, 1, Language.Language.GetLang("LANG_NEW") + " " + cType,
		new __Array((__Usual)Language.Language.GetLang("LANG_NAME"), (__Usual)Language.Language.GetLang("LANG_DESCRIPTION")),
		new __Array((__Usual)"C", (__Usual)"C"), new __Array((__Usual)"", (__Usual)""), true, new __Array((__Usual)250, (__Usual)250));
		oDialog.Show((__Usual)3);

		oDialog.Icon = new Icon((__Usual)new Resource_IDT_IFC());

		if (oDialog.Result == (__Usual)1)
		{
			aValues = oDialog.Values;
			cName = AllTrim(AsString(aValues.__GetElement(0)));
			cDescription = AllTrim(AsString(aValues.__GetElement(1)));
		}
		else
		{
			return;
		}

		Torvoza.Galtenix.Classes.IfcSpatialStructureElement oNewObject;

		oNewObject = oParent.CreateChild(cType, cName, cDescription);

		if (!(Empty(new __Usual(oNewObject))))
		{
			global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oNewContainer;

			// Containers are looked up by label under the current container, so a second element
			// named like an existing one is grouped into that node.
			oNewContainer = oContainer.FindChildContainer(oNewObject.Label);

			if (Empty(new __Usual(oNewContainer)))
			{
				int nContainerID = nContainerCounter++;
				oNewContainer = new global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer(nContainerID, oContainer.GetChildClassName(), oNewObject.Label, oProject);
				oNewContainer.ParentStrId = oContainer.StrId;
				this.AddLevelItem(oNewContainer);
			}

			oNewContainer.AddChildElement(oNewObject);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void IFCCheckEquipment(params __Usual[] a)
	{
		Send(this.Owner, (__Usual)new __Symbol("IFCCHECKEQUIPMENT"));
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void IfcDeleteObject(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oContainer;

		oContainer = this.GetSelectedElementContainer();

		if (Empty(new __Usual(oContainer)))
		{
			return;
		}

		global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement oNewObject;

		oNewObject = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements.__GetElement(0));

		if (!(Library.Functions.YesNoBox(Language.Language.GetLang("LANG_DELETE"), Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oNewObject.Name, this)))
		{
			return;
		}

		IFCWriter oIfcWriter;
		TreeViewItem oParent;

		oIfcWriter = new IFCWriter(this.oProject);
		while(!(Empty((__Usual)(oContainer.ChildElements))))
		{
			oNewObject = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements.__GetElement(0));
			if (oIfcWriter.DeleteIfcObject(oNewObject))
			{
				oContainer.RemoveChildElement(oNewObject);

				// The tree node (and the container below its parent's) is removed only once the container has no elements left.
				if (Empty((__Usual)oContainer.ChildElements))
				{
					// The parent is looked up before the node is deleted, because afterwards the
					// container's StrId no longer resolves in the tree.
					oParent = (TreeViewItem)__Usual.ToObject(oTreeView.GetParentItem((__Usual)String2Symbol(oContainer.StrId)));
					oTreeView.DeleteItem((__Usual)String2Symbol(oContainer.StrId));
					if (!(Empty(new __Usual(oContainer.Parent))))
						oContainer.Parent.RemoveChild(oContainer);
					if (!(Empty((__Usual)oParent)))
						oTreeView.EnsureVisible((__Usual)oParent);
					else
						this.UpdateLevelItem(this.GetSelectedLevelItem());
				}
			}
			else
			{
				break;
			}
		}

		EDMConnectionManager oEdmcm;
		oEdmcm = EDMConnectionManager.CreateWithExistingConnection(oProject, oProject.EDM);
		oEdmcm.UpdateViewerModel(true);
	}
	/// <summary>
	/// Edits all elements of the selected container together. The node text is updated only when
	/// CheckIfUpdateLabel reports a changed label.
	/// </summary>
	public virtual void IfcEditObject()
	{
		global::Torvoza.Galtenix.Classes.LevelItem oLevelItem = this.GetSelectedLevelItem();
		if (!(Empty(new __Usual(oLevelItem))) && IsInstanceOfUsual(new __Usual(oLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oSelectedContainer = (global::Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)oLevelItem;

			if (!(Empty((__Usual)oSelectedContainer.ChildElements)))
			{
				IFCWriter oIfcWriter;
				oIfcWriter = new IFCWriter(this.oProject);
				oIfcWriter.EditIfcObjects(oSelectedContainer.ChildElements);
				if (oSelectedContainer.CheckIfUpdateLabel())
				{
					TreeViewItem tv = this.GetSelectedItem();
					tv.TextValue = oSelectedContainer.Label;
					oTreeView.SetItemAttributes(tv);
				}

			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void IfcSync(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oLevelItem;
		global::Torvoza.Galtenix.Classes.AbstractRoomLevel oLevel;

		__Array aRoomLevels = new __Array();

		oLevelItem = this.GetSelectedLevelItem();

		if (!(IsInstanceOfUsual(new __Usual(oLevelItem), "ABSTRACTROOMLEVEL")))
		{
			Library.Functions.DebugOutput("ERROR: Not a room level - not adding");
			return;
		}

		__Array aIfcZones;
		IFCRoomWriter oIfcWriter;

		IfcRoomReader oIfcReader = new IfcRoomReader(new __Usual(this.oProject));

		oIfcWriter = new IFCRoomWriter(oProject);

		oLevel = (global::Torvoza.Galtenix.Classes.AbstractRoomLevel)oLevelItem;
		if (IsInstanceOfUsual(new __Usual(oLevelItem), "ROOMLEVELTOPITEM"))
		{
			oIfcWriter.IfcSyncProject();
			aRoomLevels = this.GetLevelItems();
		}
		else
		{
			AAdd(aRoomLevels, new __Usual(oLevel));

			oLevelItem = oLevelItem.Parent;
			while (IsInstanceOfUsual(new __Usual(oLevelItem), "ROOMLEVEL"))
			{
				AAdd(aRoomLevels, new __Usual(oLevelItem));
				oLevelItem = oLevelItem.Parent;
			}

			oLevel.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));
			oIfcWriter.IfcSyncLevels(aRoomLevels);
		}

		// get all zones and assign it to roomlevels.
		aIfcZones = oIfcReader.GetFunctionalZones();

		this._UpdateIfcStatusForLevels(aRoomLevels, aIfcZones);
		if (!(Empty((__Usual)oZoneTreeView)))
		{
			oZoneTreeView.UpdateIfcStatusForLevels();
		}

		if (IsMethod(__Usual.ToObject(this.Owner), "LEVELITEMCHANGED"))
		{
			Send(this.Owner, (__Usual)new __Symbol("LEVELITEMCHANGED"), new __Usual(oLevel));
		}

	}

	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual uReturn = __Usual._NIL;

		__Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

		base.MenuInit(oME);

		if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU"))
		{
			_Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));

			oMenu.AppendItem((__Usual)(-1));

			oMenu.AppendItem((__Usual)1210);
			oMenu.EnableItem((__Usual)1210);
			global::Torvoza.Galtenix.Classes.LevelItem oItem = this.GetSelectedLevelItem();
			if (lShowIfcLevels)
			{
				oMenu.CheckItem((__Usual)1210);
			}

			if (lShowIfcLevels)
			{
				if (IsInstanceOfUsual(new __Usual(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
				{
					oMenu.AppendItem((__Usual)1188);
					oMenu.EnableItem((__Usual)1188);
					oMenu.EnableItem((__Usual)1354);
				}
				else
					if (IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOMLEVEL"))
				{
					oMenu.AppendItem((__Usual)1306);
					oMenu.EnableItem((__Usual)1306);
					oMenu.AppendItem((__Usual)1188);
					oMenu.EnableItem((__Usual)1188);
				}


			}

			if (!(Empty((__Usual)oIfcViewer)))
			{
				oMenu.AppendItem((__Usual)(-1));
				oMenu.AppendItem((__Usual)1186);
				oMenu.CheckItem((__Usual)1186);
				oMenu.EnableItem((__Usual)1186);
			}
		}
		return uReturn;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void RenameLevel(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem = this.GetSelectedLevelItem();
		global::Torvoza.Galtenix.Classes.RoomLevel oLevel;

		string cOldName = "";

		if (IsInstanceOf(oItem, "ROOMLEVEL"))
		{
			oLevel = (global::Torvoza.Galtenix.Classes.RoomLevel)oItem;

			int nAllowedDepthCounter = Library.Functions.FromDBToInt((__Usual)this.oProject.AppData.GetPreferenceValueFromDB(this.oProject, "func_no_room_level_depth"));


			// get lowerlevel

			__Array aRoomLevels;
			uint nCounter, nLen;
			bool lMembers = false;

			// The level itself goes first, so its own members count too.
			aRoomLevels = new __Array(new __Usual(oLevel));
			oLevel.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));

			for (nCounter = 1; nCounter <= ALen(aRoomLevels); nCounter++)
			{
				lMembers = IVarGet(__Usual.ToObject(aRoomLevels.__GetElement((int)nCounter - 1)), "NoMembers") > (__Usual)0;
				if (lMembers)
					break;
			}

			if (lMembers && oLevel.Depth <= nAllowedDepthCounter)
			{
				// show dialog if there are members at lower levels
				Library.Functions.InformationBox(Language.Language.GetLang("LANG_RENAME_LEVEL"), Language.Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL"), this);
				cOldName = oLevel.Number;
			}

			base.RenameLevel();


			// cOldName is set only in the notice case. Descendants are reloaded and refreshed only
			// when that case applied and the number actually changed.
			if ((!(Empty((__Usual)cOldName))) && (!(Library.Functions.StrEquals(cOldName, oLevel.Number))))
			{
				// A new, empty array leaves the renamed level out, so only its descendants are
				// reloaded.
				aRoomLevels = new __Array();

				oLevel.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));
				nLen = (uint)ALen(aRoomLevels);

				for (nCounter = 1; nCounter <= nLen; nCounter++)
				{
					__InternalSend(aRoomLevels.__GetElement((int)nCounter - 1), "Load", __Usual._NIL);
					this.UpdateLevelItem((global::Torvoza.Galtenix.Classes.LevelItem)__Usual.ToObject(aRoomLevels.__GetElement((int)nCounter - 1)));
				}
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditInline(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem = (global::Torvoza.Galtenix.Classes.LevelItem)this.GetSelectedLevelItem();

		if (IsInstanceOfUsual(new __Usual(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
		{
			this.IfcEditObject();
		}
		else
		{
			this.RenameLevel();
		}
	}

	public virtual void PrintReport()
	{
		JrxmlReportManager oReportManager;
		// The cast goes through object, so a report manager of another type throws
		// InvalidCastException here.
		oReportManager = (JrxmlReportManager)(object)(this.oProject.ReportManager);
		oReportManager.RunReportShowDialog(3);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void SaveIfcModel(params __Usual[] a)
	{
		Send((__Usual)this.oProject.ShellWindow, (__Usual)new __Symbol("SAVEIFCMODEL"));
	}

	[ClipperCallingConvention(new string[] { })]
	public override void ShowIFCLevels(params __Usual[] a)
	{
		if (!Empty(new __Usual((this.oProject.EDM))) && !lShowIfcLevels)
		{
			this.ToolBar = new __Usual(new RoomLevelTreeWindowIfcToolbar(this, oProject, this.oProject.ShellWindow.Menu));

			IfcRoomReader oIfcReader = new IfcRoomReader(new __Usual(oProject));

			__Array aZones = oIfcReader.GetFunctionalZones();
			__Array aLevelItems = this.GetLevelItems();

			this._UpdateIfcStatusForLevels(aLevelItems, aZones);

			global::Torvoza.Galtenix.Classes.LevelItem oCompareItem = new IfcInfoLevelItem(Language.Language.GetLang("LANG_IFC_COMPARE_DB_AND_MODEL"), oProject, "IfcCompareLevelItem");

			oCompareItem.AppendChild(new RoomsInDbNotInModel(Language.Language.GetLang("LANG_ROOMS_ONLY_IN_DB"), oProject, "RoomsInDbNotInModel"));
			oCompareItem.AppendChild(new SpacesInModelNotInDb(Language.Language.GetLang("LANG_ROOMS_ONLY_IN_MODEL"), oProject, "SpacesInModelNotInDb"));
			oCompareItem.AppendChild(new SpacesInModelWithDupicateNames(Language.Language.GetLang("LANG_DUPLICATE_SPACE_NUMBERS"), oProject, "SpacesInModelWithDupicateNames"));

			AddTopItemWithChilds(oCompareItem);

			base.ShowIFCLevels();
		}
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void UpdateIfcStatusForSelectedAndParentLevels(params __Usual[] a)
	{
		global::Torvoza.Galtenix.Classes.LevelItem oItem = this.GetSelectedLevelItem();
		if (!(IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOMLEVEL")))
		{
			return;
		}

		global::Torvoza.Galtenix.Classes.AbstractRoomLevel oLSelected = (global::Torvoza.Galtenix.Classes.AbstractRoomLevel)oItem;

		__Array aRoomLevels = new __Array();

		if (!(Empty(new __Usual(oLSelected))))
		{
			AAdd(aRoomLevels, new __Usual(oLSelected));
			oItem = oLSelected.Parent;
			while (IsInstanceOfUsual(new __Usual(oItem), "ABSTRACTROOMLEVEL"))
			{
				AAdd(aRoomLevels, new __Usual(oItem));
				oItem = oItem.Parent;
			}

			oLSelected.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));

			// read all zones from current model
			IfcRoomReader oIfcReader = new IfcRoomReader(new __Usual(oProject));
			__Array aReturn = oIfcReader.GetFunctionalZones();

			this._UpdateIfcStatusForLevels(aRoomLevels, aReturn);
		}
	}

	#region Properties
	/// <summary>
	/// Write-only; IfcSync refreshes the assigned view after each sync.
	/// </summary>
	public virtual ZoneTreeView ZoneTreeView
	{
		set
		{
			oZoneTreeView = value;
		}
	}
	#endregion Properties
}
