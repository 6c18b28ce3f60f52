/*
 * Split window that shows one offered article across four panes, with previous/next navigation and
 * save, copy and paste commands. Articles come in through FillDataSavingFirst, which asks
 * QueryClose first so pending edits can be saved or kept, then loads the same article into every
 * pane. Events reaching Notify go first to the owner and then to the detail pane. The ListWindow
 * setter hands the list to the detail pane so it can refresh rows after an update. Copy keeps a
 * reference to the shown article, and Paste later copies field values from it.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix;

public class OfferedArticleDetailViewWindow : NextPrevSplitWindow
{
	// Fields
	protected OfferedArticleDetailWindow oDetailWindow;
	protected PriceCorrectionListWindow oPriceCorrectionListWindow;
	protected LifeTimeCostListWindow oLifetimeCostListWindow;
	protected PartOfOfferedArticleListWindow oSubComponentsListWindow;
	protected OfferedArticle oCopyItem;

	/// <summary>
	/// One offered article: its details (pane 1, 300 wide), price corrections (2), lifetime costs (3, hidden
	/// when shown) and parts (4) side by side; tool bar save (1259), copy (1260), paste (1261), previous/next.
	/// </summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject", "oOfferedArticle" })]
	public OfferedArticleDetailViewWindow(params __Usual[] a) : base(a)
	{
		this.Caption = Language.GetLang("LANG_OFFERED_ARTICLE");
		this.Layout = new Dimension(new __Usual[] { 4, 1 });
		oDetailWindow = new OfferedArticleDetailWindow(new __Usual(this), new __Usual(oProject));
		oPriceCorrectionListWindow = new PriceCorrectionListWindow(new __Usual(this), new __Usual(oProject));
		oLifetimeCostListWindow = new LifeTimeCostListWindow(new __Usual(this), new __Usual(oProject));
		oSubComponentsListWindow = new PartOfOfferedArticleListWindow(new __Usual(this), new __Usual(oProject));
		this.SetPaneClient(oDetailWindow, 1);
		this.SetPaneClient(oPriceCorrectionListWindow, 2);
		this.SetPaneClient(oLifetimeCostListWindow, 3);
		this.SetPaneClient(oSubComponentsListWindow, 4);
		Vulcan.VO.ToolBar oBar = new Vulcan.VO.ToolBar(new __Usual[] { this });
		oBar.AppendItem(new __Usual[] { 1259, 1259, __Usual._NIL, __Usual._NIL, Language.GetLang("LANG_SAVE") });
		oBar.AppendItem(new __Usual[] { 1260, 1260, __Usual._NIL, __Usual._NIL, Language.GetLang("LANG_COPY") });
		oBar.AppendItem(new __Usual[] { 1261, 1261, __Usual._NIL, __Usual._NIL, "Paste" });
		this.ToolBar = oBar;
		// Paste stays disabled until Copy has stored an article.
		oBar.DisableItem(1261);
		this._DrawNextPrevMenus(0);
		// The article argument is optional; when it is given, it is loaded through the same path
		// as navigation.
		if (a != null && a.Length > 2 && !a[2].IsNil)
		{
			this.FillDataSavingFirst(a[2]);
		}
	}

	/// <summary>
	/// Typed overload that wraps its arguments and passes them to the parameter-array constructor.
	/// </summary>
	public OfferedArticleDetailViewWindow(Window oOwner, Project oProject, OfferedArticle oOfferedArticle)
		: this(new __Usual(oOwner), new __Usual(oProject), new __Usual(oOfferedArticle))
	{
	}


	// Methods
	[ClipperCallingConvention(new string[] { })]
	public virtual void Copy(params __Usual[] _args)
	{
		// Only the reference is kept, so a paste uses whatever the stored article holds at that
		// time.
		this.oCopyItem = (OfferedArticle)oDetailWindow.Item;
		Functions.__InternalSend(this.ToolBar, "EnableItem", new __Usual[] { 1261 });
	}

	[ClipperCallingConvention(new string[] { })]
	public override void EnableAccelerators(params __Usual[] _args)
	{
		this.Accelerator = new _Accelerator(12);
	}

	public override bool FillDataSavingFirst(__Usual xin)
	{
		bool retVal;
		OfferedArticle oOA = (OfferedArticle)__Usual.ToObject(xin);
		// When QueryClose refuses, nothing is loaded, yet true is still returned.
		if ((bool)QueryClose())
		{
			oDetailWindow.Load(oOA, false);
			oPriceCorrectionListWindow.Load(oOA);
			oLifetimeCostListWindow.Load(oOA);
			oSubComponentsListWindow.Load(oOA);
			DisableEnableToolBarItems();
		}
		retVal = true;
		return retVal;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Paste(params __Usual[] _args)
	{
		if (!(Functions.Empty(this.oCopyItem)))
		{
			oDetailWindow.Paste(oCopyItem);
		}
	}

	public override ListWindowCommon ListWindow
	{
		set
		{
			base.ListWindow = value;
			// The detail pane uses this list to refresh the article's row after an update; the
			// cast assumes a DBRecordListWindowCommon.
			oDetailWindow.oListWindow = ((DBRecordListWindowCommon)(value));
		}
	}
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] _args)
	{
		__Usual xRet;
		__Usual oEvent = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		// Save, copy and paste are handled only when the user's TenderRights equals 1; the base
		// handler is still called for every event.
		if (oProject.User.TenderRights == 1)
		{
			if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1259)
			{
				this.Save();
			}
			else if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1260)
			{
				this.Copy();
			}
			else if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1261)
			{
				this.Paste();
			}
		}
		xRet = base.MenuCommand(oEvent);
		return xRet;
	}
	[ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] _args)
	{
		__Usual xRet;
		__Usual sEvent = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		__Usual oItem = (_args != null && _args.Length >= 2) ? _args[1] : __Usual._NIL;
		// The owner is notified only if it has a NOTIFY method; the detail pane then handles the
		// event, for example UPDATE.
		if (Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
		{
			Functions.Send(this.Owner, new __Symbol("NOTIFY"), sEvent, oItem);
		}
		oDetailWindow.Notify(sEvent, oItem);
		xRet = __Usual._NIL;
		return xRet;
	}
	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual QueryClose(params __Usual[] _args)
	{
		__Usual oE = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		// The base verdict is kept unless the change prompt below overrides it.
		bool lClose = (bool)base.QueryClose(oE);
		OfferedArticle oOA = (OfferedArticle)(this.oDetailWindow.Item);
		if (this.oDetailWindow.HasChanged)
		{
			int result = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
			// A result of 1 saves the detail pane and a result of 3 keeps the window open; any
			// other result leaves the base verdict and the changes unsaved.
			if (result == 1)
			{
				oDetailWindow.Save();
				// After saving, an article with an empty model number or price needs a second
				// confirmation; declining keeps the window open, though the save has already
				// happened.
				if (!Functions.Empty(oOA) && (Functions.Empty(oOA.ModelNo) || Functions.Empty(oOA.Price)) && !Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_MISSING_NO_OR_PRICE"), this))
				{
					return false;
				}
			}
			else if (result == 3)
			{
				lClose = false;
			}
		}
		return lClose;
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void Save(params __Usual[] _args)
	{
		oDetailWindow.Save();
	}
	[ClipperCallingConvention(new string[] { })]
	public override __Usual Show(params __Usual[] _args)
	{
		base.Show();
		this.oDetailWindow.SetFocus();
		this.HidePane(3);
		__Usual xRet = __Usual._NIL;
		return xRet;
	}
}
