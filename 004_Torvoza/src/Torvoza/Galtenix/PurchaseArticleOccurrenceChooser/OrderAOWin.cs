/*
 * Lists the accumulated occurrences of one order, with the window's item used as the Order. The
 * constructor sets up the columns, builds the list view and attaches a context menu. Adding,
 * deleting and opening all work from the list. Adding and deleting are refused while the order is
 * locked. Adding saves each occurrence chosen in a dialog, behind a progress dialog, and then
 * refreshes the list.
 */
using Torvoza.Galtenix.Classes;
using System;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.PurchaseArticleOccurrenceChooser{
	public class OrderAOWin:PurchaseArticleOccurrenceWindow{
		#region CONSTRUCTORS
		public OrderAOWin( __Usual oOwner,__Usual oProject,EquipmentListType oListType):base(oOwner,oProject,__Usual._NIL,__Usual._NIL,oListType)
		{
			// The four column arrays run in parallel with eleven entries each, so index i in every
			// array describes the same column; keep them aligned when adding or removing one.
			// Every field entry except "Quantity" is a three-element array naming a property of
			// ITEM.
			aListViewColumFields = new __Array(new __Usual[]{
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"TenderArticleNumber"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"TenderArticleName"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"TenderArticleBimId"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"ModelNo"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"Name"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"ModelName"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"CurrencyCalculatedPrice"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"BudgetGroup"}),
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"Responsibility"}),
				"Quantity",
				new __Array(new __Usual[]{2,new __Symbol("ITEM"),"PartOfArticleNumber"})
			});
			aListViewColumNames = new __Array(new __Usual[]{
				Language.Language.GetLang("LANG_ARTICLE_NO")+":",
				Language.Language.GetLang("LANG_NAME")+":",
				Language.Language.GetLang("LANG_BIM_ID")+":",
				Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO")+":",
				Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME")+":",
				Language.Language.GetLang("LANG_MODEL")+":",
				Language.Language.GetLang("LANG_UNIT_PRICE")+"("+this.oProject.AppData.DefaultCurrency+"):",
				Language.Language.GetLang("LANG_BUDGETGROUP")+":",
				Language.Language.GetLang("LANG_RESPONSIBILITY")+":",
				Language.Language.GetLang("LANG_QUANTITY")+":",
				Language.Language.GetLang("LANG_SUB_COMPONENT_OF")+":"
			});
			aListViewColumWidth = new __Array(new __Usual[]{12,15,12,10,10,10,12,12,8,9,10});
			// Only the unit price column ("Price") and the quantity column ("I") get a type; the
			// rest are empty strings.
			aListViewColumType = new __Array(new __Usual[]{"","","","","","","Price","","","I",""});
			// Called only after all four column arrays are assigned, so it sees the complete
			// layout.
			BuildListView();
			oListView.ContextMenu = new ContextMenu(__Usual._NIL,oProject,4,3);
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"AddAID",new __Usual[]{1283});
			// The symbol names the OpenOfferedArticle method defined below.
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"AddItem",new __Usual[]{Language.Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"),new __Symbol("OPENOFFEREDARTICLE"),3,true});
			// The default entry is the same id added first above.
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"SetDefault",new __Usual[]{1283});
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"AddAID",new __Usual[]{1205});
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"AddAID",new __Usual[]{1151});
			VulcanRTFuncs.Functions.__InternalSend(oListView.ContextMenu,"AddAID",new __Usual[]{1090});
		}
		#endregion
		
		#region METHOD

		public override void AddMenuCommand(params __Usual[] a) 
		{
			OrderChooseOccurrencsDialog oOCD;
			__Array oResult;
			OrderOccurrenceAccumulatedToInclude oOccAccToInc;
			uint nLen, n;
			ProgressBarDialog oPBD;
			// The window's item must be an Order, or this cast throws.
			var oOrder=(Order)oItem;
			if(oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"),Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"),this);
				return;
			}
			oOCD=new OrderChooseOccurrencsDialog(this,oProject,oItem);
			oOCD.Show(3);
			// Only a result of 1 goes on; any other result returns without saving anything.
			if(oOCD.Result!=1)
				return;
			oResult=oOCD.Occurrences;
			nLen=VulcanRTFuncs.Functions.ALen(oResult);
			oPBD=new ProgressBarDialog(this);
			// The range runs from 0 to the count, so the last save moves the bar to its end. With
			// no occurrences the loop is skipped, and the dialog opens and closes at once.
			oPBD.Range=new Range(0,nLen);
			oPBD.Caption=Language.Language.GetLang("LANG_ADDING");
			oPBD.Show(3);
			// Lets the progress dialog paint before the loop starts.
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			for(n=1;n<=nLen;n++)
			{
				// The counter runs from 1 to nLen, but __GetElement is zero-based; for example,
				// n=1 reads element 0.
				oOccAccToInc=(OrderOccurrenceAccumulatedToInclude)__Usual.ToObject(oResult.__GetElement((int)n-1));
				oOccAccToInc.Save();
				oPBD.AppendProgress((string)VulcanRTFuncs.Functions.IVarGet(oOccAccToInc.Item,"TENDERARTICLENAME"));
				oPBD.Position=n;
				VulcanVOGUIClasses.Functions.ApplicationExec(1);
			}
			// Refreshes before the dialog closes, so the new rows are already listed.
			Refresh();
			oPBD.EndDialog(1);
		}
		#endregion
	

		#region METHOD

		public override void Delete(params __Usual[] a) 
		{
			var oOrder=(Order)oItem;
			if(oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"),Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"),this);
				return;
			}
			base.Delete();
		}
		#endregion


		#region METHOD

		/// <summary>
		/// The oItem parameter is not used; the article is taken from the current selection.
		/// </summary>
		public override void DoOpen(DBRecord oItem) 
		{	
			OpenOfferedArticleSpesification();	
		}
		#endregion


		#region METHOD

		public virtual void DoOpenMenuCommand(params __Usual[] a) 
		{
			// Passes null because DoOpen ignores its argument.
			DoOpen(null);
		}
		#endregion


		#region METHOD

		public virtual void OpenOfferedArticleSpesification(params __Usual[] a) 
		{
			OfferedArticleSpesificationWindow oOASW;
			OrderOccurrenceAccumulated oOOA;
			DBRecord oRecord=GetSelectedDBRecord();
			// Does nothing when no row is selected.
			if(oRecord==null)
				return;
			oOOA=(OrderOccurrenceAccumulated)oRecord;
			oOASW=new OfferedArticleSpesificationWindow(oProject.ShellWindow,oProject,this);
			oOASW.Load((DBItem)oOOA.OfferedArticle,false,true);
			oOASW.Show();
		}
		#endregion

		#region METHOD
		public override __Usual GetListItemDesc(params __Usual[] a) 
		{
			__Usual uReturn,oItem=default(__Usual);
			if(a!=null && a.Length>0)
				oItem=a[0];
			// The first argument must hold an OrderOccurrenceAccumulated. The description is keyed
			// on its offered article's tender article number.
			var oOOA=(OrderOccurrenceAccumulated)__Usual.ToObject(oItem);
			var oOfferedArticle=(OfferedArticle)oOOA.OfferedArticle;
			uReturn=new __Usual(new DBRecordListItemDesc(oOfferedArticle.TenderArticleNumber,oOfferedArticle));
			return uReturn;
		}
		#endregion
		#region METHOD

		public override __Usual MenuInit(params __Usual[] a) 
		{
			__Usual uReturn,oME=default(__Usual);
			if(a!=null && a.Length>0)
				oME=a[0];
			// With an empty argument no menu item changes, and NIL is still returned.
			if(!VulcanRTFuncs.Functions.Empty(oME))
			{
				var oMenu=(_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME),"Menu"));
				if(oMenu!=null)
				{
					oMenu.EnableItem(1205);
					oMenu.EnableItem(1206);
					// Enables 1151 only while at least one row is selected.
					if(SelectedCount>0)
					{
						oMenu.EnableItem(1151);
					}
					else
					{
						oMenu.DisableItem(1151);
					}
				}
			}
			uReturn=__Usual._NIL;
			return uReturn;
		}
		#endregion

		#region METHOD
		public virtual void OpenOfferedArticle(params __Usual[] a) 
		{
			global::OfferedArticleDetailViewWindow oDOV;
			OrderOccurrenceAccumulated oOOA;
			DBRecord oRecord=GetSelectedDBRecord();
			if(oRecord==null)
				return;
			oOOA=(OrderOccurrenceAccumulated)oRecord;
			oDOV=new global::OfferedArticleDetailViewWindow(oProject.ShellWindow,oProject,oOOA.OfferedArticle);
			// Links the detail window back to this list window.
			oDOV.ListWindow=this;
			oDOV.Show();
		}
		#endregion


		public virtual void PrintReport()
		{
			var oRM= (JrxmlReportManager) oProject.ReportManager;
			// Passes the ID of this window's order in the query string.
			oRM.RunReport(49,"&order-occurrence=true&order-selection="+VulcanRTFuncs.Functions.AsString(((DBRecord)oItem).ID));
		}
	}
}
