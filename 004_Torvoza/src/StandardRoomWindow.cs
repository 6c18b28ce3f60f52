/*
 * Hosts the standard-room editor as a 2×2 split window with a quick-search pane, a room selector
 * list and a tab window for the chosen room. Search text goes from the quick-search pane through
 * Search into the selector. Most commands take the selector's selected record and hand it to the
 * project's room manager. The constructor sets the owner's StandardRoomWindowIsActive flag when
 * the owner has one, and Close sets it back to false. Menu events enable items according to the
 * current selection and dispatch equipment items by their symbol name.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class StandardRoomWindow : global::FixedSplitWindow
{
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected RoomManager oRoomManager;
	protected StandardRoomSelectorWindow oStandardRoomSelector;
	protected StandardRoomTabWindow oStandardRoomTabWindow;
	QuickSearchWindow oQuickSearchWindow = null;

	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public StandardRoomWindow(params __Usual[] args) : base(args)
	{
		// The second argument must be the Project, because args is indexed directly.
		this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
		this.oRoomManager = (RoomManager)oProject.RoomManager;
		this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_ROOMS");
		_Menu oMenu = new StandardRoomSubMenu(oProject, 2);
		this.Menu = oMenu;
		// The toolbar gets the same submenu instance, so its items register against the menu that
		// MenuInit later enables and disables.
		this.ToolBar = new StandardRoomToolBar(new __Usual(oProject), 2, oMenu);
		// Quick search over the list on the left, the tabs of the selected room on the right.
		this.Layout = new Dimension(2, 2);
		this.SetPaneSize(new Dimension(320, 30), 1);
		oQuickSearchWindow = new QuickSearchWindow(this);
		oStandardRoomSelector = new StandardRoomSelectorWindow(this, new __Usual(oProject));
		oStandardRoomTabWindow = new StandardRoomTabWindow(this, new __Usual(oProject));
		// Panes are assigned as 1 for search, 3 for the selector and 4 for the tabs.
		this.SetPaneClient(oQuickSearchWindow, 1);
		this.SetPaneClient(oStandardRoomSelector, 3);
		this.SetPaneClient(oStandardRoomTabWindow, 4);
		oStandardRoomSelector.Load(__Usual._NIL, true);
		// The flag is set only when the owner declares it, so owners without that variable are
		// left alone.
		if ( IsAssign(__Usual.ToObject(this.Owner), "StandardRoomWindowIsActive") )
		{
			IVarPut(__Usual.ToObject(this.Owner), "StandardRoomWindowIsActive", true);
		}
	}





	public virtual void ChangeRoom(Torvoza.Galtenix.Classes.StandardRoom oRoom)
	{
		this.oStandardRoomTabWindow.ChangeRoom(oRoom);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual ListViewSelectionChanged(params __Usual[] args)
	{
		__Usual RetVal;
		RetVal = __Usual._NIL;
		return RetVal;
	}

	public virtual void Search(string cSearchText)
	{
		this.oStandardRoomSelector.Search(cSearchText);
	}

	public virtual void SetFocusInQuickSearch()
	{
		this.oQuickSearchWindow.SetFocusInQuickSearch();
	}

	public virtual void AddStandardRoom()
	{
		// The new room appears in the list only if Save succeeds.
		StandardRoom oRoom = new StandardRoom(0, this.oProject);
		if ( oRoom.Save() )
		{
			this.oStandardRoomSelector.Add(oRoom);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditRFP(params __Usual[] args)
	{
		// The last argument is false here and true in EditRFPNewWindow, which is the only
		// difference between the two commands.
		this.oRoomManager.EditRFP((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord(), (ListWindowCommon)oStandardRoomSelector, false);
	}

	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual Close(params __Usual[] args)
	{
		__Usual oE = default(__Usual);
		__Usual RetVal;
		if (args != null && args.Length > 0) oE = args[0];

		// The flag is cleared without checking whether the owner declares it, unlike in the
		// constructor.
		IVarPut(__Usual.ToObject(this.Owner), "StandardRoomWindowIsActive", false);
		base.Close(oE);
		RetVal = __Usual._NIL;
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Delete(params __Usual[] args)
	{
		this.oStandardRoomSelector.Delete();
	}

	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual QueryClose(params __Usual[] args)
	{
		__Usual oE = default(__Usual);
		__Usual RetVal;
		if (args != null && args.Length > 0) oE = args[0];

		// Closing goes ahead only if both the base window and the tab window agree. Because &&
		// short-circuits, the tab window is not asked when the base refuses.
		RetVal = (bool)base.QueryClose(oE) && (bool)oStandardRoomTabWindow.QueryClose(oE);
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditRFPNewWindow(params __Usual[] args)
	{
		this.oRoomManager.EditRFP((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord(), (ListWindowCommon)oStandardRoomSelector, true);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditRoomSurfaceTreatment(params __Usual[] args)
	{
		this.oRoomManager.EditRoomSurfaceTreatment((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord(), (ListWindowCommon)oStandardRoomSelector, true);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EditStandardRoom(params __Usual[] args)
	{
	}

	public virtual void CopyRoomTemplate()
	{
		this.oStandardRoomSelector.CopyRoomTemplate();
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] args)
	{
		__Usual oEvent = default(__Usual);
		__Usual RetVal;
		if (args != null && args.Length > 0) oEvent = args[0];

		// Only item IDs above 2048 that have a hyperlabel are examined. Fixed IDs such as 1065
		// skip straight to the base handler, which runs in every case.
		if ( IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048 && !Empty(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")) )
		{
			if ( IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == new __Symbol("OPENEQUIPMENTLIST") )
			{
				// The cargo is the EquipmentListType that the toolbar attached when it built the
				// drop-down.
				this.OpenRoomArticleQuantityWindow((Torvoza.Galtenix.Classes.EquipmentListType)__Usual.ToObject(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
			}
			if ( IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == new __Symbol("OPENSINGLEEQUIPMENTLIST") )
			{
				// The single-list button carries no cargo, so the first and only list type is
				// used.
				this.OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
			}
		}
		RetVal = base.MenuCommand(oEvent);
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oME = default(__Usual);
		__Usual RetVal;
		if (args != null && args.Length > 0) oME = args[0];

		if ( IsInstanceOf(__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu")), "_MENU") )
		{
			_Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
			if ( IsInstanceOf(oMenu, "STANDARDROOMSUBMENU") )
			{
				// When a room is selected, items 1027, 1095 and 1166 and the log submenu are
				// enabled; otherwise they are disabled.
				if ( !Empty(((ListWindowCommon)this.oStandardRoomSelector).GetSelectedItem()) )
				{
					oMenu.EnableItem(1027);
					oMenu.EnableItem(1095);
					oMenu.EnableItem(1166);
					oMenu.EnableSubMenu(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"), true);
				}
				else
				{
					oMenu.DisableItem(1027);
					oMenu.DisableItem(1095);
					oMenu.DisableItem(1166);
					oMenu.EnableSubMenu(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"), false);
				}
				// These four items are enabled whatever the selection.
				oMenu.EnableItem(1065);
				oMenu.EnableItem(1043);
				oMenu.EnableItem(1377);
				oMenu.EnableItem(1090);
			}
		}
		RetVal = base.MenuInit(oME);
		return RetVal;
	}

	[ClipperCallingConvention(new string[] { "sMethod", "oRoom" })]
	public override __Usual Notify(params __Usual[] args)
	{
		__Usual sMethod = default(__Usual);
		if (args != null && args.Length > 0) sMethod = args[0];
		// Only ROOMCORECHANGED is handled; every other notification is ignored, and NIL is always
		// returned.
		if ( sMethod == new __Symbol("ROOMCORECHANGED") )
		{
			this.oStandardRoomSelector.UpdateSelectedItems();
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void CurrentRoomCoreChanged(params __Usual[] args)
	{
		this.oStandardRoomSelector.UpdateSelectedItems();
		// Unlike Notify, this also reloads the room core shown in the tabs.
		this.oStandardRoomTabWindow.ReloadRoomCore();
	}

	public virtual void OpenRoomArticleQuantityWindow(Torvoza.Galtenix.Classes.EquipmentListType oListType)
	{
		StandardRoom RoomToShow = (StandardRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord();
		// Nothing opens when no room is selected, or when the room's EquipmentTypeFor for this
		// list type is 0 or less.
		if ( !Empty(RoomToShow) )
		{
			if ( RoomToShow.EquipmentTypeFor(oListType) > 0 )
			{
				this.oRoomManager.OpenRoomArticleQuantityWindow((AbstractRoom)RoomToShow, (ListWindowCommon)oStandardRoomSelector, oListType, false);
			}
		}
	}

	public virtual void PrintReport()
	{
		JrxmlReportManager oReportManager = (JrxmlReportManager)this.oProject.ReportManager;
		oReportManager.RunReport(1, "");
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void StandardRoomsChanged(params __Usual[] args)
	{
		this.oStandardRoomSelector.RefreshListView();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowRFPLogWindow(params __Usual[] args)
	{
		oRoomManager.ShowRFPLog((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord());
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowRoomLogWindow(params __Usual[] args)
	{
		oRoomManager.ShowRoomLog((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord());
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowRoomSurfaceTreatmentLogWindow(params __Usual[] args)
	{
		this.oRoomManager.ShowRoomSurfaceTreatmentLog((AbstractRoom)((DBRecordListWindowCommon)oStandardRoomSelector).GetSelectedDBRecord());
	}


}
