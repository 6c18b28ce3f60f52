/*
 * Lets a user add an occurrence to an addition order from a list of accumulated occurrences, and
 * builds each list entry from the occurrence's offered article. AddOccurrence stops with an
 * information box when the order held in oItem is locked. Otherwise it opens
 * NewAdditionOrderOccurrenceDialog, preselecting the offered article of the selected row, and
 * refreshes only when the dialog returns 1. The constructor gives the list view a context menu
 * holding items 1206 and 1151.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using Torvoza.Galtenix.PurchaseArticleOccurrenceChooser;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class AdditionOrderAOWin : OrderAOWin { 

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual void AddOccurrence( params __Usual[] a)
		{ 
			AdditionOrder oIAO;
			AdditionOrderOccurrenceAccumulated oAcc;
			OfferedArticle oOA = null;
			NewAdditionOrderOccurrenceDialog oD;
			// oItem is cast to AdditionOrder here, so this window expects to hold one.
			if ( ((AdditionOrder)oItem).Locked )
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
				return;
			}
			oIAO = (AdditionOrder)oItem;
			// With no row selected, oOA stays null and the dialog opens without a preselected
			// article.
			oAcc = (AdditionOrderOccurrenceAccumulated)GetSelectedDBRecord();
			if ( !VulcanRTFuncs.Functions.Empty(oAcc) )
			{
				oOA = oAcc.OfferedArticle;
			}
			oD = new NewAdditionOrderOccurrenceDialog(this, oProject, oIAO, oOA);
			oD.Show(3);
			if ( oD.Result == 1 )
			{
				Refresh();
			}
		}

		public AdditionOrderAOWin( __Usual oOwner,  __Usual oProject,  EquipmentListType oListType) : base(oOwner, oProject, oListType)
		{ 
			// The list view is cast to FastSortListView before its context menu is set.
			FastSortListView oLV = (FastSortListView)oListView;
			oLV.ContextMenu = new ContextMenu(new __Array(new __Usual[] { 1206, 1151 }), oProject, 4, 1);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })] public override __Usual GetListItemDesc( params __Usual[] a)
		{ 
			__Usual result = default;
			__Usual ooAcc = default, cDefaultName = default;
			if ( (a != null) && (a.Length >= 1) )
			{
				ooAcc = a[0];
				if ( a.Length >= 2 )
				{
					cDefaultName = a[1];
				}
			}
			OrderOccurrenceAccumulated oAcc;
			OfferedArticle oArticle;
			oAcc = (OrderOccurrenceAccumulated)__Usual.ToObject(ooAcc);
			oArticle = (OfferedArticle)oAcc.OfferedArticle;
			// The description text is the offered article's TenderArticleNumber, and the article
			// object is attached to the entry.
			result = new __Usual(new DBRecordListItemDesc(oArticle.TenderArticleNumber, oArticle));
			return result;
		}
	}
}
