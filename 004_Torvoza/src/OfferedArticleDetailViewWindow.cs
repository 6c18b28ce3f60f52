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


	// Methods
	[ClipperCallingConvention(new string[] { })]
	public virtual void Copy(params __Usual[] _args)
	{
		// Keeps a reference to the current article, not a copy, so a later Paste takes its values
		// at paste time.
		this.oCopyItem = (OfferedArticle)oDetailWindow.Item;
		// Toolbar item 1261 is the one MenuCommand routes to Paste, enabled once there is
		// something to paste.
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
		// All four panes are loaded only if the user lets the current article go, keeping them on
		// the same article; true is returned either way.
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
			// The detail window gets the list too, so its UPDATE handling can refresh that
			// article's list row.
			oDetailWindow.oListWindow = ((DBRecordListWindowCommon)(value));
		}
	}
	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual MenuCommand(params __Usual[] _args)
	{
		__Usual xRet;
		__Usual oEvent = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		// Save, Copy and Paste run only when TenderRights is 1; base.MenuCommand is called for
		// every event regardless.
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
		bool lClose = (bool)base.QueryClose(oE);
		OfferedArticle oOA = (OfferedArticle)(this.oDetailWindow.Item);
		// Yes (1) saves and then asks to confirm when model number or price is empty; No closes
		// without saving; Cancel (3) keeps the window open.
		if (this.oDetailWindow.HasChanged)
		{
			int result = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
			if (result == 1)
			{
				oDetailWindow.Save();
				if (!Functions.Empty(oOA) && (Functions.Empty(oOA.ModelNo) || Functions.Empty(oOA.Price)) && !Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM"), Language.GetLang("LANG_MISSING_NO_OR_PRICE"), this))
				{
					// Declining the confirmation keeps the window open even though the data has
					// already been saved.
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
		// Pane 3 starts hidden each time the window is shown.
		this.HidePane(3);
		__Usual xRet = __Usual._NIL;
		return xRet;
	}
}
