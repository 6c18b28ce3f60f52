/*
 * Imports or updates article occurrences on standard rooms' equipment lists from spreadsheet rows.
 * Four combo boxes set the import mode, how rooms are identified, how articles are identified, and
 * an optional fixed equipment list; changing a selection changes which spreadsheet columns are
 * mandatory. _ValidateImportAttributes reads the selections, builds lookup dictionaries of rooms
 * and articles keyed by the chosen identifier with ambiguous keys tracked separately, and resets
 * the per-run caches. ImportRow then depends on that state: it resolves each row's room, article,
 * list and optional quantity id, finds or creates the occurrence, copies the remaining columns
 * into it, saves it and counts imported and updated rows in the logger.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using LibFunctions = Library.Functions;
using VulcanFunctions = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class StandardRoomEquipmentExcelImportDialog : ExcelUpdaterDialog
{

	// Methods
	public StandardRoomEquipmentExcelImportDialog(Window oOwner, Project oProject) : base(oOwner, oProject, true)
	{
		StandardRoomEquipmentExcelImportDialog oMe;
		ExcelImportAttribute oCheckBox;
		oMe = this;
		this.lEnableMatchedFields = true;
		this.Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_STANDARD_ROOM_EQUIPMENT_FROM_EXCEL");
		// The occurrence id column shows the same hint on its checkbox and on its text field, so
		// the user sees it on either control.
		oCheckBox = this.GetExcelImportAttribute(this.OCCURRENCE_ID);
		oCheckBox.CheckBox.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
		oCheckBox.TextField.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
		// Applying the starting selections here sets the mandatory flags of the room and article
		// columns; the equipment list handler is not called here and runs later from
		// HandleSheetWasRead.
		oMe.SelectedImportOptionChanged(this.cSelectedImportOption);
		oMe.SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
		oMe.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
		return;
	}

	/// <summary>
	/// Builds four combo boxes and adds each to the drawer under a localized label. Each of the
	/// first three lists holds pairs that contain the same localized string twice, so the control's
	/// CurrentItem can be compared directly with the OPTION_ fields in ListBoxSelect and
	/// _ValidateImportAttributes.
	/// </summary>
	public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
	{
		__Array aTmp;
		StandardRoomEquipmentExcelImportDialog oMe;
		// The defaults are import and update, room code and article number; they become the
		// DefaultVal of the matching boxes below.
		this.cSelectedImportOption = this.OPTION_IMPORT_AND_UPDATE;
		this.cSelectedRoomIDOption = this.OPTION_ROOM_CODE;
		this.cSelectedArticleIDOption = this.OPTION_ARTICLE_NUMBER;
		// A new array is assigned to aTmp before each box's items are built, rather than clearing
		// the previous one.
		aTmp = new __Array(new __Usual[] {  });
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] { this.OPTION_IMPORT_AND_UPDATE, this.OPTION_IMPORT_AND_UPDATE }));
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] { this.OPTION_IMPORT, this.OPTION_IMPORT }));
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] { this.OPTION_UPDATE, this.OPTION_UPDATE }));
		oMe = this;
		oMe.oImportOptions = new GUIElementComboBox((__Usual) aTmp, 4,
				new __Usual(new Dimension(210, 20)), "",
				false);
		this.oImportOptions.DefaultVal = (__Usual) this.cSelectedImportOption;
		oDrawer.Add(Language.GetLang("LANG_IMPORT_OPTIONS"),
				new __Usual(this.oImportOptions));
		aTmp = new __Array(new __Usual[] {  });
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] {
			this.OPTION_ROOM_CODE,
			this.OPTION_ROOM_CODE }));
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] {
			this.OPTION_ROOM_NAME,
			this.OPTION_ROOM_NAME }));
		oMe = this;
		oMe.oRoomOptions = new GUIElementComboBox((__Usual) aTmp, 4,
				new __Usual(new Dimension(210, 20)), "",
				false);
		this.oRoomOptions.DefaultVal = (__Usual) this.cSelectedRoomIDOption;
		oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"),
				new __Usual(this.oRoomOptions));
		aTmp = new __Array(new __Usual[] {  });
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] {
			this.OPTION_ARTICLE_NUMBER,
			this.OPTION_ARTICLE_NUMBER }));
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] {
			this.OPTION_ARTICLE_NAME,
			this.OPTION_ARTICLE_NAME }));
		VulcanFunctions.AAdd(aTmp, (__Usual) new __Array(new __Usual[] {
			this.OPTION_ARTICLE_BIM_ID,
			this.OPTION_ARTICLE_BIM_ID }));
		oMe = this;
		oMe.oArticleOptions = new GUIElementComboBox((__Usual) aTmp, 4,
				new __Usual(new Dimension(210, 20)), "",
				false);
		this.oArticleOptions.DefaultVal = (__Usual) this.cSelectedArticleIDOption;
		oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"),
				new __Usual(this.oArticleOptions));
		// The equipment list box starts with an empty entry followed by the name of each list
		// type, and the empty entry is the default. With the empty entry selected, ImportRow reads
		// the list name from each row; with a name selected, that list applies to every row.
		aTmp = new __Array(new __Usual[] { string.Empty });
		foreach (EquipmentListType eli in this.oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			VulcanFunctions.AAdd(aTmp, eli.Name);
		}

		oMe = this;
		oMe.oEquipmentListOptions = new GUIElementComboBox((__Usual) aTmp, 4,
				new __Usual(new Dimension(210, 20)), "",
				false);
		this.oEquipmentListOptions.DefaultVal = (__Usual) string.Empty;
		oDrawer.Add(Language.GetLang("LANG_EQUIPMENT_LIST"),
				new __Usual(this.oEquipmentListOptions));
		return;
	}

	/// <summary>
	/// Returns every occurrence of the article on the given list of the room template, or with
	/// nQuantityId &gt; 0 only the one with that id. A template's occurrences are read once and
	/// cached in oRoomTemplateOccurrences by template ID, so later rows for the same room reuse the
	/// list. Example: if occurrences 5 and 7 both hold the article on that list, id 0 returns both,
	/// which ImportRow rejects as ambiguous, while id 7 returns only occurrence 7.
	/// </summary>
	private __Array FindOccurrence(EquipmentListType oEquipmentListType, StandardRoom oRoomTemplate, Article oArticle, int nQuantityId)
	{
		__Array aDBResult;
		__Array aResult;
		int n;
		int i;
		List<StandardRoomArticleOccurrence> oOccurrences;
		// The cache is reset by _ValidateImportAttributes, so each run starts by reading fresh
		// occurrence lists.
		if (this.oRoomTemplateOccurrences.ContainsKey(oRoomTemplate.ID))
		{
			oOccurrences = this.oRoomTemplateOccurrences[oRoomTemplate.ID];
		}
		else
		{
			aDBResult = oRoomTemplate.Occurrences;
			n = (int) VulcanFunctions.ALen(aDBResult);
			oOccurrences = new List<StandardRoomArticleOccurrence>();
			if (n > 0)
			{
				// ALen gives the element count, while __GetElement takes a zero-based index, hence
				// i - 1.
				for (i = 1; i <= n; i++)
				{
					oOccurrences.Add((StandardRoomArticleOccurrence) __Usual.ToObject(aDBResult.__GetElement(i - 1)));
				}
			}
			this.oRoomTemplateOccurrences.Add(oRoomTemplate.ID, oOccurrences);
		}
		aResult = new __Array();
		foreach (StandardRoomArticleOccurrence oOcc in oOccurrences)
		{
			// An occurrence matches only when its list type, article ID and room ID all agree with
			// the arguments.
			if (oOcc.ListType == oEquipmentListType && oOcc.Article.ID == oArticle.ID && oOcc.Room.ID == oRoomTemplate.ID)
			{
				// Zero or less means no quantity id was supplied, so every match is collected.
				if (nQuantityId <= 0)
				{
					VulcanFunctions.AAdd(aResult, new __Usual(oOcc));
				}
				else if (oOcc.ID == nQuantityId)
				{
					VulcanFunctions.AAdd(aResult, new __Usual(oOcc));
				}
			}
		}
		return aResult;
	}

	/// <summary>The occurrence nQuantityId on the room template's list whatever its article (null when there is none).</summary>
	private StandardRoomArticleOccurrence FindOccurrence(EquipmentListType oEquipmentListType, StandardRoom oRoomTemplate, int nQuantityId)
	{
		// Unlike the overload above, this reads the template's occurrences directly and does not
		// use or fill the cache. ImportRow uses it only to tell a wrong-article id from a missing
		// one.
		foreach (__Usual uOccurrence in oRoomTemplate.Occurrences)
		{
			StandardRoomArticleOccurrence oOcc = (StandardRoomArticleOccurrence) __Usual.ToObject(uOccurrence);
			if (oOcc.ListType == oEquipmentListType && oOcc.ID == nQuantityId)
			{
				return oOcc;
			}
		}
		return null;
	}

	/// <summary>
	/// The base handler runs first. The event's control is then compared with each of the four
	/// combo boxes in turn; the matching box's current item is stored in its cSelected field, and
	/// the related handler updates the column flags. Events from other controls get only the base
	/// handling, and the method returns NIL.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] args)
	{
		__Usual usrMessage = default(__Usual);
		ControlEvent oControlEvent;
		StandardRoomEquipmentExcelImportDialog oMe;
		// The first argument, when present, carries the control event.
		if (args != null && args.Length > 0)
		{
			usrMessage = args[0];
		}
		base.ListBoxSelect(usrMessage);
		oControlEvent = (ControlEvent) __Usual.ToObject(usrMessage);
		if (oControlEvent.Control == this.oImportOptions.Control)
		{
			this.cSelectedImportOption = (string) (__Usual) ((ListBox) this.oImportOptions.Control).CurrentItem;
			oMe = this;
			oMe.SelectedImportOptionChanged(this.cSelectedImportOption);
		}
		else
		{
			if (oControlEvent.Control == this.oArticleOptions.Control)
			{
				this.cSelectedArticleIDOption = (string) (__Usual) ((ListBox) this.oArticleOptions.Control).CurrentItem;
				oMe = this;
				oMe.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
			}
			else
			{
				if (oControlEvent.Control == this.oEquipmentListOptions.Control)
				{
					this.cSelectedEquipmentListOption = (string) (__Usual) ((ListBox) this.oEquipmentListOptions.Control).CurrentItem;
					oMe = this;
					oMe.SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);
				}
				else
				{
					if (oControlEvent.Control == this.oRoomOptions.Control)
					{
						this.cSelectedRoomIDOption = (string) (__Usual) ((ListBox) this.oRoomOptions.Control).CurrentItem;
						oMe = this;
						oMe.SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
					}
				}
			}
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Reads every article and keys it by the identifier chosen in cSelectedArticleIDOption. The
	/// first article for a key goes into oAllArticles. A later article with the same key puts that
	/// key into oDuplicateArticles, and ImportRow rejects such keys as ambiguous. Example: for
	/// three articles with the same name, the first is kept in oAllArticles, the second is stored
	/// in oDuplicateArticles, and the third is ignored.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	private void LoadArticleMaps(params __Usual[] args)
	{
		SQLQuery oData;
		Article oArticle;
		string cKey;
		bool lUseArticleNumberAsKey;
		bool lUseArticleNameAsKey;
		bool lUseBimIDAsKey;
		cKey = "";
		lUseArticleNumberAsKey = false;
		lUseArticleNameAsKey = false;
		lUseBimIDAsKey = false;
		this.oAllArticles = new Dictionary<string, Article>();
		this.oDuplicateArticles = new Dictionary<string, Article>();
		if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NUMBER)
		{
			lUseArticleNumberAsKey = true;
		}
		else
		{
			if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NAME)
			{
				lUseArticleNameAsKey = true;
			}
			else
			{
				if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_BIM_ID)
				{
					lUseBimIDAsKey = true;
				}
			}
		}
		// Results are ordered by article_func_no, so the article kept in oAllArticles for a key is
		// the earliest one in that order.
		oData = new SQLQuery(this.oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  ORDER BY article_func_no", (__Array) null);
		// If the query fails the maps stay empty, and every row is then logged as having an
		// article that cannot be found.
		if (!oData.Success)
		{
			oData.Close();
			return;
		}
		while (!oData.EOF)
		{
			// Each Article is built from its article_id and the current query row; Skip(1)
			// advances the cursor until EOF.
			oArticle = new Article(LibFunctions.FromDBToInt(oData.FieldGetByName("article_id")), this.oProject, oData, true);
			if (lUseArticleNumberAsKey)
			{
				cKey = oArticle.ArticleNumber;
			}
			else
			{
				if (lUseArticleNameAsKey)
				{
					cKey = oArticle.Name;
				}
				else
				{
					if (lUseBimIDAsKey)
					{
						cKey = oArticle.BimID;
					}
				}
			}
			if (this.oAllArticles.ContainsKey(cKey))
			{
				if (!this.oDuplicateArticles.ContainsKey(cKey))
				{
					this.oDuplicateArticles.Add(cKey, oArticle);
				}
			}
			else
			{
				this.oAllArticles.Add(cKey, oArticle);
			}
			oData.Skip(1);
		}
		oData.Close();
		return;
	}

	/// <summary>
	/// Uses the same first-wins and duplicate-key scheme as LoadArticleMaps, but for standard rooms
	/// keyed by name or by room function number. The results are ordered by room_func_no.
	/// </summary>
	private void LoadRoomMaps(bool lUseNameAsKey)
	{
		SQLQuery oData;
		StandardRoom oRoom;
		string cKey;
		cKey = "";
		this.oAllRooms = new Dictionary<string, StandardRoom>();
		this.oDuplicateRooms = new Dictionary<string, StandardRoom>();
		oData = new SQLQuery(this.oProject.Connection, "SELECT * FROM standard_room s ORDER BY room_func_no", (__Array) null);
		if (!oData.Success)
		{
			oData.Close();
			return;
		}
		while (!oData.EOF)
		{
			oRoom = new StandardRoom(oData, this.oProject);
			if (lUseNameAsKey)
			{
				cKey = oRoom.Name;
			}
			else
			{
				cKey = oRoom.RoomFunctionNumber;
			}
			if (this.oAllRooms.ContainsKey(cKey))
			{
				if (!this.oDuplicateRooms.ContainsKey(cKey))
				{
					this.oDuplicateRooms.Add(cKey, oRoom);
				}
			}
			else
			{
				this.oAllRooms.Add(cKey, oRoom);
			}
			oData.Skip(1);
		}
		oData.Close();
		return;
	}

	/// <summary>
	/// Sets up the state ImportRow depends on. It reads the three option boxes directly from their
	/// controls and sets lImport and lUpdate: import new gives import only, import and update gives
	/// both, and update existing gives update only. It returns false for an unknown room or article
	/// option, or when the column for the chosen room key is not included. Only after those checks
	/// does it load the maps and reset the caches. Otherwise the base validation result is
	/// returned.
	/// </summary>
	public override bool _ValidateImportAttributes(__Array aAttribs)
	{
		StandardRoomEquipmentExcelImportDialog oMe;
		bool bRes;
		string cOption;
		GUIElementLogical oCheckBox;
		oMe = this;
		bRes = base._ValidateImportAttributes(aAttribs);
		cOption = (string) (__Usual) ((ListBox) this.oImportOptions.Control).CurrentItem;
		if (cOption == this.OPTION_IMPORT)
		{
			this.lImport = true;
			this.lUpdate = false;
		}
		else
		{
			if (cOption == this.OPTION_IMPORT_AND_UPDATE)
			{
				this.lImport = true;
				this.lUpdate = true;
			}
			else
			{
				if (cOption == this.OPTION_UPDATE)
				{
					this.lImport = false;
					this.lUpdate = true;
				}
			}
		}
		cOption = (string) (__Usual) ((ListBox) this.oRoomOptions.Control).CurrentItem;
		if (cOption == this.OPTION_ROOM_NAME)
		{
			this.lUseRoomNameAsKey = true;
		}
		else
		{
			if (cOption == this.OPTION_ROOM_CODE)
			{
				this.lUseRoomNameAsKey = false;
			}
			else
			{
				this.oLogger.LogErr("Invalid room identification option selected: '" + cOption + "'");
				return false;
			}
		}
		// The value is stored back so that LoadArticleMaps and ImportRow use the article option
		// read here.
		cOption = (string) (__Usual) ((ListBox) this.oArticleOptions.Control).CurrentItem;
		if (cOption == this.OPTION_ARTICLE_NUMBER ||
			cOption == this.OPTION_ARTICLE_NAME ||
			cOption == this.OPTION_ARTICLE_BIM_ID)
		{
			this.cSelectedArticleIDOption = cOption;
		}
		else
		{
			this.oLogger.LogErr("Invalid article identification option selected: '" + cOption + "'");
			return false;
		}
		// The column matching the chosen room key must be ticked for import; otherwise MarkError
		// flags that column and validation fails.
		if (this.lUseRoomNameAsKey && !this.oRoomNameAttribute.IncludeInImport)
		{
			this.oRoomNameAttribute.MarkError(new __Usual[] {  });
			return false;
		}
		if (!this.lUseRoomNameAsKey && !this.oRoomCodeAttribute.IncludeInImport)
		{
			this.oRoomCodeAttribute.MarkError(new __Usual[] {  });
			return false;
		}
		// The maps must be loaded after lUseRoomNameAsKey and cSelectedArticleIDOption are set
		// above, because both decide the dictionary keys.
		oMe.LoadRoomMaps(this.lUseRoomNameAsKey);
		oMe.LoadArticleMaps();
		// Both per-run caches are recreated, so a repeated run in the same dialog does not see the
		// previous run's handled rows or cached occurrence lists.
		this.oHandledOccurrences = new Dictionary<string, string>();
		this.oRoomTemplateOccurrences = new Dictionary<int, List<StandardRoomArticleOccurrence>>();
		this.lQuantityIdIncluded = false;
		// The quantity id is used only when its column checkbox is ticked; without a checkbox it
		// stays off.
		oCheckBox = this.GetImportAttributeCheckBox(this.OCCURRENCE_ID);
		if (oCheckBox != null)
		{
			this.lQuantityIdIncluded = (bool) oCheckBox.Value;
		}
		return bRes;
	}

	/// <summary>
	/// Processes one row. A problem confined to the row is logged and answered with true, and the
	/// row is skipped. False is returned for an unknown room or article option, a duplicate room
	/// code, or an attribute that fails to import. A save failure is logged but still returns true.
	/// </summary>
	public override bool ImportRow(__Array aRowData, __Array aAttributes)
	{
		StandardRoomEquipmentExcelImportDialog oMe;
		bool lRes;
		Article oRoomArticle;
		StandardRoom oRoomTemplate;
		string cKey;
		string cRoomKey;
		string cRoomArticleKey;
		string cEquipmentListName;
		int nQuantityId;
		int nAttributes;
		__Array aOccurrences;
		StandardRoomArticleOccurrence oRoomArticleOccurrence;
		EquipmentListType oEquipmentListType;
		bool lCreatedNewOccurrence;
		ImportAttribute oDBAttribute;
		bool lHasChanged;
		oMe = this;
		lRes = true;
		lCreatedNewOccurrence = true;
		cKey = "";
		cRoomKey = "";
		((MsgLoggerBase) this.oLogger).CurrentRowAffected = false;
		if (this.lQuantityIdIncluded)
		{
			// DataColInRow is 1-based and __GetElement is zero-based, hence the - 1. A negative id
			// is logged and skipped, and 0 is handled as if no id were given.
			nQuantityId = LibFunctions.FromExcelToInt(aRowData.__GetElement(((ImportAttribute) this.oQuantityIdAttribute).DataColInRow - 1));
			if (nQuantityId < 0)
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_QUANTITY_ID_IS_INVALID"), nQuantityId));
				return true;
			}
		}
		else
		{
			nQuantityId = 0;
		}
		// The room column is chosen from cSelectedRoomIDOption, which ListBoxSelect sets, while
		// the room map was keyed by lUseRoomNameAsKey from validation.
		if (this.cSelectedRoomIDOption == this.OPTION_ROOM_CODE)
		{
			cRoomKey = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oRoomCodeAttribute).DataColInRow - 1));
		}
		else
		{
			if (this.cSelectedRoomIDOption == this.OPTION_ROOM_NAME)
			{
				cRoomKey = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oRoomNameAttribute).DataColInRow - 1));
			}
			else
			{
				this.oLogger.LogErr("Invalid room id option type provided: '" + this.cSelectedRoomIDOption + "'");
				return false;
			}
		}
		// A row with an empty room cell is skipped without any log entry.
		if (VulcanFunctions.Empty(cRoomKey))
		{
			return true;
		}
		// The two branches look up the room the same way and differ in the label used in messages.
		// A duplicate room name returns true, while a duplicate room code returns false.
		if (this.lUseRoomNameAsKey)
		{
			if (this.oDuplicateRooms.ContainsKey(cRoomKey))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), Language.GetLang("LANG_ROOMNAME"), cRoomKey));
				return true;
			}
			if (this.oAllRooms.ContainsKey(cRoomKey))
			{
				oRoomTemplate = this.oAllRooms[cRoomKey];
			}
			else
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"), Language.GetLang("LANG_ROOMNAME"), cRoomKey));
				return true;
			}
		}
		else
		{
			if (this.oDuplicateRooms.ContainsKey(cRoomKey))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), Language.GetLang("LANG_CODE"), cRoomKey));
				return false;
			}
			if (this.oAllRooms.ContainsKey(cRoomKey))
			{
				oRoomTemplate = this.oAllRooms[cRoomKey];
			}
			else
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"), Language.GetLang("LANG_CODE"), cRoomKey));
				return true;
			}
		}
		// With article numbers, the duplicate and missing checks run here with the article-number
		// label. They run again below, where the option text itself is used as the label.
		if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NUMBER)
		{
			cKey = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oArticleNumberAttribute).DataColInRow - 1));
			if (this.oDuplicateArticles.ContainsKey(cKey))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), Language.GetLang("LANG_ARTICLE_NO"), cKey));
				return true;
			}
			if (!this.oAllArticles.ContainsKey(cKey))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"), Language.GetLang("LANG_ARTICLE_NO"), cKey));
				return true;
			}
		}
		else
		{
			if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NAME)
			{
				cKey = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oArticleNameAttribute).DataColInRow - 1));
			}
			else
			{
				if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_BIM_ID)
				{
					cKey = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oArticleBIMIDAttribute).DataColInRow - 1));
				}
				else
				{
					this.oLogger.LogErr("Invalid article id option type provided: '" + this.cSelectedArticleIDOption + "'");
					return false;
				}
			}
		}
		if (this.oDuplicateArticles.ContainsKey(cKey))
		{
			this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), this.cSelectedArticleIDOption, cKey));
			return true;
		}
		if (this.oAllArticles.ContainsKey(cKey))
		{
			oRoomArticle = this.oAllArticles[cKey];
		}
		else
		{
			this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"), this.cSelectedArticleIDOption, cKey));
			return true;
		}
		// Only rows with a positive quantity id are tracked. Example: room R101, article CH-01 and
		// id 7 give the key "R101 CH-01 7"; a second row with the same three values is logged and
		// skipped.
		if (this.lQuantityIdIncluded && nQuantityId > 0)
		{
			cRoomArticleKey = string.Concat(cRoomKey, " ", cKey, " ", VulcanFunctions.AsString(nQuantityId));
			if (this.oHandledOccurrences.ContainsKey(cRoomArticleKey))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_ROOM_TEMPLATE_OCCURRENCE_WITH_QUANTITY_ID_LISTED_MORE_THAN_ONCE"), cKey, cRoomKey, VulcanFunctions.AsString(nQuantityId)));
				return true;
			}
			this.oHandledOccurrences.Add(cRoomArticleKey, cRoomArticleKey);
		}
		// When no fixed list is selected, each row names its own list, and a name that matches no
		// list type is logged and the row skipped.
		if (VulcanFunctions.Empty(this.cSelectedEquipmentListOption))
		{
			cEquipmentListName = LibFunctions.FromExcelToString(aRowData.__GetElement(((ImportAttribute) this.oEquipmentListAttribute).DataColInRow - 1));
			oEquipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByName(cEquipmentListName);
			if (oEquipmentListType == null)
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_IS_INVALID"), cEquipmentListName));
				return true;
			}
		}
		else
		{
			oEquipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByName(this.cSelectedEquipmentListOption);
		}
		// In import-only mode no search is done, so every accepted row creates a new occurrence
		// even when a matching one already exists.
		if (this.lImport && !this.lUpdate)
		{
			oRoomArticleOccurrence = null;
			lCreatedNewOccurrence = true;
		}
		else
		{
			// Zero matches with a positive id: the row is skipped after checking whether that id
			// belongs to another article, to pick the message. Example: id 7 holds article CH-01
			// but the row names CH-02, so the first search is empty, the id-only search finds
			// occurrence 7, and the row is rejected because its article would change. Zero matches
			// without an id: a new occurrence is created when importing is allowed. One match is
			// updated. Several matches are ambiguous and skipped.
			aOccurrences = oMe.FindOccurrence(oEquipmentListType, oRoomTemplate, oRoomArticle, nQuantityId);
			if (VulcanFunctions.ALen(aOccurrences) == 0)
			{
				if (nQuantityId > 0)
				{
					oRoomArticleOccurrence = oMe.FindOccurrence(oEquipmentListType, oRoomTemplate, nQuantityId);
					if (oRoomArticleOccurrence != null && oRoomArticleOccurrence.Article.ID != oRoomArticle.ID)
					{
						this.oLogger.LogErr(string.Format(Language.GetLang("LANG_CHANGING_ARTICLE_IN_OCCURRENCE_IS_NOT_ALLOWED"), nQuantityId, oRoomArticleOccurrence.ArticleNumber, oRoomArticle.ArticleNumber));
					}
					else
					{
						this.oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nQuantityId));
					}
					return true;
				}
				if (this.lImport)
				{
					oRoomArticleOccurrence = null;
					lCreatedNewOccurrence = true;
				}
				else
				{
					this.oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nQuantityId));
					return true;
				}
			}
			else
			{
				if (VulcanFunctions.ALen(aOccurrences) == 1)
				{
					oRoomArticleOccurrence = (StandardRoomArticleOccurrence) __Usual.ToObject(aOccurrences.__GetElement(0));
					lCreatedNewOccurrence = false;
				}
				else
				{
					this.oLogger.LogErr(string.Format(Language.GetLang("LANG_FOUND_MORE_THAN_ONE_OCCURRENCE_OF_ARTICLE_FOR_STANDARD_ROOM"), cKey, oEquipmentListType.Name, cRoomKey));
					return true;
				}
			}
		}
		// A null occurrence is created only in the import modes, and an existing one is changed
		// only in the update modes.
		if (oRoomArticleOccurrence == null)
		{
			if (this.lImport)
			{
				// The template is both the object asked to create the occurrence and an argument
				// to CreateOccurrence.
				oRoomArticleOccurrence = (StandardRoomArticleOccurrence) oRoomTemplate.CreateOccurrence(oRoomArticle, oRoomTemplate, oEquipmentListType);
			}
			else
			{
				return true;
			}
		}
		else
		{
			if (!this.lUpdate)
			{
				return true;
			}
		}
		// The article, room, list and quantity id columns were used for the lookup, so they are
		// skipped by reference. Every other attribute copies its cell into the occurrence through
		// ImportData, and the first failure ends the row with false before anything is saved.
		nAttributes = (int) VulcanFunctions.ALen(aAttributes);
		for (int i = 1; i <= nAttributes; i++)
		{
			oDBAttribute = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement(i - 1));
			if (oDBAttribute == this.oArticleNumberAttribute || oDBAttribute == this.oArticleNameAttribute ||
				oDBAttribute == this.oArticleBIMIDAttribute)
			{
				continue;
			}
			if (oDBAttribute == this.oRoomCodeAttribute || oDBAttribute == this.oRoomNameAttribute)
			{
				continue;
			}
			if (oDBAttribute == this.oEquipmentListAttribute || oDBAttribute == this.oQuantityIdAttribute)
			{
				continue;
			}
			if (!oDBAttribute.ImportData(oRoomArticleOccurrence, aRowData))
			{
				this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"), oDBAttribute.Name, oRoomTemplate.Name));
				return false;
			}
		}
		// HasChanged is read before Save, so the update count uses the state left by the imported
		// attributes.
		lHasChanged = oRoomArticleOccurrence.HasChanged;
		if (!oRoomArticleOccurrence.Save())
		{
			this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_OCCURRENCE"));
			lRes = true;
		}
		else
		{
			// A new occurrence counts as imported. An existing one counts as updated only if it
			// changed or the logger flagged the row, so an unchanged row counts toward neither
			// total.
			if (lCreatedNewOccurrence)
			{
				((ImportAndUpdateMsgLogger) this.oLogger).IncreaseImportedRows(1);
			}
			else
			{
				if (lHasChanged || ((MsgLoggerBase) this.oLogger).CurrentRowAffected)
				{
					((ImportAndUpdateMsgLogger) this.oLogger).IncreaseUpdatedRows(1);
				}
			}
			lRes = true;
		}
		return lRes;
	}

	/// <summary>
	/// Builds the columns in a fixed order: occurrence id, room code, room name, article number,
	/// article name, BIM id, quantity, priority, owner, comment and equipment list. References are
	/// kept in fields so ImportRow can read their cells and recognise the lookup columns. Only the
	/// equipment list starts as mandatory; the option handlers change the flags later.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override __Array BuildImportAttributes(params __Usual[] args)
	{
		__Array aAttributes;
		SimpleImportAttribute oOccurrenceIDAttribute;
		SimpleImportAttribute oRoomCodeAttribute;
		SimpleImportAttribute oRoomNameAttribute;
		SimpleImportAttribute oArticleNumberAttribute;
		SimpleImportAttribute oArticleNameAttribute;
		SimpleImportAttribute oBimID;
		SimpleImportAttribute oArticleQuantityAttribute;
		__Array aPriorities;
		__Array aBuildings;
		SimpleImportAttribute oOccurrencePriorityAttribute;
		SimpleImportAttribute oOccurrenceOwnerAttribute;
		SimpleImportAttribute oOccurrenceCommentAttribute;
		SimpleImportAttribute oEquipmentListAttribute;
		aAttributes = new __Array(new __Usual[] {  });
		// The column is named by OCCURRENCE_ID, and that name is what the constructor and
		// validation use to find its controls.
		oOccurrenceIDAttribute = new SimpleImportAttribute(this.OCCURRENCE_ID,
				new __Symbol("OCCURRENCEID"), "IP", this.oProject);
		oOccurrenceIDAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oOccurrenceIDAttribute));
		this.oQuantityIdAttribute = oOccurrenceIDAttribute;
		oRoomCodeAttribute = new SimpleImportAttribute(Language.GetLang("LANG_CODE"), new __Symbol("CODE"),
				"C", this.oProject);
		oRoomCodeAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oRoomCodeAttribute));
		this.oRoomCodeAttribute = oRoomCodeAttribute;
		oRoomNameAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ROOMNAME"), new __Symbol("NAME"),
				"C", this.oProject);
		oRoomNameAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oRoomNameAttribute));
		this.oRoomNameAttribute = oRoomNameAttribute;
		oArticleNumberAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NO"),
				new __Symbol("ARTICLENUMBER"), "C", this.oProject);
		oArticleNumberAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oArticleNumberAttribute));
		this.oArticleNumberAttribute = oArticleNumberAttribute;
		oArticleNameAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NAME"),
				new __Symbol("NAME"), "C", this.oProject);
		oArticleNameAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oArticleNameAttribute));
		this.oArticleNameAttribute = oArticleNameAttribute;
		oBimID = new SimpleImportAttribute(Language.GetLang("LANG_BIM_ID"), new __Symbol("_BIMID"),
				"C", this.oProject);
		oBimID.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oBimID));
		this.oArticleBIMIDAttribute = oBimID;
		oArticleQuantityAttribute = new SimpleImportAttribute(Language.GetLang("LANG_QUANTITY"),
				new __Symbol("QUANTITY"), "IP", this.oProject);
		oArticleQuantityAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oArticleQuantityAttribute));
		this.oArticleQuantityAttribute = oArticleQuantityAttribute;
		// AEvalA writes each block result back into the array it walks, so the project's priority
		// array is cloned first to leave it unchanged. Each entry is reduced to its second
		// element; the owner list below uses each entry's first element instead.
		aPriorities = VulcanFunctions.AEvalA(VulcanFunctions.AClone(this.oProject.ArticlePriorities), new SecondElementBlock());
		oOccurrencePriorityAttribute = new SimpleImportAttribute(Language.GetLang("LANG_PRIORITY"),
				new __Symbol("PRIORITY"), "SO", this.oProject, aPriorities);
		oOccurrencePriorityAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oOccurrencePriorityAttribute));
		this.oOccurrencePriorityAttribute = oOccurrencePriorityAttribute;
		aBuildings = VulcanFunctions.AEvalA(VulcanFunctions.AClone(this.oProject.ArticleOwner), new FirstElementBlock());
		// The owner and comment attributes are not kept in fields; ImportRow reaches them only
		// through its generic attribute loop.
		oOccurrenceOwnerAttribute = new SimpleImportAttribute(Language.GetLang("LANG_OWNER"),
				new __Symbol("OWNER"), "SO", this.oProject, aBuildings);
		oOccurrenceOwnerAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oOccurrenceOwnerAttribute));
		oOccurrenceCommentAttribute = new SimpleImportAttribute(Language.GetLang("LANG_COMMENT"),
				new __Symbol("COMMENT"), "C", this.oProject);
		oOccurrenceCommentAttribute.IsMandatory = false;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oOccurrenceCommentAttribute));
		oEquipmentListAttribute = new SimpleImportAttribute(
				Language.GetLang("LANG_EQUIPMENT_LIST"), new __Symbol("COMMENT"), "C",
				this.oProject);
		oEquipmentListAttribute.IsMandatory = true;
		VulcanFunctions.AAdd(aAttributes, new __Usual(oEquipmentListAttribute));
		this.oEquipmentListAttribute = oEquipmentListAttribute;

		return aAttributes;
	}

	/// <summary>
	/// ImportRow casts oLogger to ImportAndUpdateMsgLogger to count imported and updated rows, so
	/// those casts depend on the logger created here.
	/// </summary>
	protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
	{
		MsgLoggerShowsMessagesBase oLogger;
		oLogger = new ImportAndUpdateMsgLogger(Language.GetLang("LANG_EQUIPMENT_WAS_IMPORTED_OR_UPDATED"));
		return oLogger;
	}

	/// <summary>
	/// After a sheet is read, all four handlers are applied again so the mandatory flags and
	/// enabled controls match the current selections; the import option is taken from its control.
	/// </summary>
	protected override void HandleSheetWasRead()
	{
		StandardRoomEquipmentExcelImportDialog oMe;
		oMe = this;
		oMe.SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
		oMe.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
		oMe.SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);
		oMe.SelectedImportOptionChanged((string) (__Usual) ((ListBox) this.oImportOptions.Control).CurrentItem);
		return;
	}

	/// <summary>
	/// The override has an empty body and does not call the base method.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	protected override void InitializeAttributes(params __Usual[] args)
	{
		return;
	}

	/// <summary>
	/// The option texts double as attribute names: OPTION_ROOM_CODE and the room code column both
	/// use LANG_CODE, and OPTION_ROOM_NAME and the room name column both use LANG_ROOMNAME. Only
	/// the selected identifier's column becomes mandatory.
	/// </summary>
	private void SelectedRoomOptionChanged(string cSelectedOption)
	{
		this.SetMandatoryAttributeStatus(this.OPTION_ROOM_CODE,
				cSelectedOption == this.OPTION_ROOM_CODE, true);
		this.SetMandatoryAttributeStatus(this.OPTION_ROOM_NAME,
				cSelectedOption == this.OPTION_ROOM_NAME, true);
		return;
	}

	/// <summary>
	/// As with rooms, the article option texts match the BIM id, article name and article number
	/// column names, so exactly the selected one is marked mandatory.
	/// </summary>
	private void SelectedArticleOptionChanged(string cSelectedOption)
	{
		this.SetMandatoryAttributeStatus(this.OPTION_ARTICLE_BIM_ID,
				cSelectedOption == this.OPTION_ARTICLE_BIM_ID, true);
		this.SetMandatoryAttributeStatus(this.OPTION_ARTICLE_NAME,
				cSelectedOption == this.OPTION_ARTICLE_NAME, true);
		this.SetMandatoryAttributeStatus(this.OPTION_ARTICLE_NUMBER,
				cSelectedOption == this.OPTION_ARTICLE_NUMBER, true);
		return;
	}

	/// <summary>
	/// With the empty entry the equipment list column is enabled and mandatory, because each row
	/// must name its list. With a fixed list chosen the column becomes optional and its controls
	/// are disabled.
	/// </summary>
	private void SelectedEquipmentListOptionChanged(string cSelectedOption)
	{
		string cAttributeName;
		ExcelImportAttribute oXLAttrib;
		cAttributeName = this.oEquipmentListAttribute.Name;
		oXLAttrib = this.GetExcelImportAttribute(cAttributeName);
		if (LibFunctions.StrEquals(cSelectedOption, string.Empty))
		{
			oXLAttrib.CheckBox.Enable(new __Usual[] {  });
			oXLAttrib.TextField.Enable(new __Usual[] {  });
			this.SetMandatoryAttributeStatus(cAttributeName, true, true);
		}
		else
		{
			this.SetMandatoryAttributeStatus(cAttributeName, false, true);
			oXLAttrib.CheckBox.Disable(new __Usual[] {  });
			oXLAttrib.TextField.Disable(new __Usual[] {  });
		}
		return;
	}

	/// <summary>
	/// Has an empty body; the import mode is read from its control during validation.
	/// </summary>
	private void SelectedImportOptionChanged(string cSelectedOption)
	{
		return;
	}

	// Fields
	private string OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");
	private string OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");
	private string OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");
	/// <summary>
	/// The room and article option texts are also the names of the matching columns; see
	/// SelectedRoomOptionChanged.
	/// </summary>
	private string OPTION_ROOM_CODE = Language.GetLang("LANG_CODE");
	private string OPTION_ROOM_NAME = Language.GetLang("LANG_ROOMNAME");
	private string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");
	private string OPTION_ARTICLE_NAME = Language.GetLang("LANG_ARTICLE_NAME");
	private string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");
	/// <summary>
	/// Name of the occurrence id column, used to look up its controls by name.
	/// </summary>
	private string OCCURRENCE_ID = Language.GetLang("LANG_OCCURRENCE_ID");
	/// <summary>
	/// Current selections, updated by ListBoxSelect; the article option is also overwritten during
	/// validation.
	/// </summary>
	private string cSelectedArticleIDOption = "";
	private string cSelectedEquipmentListOption = "";
	private string cSelectedImportOption = "";
	private string cSelectedRoomIDOption = "";
	private GUIElementComboBox oArticleOptions;
	private GUIElementComboBox oEquipmentListOptions;
	private GUIElementComboBox oImportOptions;
	private GUIElementComboBox oRoomOptions;
	private SimpleImportAttribute oRoomCodeAttribute;
	private SimpleImportAttribute oRoomNameAttribute;
	private SimpleImportAttribute oArticleBIMIDAttribute;
	private SimpleImportAttribute oArticleNameAttribute;
	private SimpleImportAttribute oArticleNumberAttribute;
	private SimpleImportAttribute oArticleQuantityAttribute;
	private SimpleImportAttribute oOccurrencePriorityAttribute;
	private SimpleImportAttribute oEquipmentListAttribute;
	private SimpleImportAttribute oQuantityIdAttribute;
	/// <summary>
	/// Per-run lookups built during validation. The duplicate maps hold keys that occur more than
	/// once, and ImportRow rejects those keys.
	/// </summary>
	private Dictionary<string, Article> oAllArticles;
	private Dictionary<string, Article> oDuplicateArticles;
	private Dictionary<string, StandardRoom> oAllRooms;
	private Dictionary<string, StandardRoom> oDuplicateRooms;
	/// <summary>
	/// Occurrence lists cached by room template ID for the 4-argument FindOccurrence.
	/// </summary>
	private Dictionary<int, List<StandardRoomArticleOccurrence>> oRoomTemplateOccurrences;
	private bool lImport;
	private bool lUpdate;
	private bool lUseRoomNameAsKey;
	/// <summary>
	/// Keys of rows with a positive quantity id that were already handled in this run; only the key
	/// is used.
	/// </summary>
	private Dictionary<string, string> oHandledOccurrences;
	private bool lQuantityIdIncluded;

	// Returns the second element of an array item
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	private sealed class SecondElementBlock : Codeblock
	{
		/// <summary>
		/// Declares a codeblock taking one parameter, as used by AEvalA.
		/// </summary>
		internal SecondElementBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] args)
		{
			// __GetElement is zero-based, so index 1 is the second entry; the argument must be an
			// array for the cast to succeed.
			return ((__Array) Codeblock._BlockArg(args, 0)).__GetElement(1);
		}
	}

	// Returns the first element of an array item
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	private sealed class FirstElementBlock : Codeblock
	{
		internal FirstElementBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] args)
		{
			// Index 0 is the first entry of the array argument; it is used to turn the project's
			// owner entries into plain values.
			return ((__Array) Codeblock._BlockArg(args, 0)).__GetElement(0);
		}
	}
}
