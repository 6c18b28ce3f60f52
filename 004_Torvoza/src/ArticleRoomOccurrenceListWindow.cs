/*
 * Shows the rooms in which the window's article occurs. The list has two modes, switched by
 * lShowIfc: a normal mode fed by SQL and an IFC mode fed by IfcArticleReader. RefreshListView
 * always goes through RefreshListViewWith, which loads aItems for the current mode, calls the base
 * refresh and writes net and gross totals to the owner's status bar. In normal mode the rows come
 * from OccurrencesInRoomPlanned, which runs the query built by _BuildQuery. MenuInit enables
 * context-menu items per mode and per selection. Move, edit, delete and article switching write to
 * the database and then refresh or update the view.
 */
using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.Browser;
using Torvoza.Galtenix.ProjectLibrary.ArticleVisitor;
using Torvoza.Galtenix.GUIDrawerClasses;
using Torvoza.Galtenix.WindowsApp;
using NewRoomArticleQuantityDialog = Torvoza.Galtenix.NewRoomArticleQuantityDialog;
using Functions = Library.Functions;
using RTFunctions = VulcanRTFuncs.Functions;
using Win32Api = VulcanVOWin32APILibrary.Functions;

public class ArticleRoomOccurrenceListWindow : ArticleOccurrenceListWindow
{
	/// <summary>
	/// Starts false and is flipped only by ToggleIfcView, after the matching column set has been
	/// built. It chooses the data source in RefreshListViewWith, the Return-key action and which
	/// menu items MenuInit enables.
	/// </summary>
	protected bool lShowIfc;
	/// <summary>
	/// Read only by _BuildQuery. When it is true and the article has no offered article, only rows
	/// whose ps.offered_article_id is NULL are loaded. Nothing in this class sets it.
	/// </summary>
	public bool lFilterPurchaseData;

	/// <summary>
	/// The arguments go straight to the base window. The window always opens in normal mode,
	/// because lShowIfc starts false and BuildNormalListView runs here.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ArticleRoomOccurrenceListWindow(params __Usual[] args) : base(args)
	{
		// the normal (not IFC) columns; the context menu of the items MenuInit enables
		this.BuildNormalListView();
		// These are the same command ids that MenuInit disables and then re-enables depending on
		// the selection and the mode.
		this.ListView.ContextMenu = new ContextMenu(new __Array(new __Usual[] { 1076, 1079, 1078, 1397, 1027, 1090 }), oProject, 3, 2);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void BuildIFCListView(params __Usual[] args)
	{
		// Columns and rows are cleared before the IFC columns are added, so columns from the
		// previous mode do not pile up.
		aColumns = new __Array(new __Usual[0]);
		oListView.DeleteAll();
		DBRecordListWindowProperties oDBRecordListWindowProperties;
		oDBRecordListWindowProperties = new DBRecordListWindowProperties();
		// The "_IFC" suffix keeps the saved column layout of this mode apart from the "_NORMAL"
		// layout that BuildNormalListView uses.
		oDBRecordListWindowProperties.cUniqueSavedListColumnsKey = RTFunctions.AsString(RTFunctions.ClassName(this)) + "_IFC";
		this.SetProperties(oDBRecordListWindowProperties);

		this.AddSimpleColumn(Language.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
		this.AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("ROOMNAME"), 12, "C", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 6, "I", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_EXSITING_QUANTITY") + ":", new __Symbol("EXISTINGQUANTITY"), 6, "I", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_ON_DRAWING") + ":", new __Symbol("NODRAWN"), 8, "I", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_PROJECT") + ":", new __Symbol("ROOMPROJECTNAME"), 10, "C", 3);
		// image list
		ImageList oImageList;
		// These three icons serve the IFC rows, for which GetImageIndex returns 1, 2, 3 or 99.
		oImageList = new ImageList(3, new Dimension(16, 16), __Usual._NIL, 33);
		oImageList.Add(new Icon(3));
		oImageList.Add(new Icon(1));
		oImageList.Add(new Icon(new Resource_IDT_IFC(), __Usual._NIL, 16, 16));
		this.ListView.SmallImageList = oImageList;

		// Runs last, after the properties, columns and image list are in place.
		BuildListView();
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] args)
	{
		__Usual uRetVal;
		__Usual oEvent = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oEvent = args[0];
		}
		if (!RTFunctions.Empty(oEvent))
		{
			// Only a menu event whose HyperLabel is a HyperLabelWithCargo named SWITCHARTICLEWITH
			// and carrying an Article triggers a switch. These are the entries of the
			// switch-article submenu. Every other event goes straight to the base handler.
			if (RTFunctions.IsInstanceOfUsual(RTFunctions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
			{
				HyperLabelWithCargo oHL = (HyperLabelWithCargo)__Usual.ToObject(RTFunctions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				if (oHL.NameSym == (__Usual)new __Symbol("SWITCHARTICLEWITH"))
				{
					if (RTFunctions.IsInstanceOfUsual(new __Usual(oHL.Cargo), "ARTICLE"))
					{
						Article oArticle = (Article)oHL.Cargo;
						this.DoSwitchArticleWith(oArticle);
					}
				}
			}
		}
		// The base handler runs for every event, including one that has just switched the article.
		uRetVal = base.MenuCommand(oEvent);
		return uRetVal;
	}

	/// <summary>
	/// Move occurrences to other room.
	/// </summary>
	public virtual void MoveOccurrences()
	{
		bool lImportedItemsSelected = false;
		__Array aSelected, aSelectedDBRecords;
		string cSubWhere = "";

		// Get selected records
		aSelected = this.GetSelectedDBRecords();
		aSelectedDBRecords = new __Array(new __Usual[0]);
		int nListTypeCode;
		// The list type is read only from the first selected record. Without a selection, no room
		// can be offered.
		nListTypeCode = ((AbstractRoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(0))).ListType.Id;
		// filter rooms by equipment list type
		cSubWhere = "r.id IN (SELECT room_id FROM room_equipment_type WHERE equipment_list_type_id = ? AND (type = 1 OR type = 3)) ";
		__Array aParamsRoom = new __Array(new __Usual[] { nListTypeCode });
		RoomChooseDialog oRoomChooseDialog = new RoomChooseDialog(this, oProject, false, cSubWhere, false, aParamsRoom);
		oRoomChooseDialog.Show(3);
		Room oNewRoom = (Room)oRoomChooseDialog.ChoosenItem;
		// A cancelled room dialog leaves everything unchanged, and no pointer change has been made
		// yet.
		if (RTFunctions.Empty(oNewRoom))
		{
			return;
		}
		// From here on, every exit sets the pointer back with Pointer(6).
		this.Pointer = new Pointer(5);

		int nSelected = (int)RTFunctions.ALen(aSelected);
		for (int i = 1; i <= nSelected; i++)
		{
			AbstractRoomArticleOccurrence oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));

			// Sub-articles are skipped without any message. Rows that are not editable or that
			// come from a standard room set the flag, which aborts the whole move below.
			if (oAO.SubArticle)
			{
				continue;
			}
			if (!oAO.Editable || oAO.FromStandardRoom)
			{
				lImportedItemsSelected = true;
				continue;
			}
			RTFunctions.AAdd(aSelectedDBRecords, oAO);
		}

		// If any selected row cannot be moved, nothing is moved at all. The check runs before the
		// first UPDATE, so there is never a partial move caused by this rule.
		if (lImportedItemsSelected)
		{
			Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_UNABLE_TO_MOVE_OCCURRENCE"), this);
			this.Pointer = new Pointer(6);
			return;
		}

		int nToMove = (int)RTFunctions.ALen(aSelectedDBRecords);
		for (int i = 1; i <= nToMove; i++)
		{
			RoomArticleOccurrence oRAO = (RoomArticleOccurrence)__Usual.ToObject(aSelectedDBRecords.__GetElement(i - 1));

			// The row is found by its room, article and quantity id, and only its room_id is
			// changed to the chosen room.
			SQLQuery oSQLQuery = new SQLQuery(oProject.Connection,
				"UPDATE article_room_quantity SET room_id = ? WHERE room_id = ? AND article_id = ? AND quantity_id = ?",
				new __Array(new __Usual[] { oNewRoom.ID, oRAO.Room.ID, oRAO.Article.ID, oRAO.ID }), __Usual._NIL, false);
			// A failed UPDATE is reported for that occurrence only. The loop goes on, so the other
			// rows are still moved.
			if (!oSQLQuery.Success)
			{
				Functions.InformationBox(Language.GetLang("LANG_ERROR"), string.Format(Language.GetLang("LANG_FAILED_TO_MOVE_OCCURRENCE"), oRAO.Article.ArticleNumber, oRAO.Room.RoomFunctionNumber, oNewRoom.RoomFunctionNumber), this);
			}
			oSQLQuery.Close();
		}

		this.Pointer = new Pointer(6);
		this.RefreshListView();
	}

	public override int GetImageIndex(DBRecord oItem)
	{
		// special handling of ifc items
		if (RTFunctions.IsInstanceOfUsual(new __Usual(oItem), "IFCROOMARTICLEOCCURRENCE"))
		{
			IfcRoomArticleOccurrence oIFCRAO = (IfcRoomArticleOccurrence)oItem;
			if (oIFCRAO.Room.ID == 0)
			{
				return 2;
			}
			if (oIFCRAO.NoDrawn == oIFCRAO.Quantity)
			{
				return 3;
			}
			// This case must come before the next check. Its rows would also pass that check,
			// which would give them 1 instead of 2.
			if ((RTFunctions.Empty(oIFCRAO.Article) || oIFCRAO.Article.ToBeDrawn) && oIFCRAO.Quantity == 0 && oIFCRAO.NoDrawn == 1)
			{
				// show article not yet on drawing as missing data
				return 2;
			}

			if (oIFCRAO.NoDrawn != oIFCRAO.Quantity && (RTFunctions.Empty(oIFCRAO.Article) || oIFCRAO.Article.ToBeDrawn))
			{
				// amount is not correct
				return 1;
			}
		}
		else
		{
			// For other rows, a STATUSICONINDEX above 1 is used as the icon index. A value of 0 or
			// 1 gives 99. A row that is empty or lacks STATUSICONINDEX gives 0.
			if (!RTFunctions.Empty(oItem) && RTFunctions.IsAccess(oItem, "STATUSICONINDEX"))
			{
				int nIndex = (int)RTFunctions.IVarGet(oItem, "STATUSICONINDEX");
				if (nIndex > 1)
				{
					return nIndex;
				}
				return 99;
			}
			return 0;
		}
		return 99;
	}

	/// <inheritdoc />
	public override int GetItemIndexByQueryResult(SQLQuery oQuery)
	{
		// The four ids come from the current row of the query. OccurrenceMatchBlock applies the
		// same either/or match as the WHERE clause in _BuildQuery. AScan returns the 1-based
		// position of the first match, or 0 if none matches.
		int nRoomID = oQuery.FieldGetIntByName("room_id");
		int nArticleID = oQuery.FieldGetIntByName("article_id");
		int nQuantityID = oQuery.FieldGetIntByName("quantity_id");
		int nOccurrenceId = oQuery.FieldGetIntByName("occurrence_id");
		int nIndex = (int)RTFunctions.AScan(aItems, new OccurrenceMatchBlock(nOccurrenceId, nRoomID, nArticleID, nQuantityID));
		return nIndex;
	}

	public virtual __Array OccurrencesInRoomPlanned()
	{
		__Array aRetVal;

		// Build query to get all items
		string cQuery;
		__Array aParams = new __Array(new __Usual[0]);
		// No level, item filter or advanced search is passed. _BuildQuery appends the article id
		// and the project number to aParams in placeholder order.
		cQuery = _BuildQuery(null, null, null, aParams);

		// Execute query
		SQLQuery oQueryOccurrences = new SQLQuery(oProject.Connection, cQuery, aParams, false);
		// On a failed query an empty array is returned, and aExtraColData keeps its previous
		// contents.
		if (!oQueryOccurrences.Success)
		{
			oQueryOccurrences.Close();
			return new __Array(new __Usual[0]);
		}

		// Fill array with items
		aRetVal = new __Array(new __Usual[0]);
		// aExtraColData is rebuilt in step with aRetVal, one entry per kept row, so both arrays
		// share the same indexes.
		aExtraColData = new __Array(new __Usual[0]);
		RoomArticleOccurrence oOccurrence;
		Room oRoom;
		while (!oQueryOccurrences.EOF)
		{
			// The room is built from the same row, because _BuildQuery selects the room columns
			// next to the occurrence columns.
			oRoom = new Room(oQueryOccurrences.FieldGetIntByName("id"), oProject, oQueryOccurrences, true);
			// no need to use extra load method as we've already loaded all room data in the query
			oOccurrence = new RoomArticleOccurrence(oArticle, oRoom, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQueryOccurrences.FieldGetIntByName("equipment_list_type_id")), oProject);
			oOccurrence.Load(oQueryOccurrences);
			// Rows with a NIL quantity_id and status index 2 are dropped from both arrays. Skip(1)
			// must still run before continue, or the loop would never advance.
			if (oQueryOccurrences.FieldGetByName("quantity_id") == __Usual._NIL && oOccurrence.StatusIndex == 2)
			{
				oQueryOccurrences.Skip(1);
				continue;
			}
			RTFunctions.AAdd(aRetVal, oOccurrence);
			RTFunctions.AAdd(aExtraColData, _FillExtraDataForRow(oQueryOccurrences));
			oQueryOccurrences.Skip(1);
		}

		oQueryOccurrences.Close();

		return aRetVal;
	}

	/// <inheritdoc />
	public virtual void RefreshListViewWith(Article oArticle)
	{
		int sum;
		int sumCounted = 0;
		// In IFC mode with no article, the rows are read by oIfcElementType instead of by article.
		// In normal mode with no article, aItems is left as it was.
		if (this.lShowIfc)
		{
			IfcArticleReader oReader = new IfcArticleReader(new __Usual(oProject));
			if (RTFunctions.Empty(oArticle))
			{
				aItems = oReader.GetArticleOccurrencePlanned(oIfcElementType);
			}
			else
			{
				aItems = oReader.GetArticleOccurrencePlanned(oArticle);
			}
		}
		else
		{
			if (!RTFunctions.Empty(oArticle))
			{
				aItems = this.OccurrencesInRoomPlanned();
			}
		}

		// The base version is called here on purpose. This class's RefreshListView calls this
		// method, so calling this.RefreshListView would loop back.
		base.RefreshListView();

		// refresh status bar

		RoomArticleOccurrence roAO;
		sum = 0;
		sumCounted = 0;
		int nItems = (int)RTFunctions.ALen(aItems);
		for (int n = 1; n <= nItems; n++)
		{
			// Each row adds NetQuantity to the net total and Quantity to the gross total. For
			// example, rows with net/gross 3/4 and 1/2 give "…: 4" for net and "…: 6" for gross.
			// Every row is cast to RoomArticleOccurrence, including in IFC mode.
			roAO = (RoomArticleOccurrence)__Usual.ToObject(aItems.__GetElement(n - 1));
			if (!RTFunctions.Empty(roAO))
			{
				sum += roAO.NetQuantity;
				sumCounted += roAO.Quantity;
			}
		}
		// The totals are written only when the owner exists and has a StatusBar. They go into its
		// NONET and NOGROSS regions.
		if (!RTFunctions.Empty(this.Owner) && !RTFunctions.Empty(RTFunctions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar")))
		{
			RTFunctions.Send(RTFunctions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar"), new __Symbol("SetText"), "" + Language.GetLang("LANG_NET") + ":" + " " + RTFunctions.AsString(sum), new __Symbol("NONET"));
			RTFunctions.Send(RTFunctions.IVarGet(__Usual.ToObject(this.Owner), "StatusBar"), new __Symbol("SetText"), "" + Language.GetLang("LANG_GROSS") + ":" + " " + RTFunctions.AsString(sumCounted), new __Symbol("NOGROSS"));
		}
	}

	/// <summary>
	/// An empty occurrence is rejected without a message. A non-editable one is rejected after an
	/// information box is shown.
	/// </summary>
	private bool _CheckOccurrence(AbstractRoomArticleOccurrence oAO)
	{
		bool lReturnValue;
		if (RTFunctions.Empty(oAO))
		{
			lReturnValue = false;
		}
		else if (!oAO.Editable)
		{
			Functions.InformationBox(Language.GetLang("LANG_CHANGE_OCCURRENCE"), Language.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this);
			lReturnValue = false;
		}
		else
		{
			lReturnValue = true;
		}
		return lReturnValue;
	}

	/// <summary>
	/// Delete quantity on right click menu.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void ArticleQuantityMenuDeleteQuantity(params __Usual[] args)
	{
		// The context-menu entry just routes to Delete, so both paths share the same editability
		// check.
		this.Delete();
	}

	/// <summary>
	/// Delete quantity
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] args)
	{
		ArticleRoomOccurrenceListWindow oSelf = this;

		AbstractRoomArticleOccurrence oAO;
		bool lSkip = false;
		__Array aSelected = this.GetSelectedDBRecords();
		// The loop stops at the first record that fails _CheckOccurrence. One bad row cancels the
		// delete for the whole selection, and at most one message is shown.
		for (int i = 1; i <= RTFunctions.ALen(aSelected); i++)
		{
			oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));
			if (!oSelf._CheckOccurrence(oAO))
			{
				lSkip = true;
				break;
			}
		}

		if (!lSkip)
		{
			base.Delete();
			// The view's selected articles are updated only after the base delete has run.
			oView.UpdateSelectedArticles();
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { "oControl" })]
	public override __Usual OnReturnKeyDown(params __Usual[] args)
	{
		// ctrl modifier activates AQ dialog
		if (Win32Api.GetKeyState(17) < 0)
		{
			// A negative GetKeyState value means the high-order bit is set, so the key is held
			// down. 17 is the Win32 virtual-key code for Ctrl.
			oView.OpenRoomArticleQuantityWindow();
		}
		else if (this.lShowIfc)
		{
			this.IFCHighlightArticleSpaceOccurrences();
		}
		else
		{
			this.EditOccurrence();
		}

		return __Usual._NIL;
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void BuildNormalListView(params __Usual[] args)
	{
		aColumns = new __Array(new __Usual[0]);
		oListView.DeleteAll();
		DBRecordListWindowProperties oDBRecordListWindowProperties;
		oDBRecordListWindowProperties = new DBRecordListWindowProperties();
		oDBRecordListWindowProperties.cUniqueSavedListColumnsKey = RTFunctions.AsString(RTFunctions.ClassName(this)) + "_NORMAL";
		// Only the normal mode sets the permission group, the write permission and lEnableDelete.
		// The IFC build leaves these properties at their defaults.
		oDBRecordListWindowProperties.nPermissionGroup = 3;
		oDBRecordListWindowProperties.nWritePermission = 2;
		oDBRecordListWindowProperties.lEnableDelete = true;
		this.SetProperties(oDBRecordListWindowProperties);
		// These are the room field symbols used by the first access columns below. They are passed
		// to DbRecordColumns together.
		__Array aDynamicColumnsWhere = new __Array(new __Usual[] { new __Symbol("ROOMFUNCTIONNUMBER"), new __Symbol("ARCITECTNUMBER"), new __Symbol("NAME"), new __Symbol("PROJECTNAME"), new __Symbol("FULLNAME") });
		this.AddAccessColumn(Language.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOM"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
		this.AddAccessColumn(Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), new __Symbol("ROOM"), new __Symbol("ARCITECTNUMBER"), 8, "C", 3);
		this.AddAccessColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("ROOM"), new __Symbol("NAME"), 12, "C", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_QUANTITY"), new __Symbol("QUANTITY"), 6, "I", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_EXSITING_QUANTITY"), new __Symbol("EXISTINGQUANTITY"), 7, "I", 3);
		this.AddSimpleColumn(Language.GetLang("LANG_PRIORITY"), new __Symbol("PRIORITY"), 6, "C", 4);
		this.AddSimpleColumn(Language.GetLang("LANG_OWNER"), new __Symbol("OWNER"), 8, "C", 4);
		this.AddSimpleColumn(Language.GetLang("LANG_COMMENT"), new __Symbol("COMMENT"), 12, "C", 4);
		this.AddSimpleColumn(Language.GetLang("LANG_EQUIPMENT_LIST") + ":", new __Symbol("EQUIPMENTLISTNAME"), 15, "C", 4);
		this.AddSimpleColumn(Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), 15, "C", 3);

		__Array cacheArray;
		cacheArray = ((RoomManager)oProject.RoomManager).DbRecordColumns(aDynamicColumnsWhere);
		uint nLen = RTFunctions.ALen(cacheArray);
		// add fields that have been declared but arent in the db manually to the listview
		for (uint nCounter = 1u; nCounter <= nLen; nCounter++)
		{
			DBRecordListColumn oColumnData = (DBRecordListColumn)__Usual.ToObject(cacheArray.__GetElement((int)nCounter - 1));
			// Every dynamic room column is given IncludeOption 4, whatever value it came with.
			oColumnData.IncludeOption = 4;
			// Columns of the extra type are added as they are. All others are added as access
			// columns read through the ROOM member of each occurrence.
			if (RTFunctions.IsInstanceOf(oColumnData, "DBRECORDLISTCOLUMNEXTRA"))
			{
				this.AddColumn(oColumnData);
			}
			else
			{
				this.AddAccessColumn(oColumnData.Name, new __Symbol("ROOM"), oColumnData.NameSym, oColumnData.Width, oColumnData.Type, oColumnData.IncludeOption);
			}
		}
		// query to join in field data in select statement
		string cQuery = "article_room_quantity_data {0} ON (ps.room_id={0}.room_id AND ps.article_id={0}.article_id AND ps.quantity_id={0}.quantity_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?) ";
		// This is a local variable. It does not touch the aExtraColData member that
		// OccurrencesInRoomPlanned fills.
		__Array aExtraColData = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, cQuery, new __Symbol((string)null), "id");
		aColumns = Functions.ArrayMerge(aColumns, aExtraColData);

		// image list
		ImageList oImageList;
		// Thirteen icons are added for normal rows, where GetImageIndex passes STATUSICONINDEX
		// through when it is above 1.
		oImageList = new ImageList(13, new Dimension(16, 16), __Usual._NIL, 33);
		oImageList.Add(new Icon(new Resource_IDT_TENDERSUBGROUP(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_TENDER(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_OFFER(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_AGREEMENT(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_ORDER(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_ADDORDER(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_WARNING_OVERLAY(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_blank(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_Y(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_PACKAGE(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_PACKAGE(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_PACKAGE_ERROR(), __Usual._NIL, 16, 16));
		oImageList.Add(new Icon(new Resource_IDT_PACKAGE_OK(), __Usual._NIL, 16, 16));
		this.ListView.SmallImageList = oImageList;

		this.BuildListView();
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool EditOccurrence(params __Usual[] args)
	{
		AbstractRoomArticleOccurrence oAO = null;
		bool lRetVal;
		__Array aSelectedQS = this.GetSelectedDBRecords();
		// Nothing selected means no dialog and a false result.
		if (RTFunctions.Empty(aSelectedQS))
		{
			return false;
		}
		for (int i = 1; i <= RTFunctions.ALen(aSelectedQS); i++)
		{
			oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSelectedQS.__GetElement(i - 1));
			// A row is refused if it is empty, or if it is not editable and is also a
			// RoomArticleOccurrence whose occurrence data is not editable. A non-editable row of
			// another occurrence type passes this check. After the loop, oAO holds the last
			// selected record.
			if (RTFunctions.Empty(oAO) || (!oAO.Editable && RTFunctions.IsInstanceOfUsual(new __Usual(oAO), "ROOMARTICLEOCCURRENCE") && !((RoomArticleOccurrence)oAO).IsOccurrenceDataEditable))
			{
				Functions.InformationBox(Language.GetLang("LANG_CHANGE_OCCURRENCE"), Language.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this);
				return false;
			}
		}

		NewArticleQuantityDialog oAQWindow;
		// The dialog type is chosen from the last selected record only.
		if (RTFunctions.IsInstanceOf(oAO, "STANDARDROOMARTICLEOCCURRENCE"))
		{
			oAQWindow = new NewStandardRoomArticleQuantityDialog(this, oProject);
		}
		else
		{
			oAQWindow = new NewRoomArticleQuantityDialog(this, oProject);
		}
		if (this.ListView.SelectedCount > (__Usual)1)
		{
			oAQWindow.LoadMultiple(aSelectedQS);
		}
		else
		{
			oAQWindow.Load(oAO, true);
		}
		oAQWindow.Show(3);
		// Changes are saved only when the dialog returns 1. The method returns true whether or not
		// the user confirmed.
		if (oAQWindow.Result == (__Usual)1)
		{
			if (this.ListView.SelectedCount > (__Usual)1)
			{
				List<FieldDataManager> aFieldManagers = new List<FieldDataManager>();
				for (int i = 1; i <= RTFunctions.ALen(aSelectedQS); i++)
				{
					// Room occurrences are saved without their occurrence data, and their field
					// managers are collected. All field data is then written in one SaveOptimized
					// call. Other DBItems are saved one by one.
					if (RTFunctions.IsInstanceOfUsual(aSelectedQS.__GetElement(i - 1), "ROOMARTICLEOCCURRENCE"))
					{
						RoomArticleOccurrence oRAO = (RoomArticleOccurrence)__Usual.ToObject(aSelectedQS.__GetElement(i - 1));
						oRAO.SaveSkipOccurrenceData();
						aFieldManagers.Add((FieldDataManager)oRAO.OccurrenceFieldDataManager);
					}
					else if (RTFunctions.IsInstanceOfUsual(aSelectedQS.__GetElement(i - 1), "DBITEM"))
					{
						DBItem oDBI = (DBItem)__Usual.ToObject(aSelectedQS.__GetElement(i - 1));
						oDBI.Save();
					}
				}
				if (aFieldManagers.Count > 0)
				{
					FieldDataManager.SaveOptimized(aFieldManagers, oProject);
				}
			}
			else
			{
				oAO.Save();
			}
			this.UpdateSelectedItems();
			oView.UpdateSelectedArticles();
		}

		lRetVal = true;
		return lRetVal;
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual unsafe void ToggleIfcView(params __Usual[] args)
	{
		this.DeleteAllColumns();
		// Redraw is blocked while the columns are rebuilt. Passing null unlocks it again.
		Win32Api.LockWindowUpdate(this.Handle());
		if (this.lShowIfc)
		{
			this.BuildNormalListView();
			// The flag changes only after the new columns exist, so the flag and the column set
			// always match once this method returns.
			this.lShowIfc = false;
		}
		else
		{
			this.BuildIFCListView();
			this.lShowIfc = true;
		}
		Win32Api.LockWindowUpdate(null);
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void IFCHighlightArticleSpaceOccurrences(params __Usual[] args)
	{
		oView.IfcHighlightEquipmentInRoom(this.GetSelectedDBRecords());
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public override __Usual ListViewSelectionChanged(params __Usual[] args)
	{
		// The owner is told only if it has an OCCURRENCECHANGED method. It receives just the
		// single selected record.
		if (!RTFunctions.Empty(this.Owner) && RTFunctions.IsMethod(__Usual.ToObject(this.Owner), "OCCURRENCECHANGED"))
		{
			RTFunctions.Send(this.Owner, new __Symbol("OCCURRENCECHANGED"), new __Usual(this.GetSelectedDBRecord()));
		}
		return __Usual._NIL;
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public virtual void SwitchArticle(params __Usual[] args)
	{
		DBItem oOccurrence;
		ArticleChooseDialog oChooseDialog = new ArticleChooseDialog(this, oProject, false, null, null, false);
		oChooseDialog.Show(3);
		oOccurrence = oChooseDialog.ChoosenItem;
		// The switch runs only when the dialog returns 1 and an item was actually chosen.
		if (oChooseDialog.Result == (__Usual)1 && !RTFunctions.Empty(oOccurrence))
		{
			this.DoSwitchArticleWith((Article)oOccurrence);
		}
	}

	/// <inheritdoc />
	public virtual void DoSwitchArticleWith(Article oArticle)
	{
		__Array aSelected = this.GetSelectedDBRecords();
		int nSelected = (int)RTFunctions.ALen(aSelected);
		// Each selected occurrence gets the new article and is saved on its own. No editability
		// check is made here; MenuInit decides whether the switch submenu is enabled.
		for (int i = 1; i <= nSelected; i++)
		{
			AbstractRoomArticleOccurrence oAO = (AbstractRoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));
			oAO.Article = oArticle;
			oAO.Save();
		}
		this.RefreshListView();
	}

	/// <inheritdoc />
	public override void PrintReport()
	{
		JrxmlReportManager oReportManager = (JrxmlReportManager)oProject.ReportManager;
		// Report 11 is run with the window article's number as its parameter.
		oReportManager.RunReport(11, "&article-number=" + this.oArticle.ArticleNumber);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuNewChildArticle(params __Usual[] args)
	{
		Article oParent;
		// The first selected occurrence supplies the parent article. If it has none, nothing
		// happens.
		AbstractRoomArticleOccurrence oOcc = (AbstractRoomArticleOccurrence)this.GetSelectedDBRecord();
		oParent = oOcc.Article;
		if (!RTFunctions.Empty(oParent))
		{
			// An article with ID 0 is a new record. The window is opened and the selection
			// switched only after Save succeeds.
			Article oNewArticle = new Article(0, oProject);
			oParent.CopyCoreDataTo(oNewArticle);
			oNewArticle.ParentArticle = oParent;
			if (oNewArticle.Save())
			{
				ArticleWindow oArticleWindow = new ArticleWindow(oProject.ShellWindow, new __Usual(oProject));
				oArticleWindow.Load(oNewArticle, false, true);
				oArticleWindow.Show();
				this.DoSwitchArticleWith(oNewArticle);
			}
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] args)
	{
		__Usual oME = default(__Usual);
		EquipmentListType tmpListType = null;
		if (args != null && args.Length > 0)
		{
			oME = args[0];
		}
		// populate switch article submenu
		if (!RTFunctions.Empty(oME) && RTFunctions.IsInstanceOfUsual(RTFunctions.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU"))
		{
			_Menu oMenu = (_Menu)__Usual.ToObject(RTFunctions.IVarGet(__Usual.ToObject(oME), "Menu"));
			int nree;
			__Array aSelected = this.GetSelectedDBRecords();
			nree = (int)RTFunctions.ALen(aSelected);
			RoomArticleOccurrence oSelectedOcc;
			bool lFirstSelectedOk = true;
			// check if the selection allows switching the article
			for (int i = 1; i <= nree; i++)
			{
				oSelectedOcc = (RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));
				if (lFirstSelectedOk)
				{
					lFirstSelectedOk = !RTFunctions.Empty(oSelectedOcc) && !RTFunctions.Empty(oSelectedOcc.Article) && oProject.User.HasResponsibilityPermission(oSelectedOcc.Article.Responsibility, 2) && (oSelectedOcc.Editable || (oSelectedOcc.SubArticle && oSelectedOcc.CanSwapArticleOnSub));
				}
			}
			// count of selected records > 1, use only 1st record
			oSelectedOcc = (RoomArticleOccurrence)this.GetSelectedDBRecord();
			if (RTFunctions.IsInstanceOf(oMenu, "ARTICLEQUANTITYSWITCHSUBMENU") && !RTFunctions.Empty(oSelectedOcc))
			{
				ArticleQuantitySwitchSubMenu oSubmenu = (ArticleQuantitySwitchSubMenu)oMenu;
				if (lFirstSelectedOk)
				{
					// The submenu is cleared first so that rebuilding it does not add its entries
					// a second time.
					oMenu.ClearMenu();
					oSubmenu.Recreate(oSelectedOcc);
				}
			}
			if (!RTFunctions.Empty(oSelectedOcc))
			{
				oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), lFirstSelectedOk);
			}
			else
			{
				oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), false);
			}
			// default items
			oMenu.DisableItem(1076);
			oMenu.DisableItem(1312);
			oMenu.DisableItem(1312);
			oMenu.DisableItem(1397);
			oMenu.DisableItem(1041);
			oMenu.DisableItem(1027);
			oMenu.DisableItem(1079);
			oMenu.DisableItem(1078);
			oMenu.DisableItem(1268);
			// Item 1353 is removed every time and added back only in IFC mode, where it also
			// becomes the default entry. This keeps it out of the normal list.
			oMenu.DeleteItem(1353);
			if (this.lShowIfc)
			{
				oMenu.AppendItem(1353);
				oMenu.EnableItem(1353);
				oMenu.SetDefault(1353u);
			}

			// IFC list
			if (this.lShowIfc)
			{
				oMenu.EnableItem(1076);
				oMenu.EnableItem(1027);
				oMenu.EnableItem(1041);
			}
			else
			{
				// normal list
				if (this.SelectedCount > 1 && RTFunctions.Empty(oArticle.OfferedArticle))
				{
					oMenu.EnableItem(1079);
					oMenu.EnableItem(1078);
					oMenu.EnableItem(1312);
					oMenu.EnableItem(1090);
					nree = (int)RTFunctions.ALen(aSelected);

					bool lSelectionIsOK = true;
					bool lHasNoImportedRows = true;
					// Sub-articles are ignored. Every other row must be editable, must not come
					// from a standard room, and must share one list type, which is the same rule
					// MoveOccurrences applies. For example, three editable rows of one type pass,
					// while two rows of different types fail. If only sub-articles are selected,
					// lHasNoImportedRows stays true and 1397 stays disabled.
					for (int i = 1; i <= nree; i++)
					{
						oSelectedOcc = (RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));
						if (oSelectedOcc.SubArticle)
						{
							continue;
						}
						lHasNoImportedRows = false;
						EquipmentListType oListType = oSelectedOcc.ListType;
						if (!RTFunctions.Empty(tmpListType) && tmpListType.Id != oListType.Id)
						{
							// all elements must be same type
							lSelectionIsOK = false;
							break;
						}
						else if (!oSelectedOcc.Editable || oSelectedOcc.FromStandardRoom)
						{
							lSelectionIsOK = false;
							break;
						}
						else
						{
							tmpListType = oListType;
						}
					}

					if (lSelectionIsOK && !lHasNoImportedRows)
					{
						oMenu.EnableItem(1397);
					}
				}
				else if (this.SelectedCount == 1)
				{
					// enable if only one element selected
					oSelectedOcc = (RoomArticleOccurrence)this.GetSelectedDBRecord();
					oMenu.EnableItem(1076);
					// article must be linked & editable by user
					if (oSelectedOcc.Editable && RTFunctions.Empty(oArticle.OfferedArticle) && oSelectedOcc.StatusIconIndex < 2)
					{
						oMenu.EnableItem(1078);
						oMenu.EnableItem(1312);
					}
					// if occurrence isnt from standard room and it can be edited by user
					if (oSelectedOcc.Editable && !oSelectedOcc.FromStandardRoom)
					{
						oMenu.EnableItem(1397);
					}
					oMenu.EnableItem(1079);
					oMenu.EnableItem(1041);
					oMenu.EnableItem(1027);

					// Item 1268 depends on the row's list type code being above 1.
					if (oSelectedOcc.EquipmenListTypeCode > 1)
					{
						oMenu.EnableItem(1268);
					}
					else
					{
						oMenu.DisableItem(1268);
					}
				}
			}
			// Item 1090 ends up enabled in both modes and for any selection, including an empty
			// one.
			oMenu.EnableItem(1090);
		}

		// The base MenuInit still runs after these changes.
		return base.MenuInit(oME);
	}

	/// <inheritdoc />
	public override string _BuildQuery(LevelItem oLevel, __Array aOnlyTheseItems, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
	{
		string cQuery;
		QueryPartsResult oQueryPartsRes;
		string cSelectQuery = "";
		string cFromQuery = "";
		string cWhereQuery = "";
		// The advanced search result is cast to QueryPartsResult. Its extra select, from and
		// left-join parts are appended below when present.
		oQueryPartsRes = this._BuildQueryParts((QueryPartsResult)oAdvancedSearchRes);
		cSelectQuery = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, " +
			"r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, " +
			"r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, " +
			"r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, " +
			"r.wall_area_deduction, " +
			"room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
			"(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
			"(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
			(RTFunctions.Empty(oQueryPartsRes) ? "" : oQueryPartsRes.SelectPart);
		cSelectQuery = cSelectQuery +
			", ps.id as ps_id, ps.*, a.responsibility, sub_parent.article_func_no as sub_parent_article_func_no, " +
			"swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code ";
		// The tender_lock column and the tender join are added under the same condition. One
		// without the other would reference a table that is not joined.
		if (oProject.User.TenderRights < 4) // order tenders
		{
			cSelectQuery = cSelectQuery +
				", tender.locked as tender_lock";
		}
		// The two ? placeholders of purchase_occurrence are filled right below, first the article
		// id and then the project number. Parameters must be appended in the same order as their
		// placeholders appear in the text.
		cFromQuery = " FROM purchase_occurrence('article-only-room', ?, ?) ps " +
			"JOIN room r ON (r.id=ps.room_id) JOIN article a USING (article_id) " +
			"LEFT JOIN room_equipment_type ret ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) " +
			"LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) " +
			"LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) ";
		if (oProject.User.TenderRights < 4) // order tenders
		{
			cFromQuery += "LEFT JOIN tender ON ps.tender_id=tender.tender_id ";
		}
		RTFunctions.AAdd(aParams, oArticle.ID);
		RTFunctions.AAdd(aParams, oProject.Number);

		if (!RTFunctions.Empty(oQueryPartsRes))
		{
			cFromQuery += oQueryPartsRes.FromPart;
			Functions.AAppend(aParams, oQueryPartsRes.FromParams);
			cFromQuery += oQueryPartsRes.LeftFromPart;
			Functions.AAppend(aParams, oQueryPartsRes.LeftFromParams);
		}
		// The offered-article filter takes priority. lFilterPurchaseData is used only when the
		// article has no offered article.
		if (!RTFunctions.Empty(oArticle.OfferedArticle))
		{
			cWhereQuery = " WHERE offered_article_id=?";
			RTFunctions.AAdd(aParams, oArticle.OfferedArticle.ID);
		}
		else if (this.lFilterPurchaseData)
		{
			cWhereQuery = " WHERE ps.offered_article_id IS NULL";
		}
		// Each item adds one OR group with four parameters. For two items the result is " WHERE
		// ((…) OR (…)) " with eight more parameters. The item's ID is bound both as occurrence id
		// and as quantity id. coalesce turns a NULL occurrence_id into 0 for the comparison.
		if (!RTFunctions.Empty(aOnlyTheseItems))
		{
			if (RTFunctions.Empty(cWhereQuery))
			{
				cWhereQuery = " WHERE (";
			}
			else
			{
				cWhereQuery = cWhereQuery + " AND (";
			}
			int nItems = (int)RTFunctions.ALen(aOnlyTheseItems);
			for (int i = 1; i <= nItems; i++)
			{
				if (i > 1)
				{
					cWhereQuery = cWhereQuery + " OR ";
				}
				ArticleOccurrence oAO = (ArticleOccurrence)__Usual.ToObject(aOnlyTheseItems.__GetElement(i - 1));
				cWhereQuery = cWhereQuery +
					"(coalesce(ps.occurrence_id, 0) = ? OR (ps.room_id = ? AND ps.article_id = ? AND ps.quantity_id = ?))";
				RTFunctions.AAdd(aParams, oAO.ID);
				RTFunctions.AAdd(aParams, oAO.OccursIn.ID);
				RTFunctions.AAdd(aParams, oAO.Item.ID);
				RTFunctions.AAdd(aParams, oAO.ID);
			}

			cWhereQuery = cWhereQuery + ") ";
		}
		cQuery = cSelectQuery + cFromQuery + cWhereQuery;
		// Rows are ordered by room function number.
		cQuery = cQuery + " ORDER BY r.room_func_no ";

		return cQuery;
	}

	[ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
	public override void OnKey(params __Usual[] args)
	{
		__Usual oControl = default(__Usual);
		__Usual wKeyCode = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oControl = args[0];
			if (args.Length > 1)
			{
				wKeyCode = args[1];
			}
		}
		base.OnKey(oControl, wKeyCode);
		// The Delete key (46) and D (68), as in the quantity window, also run Delete after the base
		// handler has processed them.
		if (wKeyCode == (__Usual)46u || wKeyCode == (__Usual)68u)
		{
			// When no key code is passed, wKeyCode stays NIL and nothing is deleted.
			this.Delete();
		}
	}

	/// <inheritdoc />
	[ClipperCallingConvention(new string[] { })]
	public override void RefreshListView(params __Usual[] args)
	{
		// Every refresh, whichever path it comes from, uses the window's current article and the
		// current mode.
		this.RefreshListViewWith(oArticle);
	}

	/// <summary>
	/// A one-parameter codeblock for AScan over aItems. It holds the ids read from a query row.
	/// </summary>
	private sealed class OccurrenceMatchBlock : Codeblock
	{
		private readonly int nOccurrenceId;
		private readonly int nRoomID;
		private readonly int nArticleID;
		private readonly int nQuantityID;

		internal OccurrenceMatchBlock(int nOccurrenceId, int nRoomID, int nArticleID, int nQuantityID) : base(1)
		{
			this.nOccurrenceId = nOccurrenceId;
			this.nRoomID = nRoomID;
			this.nArticleID = nArticleID;
			this.nQuantityID = nQuantityID;
		}

		public override __Usual Eval(params __Usual[] args)
		{
			__Usual x = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
			object oItem = __Usual.ToObject(x);
			// && binds tighter than ||. An item matches if its ID equals the occurrence id, or if
			// its room, its article and its own ID all equal the row's room, article and quantity
			// ids. For example, with row ids occurrence 12, room 5, article 9, quantity 3, an item
			// with ID 12 matches, and so does an item with ID 3 in room 5 for article 9.
			bool lMatch = RTFunctions.IVarGet(oItem, "ID") == (__Usual)nOccurrenceId
				|| RTFunctions.IVarGet(__Usual.ToObject(RTFunctions.IVarGet(oItem, "OccursIn")), "ID") == (__Usual)nRoomID
				&& RTFunctions.IVarGet(__Usual.ToObject(RTFunctions.IVarGet(oItem, "Item")), "ID") == (__Usual)nArticleID
				&& RTFunctions.IVarGet(oItem, "ID") == (__Usual)nQuantityID;
			return lMatch;
		}
	}
}
