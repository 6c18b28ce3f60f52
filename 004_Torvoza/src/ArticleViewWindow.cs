/*
 * Runs the articles module: a window that holds the article level tree, the article list, the
 * occurrence and sub-article panes, and an optional IFC viewer and IFC data view. A selection in
 * the list comes in through SelectedObjectsChanged. That method calls ArticleChanged to refill the
 * lower panes and, when the viewer is shown, highlights room spaces, an occurrence's elements or
 * an article's representation GUID, as nIfcHighlightMode decides. Every highlight first goes
 * through _StartIfcHighlight, which needs an EDM query, opens the viewer when needed and records
 * the mode; IfcViewerReady replays that mode and the stored selection once the viewer reports
 * ready. Menu handlers create, reparent, combine, import and export articles, and several refill
 * the list through RefreshListView, which reruns the last search or reloads the selected tree
 * level. MenuInit enables menu items from the selection's count, editability, responsibility
 * permissions and function level.
 */
#pragma warning disable 1591

using global::System;
using global::System.Runtime.InteropServices;
using global::Vulcan;
using global::Vulcan.VO;
using global::Torvoza.Galtenix.Classes;
using global::Torvoza.Galtenix.ProjectLibrary;
using global::Torvoza.Galtenix.ProjectLibrary.IFC;
using global::Torvoza.Galtenix.GUI;
using global::Torvoza.Galtenix.ProjectLibrary.ArticleVisitor;
using OfferedArticleSpesificationWindow = global::Torvoza.Galtenix.OfferedArticleSpesificationWindow;
using EDMIConnection = global::Torvoza.Galtenix.Library.EDMIConnection;
using static global::Torvoza.Galtenix.Library.EDMIConnectionVO;
using Functions = global::VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleViewWindow : AbstractViewWindow
{
	protected ImageList oImages;
	/// <summary>
	/// Text of the last quick search; RefreshListView reruns it while the SEARCH tree item is
	/// selected and no advanced search is stored, and LevelItemChanged clears it when the tree
	/// leaves that item.
	/// </summary>
	protected string cLastSearchQuery;
	/// <summary>
	/// Last advanced search result; RefreshListView prefers it over cLastSearchQuery, and it is
	/// dropped to null when the tree leaves the SEARCH item.
	/// </summary>
	protected SearchViewWindowResult oLastAdvancedSearch;
	protected ArticleListWindow oListWindow;
	protected ArticleRoomOccurrenceListWindow oOccurrenceWindow;
	protected SubArticleQuantityWindow oSubArticleWindow;
	/// <summary>
	/// Whether the occurrence pane is shown; flipped only by SwitchArticleOccurrence, and read by
	/// ArticleChanged (whether to feed the pane) and OnTabKey (where Tab goes next).
	/// </summary>
	protected bool lShowOccurrences;
	/// <summary>
	/// Whether the sub-article pane is shown; flipped only by SwitchSubArticle, and read by
	/// ArticleChanged and OnTabKey just like lShowOccurrences.
	/// </summary>
	protected bool lShowSubArticles;
	protected bool lIfcDrag;
	/// <summary>
	/// ID of the last level item handed to LevelItemChanged; IfcImport refuses to run while it is
	/// still empty, so an import needs a level chosen first.
	/// </summary>
	protected int nCurrentLevel;
	protected RoomManager oRoomManager;
	protected ArticleManager oArticleManager;
	protected SearchSingleLineEdit oSLE;
	/// <summary>
	/// Pane numbers for the sub-article and occurrence windows, set to 8 and 5 in the constructor;
	/// the Switch methods show and hide these panes by number.
	/// </summary>
	protected int nSubarticlePane;
	protected int nOccPane;
	/// <summary>
	/// Drop-down menu of tool bar button 0x42A; MenuInit recognises it by comparing references, not
	/// by class.
	/// </summary>
	private _Menu oNewArticleToolbarSubMenu;
	/// <summary>
	/// Current highlight mode: one of the three IFC_VIEW_MODE_ values, or "" before any highlight
	/// has started; SwitchIfcViewer treats "" as the cue to start in ROOMS mode.
	/// </summary>
	protected string nIfcHighlightMode;

	/// <summary>
	/// The three mode names are instance fields filled in the constructor ("ARTICLE", "ROOMS",
	/// "ROOM_DETAIL") and are compared as strings with nIfcHighlightMode.
	/// </summary>
	protected string IFC_VIEW_MODE_ARTICLE;

	protected string IFC_VIEW_MODE_ROOMS;

	protected string IFC_VIEW_MODE_ROOM_DETAIL;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void _HidePanes(params __Usual[] a)
	{
		// Hides panes 4 to 9, which leaves only the top row; Show calls this and then switches the
		// occurrence and sub-article panes back on.
		this.HidePane(4);
		this.HidePane(5);
		this.HidePane(6);
		this.HidePane(7);
		this.HidePane(8);
		this.HidePane(9);
	}

	public virtual void IFCHighlightArticleDetails()
	{
		// Switches to ARTICLE mode and then replays the list's current selection with no IFC
		// objects, so SelectedObjectsChanged looks up the representation GUID and zooms to it.
		if (!this._StartIfcHighlight(this.IFC_VIEW_MODE_ARTICLE))
		{
			return;
		}
		// The empty second array means nothing is passed through directly; in ARTICLE mode
		// SelectedObjectsChanged computes the GUID itself.
		this.SelectedObjectsChanged(this.oListWindow.GetSelectedDBRecords(), new __Array(new __Usual[0]), this, System.Drawing.Color.Empty);
	}

	/// <summary>
	/// Gate for every highlight: returns false without an EDM query or when the viewer can't be
	/// opened, and otherwise records nMode. The viewer's view changes only when the mode changes.
	/// Trace with the viewer hidden and mode "": calling with ARTICLE runs SwitchIfcViewer, which
	/// starts ROOMS (SetView("SPACES")). Back here ARTICLE differs from ROOMS, so SetView("") runs
	/// and the mode becomes ARTICLE.
	/// </summary>
	public virtual bool _StartIfcHighlight(string nMode)
	{
		if (Functions.Empty(this.oProject.EDM.Query))
		{
			return false;
		}
		// With the viewer hidden, SwitchIfcViewer is called to show it; if that fails, no
		// highlight starts.
		if (!this.lShowIFcViewer && !this.SwitchIfcViewer())
		{
			return false;
		}
		// Moving into ROOM_DETAIL calls neither SetView branch, so the viewer keeps the view it
		// already has; only ARTICLE and ROOMS set one.
		if (!string.Equals(nMode, this.nIfcHighlightMode))
		{
			if (string.Equals(nMode, this.IFC_VIEW_MODE_ARTICLE))
			{
				this.oIfcViewer.SetView("");
			}
			else if (!string.Equals(nMode, this.IFC_VIEW_MODE_ROOM_DETAIL) && string.Equals(nMode, this.IFC_VIEW_MODE_ROOMS))
			{
				this.oIfcViewer.SetView("SPACES");
			}
		}
		// Recorded even when nothing changed, so calling again with the same mode costs only the
		// two checks above.
		this.nIfcHighlightMode = nMode;
		return true;
	}

	/// <summary>
	/// After the base class toggles the viewer, a viewer that is now shown gets an IfcViewerReady
	/// subscription. When no mode has been chosen yet, ROOMS mode starts, and its result becomes
	/// the return value.
	/// </summary>
	public override bool SwitchIfcViewer()
	{
		if (base.SwitchIfcViewer())
		{
			if (this.lShowIFcViewer)
			{
				// This subscribes every time the viewer is switched on, not only the first time.
				this.oIfcViewer.SubscribeViewerReady(new IfcViewerReady(this.IfcViewerReady));
			}
			if (this.lShowIFcViewer && Functions.Empty(this.nIfcHighlightMode))
			{
				return this._StartIfcHighlight(this.IFC_VIEW_MODE_ROOMS);
			}
			return true;
		}
		return false;
	}

	public virtual void AddToRoom(EquipmentListType oListType)
	{
		// Lets the user pick rooms. The SQL filter limits them to rooms with a room_equipment_type
		// row for this list type (bound to the ? from oListType.Id) whose type is not 2.
		RoomChooseDialog roomChooseDialog = new RoomChooseDialog(this, this.oProject, true, "(SELECT room_id from room_equipment_type WHERE room_id = r.id AND type <> 2 AND equipment_list_type_id = ? LIMIT 1) is not null", false, new __Array(new __Usual[] { oListType.Id }));
		roomChooseDialog.Show(new __Usual[] { 3 });
		// Only a dialog Result of 1 adds anything; any other result leaves the method with no
		// change.
		if (roomChooseDialog.Result == 1)
		{
			__Array arrayGUIItemsSelected = roomChooseDialog.ChoosenItems;
			__Array arrayDbRecordsSelected = this.oListWindow.GetSelectedDBRecords();
			// Each selected article is paired with each chosen room. For example, 3 articles and 4
			// rooms give a progress range of 0 to 12, and lCount moves the bar from 1 to 12. The
			// checked product throws OverflowException instead of wrapping.
			uint lANumber = Functions.ALen(arrayDbRecordsSelected);
			uint lBNumber = Functions.ALen(arrayGUIItemsSelected);
			uint lCount = 1;
			ProgressBarDialog ProgressBar = new ProgressBarDialog(this)
			{
				Range = new Range(0, checked(lANumber * lBNumber)),
				Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADDING")
			};
			ProgressBar.Show(new __Usual[] { 3 });
			// Hands control to ApplicationExec once, after the progress dialog is shown and before
			// the long loop starts.
			VulcanVOGUIClasses.Functions.ApplicationExec(new __Usual[] { 1 });
			for (uint i = 1; i <= lANumber; i = checked(i + 1))
			{
				Article oArticle = (Article) __Usual.ToObject(arrayDbRecordsSelected.__GetElement(checked((int) i - 1)));
				// An article whose responsibility lacks permission level 2 is reported and skipped
				// for every room. Its pairs never advance lCount, so the bar then stops short of
				// its range.
				if (!this.oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2))
				{
					Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"), Library.Functions.StringMerge(Torvoza.Galtenix.Language.Language.GetLang("LANG_COULD_NOT_ADD_ARTICLE_OCCURRENCE"), oArticle.ArticleNumber), this);
					continue;
				}
				for (uint j = 1; j <= lBNumber; j = checked(j + 1))
				{
					Room oRoom = (Room) __Usual.ToObject(arrayGUIItemsSelected.__GetElement(checked((int) j - 1)));
					ProgressBar.AppendProgress(oRoom.RoomFunctionNumber + "-" + oRoom.Name);
					// Each article-room pair gets a new occurrence with quantity 1, saved at once;
					// nothing here checks whether the room already has that article.
					RoomArticleOccurrence oRAO = (RoomArticleOccurrence) oRoom.CreateOccurrence(oArticle, oRoom, oListType);
					oRAO.Quantity = 1;
					oRAO.Save();
					uint position = lCount;
					lCount = checked(lCount + 1);
					ProgressBar.Position = position;
				}
			}
			ProgressBar.EndDialog(new __Usual[] { 1 });
			// After all saves the occurrence pane and the selected list rows are refreshed, so
			// they show the new occurrences.
			this.oOccurrenceWindow.RefreshListView();
			this.UpdateSelectedArticles();
		}
	}

	/// <summary>
	/// Refreshes the lower panes for one record. The occurrence pane is fed only when it is shown
	/// and a record is given; otherwise three status bar fields are blanked. Sub-articles are
	/// filled only for real Article records, so an IFC element type leaves that pane as it was.
	/// </summary>
	public virtual void ArticleChanged(DBRecord oArticle)
	{
		if (this.lShowOccurrences && !Functions.Empty(oArticle))
		{
			// The purchase-info filter is copied from the list each time, before the article is
			// handed to the occurrence pane.
			this.oOccurrenceWindow.lFilterPurchaseData = this.oListWindow.lAddPurchaseInfo;
			this.oOccurrenceWindow.Article = oArticle;
		}
		else
		{
			Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "", new __Symbol("NOOCCURRENCE") });
			Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "", new __Symbol("NONET") });
			Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "", new __Symbol("NOGROSS") });
		}
		if (this.lShowSubArticles)
		{
			if (Functions.IsInstanceOfUsual(new __Usual(oArticle), "ARTICLE"))
			{
				this.oSubArticleWindow.FillDataSavingFirst(new __Usual((Article) oArticle));
			}
		}
		else if (!Functions.Empty(this.StatusBar))
		{
			// With the sub-article pane hidden, its status bar count is blanked, but only when a
			// status bar exists.
			Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[] { "", new __Symbol("NOSUBARTICLES") });
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "n", "k" })]
	public override unsafe __Usual Show(params __Usual[] a)
	{
		// Reads the Clipper-style arguments by position; a missing argument stays NIL and is
		// passed on as NIL.
		__Usual n = default(__Usual);
		__Usual k = default(__Usual);
		if (a != null && a.Length > 0)
		{
			n = a[0];
			if (a.Length > 1)
			{
				k = a[1];
			}
		}
		base.Show(n, k);
		// LockWindowUpdate stops drawing in the window while panes are hidden and switched, and
		// the call with null releases it. Without it each pane change would be drawn on its own.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
		this._HidePanes();
		// After construction both flags keep their default false, so these two toggles switch the
		// sub-article and occurrence panes on and sync their tool bar and menu checks.
		this.SwitchSubArticle();
		this.SwitchArticleOccurrence();
		this.oTreeLevelWindow.SetFocus();
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		return __Usual._NIL;
	}

	public virtual void ChangeSelectionTo(Article oArticle)
	{
		this.oListWindow.ChangeSelectionTo(oArticle);
	}

	/// <summary>
	/// Runs when the viewer reports ready. The mode is cleared before restarting, so
	/// _StartIfcHighlight sees a change and applies SetView to the new viewer. The stored selection
	/// is then replayed onto it.
	/// </summary>
	private void IfcViewerReady()
	{
		string text = this.nIfcHighlightMode;
		this.nIfcHighlightMode = "";
		this._StartIfcHighlight(text);
		this.SelectedObjectsChanged(this.aObjectsSelected, this.aIfcSelectedObjects, this, System.Drawing.Color.Empty);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuNewArticle(params __Usual[] a)
	{
		Article oArticle;
		Article oArticleSelected = this.oListWindow.GetSelectedArticle();
		// The new article goes on the selected article's function level, or on the tree's selected
		// level when no article is selected. An empty result from NewArticle ends the method.
		__Array artArticleWindow = this.oArticleManager.NewArticle(Functions.Empty(oArticleSelected) ? this.oTreeLevelWindow.GetSelectedLevelID() : oArticleSelected.ArticleFuncLevel, this.oListWindow);
		if (Functions.Empty(artArticleWindow))
		{
			return;
		}
		// NewArticle returns a pair: element 0 is the article, element 1 its editing window.
		oArticle = (Article) __Usual.ToObject(artArticleWindow.__GetElement(0));
		Window oArticleWindow = (Window) __Usual.ToObject(artArticleWindow.__GetElement(1));
		if (!Functions.Empty(oArticle))
		{
			this.oListWindow.Add(oArticle);
		}
		// The editing window gets focus even when element 0 held no article.
		oArticleWindow.SetFocus();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuNewChildArticle(params __Usual[] a)
	{
		Article oParentArticle = this.oListWindow.GetSelectedArticle();
		// Needs a selected article to act as parent; without one nothing is created.
		if (Functions.Empty(oParentArticle))
		{
			return;
		}
		Article oArticle = new Article(0, this.oProject);
		// The child starts as a copy of the parent's core data and is linked to the parent. It is
		// added to the list and opened only after its first Save succeeds.
		oParentArticle.CopyCoreDataTo(oArticle);
		oArticle.ParentArticle = oParentArticle;
		if (oArticle.Save())
		{
			this.oListWindow.Add(oArticle);
			this.oArticleManager.OpenArticle(oArticle, this.oListWindow);
		}
	}

	public override void SelectedObjectsChanged(__Array aObjectsSelected, __Array aIfcObjectsSelected, object oSource, System.Drawing.Color oSelectionColor)
	{
		// The base class always gets Color.Empty, whatever colour the caller passed.
		base.SelectedObjectsChanged(aObjectsSelected, aIfcObjectsSelected, oSource, System.Drawing.Color.Empty);
		// Only the first element's type is checked: an Article or IfcElementType there makes it
		// the record for the lower panes.
		if (Functions.ALen(aObjectsSelected) != 0 && (Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(0), "ARTICLE") || Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(0), "IFCELEMENTTYPE")))
		{
			this.ArticleChanged((DBRecord) __Usual.ToObject(aObjectsSelected.__GetElement(0)));
		}
		if (this.lShowIFcViewer && Functions.ALen(aObjectsSelected) != 0 && (Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(0), "ARTICLE") || Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(0), "IFCELEMENTTYPE")))
		{
			// Selecting an article in ROOM_DETAIL mode falls back to ROOMS mode, so the room view
			// is restored before the spaces are highlighted.
			if (this.nIfcHighlightMode == this.IFC_VIEW_MODE_ROOM_DETAIL)
			{
				this._StartIfcHighlight(this.IFC_VIEW_MODE_ROOMS);
			}
			// ROOMS mode highlights the IFC spaces of every room where any selected article or
			// type has a planned occurrence.
			if (this.nIfcHighlightMode == this.IFC_VIEW_MODE_ROOMS)
			{
				__Array arrayIfcSpaces = this._GetSpaceOccurrences(aObjectsSelected);
				this.oIfcViewer.HighlightObjects(arrayIfcSpaces);
				return;
			}
			// ARTICLE mode shows only the first record's representation GUID and zooms to it. With
			// a mode of "" none of these branches runs and the viewer is left unchanged.
			if (this.nIfcHighlightMode == this.IFC_VIEW_MODE_ARTICLE)
			{
				string Guid = "";
				if (Functions.ALen(aObjectsSelected) != 0)
				{
					// This lookup calls _StartIfcHighlight(ARTICLE) again, which passes at once
					// because the mode is already ARTICLE.
					Guid = this._GetGuidForInstanceRepresentation(__Usual.ToObject(aObjectsSelected.__GetElement(0)));
				}
				this.oIfcViewer.ShowOnlyGuids(new string[] { Guid });
				this.oIfcViewer.Zoom(Guid);
				return;
			}
		}
		else if (this.lShowIFcViewer)
		{
			// When the first element is a room occurrence, a highlight list is built from every
			// IFC room occurrence in the selection; elements of any other type are skipped.
			if (Functions.ALen(aObjectsSelected) != 0 && Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(0), "IFCROOMARTICLEOCCURRENCE"))
			{
				__Array arrayGuids = new __Array(new __Usual[0]);
				uint nCount = Functions.ALen(aObjectsSelected);
				for (uint i = 1; i <= nCount; i = checked(i + 1))
				{
					if (Functions.IsInstanceOfUsual(aObjectsSelected.__GetElement(checked((int) i - 1)), "IFCROOMARTICLEOCCURRENCE"))
					{
						IfcRoomArticleOccurrence oOccurrence = (IfcRoomArticleOccurrence) __Usual.ToObject(aObjectsSelected.__GetElement(checked((int) i - 1)));
						// In ROOM_DETAIL mode an occurrence with IFC elements adds those elements.
						// Otherwise, or when it has none, its room's IfcSpace is added, but only
						// for a Room that has a space.
						if (this.nIfcHighlightMode == this.IFC_VIEW_MODE_ROOM_DETAIL && !Functions.Empty(oOccurrence.IfcElements))
						{
							Library.Functions.AAppend(arrayGuids, oOccurrence.IfcElements);
						}
						else if (Functions.IsInstanceOfUsual(new __Usual(oOccurrence.Room), "ROOM"))
						{
							Room oRoom = (Room) oOccurrence.Room;
							IfcSpace oSpace = oRoom.IfcSpace;
							if (!Functions.Empty(oSpace))
							{
								Functions.AAdd(arrayGuids, oSpace);
							}
						}
					}
				}
				this.oIfcViewer.HighlightObjects(arrayGuids);
				return;
			}
			// Any other selection passes the caller's own IFC objects straight to the viewer.
			this.oIfcViewer.HighlightObjects(aIfcObjectsSelected);
		}
	}

	public virtual void ArticleMenuBecomeChildOfArticle()
	{
		// Reparents every selected article under one chosen article. All checks run before any
		// save, so a refusal leaves every article unchanged. With an empty selection the chooser
		// still opens, both checks pass and only the list refresh runs.
		__Array aArticles = this.oListWindow.GetSelectedArticles();
		int nArticles = checked((int) Functions.ALen(aArticles));
		ArticleChooseDialog oChooseDialog = new ArticleChooseDialog(this, this.oProject, false, "");
		oChooseDialog.Show(new __Usual[] { 3 });
		if (oChooseDialog.Result != 1)
		{
			return;
		}
		Article oChoosenArticle = (Article) oChooseDialog.ChoosenItem;
		if (Functions.Empty(oChoosenArticle))
		{
			return;
		}
		int i;
		for (i = 1; i <= nArticles; i = checked(i + 1))
		{
			Article oArticle = (Article) __Usual.ToObject(aArticles.__GetElement(checked(i - 1)));
			// First pass: the chosen article can't be among the selected ones, since that would
			// make an article its own parent.
			if (oArticle.ID == oChoosenArticle.ID)
			{
				ShowError(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_CAN_NOT_BE_A_PARENT_OF_ITSELF"), (object) oArticle.ArticleNumber));
				return;
			}
		}

		for (i = 1; i <= nArticles; i = checked(i + 1))
		{
			Article oArticle = (Article) __Usual.ToObject(aArticles.__GetElement(checked(i - 1)));
			// Second pass: refuses when IsDescendant reports the chosen article for any selected
			// article, which keeps the parent chain free of loops.
			if (oArticle.IsDescendant(oChoosenArticle))
			{
				ShowError(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_A_CHILD_OR_DESCENDANT_ARTICLE_CAN_NOT_BE_A_PARENT_ARTICLE"), (object) oChoosenArticle.ArticleNumber,
					(object) oArticle.ArticleNumber));
				return;
			}
		}
		for (i = 1; i <= nArticles; i = checked(i + 1))
		{
			Article oArticle = (Article) __Usual.ToObject(aArticles.__GetElement(checked(i - 1)));
			// An existing parent is cleared and saved first. If that save fails, the list is
			// reloaded from the selected level and the method stops; articles handled earlier in
			// the loop keep their new parent.
			if (!Functions.Empty(oArticle.ParentArticle))
			{
				oArticle.ParentArticle = null;
				if (!oArticle.Save())
				{
					this.oListWindow.FillFromArticleLevel((ArticleLevel) this.oTreeLevelWindow.GetSelectedLevelItem());
					return;
				}
			}
			oArticle.ParentArticle = oChoosenArticle;
			// The child takes the new parent's function level. The result of this Save is not
			// checked, and the refresh still runs.
			oArticle.ArticleFuncLevel = oChoosenArticle.ArticleFuncLevel;
			oArticle.Save();
		}
		this.RefreshListView();
		// The refusals' WPF message boxes are in a local function: Mono compiles a method whole and has no WPF, so WPF
		// named in the method itself stopped it before it ran.
		void ShowError(string cText)
		{
			System.Windows.MessageBox.Show(cText, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
		}
	}

	public virtual void ArticleMenuBecomeParentArticle()
	{
		// Clears the parent of every selected article that has one. An empty selection returns
		// before anything is touched.
		__Array aArticles = this.oListWindow.GetSelectedArticles();
		if (Functions.Empty(aArticles))
		{
			return;
		}
		int nArticles = checked((int) Functions.ALen(aArticles));
		int i;
		for (i = 1; i <= nArticles; i = checked(i + 1))
		{
			Article oArticle = (Article) __Usual.ToObject(aArticles.__GetElement(checked(i - 1)));
			if (Functions.Empty(oArticle.ParentArticle))
			{
				continue;
			}
			oArticle.ParentArticle = null;
			// A failed save reloads the list from the selected tree level and stops. Articles
			// handled before it stay detached, and the ones after it are not touched.
			if (!oArticle.Save())
			{
				this.oListWindow.FillFromArticleLevel((ArticleLevel) this.oTreeLevelWindow.GetSelectedLevelItem());
				return;
			}
		}
		this.RefreshListView();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuOpenArticle(params __Usual[] a)
	{
		Article oArticle = this.oListWindow.GetSelectedArticle();
		if (!Functions.Empty(oArticle))
		{
			// Articles tied to an offered article open read-only in the specification window,
			// built with the NOPRICE symbol; all others open in the normal article editor.
			if (Functions.Empty(oArticle.OfferedArticle))
			{
				this.oArticleManager.OpenArticle(oArticle, this.oListWindow);
			}
			else
			{
				OfferedArticleSpesificationWindow fr = new OfferedArticleSpesificationWindow(this.oProject.ShellWindow, this.oProject, this.oListWindow, new __Symbol("NOPRICE"));
				fr.SetReadOnly(true);
				fr.Load(oArticle.OfferedArticle, false, true);
				fr.Show();
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
	public virtual __Usual OnKey(params __Usual[] a)
	{
		// Only the second argument, the key code, is read; the control argument is ignored.
		__Usual wKeyCode = default(__Usual);
		if (a != null && a.Length > 1)
		{
			wKeyCode = a[1];
		}
		// 114 is the Windows virtual-key code of F3. It moves focus to the quick search field and
		// selects its whole text, because Selection(0, -1) covers the field from start to end.
		if (wKeyCode == (__Usual) 114u)
		{
			this.oSLE.SetFocus();
			this.oSLE.Selection = new Selection(0, -1);
		}
		return __Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ArticleMenuShowArticleLogWindow(params __Usual[] a)
	{
		// Passes the selected article as it is, even when nothing is selected.
		this.oArticleManager.ShowArticleLog(this.oListWindow.GetSelectedArticle());
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void CombineArticles(params __Usual[] a)
	{
		Article oArticleFrom = this.oListWindow.GetSelectedArticle();
		if (!Functions.Empty(oArticleFrom))
		{
			// Shows a chooser limited by "article_permission <= 2". The target must be a different
			// article; choosing the source itself does nothing.
			ArticleChooseDialog oChooseDialog = new ArticleChooseDialog(this.oProject.ShellWindow, this.oProject, false, "article_permission <= 2");
			oChooseDialog.Show(new __Usual[] { 3 });
			if (oChooseDialog.Result == 1)
			{
				Article oArticleTo = (Article) oChooseDialog.ChoosenItem;
				if (!Functions.Empty(oArticleTo) && oArticleTo.ID != oArticleFrom.ID)
				{
					// The merge itself is done by the database function combine_article(from, to),
					// and the query is closed as soon as it has run.
					SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT combine_article(?,?)", new __Array(new __Usual[] { oArticleFrom.ID, oArticleTo.ID }), false, false);
					oQuery.Close();
					this.ArticleChanged(oArticleFrom);
					// the combined article is gone: the list is filled again without it
					this.RefreshListView();
				}
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void ReconnectIfc(params __Usual[] a)
	{
		ArticleViewWindow SELF = this;
		// Acts as a toggle: it connects when the IFC data view is off and disconnects when it is
		// on.
		SELF.ConnectAndShowIfcData(!SELF.ShowIfcDataView);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void OpenStdRoomOccurrenceListWindow(params __Usual[] a)
	{
		// Opens a separate window, owned by this window's owner and centred, listing the selected
		// article's standard-room occurrences, found by its ID.
		ArticleStdRoomOccurrenceListWindow oListWindow;
		Article oArticle = this.oListWindow.GetSelectedArticle();
		if (Functions.Empty(oArticle))
		{
			return;
		}
		oListWindow = new ArticleStdRoomOccurrenceListWindow(this.Owner, new __Usual(this.oProject));
		Library.Functions.CenterWin(oListWindow);
		oListWindow.FillListViewFromID(oArticle.ID);
		oListWindow.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_STD_OCCURENCES") + ", " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE") + ": " + this.oListWindow.GetSelectedArticle().ArticleNumber;
		oListWindow.Show();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void IfcExport(params __Usual[] a)
	{
		SaveAsDialog oDialog = new SaveAsDialog(this, "");
		// The first filter is IFC STEP; the export's last argument is true for any filter index
		// other than 1.
		oDialog.DefExt = "IFC";
		oDialog.SetFilter(
			new __Array(new __Usual[]
			{
				"*.ifc",
				"*.XML;*.IFCXML"
			}),
			new __Array(new __Usual[]
			{
				"IFC STEP P21",
				"IFC XML",
				"IFC XML"
			}),
			1);
		if (oDialog.Show())
		{
			// Pointer(5) is set before the export and Pointer(6) after it, as in the other long
			// steps here.
			this.Pointer = new Pointer(5);
			IfcArticleWriter action = new IfcArticleWriter(this.oProject);
			action.ExportArticles(this.oListWindow.GetSelectedArticles(), (string) oDialog.FileName, oDialog.FilterIndex != 1);
			this.Pointer = new Pointer(6);
		}
	}

	public virtual void DecideMenu(TreeViewItem oTVI)
	{
		// Item 0x42A, the button that carries the new-article drop-down, is enabled on the tool
		// bar and in the menu only for a tree item without children that is neither the NULL nor
		// the SEARCH item. Every other selection disables it.
		if (__Usual.__InexactEquals(oTVI.FirstChild, __Usual._NIL) && oTVI.NameSym != (__Usual) new __Symbol("NULL") && oTVI.NameSym != (__Usual) new __Symbol("SEARCH"))
		{
			Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[] { 0x42A });
			Functions.__InternalSend(this.Menu, "EnableItem", new __Usual[] { 0x42A });
			return;
		}
		Functions.__InternalSend(this.ToolBar, "DisableItem", new __Usual[] { 0x42A });
		Functions.__InternalSend(this.Menu, "DisableItem", new __Usual[] { 0x42A });
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		// Clears the owner's ArticleViewIsActive flag when there is an owner. The method always
		// returns true, so closing is never refused here.
		if (!Functions.Empty(this.Owner))
		{
			Functions.IVarPut(__Usual.ToObject(this.Owner), "ArticleViewIsActive", false);
		}
		return true;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void Delete(params __Usual[] a)
	{
		this.oListWindow.Delete();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void EditRFP(params __Usual[] a)
	{
		// Works on the room selected in the occurrence pane; with no room selected nothing opens.
		AbstractRoom oRoom = this.oOccurrenceWindow.GetSelectedRoom();
		if (!Functions.Empty(oRoom))
		{
			this.oRoomManager.EditRFP(oRoom, this.oOccurrenceWindow, false);
		}
	}

	public override bool SwitchIfcDataView()
	{
		// When the base class has toggled the data view, the occurrence pane toggles its IFC view
		// too. Turning the view on refills the panes for the selected record.
		if (base.SwitchIfcDataView())
		{
			this.oOccurrenceWindow.ToggleIfcView();
			if (this.lShowIfcDataView)
			{
				this.ArticleChanged(this.oListWindow.GetSelectedDBRecord());
			}
			// Tool bar item 0x55A is shown pressed exactly while an EDM connection exists,
			// whatever the toggle was.
			if (Functions.Empty(this.oProject.EDM))
			{
				Functions.__InternalSend(this.ToolBar, "UnPressItem", new __Usual[] { 0x55A });
			}
			else
			{
				Functions.__InternalSend(this.ToolBar, "PressItem", new __Usual[] { 0x55A });
			}
			return true;
		}
		return false;
	}

	public virtual void IFCHighlightArticleSpaceOccurrences()
	{
		// Same replay as IFCHighlightArticleDetails, but in ROOMS mode, so the selected articles'
		// room spaces are highlighted.
		if (!this._StartIfcHighlight(this.IFC_VIEW_MODE_ROOMS))
		{
			return;
		}
		this.SelectedObjectsChanged(this.oListWindow.GetSelectedDBRecords(), new __Array(new __Usual[0]), this, System.Drawing.Color.Empty);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void SwitchSubArticle(params __Usual[] a)
	{
		// Toggles the sub-article pane and keeps item 0x448 in step on the tool bar, the window
		// menu and the list's context menu. Switching on also fills the pane for the selected
		// article; switching off only hides it.
		if (this.lShowSubArticles)
		{
			this.lShowSubArticles = false;
			Functions.__InternalSend(this.ToolBar, "UnClickItem", new __Usual[] { 0x448 });
			Functions.__InternalSend(this.Menu, "UnCheckItem", new __Usual[] { 0x448 });
			Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "UnCheckItem", new __Usual[] { 0x448 });
			this.HidePane(this.nSubarticlePane);
			return;
		}
		this.lShowSubArticles = true;
		Functions.__InternalSend(this.ToolBar, "ClickItem", new __Usual[] { 0x448 });
		Functions.__InternalSend(this.Menu, "CheckItem", new __Usual[] { 0x448 });
		Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "CheckItem", new __Usual[] { 0x448 });
		this.ShowPane(this.nSubarticlePane);
		this.ArticleChanged(this.oListWindow.GetSelectedArticle());
	}

	public virtual void IfcHighlightEquipmentInRoom(__Array aOccurrences)
	{
		// Only the first occurrence counts, and only when its room is a Room with an IFC space. In
		// that case ROOM_DETAIL mode starts, the viewer zooms and clips to the space, and the
		// occurrence's own elements are highlighted.
		if (Functions.ALen(aOccurrences) != 0 && Functions.IsInstanceOfUsual(aOccurrences.__GetElement(0), "IFCROOMARTICLEOCCURRENCE"))
		{
			IfcRoomArticleOccurrence oOccurrenceSelected = (IfcRoomArticleOccurrence) __Usual.ToObject(aOccurrences.__GetElement(0));
			if (Functions.IsInstanceOfUsual(new __Usual(oOccurrenceSelected.Room), "ROOM"))
			{
				Room oRoom = (Room) oOccurrenceSelected.Room;
				IfcSpace oSpace = oRoom.IfcSpace;
				if (!Functions.Empty(oSpace) && this._StartIfcHighlight(this.IFC_VIEW_MODE_ROOM_DETAIL))
				{
					this.oIfcViewer.ZoomDetailsAndClip(oSpace.GUID, false);
					this.oIfcViewer.HighlightObjects(oOccurrenceSelected.IfcElements);
				}
			}
		}
	}

	public virtual void IfcImportMenu()
	{
		OpenDialog oDialog = new IfcOpenDialog(this);
		oDialog.Show();
		// An empty FileName means the dialog was cancelled, so nothing is imported.
		if (Functions.Empty(oDialog.FileName))
		{
			return;
		}
		__Array aFilePaths;
		// FileName is either one path or an array of paths; a single path is wrapped, so IfcImport
		// always gets an array.
		if (Functions.IsString(oDialog.FileName))
		{
			aFilePaths = new __Array(new __Usual[] { oDialog.FileName });
		}
		else
		{
			aFilePaths = (__Array) oDialog.FileName;
		}
		this.IfcImport(aFilePaths);
	}

	public virtual void IfcImport(__Array aFilePaths)
	{
		ArticleManager oManager = (ArticleManager) this.oProject.ArticleManager;
		// Import needs a level chosen in the tree; the imported articles go on nCurrentLevel.
		// Afterwards the list is reloaded through LevelItemChanged with no tree items, which skips
		// the menu and search handling there.
		if (!Functions.Empty(this.nCurrentLevel))
		{
			IfcArticleReader action = new IfcArticleReader(new __Usual(this.oProject));
			action.ImportArticles(this.nCurrentLevel, aFilePaths, this, oManager.BudgetGroups, this.oProject.ArticleResponsibility);
			this.LevelItemChanged(this.oTreeLevelWindow.GetSelectedLevelItem(), null, null);
		}
	}

	public virtual void IfcLevelChanged(__Symbol sType, string cType)
	{
		// Acts only in the IFC data view. The IFC_ARTICLES_IN_IFC_ALL symbol leaves the list items
		// as they were. Any other symbol loads the element types of cType, or just logs "unknown
		// type" when cType is empty.
		if (this.lShowIfcDataView)
		{
			this.oListWindow.ShowExtraCols(false);
			this.Pointer = new Pointer(5);
			IfcArticleReader action = new IfcArticleReader(new __Usual(this.oProject));
			if (sType != new __Symbol("IFC_ARTICLES_IN_IFC_ALL"))
			{
				if (!Functions.Empty(cType))
				{
					this.oListWindow.Items = action.GetAllIfcElementType(cType);
				}
				else
				{
					Library.Functions.DebugOutput(new __Usual[] { "unknown type", sType });
				}
			}
			// The status bar shows the list's item count after the load, so with the ALL symbol it
			// shows the count of the items already listed.
			Functions.__InternalSend(this.StatusBar, "SetText", new __Usual[]
			{
				Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT_ARTICLES") + " " + Functions.AsString(this.oListWindow.ListView.ItemCount),
				new __Symbol("NOARTICLES")
			});
			this.Pointer = new Pointer(6);
		}
	}

	private void ConnectAndShowIfcData(bool lConnect)
	{
		// A connection manager is built on the project's existing connection, for connecting and
		// disconnecting alike.
		EDMConnectionManager oConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(this.oProject);
		if (lConnect)
		{
			if (Functions.Empty(this.oProject.EDM))
			{
				this.oPointer = new Pointer(5);
				bool lSuccess = false;
				try
				{
					// The pointer is reset on both the success and the error path.
					lSuccess = oConnectionManager.Reconnect();
					this.oPointer = new Pointer(6);
				}
				catch (ApplicationException ex)
				{
					this.oPointer = new Pointer(6);
					// Only exactly EdmException or EdmManagerException, not subclasses, count as a
					// failed reconnect. Any other ApplicationException is thrown on after the
					// pointer reset.
					if (ex.GetType() == typeof(Torvoza.Galtenix.Library.EdmException) || ex.GetType() == typeof(EdmManagerException))
					{
						lSuccess = false;
					}
					else
					{
						throw;
					}
				}
				// When the reconnect fails, the project window's IFC login is opened.
				if (!lSuccess)
				{
					((ProjectWindow) this.oProject.ShellWindow).IfcLogin();
				}
			}
			else
			{
				// With a connection already open, NotifyIfcConnect runs instead of a reconnect.
				this.NotifyIfcConnect();
			}
		}
		else
		{
			oConnectionManager.Disconnect();
		}
	}

	public override void LevelItemChanged(LevelItem oLI, TreeViewItem oOldItem, TreeViewItem oNewItem)
	{
		// Pointer(5) is set on entry and Pointer(6) on each of the two exits.
		this.Pointer = new Pointer(5);
		if (!Functions.Empty(oNewItem))
		{
			this.DecideMenu(oNewItem);
			// Selecting the SEARCH item keeps the search results in the list and skips the level
			// reload.
			if (oNewItem.NameSym == (__Usual) new __Symbol("SEARCH"))
			{
				this.Pointer = new Pointer(6);
				return;
			}
		}
		// Leaving the SEARCH item removes it from the tree and forgets both stored searches, so
		// RefreshListView can't rerun them any more.
		if (!Functions.Empty(oOldItem) && oOldItem.NameSym == (__Usual) new __Symbol("SEARCH"))
		{
			this.oTreeLevelWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
			this.oLastAdvancedSearch = null;
			this.cLastSearchQuery = "";
		}
		// Every level item records its ID for IfcImport, but only an ArticleLevel refills the
		// list, with the extra columns shown.
		if (!Functions.Empty(oLI))
		{
			this.nCurrentLevel = oLI.ID;
			if (!Functions.Empty(this.oListWindow) && Functions.IsInstanceOf(oLI, "ARTICLELEVEL"))
			{
				this.oListWindow.ShowExtraCols(true);
				this.oListWindow.FillFromArticleLevel((ArticleLevel) oLI);
			}
		}
		this.Pointer = new Pointer(6);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void SwitchArticleOccurrence(params __Usual[] a)
	{
		// Same toggle as SwitchSubArticle, for the occurrence pane and item 0x425.
		if (this.lShowOccurrences)
		{
			this.lShowOccurrences = false;
			Functions.__InternalSend(this.ToolBar, "UnClickItem", new __Usual[] { 0x425 });
			Functions.__InternalSend(this.Menu, "UnCheckItem", new __Usual[] { 0x425 });
			Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "UnCheckItem", new __Usual[] { 0x425 });
			this.HidePane(this.nOccPane);
			return;
		}
		this.lShowOccurrences = true;
		Functions.__InternalSend(this.ToolBar, "ClickItem", new __Usual[] { 0x425 });
		Functions.__InternalSend(this.Menu, "CheckItem", new __Usual[] { 0x425 });
		Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "CheckItem", new __Usual[] { 0x425 });
		this.ShowPane(this.nOccPane);
		this.ArticleChanged(this.oListWindow.GetSelectedArticle());
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] a)
	{
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Item IDs above 2048 with a HyperLabel named SAVEDSEARCH come from the saved-search
		// drop-down; their Cargo holds the SearchViewWindowResult, which runs as an advanced
		// search. The base class still handles every command afterwards.
		if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048 && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
		{
			if (Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual) new __Symbol("SAVEDSEARCH"))
			{
				HyperLabelWithCargo wArt = (HyperLabelWithCargo) __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				this._SearchAdvanced((SearchViewWindowResult) wArt.Cargo);
			}
		}
		return base.MenuCommand(oEvent);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual oMenuEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oMenuEvent = a[0];
		}
		bool lEnable = true;
		__Usual uMenu = Functions.IVarGet(__Usual.ToObject(oMenuEvent), "Menu");
		// The new-article drop-down enables item 1373, the new child article, only for a selected
		// article without an offered article whose responsibility grants permission 1.
		if (uMenu == this.oNewArticleToolbarSubMenu)
		{
			_Menu Menu = (_Menu) __Usual.ToObject(uMenu);
			Menu.DisableItem(1373);
			Article oSelectedArticle = this.oListWindow.GetSelectedArticle();
			if (!Functions.Empty(oSelectedArticle) && Functions.Empty(oSelectedArticle.OfferedArticle) && this.oProject.User.HasResponsibilityPermission(oSelectedArticle.Responsibility, 1))
			{
				Menu.EnableItem(1373);
			}
		}
		else if (Functions.IsInstanceOf(__Usual.ToObject(uMenu), "ARTICLEMENU"))
		{
			_Menu Menu2 = (_Menu) __Usual.ToObject(uMenu);
			// The article menu starts with all of its items disabled and enables them rule by rule
			// below; DecideMenu also refreshes item 0x42A from the tree selection.
			TreeViewItem oTVI = this.oTreeLevelWindow.GetSelectedItem();
			this.DecideMenu(oTVI);
			Menu2.DisableItem(1069);
			Menu2.DisableItem(1097);
			Menu2.DisableItem(1130);
			Menu2.DisableItem(1066);
			Menu2.DisableItem(1373);
			Menu2.DisableItem(1391);
			Menu2.DisableItem(1392);
			Menu2.DisableItem(1067);
			Menu2.DisableItem(1146);
			Menu2.DisableItem(1272);
			Menu2.DisableItem(1056);
			Menu2.DisableItem(1226);
			Menu2.DisableItem(1325);
			__Array aEquipmentTypeItems = ((ArticleMenu) Menu2).EquipmentTypeItems;
			// Each EquipmentTypeItems row holds the menu item ID in its first column.
			for (int i2 = 1; i2 <= aEquipmentTypeItems.Length; i2 = checked(i2 + 1))
			{
				Menu2.DisableItem(aEquipmentTypeItems.__GetElement(new int[] { checked(i2 - 1), 0 }));
			}
			Article oSelectedArticle = this.oListWindow.GetSelectedArticle();
			// A selected record that is not an Article, such as an IFC element type, sets lEnable
			// to false, so nothing below it is enabled.
			if (Functions.Empty(oSelectedArticle) && !Functions.Empty(this.oListWindow.GetSelectedDBRecord()))
			{
				lEnable = false;
			}
			__Array aSAOs = this.oListWindow.GetSelectedDBRecords();
			bool lEditable = true;
			bool lPermission = true;
			bool lSameFuncLevel = true;
			// Three flags over all selected records: all editable, all with permission 2, and all
			// on the first record's function level. Each flag stops being checked once it turns
			// false. An empty selection sets all three to false.
			if (!Functions.Empty(aSAOs))
			{
				int nFuncLevel = (int) Functions.IVarGet(__Usual.ToObject(aSAOs.__GetElement(0)), "ArticleFuncLevel");
				int nSAOs = checked((int) Functions.ALen(aSAOs));
				for (int i2 = 1; i2 <= nSAOs; i2 = checked(i2 + 1))
				{
					object oRecord = __Usual.ToObject(aSAOs.__GetElement(checked(i2 - 1)));
					if (lEditable)
					{
						lEditable = (bool) Functions.IVarGet(oRecord, "Editable");
					}
					if (lPermission)
					{
						lPermission = this.oProject.User.HasResponsibilityPermission((string) Functions.IVarGet(oRecord, "Responsibility"), 2);
					}
					if (lSameFuncLevel)
					{
						lSameFuncLevel = (__Usual) nFuncLevel == Functions.IVarGet(oRecord, "ArticleFuncLevel");
					}
				}
			}
			else
			{
				lEditable = false;
				lPermission = false;
				lSameFuncLevel = false;
			}
			if (lEnable)
			{
				Menu2.EnableItem(1226);
				// A single selection enables the single-article items. Items 1097 and 1146 need
				// permission 2; 1373 needs only permission 1, and like 1146 is offered only when
				// the article has no offered article.
				if (this.oListWindow.SelectedCount == 1)
				{
					Menu2.EnableItem(1066);
					Menu2.EnableItem(1069);
					Menu2.EnableItem(1056);
					Menu2.EnableItem(1130);
					if (this.oProject.User.HasResponsibilityPermission(oSelectedArticle.Responsibility, 2))
					{
						Menu2.EnableItem(1097);
					}
					if (lEditable)
					{
						Menu2.EnableItem(1325);
					}
					if (Functions.Empty(oSelectedArticle.OfferedArticle))
					{
						if (this.oProject.User.HasResponsibilityPermission(oSelectedArticle.Responsibility, 2))
						{
							Menu2.EnableItem(1146);
						}
						if (this.oProject.User.HasResponsibilityPermission(oSelectedArticle.Responsibility, 1))
						{
							Menu2.EnableItem(1373);
						}
					}
				}
				// The offered-article check looks only at GetSelectedArticle, while the permission
				// loop below covers every selected article.
				if (this.oListWindow.SelectedCount >= 1 && Functions.Empty(oSelectedArticle.OfferedArticle))
				{
					if (lSameFuncLevel)
					{
						Menu2.EnableItem(1066);
					}
					if (lEditable)
					{
						Menu2.EnableItem(1067);
					}
					if (lPermission)
					{
						for (int i2 = 1; i2 <= aEquipmentTypeItems.Length; i2 = checked(i2 + 1))
						{
							Menu2.EnableItem(aEquipmentTypeItems.__GetElement(new int[] { checked(i2 - 1), 0 }));
						}
					}
					Article oArticle;
					__Array aArticles = this.oListWindow.GetSelectedArticles();
					bool lAllPermitted = true;
					int nArticles = checked((int) Functions.ALen(aArticles));
					for (int i2 = 1; i2 <= nArticles; i2 = checked(i2 + 1))
					{
						oArticle = (Article) __Usual.ToObject(aArticles.__GetElement(checked(i2 - 1)));
						if (!this.oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2))
						{
							lAllPermitted = false;
						}
					}
					// Items 1391 and 1392 need permission 2 on every selected article.
					if (lAllPermitted)
					{
						Menu2.EnableItem(1391);
						Menu2.EnableItem(1392);
					}
				}
			}
			// The IFC submenu is enabled in every case.
			Menu2.EnableSubMenu("IFC", true);
		}
		else if (Functions.IsInstanceOf(__Usual.ToObject(uMenu), "ARTICLEVIEWIFCMENU"))
		{
			_Menu Menu3 = (_Menu) __Usual.ToObject(uMenu);
			// The IFC menu also starts fully disabled. Item 1210 is always enabled, 1310 with any
			// selection, and 1311 on a leaf ArticleLevel; the rest need the IFC data view.
			Menu3.DisableItem(1210);
			Menu3.DisableItem(1310);
			Menu3.DisableItem(1306);
			Menu3.DisableItem(1317);
			Menu3.DisableItem(1318);
			Menu3.DisableItem(1311);
			Menu3.DisableItem(1308);
			Menu3.DisableItem(1307);
			Menu3.DisableItem(1186);
			Menu3.DisableItem(1185);
			Menu3.DisableItem(1353);
			Menu3.DisableItem(1188);
			Menu3.DisableItem(1351);
			Menu3.EnableItem(1210);
			if (this.oListWindow.SelectedCount >= 1)
			{
				Menu3.EnableItem(1310);
			}
			LevelItem oLevelItem = this.oTreeLevelWindow.GetSelectedLevelItem();
			if (Functions.IsInstanceOfUsual(new __Usual(oLevelItem), "ARTICLELEVEL") && !oLevelItem.HasChildren)
			{
				Menu3.EnableItem(1311);
			}
			if (this.lShowIfcDataView)
			{
				Menu3.EnableItem(1351);
				Article oArticle = this.oListWindow.GetSelectedArticle();
				DBRecord oDBRecord = this.oListWindow.GetSelectedDBRecord();
				Menu3.EnableItem(1186);
				// Item 1306 needs several selected rows, or one article marked ToBeDrawn.
				if (this.oListWindow.SelectedCount > 1 || (!Functions.Empty(oArticle) && oArticle.ToBeDrawn))
				{
					Menu3.EnableItem(1306);
				}
				// Items 1318, 1317, 1185 and 1188 need an article with IFC element types, or an
				// IFC element type record.
				if ((!Functions.Empty(oArticle) && !Functions.Empty(oArticle.IfcElementTypes)) || Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "IFCELEMENTTYPE"))
				{
					Menu3.EnableItem(1318);
					Menu3.EnableItem(1317);
					Menu3.EnableItem(1185);
					Menu3.EnableItem(1188);
				}
				if (!Functions.Empty(oArticle) || Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "IFCELEMENTTYPE"))
				{
					Menu3.EnableItem(1353);
				}
				// Items 1308 and 1307 are only for a bare IFC element type with no article behind
				// it.
				if (Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "IFCELEMENTTYPE") && Functions.Empty(oArticle))
				{
					Menu3.EnableItem(1308);
					Menu3.EnableItem(1307);
				}
			}
		}
		return base.MenuInit(oMenuEvent);
	}

	public virtual void OccurrenceChanged(RoomArticleOccurrence oAO)
	{
		// Acts only in the IFC data view. An IFC occurrence becomes the selection, passing its own
		// IFC elements through. Any other occurrence clears the selection.
		if (this.lShowIfcDataView && Functions.IsInstanceOfUsual(new __Usual(oAO), "IFCROOMARTICLEOCCURRENCE"))
		{
			IfcRoomArticleOccurrence oOccurrence = (IfcRoomArticleOccurrence) oAO;
			this.SelectedObjectsChanged(new __Array(new __Usual[] { new __Usual(oOccurrence) }), oOccurrence.IfcElements, this, System.Drawing.Color.Empty);
			return;
		}
		if (this.lShowIfcDataView)
		{
			this.SelectedObjectsChanged(new __Array(new __Usual[0]), new __Array(new __Usual[0]), this, System.Drawing.Color.Empty);
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void SubArticleChanged(params __Usual[] a)
	{
	}

	/// <summary>
	/// Collects the IFC spaces of the rooms where the given articles or element types have planned
	/// occurrences; items of other types are skipped. Duplicates stay: two articles planned in the
	/// same room add that room's space twice.
	/// </summary>
	private __Array _GetSpaceOccurrences(__Array aForArticlesOrTypes)
	{
		__Array retVal = new __Array(new __Usual[0]);
		uint nItems = Functions.ALen(aForArticlesOrTypes);
		for (uint i = 1; i <= nItems; i = checked(i + 1))
		{
			DBItem oItem = (DBItem) __Usual.ToObject(aForArticlesOrTypes.__GetElement(checked((int) i - 1)));
			if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ARTICLE") || Functions.IsInstanceOfUsual(new __Usual(oItem), "IFCELEMENTTYPE"))
			{
				// A new reader is created for each matching item.
				IfcArticleReader oActionReader = new IfcArticleReader(new __Usual(this.oProject));
				__Array arrayOccurences = oActionReader.GetArticleOccurrencePlanned(oItem);
				uint nOccurrences = Functions.ALen(arrayOccurences);
				for (uint i2 = 1; i2 <= nOccurrences; i2 = checked(i2 + 1))
				{
					IfcRoomArticleOccurrence oRoomOccurrence = (IfcRoomArticleOccurrence) __Usual.ToObject(arrayOccurences.__GetElement(checked((int) i2 - 1)));
					Room oRoom = (Room) oRoomOccurrence.Room;
					if (!Functions.Empty(oRoom.IfcSpace))
					{
						Functions.AAdd(retVal, oRoom.IfcSpace);
					}
				}
			}
		}
		return retVal;
	}

	/// <summary>
	/// Finds the GUID of an article's or element type's representation. An article is replaced by
	/// its first IFC element type. Anything without a type, a failed query or no rows returns "".
	/// </summary>
	private string _GetGuidForInstanceRepresentation(object oForArticlesOrType)
	{
		IfcElementType oElementType = null;
		string rtnVal = "";
		// Also makes sure ARTICLE mode is active, since this GUID is shown in the ARTICLE view.
		if (!this._StartIfcHighlight(this.IFC_VIEW_MODE_ARTICLE))
		{
			return "";
		}
		if (Functions.IsInstanceOfUsual(new __Usual(oForArticlesOrType), "ARTICLE"))
		{
			Article oArticle = (Article) oForArticlesOrType;
			if (Functions.ALen(oArticle.IfcElementTypes) != 0)
			{
				oForArticlesOrType = __Usual.ToObject(oArticle.IfcElementTypes.__GetElement(0));
			}
		}
		if (Functions.IsInstanceOfUsual(new __Usual(oForArticlesOrType), "IFCELEMENTTYPE"))
		{
			oElementType = (IfcElementType) oForArticlesOrType;
		}
		if (Functions.Empty(oElementType))
		{
			return "";
		}
		int _ElementTypeID = oElementType.ID;
		EDMIConnection EDM = this.oProject.EDM;
		this.Pointer = new Pointer(5);
		// Asks EDM's galtenix_properties getRepresentationInfo for the type's ID as text.
		var eResults = EDM.ExecuteQuerySimple("galtenix_properties", "getRepresentationInfo", new __Array(new __Usual[] { Functions.AsString(_ElementTypeID) }), false);
		if (!(EDM.Success() && eResults.NumberOfRows != 0))
		{
			this.Pointer = new Pointer(6);
			return "";
		}
		int i = 0;
		// Scans at most rows 0 to 100. The first row with GroupName "Representation" and a
		// non-empty GUID wins; for example, with row 1 holding an empty GUID and row 2 a filled
		// one, row 2's GUID is returned.
		while ((__Usual) i <= Functions.Min(checked(eResults.NumberOfRows - 1), 100))
		{
			if (eResults.CellTextByName(i, "GroupName") == "Representation")
			{
				rtnVal = eResults.CellTextByName(i, "GUID");
				if (!Functions.Empty(rtnVal))
				{
					break;
				}
			}
			i = checked(i + 1);
		}
		this.Pointer = new Pointer(6);
		return rtnVal;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "lNext" })]
	public virtual __Usual OnTabKey(params __Usual[] a)
	{
		// The first argument is the control that had focus before Tab.
		__Usual oOldFocusedWindow = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oOldFocusedWindow = a[0];
		}
		if (__Usual.ToObject(oOldFocusedWindow) == null)
		{
			return __Usual._NIL;
		}
		// Tab cycles tree, list, occurrences, sub-articles and back to the tree, skipping hidden
		// panes. The windows are told apart by class name, and any other control leaves focus
		// unchanged.
		if (Functions.IsInstanceOf(__Usual.ToObject(oOldFocusedWindow), "ARTICLELEVELTREEWINDOW"))
		{
			this.oListWindow.SetFocus();
		}
		else if (Functions.IsInstanceOf(__Usual.ToObject(oOldFocusedWindow), "ARTICLELISTWINDOW"))
		{
			if (this.lShowOccurrences)
			{
				this.oOccurrenceWindow.SetFocus();
			}
			else if (this.lShowSubArticles)
			{
				this.oSubArticleWindow.SetFocus();
			}
			else
			{
				this.oTreeLevelWindow.SetFocus();
			}
		}
		else if (Functions.IsInstanceOf(__Usual.ToObject(oOldFocusedWindow), "ARTICLEOCCURRENCELISTWINDOW"))
		{
			if (this.lShowSubArticles)
			{
				this.oSubArticleWindow.SetFocus();
			}
			else
			{
				this.oTreeLevelWindow.SetFocus();
			}
		}
		else if (Functions.IsInstanceOf(__Usual.ToObject(oOldFocusedWindow), "SUBARTICLELISTWINDOW"))
		{
			this.oTreeLevelWindow.SetFocus();
		}
		return __Usual._NIL;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void OpenRoomArticleQuantityWindow(params __Usual[] a)
	{
		AbstractRoom oRoom = this.oOccurrenceWindow.GetSelectedRoom();
		RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence) this.oOccurrenceWindow.GetSelectedDBRecord();
		// Needs a selected room and an occurrence with a list type; the room is tested first.
		if (!Functions.Empty(oRoom) && !Functions.Empty(oOccurrence.ListType))
		{
			this.oRoomManager.OpenRoomArticleQuantityWindow(oRoom, this.oOccurrenceWindow, oOccurrence.ListType, true);
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void OpenStdRoomArticleQuantityWindow(params __Usual[] a)
	{
		// Only a real Room qualifies. Its standard room for the occurrence's list type opens, with
		// no list window to refresh afterwards.
		Room oRoom = null;
		if (Functions.IsInstanceOfUsual(new __Usual(this.oOccurrenceWindow.GetSelectedRoom()), "ROOM"))
		{
			oRoom = (Room) this.oOccurrenceWindow.GetSelectedRoom();
		}
		RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence) this.oOccurrenceWindow.GetSelectedDBRecord();
		if (Functions.Empty(oRoom))
		{
			return;
		}
		this.oRoomManager.OpenRoomArticleQuantityWindow(new StandardRoom(oRoom.EquipmentStandardRoomFor(oOccurrence.ListType), this.oProject), null, oOccurrence.ListType, true);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual __Usual OpenSubArticleQuantityWindow(params __Usual[] a)
	{
		Article oArticle = this.oListWindow.GetSelectedArticle();
		if (Functions.Empty(oArticle))
		{
			return __Usual._NIL;
		}
		// Opens a separate quantity window owned by this window's owner and linked to the list; it
		// is shown first and then filled with the selected article.
		SubArticleQuantityWindow quantityWindow = new SubArticleQuantityWindow(this.Owner, this.oProject, null)
		{
			ListWindow = this.oListWindow
		};
		quantityWindow.Show();
		quantityWindow.FillData(oArticle);
		return __Usual._NIL;
	}

	public virtual void PrintReport()
	{
		string cLevelID = "";
		int _id = this.oTreeLevelWindow.GetSelectedLevelID();
		// A positive level ID is added as a URL parameter; for example, ID 42 gives
		// "&article-level-id=42". Zero or less passes "", and the report then runs without a
		// level.
		if (_id > 0)
		{
			cLevelID = string.Concat(new string[] { "&article-level-id=", Functions.AsString(_id) });
		}
		else
		{
			cLevelID = "";
		}
		JrxmlReportManager rm = (JrxmlReportManager) this.oProject.ReportManager;
		rm.RunReport(6, cLevelID);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void SearchAdvanced(params __Usual[] a)
	{
		// Starts with no stored search; saved searches come in through MenuCommand, and reruns
		// through RefreshListView.
		this._SearchAdvanced(null);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void RefreshIfcLevels(params __Usual[] a)
	{
		// Hiding and then showing the IFC levels rebuilds them.
		this.oTreeLevelWindow.HideIFCLevels();
		this.oTreeLevelWindow.ShowIFCLevels();
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void RefreshListView(params __Usual[] a)
	{
		// Refills the list to match the selected tree item. The SEARCH item reruns the stored
		// advanced search, or else the last quick search. A level item goes through
		// LevelItemChanged with the item as the new one, so DecideMenu runs. Any other item is an
		// IFC level, keyed by its symbol and value.
		TreeViewItem Item = (TreeViewItem) __Usual.ToObject(this.oTreeLevelWindow.TreeView.GetSelectedItem());
		if (Functions.IsInstanceOfUsual(Item, "TREEVIEWITEM"))
		{
			if (Item.NameSym == (__Usual) new __Symbol("SEARCH"))
			{
				if (!Functions.Empty(this.oLastAdvancedSearch))
				{
					this._SearchAdvanced(this.oLastAdvancedSearch);
				}
				else
				{
					this.Search(this.cLastSearchQuery);
				}
			}
			else if (Functions.IsInstanceOfUsual(Item.Value, "LEVELITEM"))
			{
				this.LevelItemChanged(this.oTreeLevelWindow.GetSelectedLevelItem(), null, Item);
			}
			else
			{
				this.IfcLevelChanged((__Symbol) Item.NameSym, Functions.AsString(Item.Value));
			}
		}
	}

	public virtual void Search(string cSearch)
	{
		// Searches the list, adds the SEARCH item to the tree and then stores the query for
		// RefreshListView.
		this.oListWindow.ShowExtraCols(true);
		this.oListWindow.Search(cSearch);
		this._AddSearchLevel(this.oTreeLevelWindow, cSearch);
		this.cLastSearchQuery = cSearch;
	}

	public virtual void _SearchAdvanced(SearchViewWindowResult oRes)
	{
		this.oListWindow.ShowExtraCols(true);
		// The list window returns the search it ran, or an empty result when there was none. Only
		// a real result gets the SEARCH item and is remembered.
		oRes = this.oListWindow._SearchAdvanced(oRes);
		if (!Functions.Empty(oRes))
		{
			this._AddSearchLevel(this.oTreeLevelWindow, oRes.Name);
			this.oLastAdvancedSearch = oRes;
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void UpdateSelectedArticles(params __Usual[] a)
	{
		this.oListWindow.UpdateSelectedItems();
	}

	/// <summary>
	/// The articles module (oOwner, oProject): the article level tree (pane 1) beside the article
	/// list (pane 2); under the list the article's occurrences in rooms (pane 5) and its sub
	/// articles (pane 8), each switched on and off (SwitchArticleOccurrence, SwitchSubArticle);
	/// the article menu, a tool bar with the quick search field (F3 brings the user there) and
	/// the status bar's counts.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ArticleViewWindow(params __Usual[] a) : base(a)
	{
		// The mode names are set first, since later steps compare against them.
		this.IFC_VIEW_MODE_ARTICLE = "ARTICLE";
		this.IFC_VIEW_MODE_ROOMS = "ROOMS";
		this.IFC_VIEW_MODE_ROOM_DETAIL = "ROOM_DETAIL";
		this.nIfcHighlightMode = "";
		this.cLastSearchQuery = "";
		// oProject has already been set by the base constructor, so the managers are taken from it
		// here.
		this.oArticleManager = (ArticleManager) this.oProject.ArticleManager;
		this.oRoomManager = (RoomManager) this.oProject.RoomManager;
		this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLES");
		this.EnableStatusBar(true);
		this.oImages = new ImageList(new __Usual[] { 2, new Dimension(new __Usual[] { 16, 16 }) });

		// 3 x 3 panes: tree | list | (IFC) on top, the occurrences and sub articles under the list
		// (the window opens big enough for the fixed top row and the two rows under it)
		this.Size = new Dimension(1000, 700);
		this.Layout = new Dimension(new __Usual[] { 3, 3 });
		this.nOccPane = 5;
		this.nSubarticlePane = 8;
		// Pane 3 gets width 0 and pane 1 a width of 260, both 320 high.
		this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 0, 320 }), 3 });
		this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 260, 320 }), 1 });

		ArticleLevelTreeWindow oTree = new ArticleLevelTreeWindow(this, new __Usual(this.oProject));
		oTree.ViewWindow = this;
		this.oTreeLevelWindow = oTree;
		// BuildLevelTree can return null, which leaves the tree empty; otherwise the top item and
		// its children are added, and the top is expanded through the symbol made from its StrId.
		LevelItem oTop = this.oArticleManager.BuildLevelTree();
		if (oTop != null)
		{
			oTree.AddTopItemWithChilds(oTop);
			oTree.TreeView.Expand(Functions.String2Symbol(oTop.StrId));
		}
		this.oListWindow = new ArticleListWindow(this, new __Usual(this.oProject));
		this.oOccurrenceWindow = new ArticleRoomOccurrenceListWindow(this, new __Usual(this.oProject));
		this.oSubArticleWindow = new SubArticleQuantityWindow(this, this.oProject, null);
		// The sub-article pane shares the main list window with the separate quantity window
		// opened by OpenSubArticleQuantityWindow.
		this.oSubArticleWindow.ListWindow = this.oListWindow;
		this.SetPaneClient(this.oTreeLevelWindow, 1);
		this.SetPaneClient(this.oListWindow, 2);
		this.SetPaneClient(this.oOccurrenceWindow, this.nOccPane);
		this.SetPaneClient(this.oSubArticleWindow, this.nSubarticlePane);

		// the article menu: the window's and the list's context menu
		this.Menu = new ArticleMenu(new __Usual(this.oProject), 2);
		// Two separate ArticleMenu instances; MenuInit handles both because it tests the class
		// name, not the instance.
		this.oListWindow.ListView.ContextMenu = new ArticleMenu(new __Usual(this.oProject), 2);
		this.oNewArticleToolbarSubMenu = new _Menu(new __Usual(this.oProject), 2);
		// The drop-down's only item, 1373, runs ArticleMenuNewChildArticle through its HyperLabel
		// symbol; MenuInit decides whether it is enabled.
		this.oNewArticleToolbarSubMenu.AppendItem(new __Usual(1373), new __Usual(new HyperLabel(new __Usual[] { new __Symbol("ARTICLEMENUNEWCHILDARTICLE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_CHILD_ARTICLE") })));

		_ToolbarWithIcons oToolBar = new _ToolbarWithIcons(this.oProject, 2);
		// the buttons' actions are registered in the window's menu, which gives a button its command
		foreach (int nAID in new int[] { 0x42A, 0x425, 0x448, 0x55A, 0x50C })
		{
			oToolBar.AppendItemAndRegister(nAID, (_Menu) __Usual.ToObject(this.Menu));
		}
		// Button 0x42A gets its drop-down arrow here, with the child-article menu behind it.
		oToolBar.EnableButtonDropDown(0x42A, this.oNewArticleToolbarSubMenu, false);
		// the find button (1292, the advanced search) with the saved searches, which MenuCommand runs
		oToolBar.EnableButtonDropDown(0x50C, new SearchDropDownMenu(this.oProject, 2, this.oArticleManager, (Menu) __Usual.ToObject(this.Menu)), false);
		this.ToolBar = oToolBar;
		// The quick search field is placed in its own band on the tool bar below.
		this.oSLE = new SearchSingleLineEdit(this, -1, new Point(0, 0), new Dimension(20, 150));
		this.oSLE.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_PRESS_ENTER_TO_SEARCH") + "\r\n" + Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_IN_NAME_OR_NUMBER");
		this.oSLE.SetCueBanner(Torvoza.Galtenix.Language.Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
		oToolBar.AddBand(new __Symbol("SEARCHBAND"), this.oSLE, -1, 80, 20, Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH"));
	}
}
