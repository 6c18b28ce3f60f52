/*
 * Base detail pane for one offered article. The constructor lays out a labelled, data-bound
 * control for each field, with supplier, tender article number and corrected price read-only.
 * Notify with UPDATE drives the round trip: controls are written into the item, prices are
 * recomputed when the event carries a price correction, the controls are reloaded and the owning
 * list's row is refreshed. Save runs the base save and then this same UPDATE path.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class OfferedArticleDetailBaseWindow : DBItemDetailWindow
{
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public OfferedArticleDetailBaseWindow(params __Usual[] a) : base(a)
	{
		// The offered article's fields (those Paste copies among them); the alternative-to number is
		// made editable by Load only for an alternative.
		Dimension oSTE = new Dimension(200, 20);
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_SUPPLIER"), oContainer.bindOnlyRead(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIERNAME")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO"), oContainer.bindOnlyRead(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("TENDERARTICLENUMBER")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_NAME"), oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("NAME")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_MODEL"), oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("MODELNAME")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_TYPE"), oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("MODELNO")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_MANUFACTURER"), oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("FABRICATE")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_PRICE"), oContainer.bind(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec()), new __Symbol("VALUE"), new __Symbol("PRICE")) });
		// The currency chooser is added only when a project is known, since its choices come from
		// the project's application data.
		if (oProject != null)
			oDrawer.Add(new __Usual[] { Language.GetLang("LANG_CURRENCY"), oContainer.bind(new GUIElementComboBox(oProject.AppData.Currencies, 4), new __Symbol("TEXTVALUE"), new __Symbol("CURRENCY")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_CORRECTED_UNIT_PRICE"), oContainer.bindOnlyRead(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec()), new __Symbol("VALUE"), new __Symbol("CORRECTEDPRICE")) });
		oAlternativeTo = new GUIElementText(new __Usual[] { oSTE });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_ALTERNATIVE_TO_NO"), oContainer.bind(oAlternativeTo, new __Symbol("TEXTVALUE"), new __Symbol("ALTERNATIVETONO")) });
		oDrawer.Add(new __Usual[] { Language.GetLang("LANG_COMMENT"), oContainer.bind(new GUIElementMultiLine(new __Array(new __Usual[] { 200, 4 }), 2), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT")) });
	}

	// Fields
	protected GUIElement oAlternativeTo;
	public DBRecordListWindowCommon oListWindow;


	// Methods
	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		// The base result is not passed on; this method returns true whatever the base load did.
		base.Load(oItem, lForceReload);
		OfferedArticle oOA = (OfferedArticle)oItem;
		((Edit)oAlternativeTo.Control).ReadOnly = !(!Functions.Empty(oOA.AlternativeToId));
		return true;
	}
	[ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] _args)
	{
		__Usual xRet;
		__Usual sEvent = (_args != null && _args.Length >= 1) ? _args[0] : __Usual._NIL;
		__Usual oItem = (_args != null && _args.Length >= 2) ? _args[1] : __Usual._NIL;
		if (sEvent == new __Symbol("UPDATE"))
		{
			// Saving the controls first keeps edits that the reload below would otherwise
			// overwrite.
			oContainer.Save();
			// Prices are recomputed only when the event carries a price correction; Save's own
			// UPDATE passes no item, so it skips this step.
			if (!Functions.Empty(oItem) && Functions.IsInstanceOf(__Usual.ToObject(oItem), "PRICECORRECTION"))
			{
				OfferedArticle OfferedArticle = (OfferedArticle)this.oItem;
				OfferedArticle.UpdatePrices();
			}
			// Reloading shows any values that the steps above changed in the item.
			oContainer.Load();
			// oListWindow is set through the view window's ListWindow setter and may be empty, in
			// which case no row is refreshed.
			if (!(Functions.Empty(oListWindow) || Functions.Empty(this.oItem)))
			{
				oListWindow._UpdateItem(this.oItem, new __Symbol("NOFOCUS"));
			}
			// Cleared because the controls now match the saved item.
			lHasChanged = false;
		}
		xRet = __Usual._NIL;
		return xRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] _args)
	{
		bool retVal;
		// Notify runs only after a successful base save; a failed save returns false and leaves
		// the controls as they are.
		if (base.Save())
		{
			this.Notify(new __Symbol("UPDATE"));
			retVal = true;
		}
		else
		{
			retVal = false;
		}
		return retVal;
	}
}
