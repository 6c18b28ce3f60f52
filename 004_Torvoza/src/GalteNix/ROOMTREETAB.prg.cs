/*
 * A dialog that hosts a tab control of tree windows and passes focus, key, mouse, IFC and
 * level-item events between the selected tab page and a RoomViewWindow. Most methods first check
 * the type of the selected tab page and return without doing anything when it does not match.
 * Mouse offsets are shifted by this dialog's origin Y before being sent to the page through a
 * dynamic Send. A search node, a tree item named SEARCH under ROOT, is created or retitled by
 * AddSearchLevel and removed by ClearSearchLevel. TabSelect calls ClearSearchLevel with force
 * before telling the view window which tab is active.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using ixlaVik;
using static VulcanRTFuncs.Functions;

namespace galteNix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class RoomTreeTab : DialogWindow
	{
		/// <summary>
		/// Holds the tab pages; nearly every method reads its SelectedTabPage.
		/// </summary>
		protected MyTabControl oTabControl;

		/// <summary>
		/// Receives the focus, key, level-item, IFC and tab-change notifications that this dialog
		/// passes on.
		/// </summary>
		protected RoomViewWindow oViewWindow;

		/// <summary>
		/// Refreshed together with oZoneTreeView by UpdateIfcStatusForSelectedAndParentLevels.
		/// </summary>
		protected RoomLevelTreeWindow oRoomLevelTreeWindow;

		protected ZoneTreeView oZoneTreeView;

		/// <summary>
		/// Reuses the selected node when it is the SEARCH node and only updates its text; otherwise
		/// it builds a new bold node. For example, the description "Floor 2" gives the LANG_SEARCH
		/// text followed by " - 'Floor 2'", and an empty description gives the LANG_SEARCH text
		/// alone.
		/// </summary>
		public virtual void AddSearchLevel(SearchViewWindowResult oRes)
		{
			LevelItemTreeWindow oWindow;
			TreeViewItem oSearchNode;
			TreeView oTreeView;
			string cWhereDescription = "";

			if (!IsInstanceOfUsual(oTabControl.SelectedTabPage, "LEVELITEMTREEWINDOW"))
			{
				return;
			}

			oWindow = (LevelItemTreeWindow)__Usual.ToObject(oTabControl.SelectedTabPage);
			cWhereDescription = oRes.WhereConditionDescription;

			if (!Empty(oWindow.TreeView))
			{
				oTreeView = oWindow.TreeView;
				oSearchNode = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());

				if (!Empty(oSearchNode) && oSearchNode.NameSym == (__Usual)new __Symbol("SEARCH"))
				{
					oSearchNode.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH") + (!Empty(cWhereDescription) ? " - '" + cWhereDescription + "'" : "");

					// Changing TextValue alone does not reach the tree control; SetItemAttributes
					// applies the new text.
					oTreeView.SetItemAttributes(oSearchNode);
				}
				else
				{
					oSearchNode = new TreeViewItem();

					oSearchNode.Bold = true;
					oSearchNode.NameSym = new __Symbol("SEARCH");

					oSearchNode.Value = new __Usual(new SearchLevelItem(0, "Search", __Usual._NIL));
					oSearchNode.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH") + (!Empty(cWhereDescription) ? " - '" + cWhereDescription + "'" : "");
					oSearchNode.StateImageIndex = 3; // light bulb icon for search

					// The selected node was not the search node, so any SEARCH item elsewhere is
					// deleted first to keep only one in the tree.
					oTreeView.DeleteItem(new __Symbol("SEARCH"));
					// The new node is added under ROOT, then selected and scrolled into view.
					oTreeView.AddItem(new __Symbol("ROOT"), oSearchNode);
					oTreeView.SelectItem(new __Symbol("SEARCH"));
					oTreeView.EnsureVisible(new __Symbol("SEARCH"));
				}
			}
		}

		/// <summary>
		/// Returns null when the selected page is not a LevelItemTreeWindow; the arguments are
		/// ignored.
		/// </summary>
		public virtual LevelItem GetSelectedLevelItem(params __Usual[] args)
		{
			LevelItem oLevelItem = null;

			if (IsInstanceOfUsual(oTabControl.SelectedTabPage, "LEVELITEMTREEWINDOW"))
			{
				LevelItemTreeWindow oItemWindow = (LevelItemTreeWindow)__Usual.ToObject(oTabControl.SelectedTabPage);

				oLevelItem = oItemWindow.GetSelectedLevelItem();
			}

			return oLevelItem;
		}

		public virtual void ChildGotFocus(__Symbol symChildInFocus, object oSelectedObject)
		{
			this.oViewWindow.ChildGotFocus(symChildInFocus, oSelectedObject);
		}

		/// <summary>
		/// Returns false unless the selected page is a Window that has a DOMOUSEDRAG method.
		/// </summary>
		public virtual bool DoMouseDrag(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
		{
			if (!Empty(oTabControl) && IsInstanceOfUsual(oTabControl.SelectedTabPage, "WINDOW"))
			{
				if (IsMethod(__Usual.ToObject(oTabControl.SelectedTabPage), "DOMOUSEDRAG"))
				{
					// Converts the offset to the page's frame. For example, an offset of 150 with
					// an origin Y of 40 is passed on as 110.
					nOffset = (int)(nOffset - IVarGet(__Usual.ToObject(Origin), "Y"));

					return (bool)Send(oTabControl.SelectedTabPage, new __Symbol("DOMOUSEDRAG"), oMouseEvent, aObjects, nOffset);
				}
			}

			return false;
		}

		/// <summary>
		/// With lForce false, the SEARCH node is removed only while another node is selected, so a
		/// selected search node stays. With lForce true it is removed whatever is selected.
		/// </summary>
		public virtual void ClearSearchLevel(bool lForce)
		{
			if (!IsInstanceOfUsual(oTabControl.SelectedTabPage, "LEVELITEMTREEWINDOW"))
			{
				return;
			}

			LevelItemTreeWindow oWindow = (LevelItemTreeWindow)__Usual.ToObject(oTabControl.SelectedTabPage);

			if (!Empty(oWindow) && !Empty(oWindow.TreeView))
			{
				TreeViewItem oSearchNode = (TreeViewItem)__Usual.ToObject(oWindow.TreeView.GetSelectedItem());

				if (lForce || (!Empty(oSearchNode) && oSearchNode.NameSym != (__Usual)new __Symbol("SEARCH")))
				{
					oWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
				}
			}
		}

		public virtual __Symbol CurrentTab
		{
			get
			{
				return (__Symbol)oTabControl.SelectedTab;
			}
		}

		/// <summary>
		/// Focus goes to the selected page, not to the dialog.
		/// </summary>
		public override __Usual SetFocus(params __Usual[] args)
		{
			Window oWindow = (Window)__Usual.ToObject(oTabControl.SelectedTabPage);

			oWindow.SetFocus();

			return __Usual._NIL;
		}

		/// <summary>
		/// Refreshes both trees, whichever tab is showing.
		/// </summary>
		public virtual void UpdateIfcStatusForSelectedAndParentLevels(params __Usual[] args)
		{
			oRoomLevelTreeWindow.UpdateIfcStatusForSelectedAndParentLevels();
			oZoneTreeView.UpdateIfcStatusForLevels();
		}

		/// <summary>
		/// Works like DoMouseDrag but has no result.
		/// </summary>
		public virtual void DoMouseButtonUp(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
		{
			if (!Empty(oTabControl) && IsInstanceOfUsual(oTabControl.SelectedTabPage, "WINDOW"))
			{
				if (IsMethod(__Usual.ToObject(oTabControl.SelectedTabPage), "DOMOUSEBUTTONUP"))
				{
					nOffset = (int)(nOffset - IVarGet(__Usual.ToObject(Origin), "Y"));

					Send(oTabControl.SelectedTabPage, new __Symbol("DOMOUSEBUTTONUP"), oMouseEvent, aObjects, nOffset);
				}
			}
		}

		public override __Usual TabSelectionChanging(params __Usual[] args)
		{
			__Usual oControlNotifyEvent = default(__Usual);

			if (args != null && args.Length > 0)
			{
				oControlNotifyEvent = args[0];
			}

			// The return value of QueryClose is ignored, so the tab change goes on to the base
			// handler whatever the user answers.
			if (IsInstanceOfUsual(oTabControl.SelectedTabPage, "ROOMLEVELTREEWINDOW"))
			{
				RoomListAndTabWindow oInstanceOfRoomListWindow = (RoomListAndTabWindow)oViewWindow.RoomViewTabWindow.RoomListWindow;
				RoomTabWindow oInstanceOfRoomTabWindow = oInstanceOfRoomListWindow.TabWindow;

				if (oInstanceOfRoomTabWindow != null)
				{
					oInstanceOfRoomTabWindow.QueryClose(); // To prompt for save before switching tabs
				}
			}

			// Only the first argument, the notify event, reaches the base class.
			__Usual uReturn = base.TabSelectionChanging(oControlNotifyEvent);

			return uReturn;
		}

		public virtual void IfcCheckEquipment(params __Usual[] args)
		{
			oViewWindow.IFCCheckEquipment();
		}

		public virtual void LevelItemChanged(LevelItem oLI)
		{
			oViewWindow.LevelItemChanged(oLI);
		}

		/// <summary>
		/// Passes the update on only when it is the item that is currently selected; updates to any
		/// other item are dropped.
		/// </summary>
		public virtual void LevelItemUpdated(params __Usual[] args)
		{
			__Usual oLevelItem = default(__Usual);

			if (args != null && args.Length > 0)
			{
				oLevelItem = args[0];
			}

			__Usual uSelectedLevelItem = new __Usual(GetSelectedLevelItem());

			if (uSelectedLevelItem == oLevelItem)
			{
				oViewWindow.LevelItemChanged((LevelItem)__Usual.ToObject(oLevelItem));
			}
		}

		public virtual __Usual OnKey(params __Usual[] args)
		{
			__Usual wKeyCode = default(__Usual);

			// The key code is the second argument; the first argument is not used.
			if (args != null && args.Length > 1)
			{
				wKeyCode = args[1];
			}

			oViewWindow.OnKey(this, wKeyCode);

			return __Usual._NIL;
		}

		/// <summary>
		/// Tab pages are numbered from 1 to TabCount. Each page that has an IFCVIEWER assign gets
		/// the viewer, and pages without one are skipped.
		/// </summary>
		public virtual void SetIfcViewer(IfcViewerWindow oViewer)
		{
			uint nTabCount = (uint)oTabControl.TabCount;

			for (uint i = 1; i <= nTabCount; i++)
			{
				Window oWin = (Window)__Usual.ToObject(oTabControl.GetTabPage(i));

				if (IsAssign(oWin, "IFCVIEWER"))
				{
					IVarPut(oWin, "IFCVIEWER", new __Usual(oViewer));
				}
			}
		}

		/// <summary>
		/// The next or previous flag is the second argument.
		/// </summary>
		public virtual __Usual OnTabKey(params __Usual[] args)
		{
			__Usual lNext = default(__Usual);

			if (args != null && args.Length > 1)
			{
				lNext = args[1];
			}

			oViewWindow.OnTabKey(this, lNext);

			return __Usual._NIL;
		}

		public virtual RoomLevelTreeWindow RoomLevelTreeWindow
		{
			get
			{
				return oRoomLevelTreeWindow;
			}
		}

		public virtual Window SelectedTabPage
		{
			get
			{
				return (Window)__Usual.ToObject(oTabControl.SelectedTabPage);
			}
		}

		public virtual void SelectTabPage(string cTabName)
		{
			oTabControl.SelectTab(cTabName);
		}

		/// <summary>
		/// Sends SHOWIFCLEVELS or HIDEIFCLEVELS to every page that has that method.
		/// </summary>
		public virtual void ShowIfcData(bool lShow)
		{
			__Symbol symMethod;
			uint n;
			Window oWindow;

			if (lShow)
			{
				symMethod = new __Symbol("SHOWIFCLEVELS");
			}
			else
			{
				symMethod = new __Symbol("HIDEIFCLEVELS");
			}

			uint nTabCount = (uint)oTabControl.TabCount;

			for (n = 1; n <= nTabCount; n++)
			{
				oWindow = (Window)__Usual.ToObject(oTabControl.GetTabPage(n));

				if (IsMethod(oWindow, (string)symMethod))
				{
					Send(oWindow, symMethod);
				}
			}
		}

		public override unsafe __Usual TabSelect(params __Usual[] args)
		{
			__Usual oCNE = default(__Usual);

			if (args != null && args.Length > 0)
			{
				oCNE = args[0];
			}

			__Usual hWnd = __InternalSend(Owner, "Handle");
			// Stops the owner window from redrawing during the switch, so it is not painted
			// part-way through.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)hWnd);

			try
			{
				base.TabSelect(oCNE);

				// Forced, so the SEARCH node is removed even if it is the selected node.
				this.ClearSearchLevel(true);

				this.oViewWindow.RoomTabChanged((LevelItemTreeWindow)__Usual.ToObject(oTabControl.SelectedTabPage));
			}
			finally
			{
				// Runs even if a step throws, so window updates are always unlocked again.
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			}

			return __Usual._NIL;
		}
	}
}
