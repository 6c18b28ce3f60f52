/*
 * Shows the sub-article occurrences of one article in a list. It lets the user edit their
 * quantities, switch the article of a row, copy the sub-article set to or from other articles,
 * print a report and open the article log. FillDataSavingFirst offers to save pending changes and
 * then calls FillData, which relies on the base class to load the list through
 * GetOccurrenceObjectsFromItem. FillData then sets the toolbar from the user's responsibility
 * permission (level 2) on the loaded article. Menu and toolbar states are refreshed on each
 * MenuInit through DoMenuInit. A successful Save tells the owner window that sub-articles changed.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.WindowsApp;
using Torvoza.Galtenix.GUIDrawerClasses;

[StructLayout(LayoutKind.Auto,CharSet = CharSet.Auto)]
public class SubArticleQuantityWindow : ArticleQuantityWindow {
#line 19 "SubArticleQuantityWindow.prg"
	public override void DoSwitchArticleWith(Article oArticle) {
		SubArticleOccurrence oCoOcc;
		#line 21 "SubArticleQuantityWindow.prg"
		// The selected list row is taken to be a SubArticleOccurrence; the cast throws if the list
		// holds another record type.
		oCoOcc = (SubArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
		#line 22 "SubArticleQuantityWindow.prg"
		// UpdateArticle is called while the occurrence still holds its previous article, and only
		// afterwards is the Article property replaced.
		oCoOcc.UpdateArticle(oArticle);
		#line 23 "SubArticleQuantityWindow.prg"
		oCoOcc.Article = oArticle;
		#line 25 "SubArticleQuantityWindow.prg"
		// Reloads the whole list for the current article so the switched row is shown with its new
		// article data.
		FillData(oItem);
	}
#line 28 "SubArticleQuantityWindow.prg"
	public override void PrintReport() {
		#line 29 "SubArticleQuantityWindow.prg"
		// With no article loaded nothing is printed.
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
		}
		else {
			Article oA = (Article)oItem;
			JrxmlReportManager orm = (JrxmlReportManager)oProject.ReportManager;
			// Report 10 gets the article number as a query-string style parameter, e.g. article
			// number "A-100" gives "&article-number=A-100".
			orm.RunReport(10, "&article-number=" + oA.ArticleNumber);
		}
	}
#line 38 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public override void _Resize(params Vulcan.__Usual[] uiParam ) {
		// The width comes from the canvas area but the height comes from the toolbar's client
		// area, both read as late-bound instance variables.
		Vulcan.__Usual nWidth = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width");
		Vulcan.__Usual oClientArea = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.ToolBar), "ClientArea");
		Vulcan.__Usual nHeight = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oClientArea), "Height");
		// Only pane 2 is resized here; Show also sets pane 3, which this handler leaves as it is.
		this.SetPaneSize(new Dimension(nWidth, nHeight), 2);
	}
#line 41 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public override void  CopyFrom(params Vulcan.__Usual[] uiParam ) {
		Article oSoA;
		Article oChosen;
		#line 42 "SubArticleQuantityWindow.prg"
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
		}
		else {
			// Single-choice dialog (false). Its filter restricts candidates by an EXISTS check on
			// article_sub_article and to article_permission of at most 3.
			ArticleChooseDialog oAAD = new ArticleChooseDialog((Window)this, this.oProject, false, "EXISTS (SELECT * FROM article_sub_article WHERE article_id=parent_id) AND article_permission <= 3", this.oListType);
			oAAD.Show(3);
			this.Pointer = new Pointer(5);
			#line 48 "SubArticleQuantityWindow.prg"
			// Only a Result of 1 copies anything. Any other result still reaches the FillData call
			// below and its pointer reset.
			if (oAAD.Result == 1) {
				#line 49 "SubArticleQuantityWindow.prg"
				oSoA = (Article)oItem;
				oChosen = (Article)oAAD.ChoosenItem;
				#line 50 "SubArticleQuantityWindow.prg"
				if (VulcanRTFuncs.Functions.Empty(oChosen) == false) {
					#line 51 "SubArticleQuantityWindow.prg"
					// Copies from the chosen article's ID into the loaded article; an empty choice
					// is skipped even when the dialog returned 1.
					oSoA.CopySubArticleFrom(oChosen.ID);
				}
			}
			this.FillData(oItem);
			#line 56 "SubArticleQuantityWindow.prg"
			this.Pointer = new Pointer(6);
		}
	}
#line 59 "SubArticleQuantityWindow.prg"
	/// <summary>
	/// The parameter shadows the window's own oItem field. Any DBItem that is not an Article makes
	/// the cast throw.
	/// </summary>
	public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem, FieldQueryParts oExtra) {
		#line 60 "SubArticleQuantityWindow.prg"
		Vulcan.__Array aSubArticleOccurrences;
		#line 61 "SubArticleQuantityWindow.prg"
		aSubArticleOccurrences = ((Article)oItem).GetOccurrences(oExtra);
		#line 62 "SubArticleQuantityWindow.prg"
		return aSubArticleOccurrences;
	}
#line 65 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public void ArticleMenuShowArticleLogWindow(params Vulcan.__Usual[] uiParam ) {
		#line 66 "SubArticleQuantityWindow.prg"
		// Uses the window's loaded article, not the selected row.
		this.oArticleManager.ShowArticleLog((Article)oItem);
	}
#line 71 "SubArticleQuantityWindow.prg"
	public override void DoMenuInit(_Menu oMenu) {
		SubArticleOccurrence oSoAo;
		bool bRight;
		#line 73 "SubArticleQuantityWindow.prg"
		oSoAo = (SubArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
		#line 74 "SubArticleQuantityWindow.prg"
		// True only when a row is selected, that row has an article, and the user holds permission
		// level 2 on that article's responsibility. The conditional short-circuits so
		// oSoAo.Article is never read when no row is selected.
		bRight = (VulcanRTFuncs.Functions.Empty(oSoAo) == false ? VulcanRTFuncs.Functions.Empty(oSoAo.Article) == false && this.Project.User.HasResponsibilityPermission(oSoAo.Article.Responsibility, 2) : false);
		#line 77 "SubArticleQuantityWindow.prg"
		// The menu kind is recognised by its upper-case class name, so each branch handles exactly
		// one menu class.
		if (VulcanRTFuncs.Functions.IsInstanceOf((object)oMenu, "ARTICLEQUANTITYSWITCHSUBMENU")) {
			ArticleQuantitySwitchSubMenu oMenuSwitchArticle = (ArticleQuantitySwitchSubMenu)oMenu;
			#line 78 "SubArticleQuantityWindow.prg"
			// Without the right, the switch submenu is left as it was built before rather than
			// cleared.
			if (bRight) {
				#line 79 "SubArticleQuantityWindow.prg"
				oMenu.ClearMenu();
				#line 80 "SubArticleQuantityWindow.prg"
				oMenuSwitchArticle.Recreate((ArticleOccurrence)oSoAo);
			}
		}
		#line 82 "SubArticleQuantityWindow.prg"
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oMenu, "SUBARTICLEQUANTITYMENU")) {
			#line 83 "SubArticleQuantityWindow.prg"
			// The items below are enabled only when an article is loaded; the selection checks
			// that follow may disable some of them again.
			if (VulcanRTFuncs.Functions.Empty(oItem) == false) {
				#line 84 "SubArticleQuantityWindow.prg"
				oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), bRight);
				#line 85 "SubArticleQuantityWindow.prg"
				oMenu.EnableItem(1069);
				oMenu.EnableItem(1079);
				oMenu.EnableItem(1077);
				oMenu.EnableItem(1078);
				oMenu.EnableItem(1081);
				oMenu.EnableItem(1080);
				oMenu.EnableItem(1090);
				#line 93 "SubArticleQuantityWindow.prg"
				// Items 1115 and 1116 depend on permission on the loaded parent article, not on
				// the selected row's article.
				if (this.oProject.User.HasResponsibilityPermission(((Article)oItem).Responsibility, 2)) {
					#line 94 "SubArticleQuantityWindow.prg"
					oMenu.EnableItem(1115);
					oMenu.EnableItem(1116);
				}
				else {
					#line 97 "SubArticleQuantityWindow.prg"
					oMenu.DisableItem(1115);
					oMenu.DisableItem(1116);
				}
			}
			#line 100 "SubArticleQuantityWindow.prg"
			if (oSoAo != null) {
				// Trace for a selected row that is editable, has an article, is permitted and is
				// deleted: this branch is skipped, the next one disables 1079 and 1078, and 1080
				// stays enabled. For a row that is not deleted, 1080 is disabled just below.
				if (((DBRecord)oSoAo).Editable == false || VulcanRTFuncs.Functions.Empty(oSoAo.Article) || this.oProject.User.HasResponsibilityPermission(oSoAo.Article.Responsibility, 2) == false) {
					#line 101 "SubArticleQuantityWindow.prg"
					oMenu.DisableItem(1079);
					oMenu.DisableItem(1078);
					oMenu.DisableItem(1080);
				}
				#line 102 "SubArticleQuantityWindow.prg"
				else if (oSoAo.IsDeleted) {
					oMenu.DisableItem(1079);
					oMenu.DisableItem(1078);
				}
				#line 104 "SubArticleQuantityWindow.prg"
				if (oSoAo.IsDeleted == false) {
					oMenu.DisableItem(1080);
				}
				// Item 1056 is the only one here that is disabled when a row is selected and
				// enabled when none is.
				oMenu.DisableItem(1056);
			}
			else {
				oMenu.DisableItem(1069);
				oMenu.DisableItem(1079);
				oMenu.DisableItem(1078);
				oMenu.DisableItem(1080);
				#line 108 "SubArticleQuantityWindow.prg"
				oMenu.EnableItem(1056);
			}
		}
		#line 109 "SubArticleQuantityWindow.prg"
		else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oMenu, "ARTICLEMENU")) {
			#line 111 "SubArticleQuantityWindow.prg"
			// The selection is read again but is not used in this branch; only item 1069 is
			// enabled.
			oSoAo = (SubArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
			#line 112 "SubArticleQuantityWindow.prg"
			oMenu.EnableItem(1069);
		}
	}
#line 117 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public override bool EditOccurrence(params Vulcan.__Usual[] uiParam ) {
		bool Changed;
		SubArticleOccurrence oSoAo;
		#line 119 "SubArticleQuantityWindow.prg"
		string cParam;
		#line 120 "SubArticleQuantityWindow.prg"
		oSoAo = (SubArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
		#line 121 "SubArticleQuantityWindow.prg"
		// Returns false only when nothing is selected, the occurrence has no article or the user lacks the right. Once the dialog
		// has been shown, the method returns true whichever button closed it.
		if (VulcanRTFuncs.Functions.Empty(oSoAo) || VulcanRTFuncs.Functions.Empty(oSoAo.Article) || this.oProject.User.HasResponsibilityPermission(oSoAo.Article.Responsibility, 2) == false) {
			#line 124 "SubArticleQuantityWindow.prg"
			Changed = false;
		}
		else {
			// The dialog caption text is "<article number> - <name>" of the row's article.
			cParam = oSoAo.Article.ArticleNumber + " - " + oSoAo.Article.Name;
			#line 127 "SubArticleQuantityWindow.prg"
			// The two labels are matched by position with the two type codes and the two initial
			// values passed after them.
			SubArticleQuantityDialog oQD = new SubArticleQuantityDialog(this, 1, cParam
			, new Vulcan.__Array(new Vulcan.__Usual[]
			{Language.GetLang("LANG_QUANTITY"), Language.GetLang("LANG_QUANTITY_CALCULATE")})
			, new Vulcan.__Array(new Vulcan.__Usual[]
			{"I", "L"})
			, new Vulcan.__Array(new Vulcan.__Usual[]
			{"0", "TRUE"}));
			#line 128 "SubArticleQuantityWindow.prg"
			oQD.FillData((ArticleOccurrence)oSoAo);
			#line 136 "SubArticleQuantityWindow.prg"
			oQD.Show();
			#line 138 "SubArticleQuantityWindow.prg"
			if (oQD.Result == 1) {
				#line 141 "SubArticleQuantityWindow.prg"
				// On Result 1 the edited row is refreshed in place; the NOADD symbol is passed so
				// the update does not go through an add.
				this.oItemsListWindow._UpdateItem(oSoAo, new __Symbol("NOADD"));
			}
			Changed = true;
		}
		return Changed;
	}
#line 146 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public override void  CopyTo(params Vulcan.__Usual[] uiParam ) {
		Article oA;
		Vulcan.__Array aA;
		uint nRecords;
		uint i;
		#line 148 "SubArticleQuantityWindow.prg"
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
		}
		else {
			#line 149 "SubArticleQuantityWindow.prg"
			oA = (Article)oItem;
			// Multi-choice dialog (true), limited to articles with article_permission of at most
			// 2.
			ArticleChooseDialog oAAD = new ArticleChooseDialog((Window)this, this.oProject, true, "article_permission <= 2", this.oListType);
			oAAD.Show(3);
			this.Pointer = new Pointer(5);
			#line 152 "SubArticleQuantityWindow.prg"
			// The chosen list is read before Result is checked; it is only used when Result is 1.
			aA = oAAD.ChoosenItems;
			#line 153 "SubArticleQuantityWindow.prg"
			if (oAAD.Result == 1) {
				#line 154 "SubArticleQuantityWindow.prg"
				nRecords=VulcanRTFuncs.Functions.ALen(aA);
				#line 155 "SubArticleQuantityWindow.prg"
				// Vulcan arrays are counted from 1 here but read with a 0-based index. Three
				// chosen articles give i = 1..3 and elements 0..2. An empty choice runs no
				// iteration.
				for (i=1; i<=nRecords; i++) {
					#line 158 "SubArticleQuantityWindow.prg"
					// Each chosen element is cast to Article and receives a copy of the loaded
					// article's sub-articles by ID. The list is not reloaded afterwards.
					oA.CopySubArticleTo(((Article)Vulcan.__Usual.ToObject(aA.__GetElement((int)i - 1))).ID);
				}
			}
			#line 162 "SubArticleQuantityWindow.prg"
			this.Pointer = new Pointer(6);
		}
	}
#line 166 "SubArticleQuantityWindow.prg"
	void DrawToolbar(Project oProject, _Menu oMenu) {
		_ToolbarWithIcons oTB;
		#line 167 "SubArticleQuantityWindow.prg"
		// The toolbar must be created after this.Menu is assigned, because it is stored on and
		// read back from the menu's Toolbar variable.
		oTB = new _ToolbarWithIcons(oProject, 2);
		#line 168 "SubArticleQuantityWindow.prg"
		VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(this.Menu), "Toolbar", oTB);
		#line 169 "SubArticleQuantityWindow.prg"
		this.ToolBar = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Menu), "Toolbar");
		#line 170 "SubArticleQuantityWindow.prg"
		oTB.AppendItemAID(1262, new Resource_IDT_DISC_BLUE(), oMenu);
		#line 171 "SubArticleQuantityWindow.prg"
		// The returned ID is kept so that FillData can enable or disable this copy button later. A
		// value of 0 means no drop-down is attached.
		this.CopyDropDownMenuId = oTB.AppendItemParams(new __Symbol("NA"), Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 3, 0, oMenu);
		#line 172 "SubArticleQuantityWindow.prg"
		if (this.CopyDropDownMenuId!=0) {
			#line 174 "SubArticleQuantityWindow.prg"
			// The drop-down holds the two copy commands 1098 and 1213, registered against the same
			// menu.
			ContextMenu oCpSaM = new ContextMenu(new Vulcan.__Array(), oProject, 3, 2);
			oCpSaM.AddAIDAndRegister(1098, oMenu);
			oCpSaM.AddAIDAndRegister(1213, oMenu);
			#line 177 "SubArticleQuantityWindow.prg"
			((_DropDownToolBar)oTB).EnableButtonDropDown(this.CopyDropDownMenuId, oCpSaM, true);
		}
		#line 180 "SubArticleQuantityWindow.prg"
		oTB.AppendItemAID(1090, new Resource_IDT_PRINTER(), oMenu);
		#line 181 "SubArticleQuantityWindow.prg"
		oTB.AppendSeperator();
		#line 182 "SubArticleQuantityWindow.prg"
		oTB.AppendItemAID(1077, new Resource_IDT_ADD(), oMenu);
		#line 183 "SubArticleQuantityWindow.prg"
		oTB.AppendItemAID(1078, new Resource_IDT_X(), oMenu);
		#line 186 "SubArticleQuantityWindow.prg"
		// Every button starts disabled; FillData enables print unconditionally and the editing
		// buttons only with permission.
		oTB.DisableItem(1090);
		#line 187 "SubArticleQuantityWindow.prg"
		oTB.DisableItem(1077);
		#line 188 "SubArticleQuantityWindow.prg"
		oTB.DisableItem(1078);
		#line 189 "SubArticleQuantityWindow.prg"
		oTB.DisableItem(1098);
		#line 190 "SubArticleQuantityWindow.prg"
		oTB.DisableItem(1213);
		#line 191 "SubArticleQuantityWindow.prg"
		oTB.DisableItem(1262);
	}
#line 197 "SubArticleQuantityWindow.prg"
	public override void FillData(DBItem oItem) {
		Article Article;
		bool Right;
		#line 198 "SubArticleQuantityWindow.prg"
		// The base call runs first and fills the list that the selection step below relies on.
		base.FillData(oItem);
		#line 200 "SubArticleQuantityWindow.prg"
		// With no article, only the base call runs and the toolbar keeps whatever state it had
		// before.
		if (VulcanRTFuncs.Functions.Empty(oItem)) {
		}
		else {
			#line 203 "SubArticleQuantityWindow.prg"
			Article = (Article)oItem;
			#line 204 "SubArticleQuantityWindow.prg"
			this.Caption = Language.GetLang("LANG_SUB_ARTICLES") + " - " + Article.ArticleNumber + ", " + Article.Name;
			#line 213 "SubArticleQuantityWindow.prg"
			// Permission level 2 on the loaded article's responsibility decides which editing
			// controls are enabled. Print (1090) is enabled either way.
			Right = this.Project.User.HasResponsibilityPermission(Article.Responsibility, 2);
			#line 219 "SubArticleQuantityWindow.prg"
			VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("EnableItem"), 1090);
			#line 220 "SubArticleQuantityWindow.prg"
			if (Right) {
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("EnableItem"), 1077);
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("EnableItem"), 1078);
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("EnableItem"), this.CopyDropDownMenuId);
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("EnableItem"), 1262);
				#line 226 "SubArticleQuantityWindow.prg"
				if (oBD!=null) {
					#line 228 "SubArticleQuantityWindow.prg"
					oBD.ShowSaveButton();
				}
			}
			else {
				#line 234 "SubArticleQuantityWindow.prg"
				// Without the right, 1077 and 1078 are disabled on the menu object while 1262 and
				// the copy button are disabled on the toolbar.
				oMenu.DisableItem(1077);
				oMenu.DisableItem(1078);
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("DisableItem"), 1262);
				VulcanRTFuncs.Functions.Send(ToolBar, new __Symbol("DisableItem"), this.CopyDropDownMenuId);
				#line 237 "SubArticleQuantityWindow.prg"
				if (oBD!=null) {
					#line 239 "SubArticleQuantityWindow.prg"
					oBD.HideSaveButton();
				}
			}
			#line 242 "SubArticleQuantityWindow.prg"
			// Selects the first row (index 1) so that a row is selected after loading whenever the
			// list is not empty.
			if (oListView.ItemCount > 0) {
				#line 243 "SubArticleQuantityWindow.prg"
				oListView.SelectItem(1, true);
			}
		}
	}
#line 246 "SubArticleQuantityWindow.prg"
	public override unsafe bool FillDataSavingFirst(Vulcan.__Usual xItem) {
		bool RetCode;
		uint i;
		Vulcan.__Array aOccurrences;
		uint nLength;
		int AskResult;
		ArticleOccurrence oOcc;
		AbstractRoomArticleOccurrence oRO;
		#line 248 "SubArticleQuantityWindow.prg"
		aOccurrences=this.OccurrenceObjects;
		nLength=VulcanRTFuncs.Functions.ALen(aOccurrences);
		#line 249 "SubArticleQuantityWindow.prg"
		// The user is asked at most once: the loop stops at the first occurrence that is changed,
		// new or deleted. A result of 1 saves first, 3 aborts with false and nothing loaded, and
		// any other result loads without saving.
		for (i=1; i<=nLength; i++) {
			oOcc = (ArticleOccurrence)Vulcan.__Usual.ToObject(aOccurrences.__GetElement((int)i - 1));
			#line 250 "SubArticleQuantityWindow.prg"
			if (oOcc.HasChanged || oOcc.IsNew || oOcc.IsDeleted) {
				#line 251 "SubArticleQuantityWindow.prg"
				AskResult=Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this);
				#line 252 "SubArticleQuantityWindow.prg"
				if (AskResult == 1) {
					#line 253 "SubArticleQuantityWindow.prg"
					this.Save();
				}
				else if (AskResult == 3) {
					#line 255 "SubArticleQuantityWindow.prg"
					RetCode = false;
					return RetCode;
				}
				break;
			}
		}
		#line 260 "SubArticleQuantityWindow.prg"
		this.Pointer = new Pointer(5);
		#line 262 "SubArticleQuantityWindow.prg"
		// Win32 LockWindowUpdate suspends drawing of the window while it is refilled; the call
		// with null below releases the lock.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
		#line 264 "SubArticleQuantityWindow.prg"
		// A number is taken as an article ID and loaded into a new Article. An Article is used as
		// is, and a room occurrence contributes its article if it has one. Any other value loads
		// nothing but still returns true.
		if (VulcanRTFuncs.Functions.IsNumeric(xItem)) {
			#line 265 "SubArticleQuantityWindow.prg"
			FillData(new Article((int)xItem, this.oProject));
		}
		else if (VulcanRTFuncs.Functions.IsObject(xItem) && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(xItem), "ARTICLE")) {
			#line 267 "SubArticleQuantityWindow.prg"
			FillData((DBItem)Vulcan.__Usual.ToObject(xItem));
		}
		else if (VulcanRTFuncs.Functions.IsObject(xItem) && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(xItem), "ABSTRACTROOMARTICLEOCCURRENCE")) {
			#line 270 "SubArticleQuantityWindow.prg"
			oRO = (AbstractRoomArticleOccurrence)Vulcan.__Usual.ToObject(xItem);
			#line 271 "SubArticleQuantityWindow.prg"
			if (VulcanRTFuncs.Functions.Empty(oRO.Article) == false) {
				#line 272 "SubArticleQuantityWindow.prg"
				FillData((DBItem)oRO.Article);
			}
		}
		#line 275 "SubArticleQuantityWindow.prg"
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		#line 276 "SubArticleQuantityWindow.prg"
		this.Pointer = new Pointer(6);
		#line 278 "SubArticleQuantityWindow.prg"
		RetCode = true;
		#line 279 "SubArticleQuantityWindow.prg"
		return RetCode;
	}
#line 282 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params Vulcan.__Usual[] uiParam ) {
		bool Saved;
		#line 283 "SubArticleQuantityWindow.prg"
		// The owner is notified only after the base save succeeds; a failed save returns false
		// without notifying.
		if (base.Save() == false) {
			#line 284 "SubArticleQuantityWindow.prg"
			Saved = false;
		}
		else {
			#line 286 "SubArticleQuantityWindow.prg"
			// The SUBARTICLECHANGED notification is sent only to an owner that has a NOTIFY
			// method, so any other owner is left alone.
			if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY")) {
				#line 287 "SubArticleQuantityWindow.prg"
				VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("SUBARTICLECHANGED"));
			}
			Saved = true;
		}
		return Saved;
	}
#line 229 "SubArticleQuantityWindow.prg"
	/// <summary>
	/// Holds the toolbar ID of the copy drop-down button from DrawToolbar; FillData enables or
	/// disables it together with the other editing buttons.
	/// </summary>
	int CopyDropDownMenuId {
		get;
		set;
	}
#line 291 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { "oME" })]
	public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] uiParam ) {
		Vulcan.__Usual oME = uiParam != null && uiParam.Length>0 ? uiParam[0] : default(Vulcan.__Usual);
		Vulcan.__Usual RetCode;
		#line 292 "SubArticleQuantityWindow.prg"
		// Only a _MENU argument is handled, and its Menu variable is what DoMenuInit inspects. Any
		// other argument is ignored and NIL is returned.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oME, "_MENU")) {
			#line 293 "SubArticleQuantityWindow.prg"
			DoMenuInit((_Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu")));
		}
		#line 294 "SubArticleQuantityWindow.prg"
		RetCode = Vulcan.__Usual._NIL;
		return RetCode;
	}
#line 297 "SubArticleQuantityWindow.prg"
	[ClipperCallingConvention(new string[] { "n", "p" })]
	public override Vulcan.__Usual Show(params Vulcan.__Usual[] uiParam ) {
		Vulcan.__Usual n = uiParam != null && uiParam.Length>0 ? uiParam[0] : default(Vulcan.__Usual);
		Vulcan.__Usual p = uiParam != null && uiParam.Length>1 ? uiParam[1] : default(Vulcan.__Usual);
		Vulcan.__Usual RetCode;
		#line 298 "SubArticleQuantityWindow.prg"
		base.Show(n, p);
		#line 299 "SubArticleQuantityWindow.prg"
		// Pane 1 is hidden and the remaining height is shared between panes 2 and 3. With a canvas
		// 600 high, pane 2 gets 600 - 40 - 30 = 530 and pane 3 gets 40.
		this.HidePane(1);
		#line 300 "SubArticleQuantityWindow.prg"
		this.SetPaneSize(new Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width"), VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Height") - 40 - 30), 2);
		#line 301 "SubArticleQuantityWindow.prg"
		this.SetPaneSize(new Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width"), 40), 3);
		#line 303 "SubArticleQuantityWindow.prg"
		RetCode = Vulcan.__Usual._NIL;
		return RetCode;
	}
	/// <summary>The sub-articles of an article occurrence for oListType: its menu (equipment group 3) and tool bar.</summary>
	public SubArticleQuantityWindow(__Usual oOwner, Project oProject, EquipmentListType oListType)
		: base(oOwner, new __Usual(oProject), true, __Usual._NIL, oListType) {
		// The menu is created and assigned to this.Menu before DrawToolbar, which stores the
		// toolbar on that menu.
		this.oMenu = new _Menu(new __Usual(oProject), 3);
		this.Menu = this.oMenu;
		DrawToolbar(this.oProject, this.oMenu);
		// The equipment list's context menu (DoMenuInit enables its items for the selection).
		this.oListView.ContextMenu = new SubArticleQuantityMenu(new __Usual(oProject), 3);
		// The sub-articles' columns: article number, name, quantity and whether it is counted per piece of the parent.
		this.oItemsListWindow.AddAccessColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", new __Symbol("ARTICLE"), new __Symbol("ARTICLENUMBER"), 12, "C", 1);
		// The article number and name columns read through each occurrence's ARTICLE access.
		// Quantity and the calculate flag are read directly from the occurrence.
		this.oItemsListWindow.AddAccessColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("ARTICLE"), new __Symbol("NAME"), 18, "C", 3);
		this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 5, "I", 3);
		this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY_CALCULATE"), new __Symbol("QUANTITYCALCULATESTRING"), 8, "C", 3);
		// Builds the list view only after all four columns are defined.
		this.BuildListView();
	}
}
