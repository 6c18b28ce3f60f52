/*
 * Edits one article in a window with a core pane on top and a dynamic tab dialog below. Load is
 * the central path: it resolves the given item to an article, picks a view filter by the article's
 * function level, draws or rebuilds the tabs, then runs the base load and sets the caption,
 * read-only state, note window and tool bar items. Save, CopyFrom, EditOverwrittenData and
 * FillDataSavingFirst all call Load again to refresh what is shown. The optional yellow note
 * window lives in oNoteWindow and is saved before the article is saved, closed or replaced.
 */
using System.Windows;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Forms;
using Torvoza.Galtenix.GUI;
using Torvoza.Galtenix.ProjectLibrary;
using Library;
using Torvoza.Galtenix.View.OverwrittenData;
using Torvoza.Galtenix.ViewModel.OverwrittenData;
using Torvoza.Wpf;
using Torvoza.Galtenix;
using Torvoza.Galtenix.ViewModel;



[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ArticleWindow : Torvoza.Galtenix.ProjectLibrary.DynamicTabWindow
{   
    /// <summary>
    /// The article currently shown. Load sets it, and the commands, report printing and Save all
    /// read it.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Article oArticle;
    protected ArticleCoreWindow oCoreWindow;
    /// <summary>
    /// Null while no note window is open. OpenYellowNote switches it between null and an open
    /// window.
    /// </summary>
    protected ArticleNoteWindow oNoteWindow;
    protected ArticleManager oArticleManager;
    /// <summary>
    /// False until the first Load draws the tab dialog. After that, a change of view filter
    /// rebuilds the tabs through Redraw instead of drawing them again.
    /// </summary>
    protected bool lDrawn;
    /// <summary>
    /// Typed copy of ToolBar, refreshed near the end of every successful Load.
    /// </summary>
    protected Torvoza.Galtenix.Forms.ArticleToolBar oToolBar;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ArticleWindow(params Vulcan.__Usual[] a) : base(a)
	{
		// The manager, field data manager and window cache come from the project and are set
		// before any pane is built, because Load and the tab pages rely on them.
		this.oArticleManager = (ArticleManager)this.oProject.ArticleManager;
		this.oFieldDataManager = new ArticleFieldDataManager(this.oProject);
		this.oWindowCache = this.oProject.ArticleWindowCache;
		this.oCoreWindow = new ArticleCoreWindow(this, new Vulcan.__Usual(this.oProject));
		// A one-by-two layout: pane 1 holds the core window and nTabDialogPane sends the tab
		// dialog to pane 2.
		this.Layout = new Vulcan.VO.Dimension(1, 2);
		this.SetPaneClient(this.oCoreWindow, 1);
		this.SetPaneSize(new Vulcan.__Usual[] { new Vulcan.VO.Dimension(0, 130), 1 });
		this.nTabDialogPane = 2;
		// the tool bar's items are registered in the window's menu, which gives a button its command
		this.Menu = new _Menu(new Vulcan.__Usual(this.oProject), 3);
		this.ToolBar = new Torvoza.Galtenix.Forms.ArticleToolBar(this, new Vulcan.__Usual(this.oProject), this.Menu);
	}



	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual  void ArticleMenuShowArticleLogWindow(params Vulcan.__Usual[] _Ccp) 
	{
		this.oArticleManager.ShowArticleLog(this.oArticle);
	}

	
	public override  bool CheckListItemDesc(ListItemDesc oLID) 
	{
		return oLID.IncludeItem(1);
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override  void DrawDynamicTabDialog(params Vulcan.__Usual[] _Ccp) 
	{
		// These two tabs are appended before the base class adds its own, so they come first. The
		// NS 3420 tab appears only when the project turns it on.
		string strFlagID = "";
		oTabDialog.AppendTab(new PictureAndDocumentsTabPage(oTabDialog, oProject), Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"));
		if (oProject.IsShowNS3420ForArticle)
			oTabDialog.AppendTab(new ArticleNS3420TabPage(oTabDialog, oCoreWindow), "NS 3420");
		
		base.DrawDynamicTabDialog();
		
		
		// A user restricted to specification flags gets a fully read-only window, and only the
		// tabs of the listed flags are made writable again. If the flag list is empty, everything
		// stays read-only.
		if (oProject.User.ArticleSpecificationFlagRestricted) {
			SetReadOnly(true);
			foreach (string flagID in oProject.User.ArticleSpecificationFlags) {
				strFlagID = flagID;
				oTabDialog.SetTabReadOnly(strFlagID, false);
			}
		}

	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual  void CopyFrom(params Vulcan.__Usual[] _Ccp) 
	{
		ArticleChooseDialog oChoose;
		Torvoza.Galtenix.Classes.Article oArt;
		
		
		// Without a loaded article there is nothing to copy into, so the command does nothing.
		if (VulcanRTFuncs.Functions.Empty(this.oArticle)) {
			return;
		}

		this.Pointer = new Vulcan.VO.Pointer(5);
		
		// The false argument makes this a single-choice dialog, filtered to articles whose
		// permission is at most 1.
		oChoose = new ArticleChooseDialog(this, this.oProject, false, "article_permission <= 1");
		oChoose.Show(3);
		
		// Only a result of 1 goes on. Any other result returns before the reload at the end.
		if (oChoose.Result == 1) {
			oArt = (Torvoza.Galtenix.Classes.Article) oChoose.ChoosenItem;

			if ( !(VulcanRTFuncs.Functions.Empty(oArt))) {
				// Current edits are saved before the copy. The reload below then shows the copied
				// specification, and it also runs when no article was chosen.
				this.Save();
				this.oArticle.CopySpecFrom(oArt.ID);
			}
		} else {
			return;
		}
		this.Load(this.oArticle, false, true);
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual  void CopyTo(params Vulcan.__Usual[] _Ccp) 
	{
		if (VulcanRTFuncs.Functions.Empty(this.oArticle)) {
			return;
		}

		// The true argument allows several articles to be chosen. Each chosen article receives
		// this article's specification.
		ArticleChooseDialog oChoose = new ArticleChooseDialog(this, this.oProject, true, "article_permission <= 1");
		oChoose.Show(3);

		this.Pointer = new Vulcan.VO.Pointer(5);

		if (oChoose.Result == 1) {
			Vulcan.__Array aChoosenIDs = oChoose.ChoosenItems;
			// The loop counts from 1 to ALen, but __GetElement is indexed from zero, hence i - 1.
			// For example, with three chosen articles, i runs 1 to 3 and reads elements 0 to 2.
			for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aChoosenIDs); i = checked(i + 1u)) {
				Torvoza.Galtenix.Classes.Article oArt = (Torvoza.Galtenix.Classes.Article)Vulcan.__Usual.ToObject(aChoosenIDs.__GetElement(checked((int)(unchecked((int)i - 1)))));
				this.oArticle.CopySpecTo(oArt.ID);
			}
		}

		// The pointer is set back here also when the dialog was cancelled.
		this.Pointer = new Vulcan.VO.Pointer(6);
	}



	
	public override  Torvoza.Galtenix.Classes.DBItem CreateDbItemFromId(int nId) 
	{
		// Used by FillDataSavingFirst when it is given a numeric ID.
		return new Torvoza.Galtenix.Classes.Article(nId, this.oProject);
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override  void Edited(params Vulcan.__Usual[] _Ccp) 
	{
		this.Notify(new Vulcan.__Symbol("EDITED"));
	}

	public virtual void EditOverwrittenData()
	{
		// If the save question is declined, nothing is opened.
		if (_QuerySave() == false)
		{
			return;
		}
		// A forced reload first, so the derived data comes from stored values.
		this.Load(this.oArticle, true, true);
		Vulcan.__Array allDerivedData = this.oFieldDataManager.GetAllDerivedData();
		// An empty result only shows a message. The dialog opens only when there are overwritten
		// values.
		if (VulcanRTFuncs.Functions.ALen(allDerivedData) == 0u)
		{
			MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_OVERWRITTEN_VALUES"));
			return;
		}
		OverwrittenDataView overwrittenDataView = new OverwrittenDataView();
		overwrittenDataView.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_OVERWRITTEN_VALUES");
		// The Vulcan array becomes a typed .NET list for the WPF view model, which also gets the
		// article window cache.
		OverwrittenDataViewModel vm = new OverwrittenDataViewModel(Torvoza.Galtenix.Utils.ObjectArrayToList<Torvoza.Galtenix.Classes.DynamicDerivedFieldData>((object[])Library.Functions.ToDotNetArray(allDerivedData)), this.oProject.ArticleWindowCache, true);
		WpfUtil.ShowModalDialog(overwrittenDataView, vm);
		// The modal dialog may have changed values, so the last-changed stamp is refreshed and the
		// article is reloaded.
		oArticle.GetLastChanged();
		Load(oArticle, true, true);
	}

	
	public override  bool FillDataSavingFirst(Vulcan.__Usual xin) 
	{
		bool result;
		Torvoza.Galtenix.Classes.DBItem oArt = null;
		// A numeric ID, an Article, an IfcElementType or an ArticleOccurrence is accepted; the
		// last two are reduced to their article. Anything else, or an empty result, shows an error
		// box and returns false.
		if (VulcanRTFuncs.Functions.IsNumeric(xin))
		{
			oArt = this.CreateDbItemFromId((int)xin);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(xin), "ARTICLE"))
		{
			oArt = (Torvoza.Galtenix.Classes.Article) Vulcan.__Usual.ToObject(xin);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(xin), "IFCELEMENTTYPE"))
		{
			Torvoza.Galtenix.Classes.IfcElementType oIfcType = (Torvoza.Galtenix.Classes.IfcElementType) Vulcan.__Usual.ToObject(xin);
			oArt = (Torvoza.Galtenix.Classes.DBItem) oIfcType.Article;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(xin), "ARTICLEOCCURRENCE"))
		{
			Torvoza.Galtenix.Classes.ArticleOccurrence oOcc = (Torvoza.Galtenix.Classes.ArticleOccurrence) Vulcan.__Usual.ToObject(xin);
			oArt = (Torvoza.Galtenix.Classes.DBItem) oOcc.Article;
		}
		if (VulcanRTFuncs.Functions.Empty(oArt))
		{
			Library.Functions.ErrorMsgBox("", "DynamicTabWindow:FillDataSavingFirst() - Unable to fill item: " + VulcanRTFuncs.Functions.AsString(xin), this);
			result = false;
		}
		else
		{
			// Loads with saving first, so unsaved edits of the shown article are offered for
			// saving.
			result = this.Load(oArt, true, true);
		}
		return result;
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override  Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] _Ccp) 
	{
		Vulcan.__Usual oEvent = (_Ccp == null || _Ccp.Length <= 0 ? Vulcan.__Usual._NIL : _Ccp[0]);
        
        
		// A menu event whose hyperlabel carries a JrxmlReportInfo as cargo prints that report.
		// Every event is then passed on to the base class as well.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO")) {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
			{
				this.PrintCustomReport((Torvoza.Galtenix.Classes.JrxmlReportInfo)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
			}
		}
		
		return base.MenuCommand(new Vulcan.__Usual[]{oEvent});
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual unsafe  void Redraw(params Vulcan.__Usual[] _Ccp) 
	{
		string strFlagID = "";
		
		this.Pointer = new Vulcan.VO.Pointer(5);

		// Painting is frozen while the old tab dialog is ended and a new one is built, and is
		// unlocked with null at the end.
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());

		// The number of the selected flag tab is kept so the same flag can be selected again after
		// the rebuild. Any other tab leaves strFlagID empty and nothing is reselected.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.oTabDialog.TabControl.SelectedTabPage, "DYNAMICFLAGWINDOW")) {
			DynamicFlagWindow oFlagTab = (DynamicFlagWindow) Vulcan.__Usual.ToObject(this.oTabDialog.TabControl.SelectedTabPage);
			strFlagID = oFlagTab.FlagNo;
		}
		
		oTabDialog.EndDialog(1);
		this.oTabDialog = new Torvoza.Galtenix.ProjectLibrary.DynamicTabDialog(this, new Vulcan.__Usual(this.oProject));
		this.DrawDynamicTabDialog();
		if ( !(VulcanRTFuncs.Functions.Empty(strFlagID)) ) {
			oTabDialog.SelectFlag(strFlagID);
		}
		
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		
		this.Pointer = new Vulcan.VO.Pointer(6);
	}


	
	public override  bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload) 
	{
		bool lSameFieldGroup = false;
		bool lRedraw = false;
		// The previous article and filter are kept so the save question below can be asked about
		// what is still on screen.
		Torvoza.Galtenix.Classes.Article oPrevArticle = this.oArticle;
		Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oPrevFilter = this.oDynamicCacheFilter;
		
		
		// An offered article is followed to its tender article and then to that article's planned
		// article. If either is missing, false is returned. An empty item assigns nothing, so the
		// article already shown is reloaded, while an unknown object returns false.
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oItem), "ARTICLE")) {
			oArticle = (Torvoza.Galtenix.Classes.Article) oItem;
		} else {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oItem), "OFFEREDARTICLE")) {
				Torvoza.Galtenix.Classes.OfferedArticle oOfferedArticle = (Torvoza.Galtenix.Classes.OfferedArticle) oItem;
                if (VulcanRTFuncs.Functions.Empty(oOfferedArticle.TenderArticle))
                {
					Library.Functions.DebugOutput("ERROR: trying to load with offered article, but no tender article");
					return false;
				} else {
                    Torvoza.Galtenix.Classes.TenderArticle oTenderArticle = oOfferedArticle.TenderArticle;
                    if (VulcanRTFuncs.Functions.Empty(oTenderArticle.PlannedArticle))
                    {
						Library.Functions.DebugOutput("ERROR: trying to load with offered article, but the tender article does not have a planned article");
						return false;
					}
					oArticle = (Torvoza.Galtenix.Classes.Article) oTenderArticle.PlannedArticle;

				}

			} else {
				if ( !(VulcanRTFuncs.Functions.Empty(oItem)) ) {
					Library.Functions.DebugOutput("ERROR: trying to load with unknown object: ", VulcanRTFuncs.Functions.AsString(oItem));
					return false;
				}

			}
		}

		

		// If the field data manager's current article has the same function level as the new one,
		// the filter lookup is skipped. This is how switching between two articles of one level
		// avoids a redraw.
		if (!VulcanRTFuncs.Functions.Empty(this.oFieldDataManager) && !VulcanRTFuncs.Functions.Empty(this.oFieldDataManager.Item)) {
			Torvoza.Galtenix.Classes.Article oArt = (Torvoza.Galtenix.Classes.Article) this.oFieldDataManager.Item;
			if (this.oArticle.ArticleFuncLevel == oArt.ArticleFuncLevel) {
				lSameFieldGroup = true;
			}
		}
		
		
		// Load the article
		this.oArticle.Load(null);
		if ( !(lSameFieldGroup) ) {
			Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oOldFilter = this.oDynamicCacheFilter;
			this.oDynamicCacheFilter = ((ArticleManager) this.oProject.ArticleManager).ArticleViewFilterManager.GetViewFilter(this.oArticle);
			// A redraw is needed only when the filter manager returns a different filter object
			// than before.
			lRedraw = oOldFilter != this.oDynamicCacheFilter;
		}

		// An already drawn window with a new view filter must rebuild its tabs, so unsaved edits
		// are offered for saving first (as they are when saving first is asked); declining aborts
		// the load and leaves the old tabs in place. The question and its save go to the shown
		// article.
		if (((lRedraw || lSavingFirst) && this.lDrawn)) {
			// The new article and filter are set aside while the previous ones are put back for
			// the question, and they are restored only if the question succeeds.
			Torvoza.Galtenix.Classes.Article oNewArticle = this.oArticle;
			Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oNewFilter = this.oDynamicCacheFilter;
			this.oArticle = oPrevArticle;
			this.oDynamicCacheFilter = oPrevFilter;
			if ( !(this._QuerySave())) {
				return false;
			}
			this.oArticle = oNewArticle;
			this.oDynamicCacheFilter = oNewFilter;
			if (lRedraw) {
				this.Redraw();
			}
		} else  {
			// In this branch lDrawn can only be true when neither a redraw nor saving first
			// applies, so in effect the tabs are drawn here only on the first load.
			if ((lRedraw || !this.lDrawn)) {
				this.DrawDynamicTabDialog();
			}
		}
		this.lDrawn = true;
		// Elements are marked in the tab dialog only for an article that has a parent article.
		if (this.oArticle.ParentArticle != null) {
			this.oTabDialog.MarkElements = true;
		} else {
			this.oTabDialog.MarkElements = false;
		}
		
		
		
		// The base load runs only after the tabs exist. If it fails, oArticle and lDrawn already
		// hold their new values.
		if ( !(base.Load(oItem, lSavingFirst, lForceReload))) {
			return false;
		}

		this.oCoreWindow.FillData(this.oArticle);
		this.Caption = this.oArticle.ArticleNumber + " - " + this.oArticle.Name;

		// Tool bar item 1115 follows the user's responsibility permission at level 1 for this
		// article.
		if (this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility, 1)) {
			VulcanRTFuncs.Functions.Send(this.ToolBar, new Vulcan.__Symbol("EnableItem"), 1115);
		} else {
			VulcanRTFuncs.Functions.Send(this.ToolBar, new Vulcan.__Symbol("DisableItem"), 1115);
		}

		// An open note window first saves its note for the previous article and then switches to
		// the new one. With no note window open, one opens by itself when the new article has a
		// note.
		if ( !(VulcanRTFuncs.Functions.Empty(this.oNoteWindow))) {
			this.oNoteWindow.Save();
			this.oNoteWindow.Article = this.oArticle;
		} else {
			if ( VulcanRTFuncs.Functions.Empty(this.oNoteWindow) && !(VulcanRTFuncs.Functions.Empty(this.oArticle.Note))) {
				this.OpenYellowNote();
			}
		}

		// A non-editable article locks both panes. A flag-restricted user gets only the core pane
		// locked, and the tabs keep the state DrawDynamicTabDialog gave them. Otherwise both panes
		// become writable.
		if ( !(this.oArticle.Editable)) {
			this.SetReadOnly(true);
			this.oCoreWindow.SetReadOnly(true);
		} else  {
			if (this.oProject.User.ArticleSpecificationFlagRestricted) {
				this.oCoreWindow.SetReadOnly(true);
				this.oTabDialog.ShowSaveButton(); // So we can save note
			} else {
				this.SetReadOnly(false);
				this.oCoreWindow.SetReadOnly(false);
			}
		}
		// Filling the panes is not an edit, so the edited flag is cleared after all of them are
		// filled.
		this.lEdited = false;
		
		this.DisableEnableToolBarItems();
		
		this.oToolBar = (Torvoza.Galtenix.Forms.ArticleToolBar)Vulcan.__Usual.ToObject(this.ToolBar);
		
		// Item 1378 is enabled only for articles that have a parent article.
		if (this.oToolBar != null) {
			if (this.oArticle.ParentArticle == null) {
				this.oToolBar.DisableItem(1378);
			} else {
				this.oToolBar.EnableItem(1378);
			}
		}
		
		return true;
	}










	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
	public override  Vulcan.__Usual MenuInit(params Vulcan.__Usual[] _Ccp) 
	{
		Vulcan.__Usual oME = (_Ccp == null || _Ccp.Length <= 0 ? Vulcan.__Usual._NIL : _Ccp[0]);
        
        // Items are switched only when the menu is an ARTICLEMENU. Other menus are left as they
        // are.
        if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu")), "ARTICLEMENU")) {
			_Menu oMenu = (_Menu) Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));
			oMenu.EnableItem(1115);
			oMenu.EnableItem(1116);
			oMenu.DisableItem(1066);
			oMenu.DisableItem(1373);
			oMenu.DisableItem(1391);
			oMenu.DisableItem(1392);
			oMenu.DisableItem(1067);
			oMenu.DisableItem(1069);
			oMenu.DisableItem(1061);
			oMenu.DisableItem(1096);
		}
		
		return Vulcan.__Usual._NIL;
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual  Vulcan.__Usual OpenYellowNote(params Vulcan.__Usual[] _Ccp) 
	{
		// Each call toggles the note window. Opening it hides the core pane's info and presses
		// item 1125. Closing it destroys the window, shows the info again, clears the field and
		// unpresses the item.
		if (VulcanRTFuncs.Functions.Empty(this.oNoteWindow)) {
			this.oNoteWindow = new ArticleNoteWindow(this.oCoreWindow);
			// Placed 310 left of and 100 above the core pane's lower right corner. For example, a
			// pane 800 by 400 gives an origin of 490, 300.
			this.oNoteWindow.Origin = new Vulcan.VO.Point(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(((Vulcan.VO.DataWindow)this.oCoreWindow).Size), "Width") - 310, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(((Vulcan.VO.DataWindow)this.oCoreWindow).Size), "Height") - 100);
			this.oNoteWindow.Article = this.oArticle;
			
			VulcanRTFuncs.Functions.Send(this.ToolBar, new Vulcan.__Symbol("PressItem"), 1125);
			this.oCoreWindow.HideInfo();
			oNoteWindow.Show();
		} else {
			oNoteWindow.Destroy();
			this.oCoreWindow.ShowInfo();
			this.oNoteWindow = null;
			VulcanRTFuncs.Functions.Send(this.ToolBar, new Vulcan.__Symbol("UnPressItem"), 1125);
		}
		
		return Vulcan.__Usual._NIL;
	}

	

	public virtual  void PrintCustomReport(Torvoza.Galtenix.Classes.JrxmlReportInfo oReport) 
	{
		JrxmlReportManager oJrxmlReportManager;
		
		
		if (VulcanRTFuncs.Functions.Empty(this.oArticle)) {
			return;
		}

		oJrxmlReportManager = (JrxmlReportManager)this.oProject.ReportManager;
		// With an options dialog, the manager asks for the options. Otherwise the report's extra
		// option gets the article number added. For example, "&x=1" and number A7 give
		// "&x=1&article-number=A7".
		if (oReport.ShowOptionsDialog) {
			oJrxmlReportManager.RunReportArticleShowDialog(oReport.ReportID, this.oArticle);
		} else {
			string strURLArgs = "";

            strURLArgs = oReport.ExtraOption;
            strURLArgs += "&article-number=" + oArticle.ArticleNumber;
            oJrxmlReportManager.RunReport(oReport.ReportID, strURLArgs);
        }
	}

	
	public override void PrintReport()
    {
        JrxmlReportManager rm = (JrxmlReportManager)oProject.ReportManager;
        // Prints with pictures for the current article's number.
        rm.RunReport(8, "&pictures=true&article-number=" + oArticle.ArticleNumber);
    }

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override  Vulcan.__Usual QueryClose(params Vulcan.__Usual[] _Ccp) 
	{
		Vulcan.__Usual oEvent = (_Ccp == null || _Ccp.Length <= 0 ? Vulcan.__Usual._NIL : _Ccp[0]);
        
        // The note is saved before the base class decides about closing, so it is stored even if
        // the close is refused.
        if ( !(VulcanRTFuncs.Functions.Empty(this.oNoteWindow))) {
			this.oNoteWindow.Save();
		}

		return base.QueryClose(new Vulcan.__Usual[]{oEvent});
	}


	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override  bool Save(params Vulcan.__Usual[] _Ccp) 
	{
		string strUserUpdate;
		bool lReload = true;
		bool lDataUpdated = false;
		
		
		if ( !(VulcanRTFuncs.Functions.Empty(this.oNoteWindow))) {
			this.oNoteWindow.Save();
		}
		
		// A read-only window refuses to save, unless the user is flag-restricted with equipment
		// rights of 2 or less. For example, rights 2 with the restriction go on to save, while
		// rights 3 return false.
		if (this.lIsReadOnly && !(!(this.oProject.User.EquipmentRights > 2)
			&& this.oProject.User.ArticleSpecificationFlagRestricted)) {
			return false;
		}
		
		// A non-empty result names another user who changed the data. The Yes/No answer then
		// decides between overwriting and reloading.
		strUserUpdate = this.oArticle.TabWindowUpdatedByOtherUser();
		if ( !(VulcanRTFuncs.Functions.Empty(strUserUpdate))) {
			lReload = Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), 
												Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + strUserUpdate + " " 
												+ Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
			lDataUpdated = true;
		}

		// Yes saves over the other user's change. No reloads the article without saving first,
		// which drops the edits in the tabs.
		if (lDataUpdated) {
			if (lReload == true) {
				base.Save();
			} else {
				this.Load(this.oArticle, false, true);
			}
		} else {
			base.Save();
		}
		
		// The core pane is saved whenever the window is writable, also after the No branch.
		if ( !(this.lIsReadOnly) ) {
			// Save changes in specification
			this.oCoreWindow.Save();
		}
		 
		
		// The list window is updated unless the user chose No. An ArticleListWindow updates its
		// selected items, and any other list window is updated only if it has an _UPDATEITEM
		// method.
		if (lReload) {
			if (this.ListWindow is ArticleListWindow) {
				((ArticleListWindow)this.ListWindow).UpdateSelectedItems();
			} else {
				if (!VulcanRTFuncs.Functions.Empty(this.ListWindow) && VulcanRTFuncs.Functions.IsMethod(this.ListWindow, "_UPDATEITEM"))
                {
					VulcanRTFuncs.Functions.Send(this.ListWindow, new Vulcan.__Symbol("_UPDATEITEM"), new Vulcan.__Usual(this.oArticle), new Vulcan.__Symbol("UPDATE"));
				}
			}
		}

		// The article's last-changed stamp is read again, and the core pane is asked to update its
		// own.
		this.oArticle.GetLastChanged();
		if ( !(VulcanRTFuncs.Functions.Empty(this.oCoreWindow))) {
			this.oCoreWindow.UpdateLastChanged();
		}

		// Once past the read-only check, the result is true, even when the user chose No.
		return true;
	}

}
