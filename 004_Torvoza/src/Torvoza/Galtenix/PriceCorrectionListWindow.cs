/*
 * Lists an offered article's price corrections in Value, Currency and Comment columns and edits
 * them in a dialog drawn at run time. Load has to come first: it sets oOfferedArticle and fills
 * the list from GetPriceCorrections. Adding asks the article for a new correction, edits it and
 * adds it to the list only when confirmed, and opening edits the selected one and updates its row.
 * EditPriceCorrection notifies an owner that has NOTIFY with UPDATE on each confirm.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class PriceCorrectionListWindow : DBRecordListWindow { 

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		public PriceCorrectionListWindow(params __Usual[] a) : base(a)
		{
			// The fields its edit dialog (EditPriceCorrection) shows.
			aListViewColumFields = new __Array(new __Usual[] { "Value", "Currency", "Comment" });
			aListViewColumNames = new __Array(new __Usual[] { Language.Language.GetLang("LANG_AMOUNT") + ":", Language.Language.GetLang("LANG_CURRENCY") + ":", Language.Language.GetLang("LANG_COMMENT") + ":" });
			// Widths follow the column order, and only the Value column is typed as "Price".
			aListViewColumWidth = new __Array(new __Usual[] { 10, 6, 20 });
			aListViewColumType = new __Array(new __Usual[] { "Price", "", "" });
			// BuildListView runs after all four column arrays are set.
			BuildListView();
		}


		protected OfferedArticle oOfferedArticle;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void AddMenuCommand( params __Usual[] a)
		{ 
			// The article creates the correction before the dialog opens, and the dialog's result
			// decides whether the list gets it.
			PriceCorrection oPC = EditPriceCorrection(oOfferedArticle.AddPriceCorrection());
			if ( !VulcanRTFuncs.Functions.Empty(oPC) )
			{
				base.Add(oPC);
				// On a confirmed add, the owner gets this UPDATE in addition to the one
				// EditPriceCorrection has already sent.
				if ( VulcanRTFuncs.Functions.IsMethod( __Usual.ToObject(Owner), "NOTIFY") )
				{
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATE"), new __Usual(oPC));
				}
			}
		}

		public override void DoOpen( DBRecord oItem)
		{ 
			// A cancelled edit returns null, so the row is updated only after a confirm.
			if ( !VulcanRTFuncs.Functions.Empty(EditPriceCorrection( (PriceCorrection)oItem)) )
			{
				_UpdateItem(oItem, new __Symbol("UPDATE"));
			}
		}

		public virtual PriceCorrection EditPriceCorrection( PriceCorrection oPC)
		{ 
			PriceCorrection result = default;
			// An empty correction is logged and returns null without opening the dialog.
			if ( VulcanRTFuncs.Functions.Empty(oPC) )
			{
				global::Library.Functions.DebugOutput("ERROR: Empty price correction object. Not editing");
				result = null;
			}
			else
			{
				DynamicGUIDrawer oDGD;
				DynamicDrawerDBRecordDialog oD;
				GUIElementDBItemContainer oGEDI;
				oDGD = new DynamicGUIDrawer();
				oGEDI = new GUIElementDBItemContainer();
				// Each row binds a control through oGEDI to one property of the correction: VALUE,
				// CURRENCY and COMMENT.
				oDGD.Add(new __Usual[] { Language.Language.GetLang("LANG_AMOUNT"), oGEDI.bind(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec()), new __Symbol("VALUE"), new __Symbol("VALUE")) });
				oDGD.Add(new __Usual[] { Language.Language.GetLang("LANG_CURRENCY"), oGEDI.bind(new GUIElementComboBox(oProject.AppData.Currencies, 4), new __Symbol("TEXTVALUE"), new __Symbol("CURRENCY")) });
				oDGD.Add(new __Usual[] { Language.Language.GetLang("LANG_COMMENT"), oGEDI.bind(new GUIElementMultiLine(new __Array(new __Usual[] { 140, 4 }), 2), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT")) });
				// The dialog edits oPC itself, so a confirmed edit returns that same object.
				oD = new DynamicDrawerDBRecordDialog(this, oDGD, oGEDI, oPC, Language.Language.GetLang("LANG_PRICE_CORRECTION"));
				oD.Show();
				// Only a result of 1 counts as a confirm, and any other result returns null.
				if ( oD.Result == 1 )
				{
					if ( VulcanRTFuncs.Functions.IsMethod( __Usual.ToObject(Owner), "NOTIFY") )
					{
						VulcanRTFuncs.Functions.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATE"), new __Usual(oPC));
					}
					result = oPC;
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		public virtual bool Load( OfferedArticle oItem)
		{ 
			bool result = default;
			oOfferedArticle = oItem;
			// Replaces the list's items with the article's current price corrections before
			// redrawing.
			aItems = oOfferedArticle.GetPriceCorrections();
			RefreshListView();
			result = true;
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override void PropertiesMenuCommand( params __Usual[] a)
		{ 
			DoOpen(GetSelectedDBRecord());
		}
	}
}
