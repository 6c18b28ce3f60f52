/*
 * Shows rule check results in a list, either for one room through CheckRoom or for every top-level
 * room function level of the project through CheckProject. Each row carries ROOM_ID and ARTICLE_ID
 * columns. The project passed at construction is used by every query and manager call. The context
 * menu is created once and refilled each time it opens: MenuInit hands the main menu to
 * DoBuildMenu and the equipment-list submenu to DoBuildSubMenu, and both read the selected row.
 * Fixed items use the symbols EDITRFP, EDITARTICLE and EDITEQUIPMENTINROOM, which match the
 * methods of the same names. Dynamic items that carry an equipment list type as cargo are handled
 * in MenuCommand.
 */
using System;
using System.Collections.Generic;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using VulcanVOGUIClasses;
using VulcanRTFuncs;
using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using VulcanVOSystemClasses;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RuleRunWindow : ListWindow
{
	/// <exclude />
	protected Project oProject;

	/// <summary>The rule results of a room or of all rooms (CheckRoom / CheckProject); a row's context menu is built from the row when it opens.</summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public RuleRunWindow(params __Usual[] a) : base(a)
	{
		// The project is the second argument; if it is missing or not a Project, oProject stays
		// null and later project calls have nothing to work on.
		this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
		// The menu object is attached once here, and its items are cleared and rebuilt in MenuInit
		// every time it opens.
		this.ListView.ContextMenu = new RuleRunWindowMenu(new __Usual(this.oProject), 3);
	}

	/// <summary>
	/// Typed entry point that wraps the project and forwards to the argument-array constructor, so
	/// both paths set oProject the same way.
	/// </summary>
	public RuleRunWindow(__Usual oOwner, Project oProject) : this(oOwner, new __Usual(oProject))
	{
	}

	/// <exclude />
	protected int nEditEquipmentAID;

	private void DoBuildMenu(RuleRunWindowMenu oMenu)
	{
		Int32 nArticleID;
		Int32 nRoomID;
		ListViewItem oItem;
		oItem = GetSelectedItem();
		// Clearing first means an empty selection leaves an empty menu instead of items from the
		// previous row.
		oMenu.ClearMenu();
		if (Empty(oItem))
			return ;
		oMenu.Add(Language.GetLang("LANG_RFP"), new __Symbol("EDITRFP"), 3, true, 3);
		Int32 nMenuIDEditArticle = oMenu.Add(Language.GetLang("LANG_ARTICLE"), new __Symbol("EDITARTICLE"), 3, true, 3);
		// Val turns the column text into a number, so a blank or non-numeric ARTICLE_ID gives zero
		// and is treated as no article below.
		nArticleID = (Int32) Val((string) oItem.GetText(new __Symbol("ARTICLE_ID")));
		nRoomID = (Int32) Val((string) oItem.GetText(new __Symbol("ROOM_ID")));
		Room oRoom = new Room(nRoomID, oProject);
		// The room's lists are only used in the no-article branch: with two or more lists a
		// submenu is built, with exactly one a single item bound to that list is added, and with
		// none no equipment item appears.
		List<EquipmentListType> listsInRoom = oRoom.GetEquipmentLists();
		if (Empty(nArticleID))
		{
			oMenu.DisableItem(nMenuIDEditArticle);
			if (listsInRoom.Count > 1)
			{
				this.CreateEditEquipmentSubMenuForEquipmentListsNew(oMenu, listsInRoom);
			}
			else if (listsInRoom.Count == 1)
			{
				this.CreateSingleEditEquipmentContextMenuItemForEquipmentList(oMenu, listsInRoom[0]);
			}
		}
		else
		{
			// A row with an article gets the plain item routed to EditEquipmentInRoom, which finds
			// the lists itself from the article's occurrences.
			this.CreateSingleEditEquipmentContextMenuItem(oMenu);
		}
	}
	[ClipperCallingConvention(new string[] {})]
	public virtual void EditEquipmentInRoom(params __Usual[] args)
	{
		ListViewItem thisItem;
		Int32 nArticleID;
		Int32 nRoomID;
		RoomManager roManager = (RoomManager) oProject.RoomManager;
		thisItem = GetSelectedItem();
		if (!Empty(thisItem))
		{
			nRoomID = (Int32) Val((string) thisItem.GetText(new __Symbol("ROOM_ID")));
			nArticleID = (Int32) Val((string) thisItem.GetText(new __Symbol("ARTICLE_ID")));
			// Both IDs must be non-zero, because the query needs a room and an article to look up.
			if (!Empty(nRoomID) && !Empty(nArticleID))
			{
				// Returns each equipment list type in which the article occurs in this room once,
				// because of the GROUP BY; for example, two rows open two quantity windows.
				SQLQuery oSQL = new SQLQuery(this.oProject.Connection, "SELECT equipment_list_type_id FROM article_occurence('room', ?) WHERE article_id = ? GROUP BY equipment_list_type_id", new __Array(new __Usual[] { nRoomID, nArticleID }), __Usual._NIL, false);
				Boolean isFirstWindow = true;
				if (oSQL.Success)
				{
					while (!oSQL.EOF)
					{
						EquipmentListType listType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oSQL.FieldGetIntByName("equipment_list_type_id"));
						// The last argument is false only for the first window and true for every
						// later one.
						roManager.OpenRoomArticleQuantityWindow(new Room(nRoomID, oProject), this, listType, !isFirstWindow);
						isFirstWindow = false;
						oSQL.Skip(1);
					} //while
				} //if success
				// The query is closed whether or not it succeeded.
				oSQL.Close();
			} //if room and article are not empty
		} //if selected item is not empty
	}

	/// <exclude />
	public virtual void CheckProject(int nRuleId, bool lReverse)
	{
		SQLQuery oSQLSel2 = null;
		// Pointer 5 is set while the check runs, and pointer 6 is restored at the end of a normal
		// or cancelled run.
		this.Pointer = new Pointer(5);
		this.Caption = (Language.GetLang("LANG_RESULT_FOR") + " " + Language.GetLang("LANG_SMALL_RULE") + " " + AllTrim(Str(nRuleId)) + " " + Language.GetLang("LANG_ON_ALL_ROOMS") + " (" + Lower(lReverse ? Language.GetLang("LANG_OVERPROGRAMMED") : Language.GetLang("LANG_UNDERPROGRAMMED")) + ")");
		this.Show();
		// Only top-level structure nodes (parent IS NULL) of this project are checked; each one is
		// passed to check_rule_in_level.
		SQLQuery oSQLFunc = new SQLQuery(oProject.Connection, "SELECT id FROM room_function_structure WHERE parent IS NULL AND project_id=?", new __Array(new __Usual[] { oProject.Number }), false);
		ProgressBarMLDialog oPBD = new ProgressBarMLDialog(this, 320, 200, false, true);
		// One progress step per top-level node; for example, three nodes give a range of 0 to 3
		// and three AdvanceProgress calls.
		oPBD.Range = (Range) (new Range(0, oSQLFunc.RowCount));
		oPBD.EnableCancelButton();
		oPBD.Show(3);
		// Pumps pending events so the dialog paints and a cancel click can be seen between nodes.
		VulcanVOGUIClasses.Functions.ApplicationExec(0x0001);
		while (!oSQLFunc.EOF)
		{
			oSQLSel2 = new SQLQuery(oProject.Connection, "SELECT * FROM check_rule_in_level(?,?,?)", new __Array(new __Usual[] { oSQLFunc.FieldGet(1), nRuleId, lReverse }), false);
			// If any level query fails, both queries and the dialog are closed and the method
			// returns before the remaining levels are checked.
			if (!oSQLSel2.Success)
			{
				oSQLSel2.Close();
				oSQLFunc.Close();
				oPBD.EndDialog();
				return;
			}
			oPBD.AppendProgress(AsString(oSQLSel2.RowCount) + " " + Language.GetLang("LANG_ERRORS_FOUND"));
			FillListView(new __Usual(oSQLSel2), false);
			VulcanVOGUIClasses.Functions.ApplicationExec(0x0001);
			if (oPBD.IsCanceled)
				break;
			oSQLFunc.Skip(1);
			oSQLSel2.Close();
			oPBD.AdvanceProgress();
		}
		oSQLFunc.Close();
		// oSQLSel2 is still null when the project has no top-level nodes and the loop never runs.
		if (oSQLSel2 != null)
			oSQLSel2.Close();
		oPBD.EndDialog();
		this.Pointer = new Pointer(6);
	}

	/// <exclude />
	[ClipperCallingConvention(new string[] {})]
	public virtual __Usual ShowDialog(params __Usual[] args)
	{
		// Returns NIL without opening anything.
		__Usual uRet;
		uRet = default(__Usual);
		return uRet;
	}
	public virtual void CheckRoom(int nRoomId, string cRoomFuncNo)
	{
		this.Pointer = new Pointer(5);
		this.Caption = (Language.GetLang("LANG_RESULT_FOR") + " " + Language.GetLang("LANG_SMALL_RULE") + ": " + Language.GetLang("LANG_ROOM") + " " + cRoomFuncNo);
		SQLQuery oSel = new SQLQuery(oProject.Connection, "SELECT * FROM check_rules_in_room2(?) ORDER BY article_id", new __Array(new __Usual[] { nRoomId }), false);
		// When the check query fails, the query is closed and the window is never shown.
		if (!oSel.Success)
		{
			oSel.Close();
		}
		else
		{
			this.FillListView(new __Usual(oSel));
			oSel.Close();
			this.Show();
			this.Pointer = new Pointer(6);
		}
	}

	/// <exclude />
	[ClipperCallingConvention(new string[] {})]
	public virtual void EditArticle(params __Usual[] args)
	{
		ListViewItem thisItem;
		Int32 nArticleID;
		ArticleManager artManager;
		artManager = new ArticleManager(oProject);
		thisItem = GetSelectedItem();
		if (!Empty(thisItem))
		{
			nArticleID = (Int32) Val((string) thisItem.GetText(new __Symbol("ARTICLE_ID")));
			if (!Empty(nArticleID))
			{
				// Opens the article of the selected row; a zero or blank ARTICLE_ID opens nothing.
				artManager.OpenArticle(new Article(nArticleID, this.oProject, null, false), null);
			}
		}
	}

	/// <exclude />
	[ClipperCallingConvention(new string[] {})]
	public virtual void EditRFP(params __Usual[] args)
	{
		ListViewItem thisItem;
		Int32 nRoomID;
		RoomManager roManager;
		roManager = (RoomManager) oProject.RoomManager;
		thisItem = GetSelectedItem();
		if (!Empty(thisItem))
		{
			nRoomID = (Int32) Val((string) thisItem.GetText(new __Symbol("ROOM_ID")));
			if (!Empty(nRoomID))
			{
				// Opens the room of the selected row for editing; a zero or blank ROOM_ID does
				// nothing.
				roManager.EditRFP(new Room(nRoomID, oProject), null, true);
			}
		}
	}

	private void CreateSingleEditEquipmentContextMenuItem(_Menu oMenu)
	{
		oMenu.Add(Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), new __Symbol("EDITEQUIPMENTINROOM"), 3, true, 3);
	}

	/// <exclude />
	[ClipperCallingConvention(new string[] {"oMenuEvent"})]
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oMenuEvent;
		__Usual uRet;
		oMenuEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		// The runtime class of the opening menu decides which builder runs, and any other menu is
		// left unchanged.
		if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "RULERUNWINDOWMENU"))
		{
			RuleRunWindowMenu oMenu = (RuleRunWindowMenu) __Usual.ToObject(IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
			this.DoBuildMenu(oMenu);
		}
		else if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "RULERUNWINDOWSUBCONTEXTMENU"))
		{
			RuleRunWindowSubContextMenu subMenu = (RuleRunWindowSubContextMenu) __Usual.ToObject(IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
			this.DoBuildSubMenu(subMenu);
		}
		uRet = default(__Usual);
		return uRet;
	}

	private void DoBuildSubMenu(RuleRunWindowSubContextMenu oSubMenu)
	{
		oSubMenu.ClearMenu();
		foreach (EquipmentListType listType in oSubMenu.EquipmentListsForRoom)
		{
			// Each list becomes one item with its name as caption and the list type as cargo,
			// which MenuCommand reads back.
			oSubMenu.AppendItemFor(new __Symbol("MULTIPLEEQUIPMENTLISTS"), listType.Name, listType, true, 3);
		}
	}

	private void CreateSingleEditEquipmentContextMenuItemForEquipmentList(_Menu oMenu, EquipmentListType oListType)
	{
		// The list type is stored as cargo so MenuCommand can recover it when the item is chosen.
		oMenu.AppendItemFor(new __Symbol("EDITEQUIPMENTINEQUIPENTROOM"), Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), oListType, true, 2);
	}

	private void OpenRoomArticleQuantityWindow(Int32 nRoomID, EquipmentListType oListType)
	{
		((RoomManager) oProject.RoomManager).OpenRoomArticleQuantityWindow(new Room(nRoomID, oProject), this, oListType, true);
	}

	private void CreateEditEquipmentSubMenuForEquipmentListsNew(RuleRunWindowMenu oMenu, List<EquipmentListType> equipmentListsForRoom)
	{
		// The submenu keeps the room's lists so DoBuildSubMenu can fill it when it opens, and it
		// is then enabled by its caption text.
		oMenu.AppendItem(new RuleRunWindowSubContextMenu(new __Usual(oProject), 2, equipmentListsForRoom), 3, Language.GetLang("LANG_EQUIPMENT_LISTS"));
		oMenu.EnableSubMenu(Language.GetLang("LANG_EQUIPMENT_LISTS"), true);
	}

	/// <exclude />
	[ClipperCallingConvention(new string[] {"oEvent"})]
	public override __Usual MenuCommand(params __Usual[] args)
	{
		__Usual oEvent;
		__Usual uRet;
		oEvent = args != null && args.Length > 0 ? args[0] : default(__Usual);
		// Items with IDs above 2048 that have a hyperlabel are the dynamic ones; their cargo holds
		// the equipment list type.
		if (IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048 && !Empty(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
		{
			// item id is a dynamic id, and hyperlabel is set
			ListViewItem thisItem = GetSelectedItem();
			EquipmentListType oListType = (EquipmentListType) __Usual.ToObject(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"));
			Int32  nRoomID = (Int32) Val((string) thisItem.GetText(new __Symbol("ROOM_ID")));
			// Only hyperlabels named with one of these two list-type symbols open a quantity
			// window, using the room of the selected row.
			if (IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual) new __Symbol("MULTIPLEEQUIPMENTLISTSLISTTYPE")  || IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual) new __Symbol("EDITEQUIPMENTINEQUIPENTROOMLISTTYPE"))
			{
				this.OpenRoomArticleQuantityWindow(nRoomID, oListType);
			}
		}
		// The event is always passed on to the base class as well, which is how the fixed symbol
		// items reach their methods.
		uRet = base.MenuCommand(new __Usual[]{oEvent});
		return uRet;
	}
}
