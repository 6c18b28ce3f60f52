/*
 * Next/previous split window that shows a tender article in a dynamic tab window, built from the
 * "tender_article" tab definitions and placed in pane 1. FillDataSavingFirst loads a tender
 * article, or the tender article of an offered article, once the tab window agrees to give up its
 * current item. Menu commands, closing and the Open methods all work through the same tab window
 * and the item it holds.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Library;
using System.Data.SqlTypes;
using Functions = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderArticleViewWindow : NextPrevSplitWindow
	{
		#region  Protected  Fields
		
		protected PurchaseTabWindow oTabWindow;

		/// <summary>
		/// An optional third argument is loaded right away through FillDataSavingFirst.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject", "oTenderArticle" })]
		public TenderArticleViewWindow(params __Usual[] a) : base(a)
		{
			oTabWindow = new PurchaseTabWindow(new __Usual(this), new __Usual(oProject));
			oTabWindow.AppendDynamicTabs("tender_article", 4, 2);
			SetPaneClient(oTabWindow, 1);
			if (a != null && a.Length > 2)
			{
				FillDataSavingFirst(a[2]);
			}
		}
		
		#endregion
		#region  Public  Methods
		public override void EnableAccelerators(params __Usual[] args)
		{
			Accelerator = new _Accelerator(9);
		}
		/// <summary>
		/// Returns false when nothing was loaded, including when the input is neither a tender
		/// article nor an offered article.
		/// </summary>
		public override bool FillDataSavingFirst(__Usual xin)
		{
			bool result = default(bool);
			// Nothing is loaded if the tab window refuses to close.
			if (!(bool)oTabWindow.QueryClose(__Usual._NIL))
			{
				return result;
			}
			if (Functions.IsInstanceOfUsual(xin, "TENDERARTICLE"))
			{
				result = oTabWindow.Load(xin, false);
			}
			else if (Functions.IsInstanceOfUsual(xin, "OFFEREDARTICLE"))
			{
				// An offered article is resolved to its TenderArticle property before loading.
				result = oTabWindow.Load(Functions.IVarGet(__Usual.ToObject(xin), "TenderArticle"), false);
			}
			else {
				Library.Functions.DebugOutput("No propert class sent");
			}
			// Toolbar states are refreshed whenever the tab window allowed closing, whether or not
			// a new item was loaded.
			DisableEnableToolBarItems();
			return result;
		}
		public virtual void OpenPlannedArticle(params __Usual[] args)
		{
			ArticleManager manager = (ArticleManager)oProject.ArticleManager;
			TenderArticle tenderArticle = (TenderArticle)oTabWindow.Item;
			manager.OpenArticle(tenderArticle.PlannedArticle, ListWindow);
		}
		/// <summary>
		/// The base class handles the command first; item ids 1123 and 1124 then move the tab
		/// selection by passing true or false to SelectNextTab.
		/// </summary>
		public override __Usual MenuCommand(params __Usual[] args)
		{
			__Usual oEvent = (args?.Length > 0) ? args[0] : default(__Usual);
			base.MenuCommand(oEvent);
			if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1123)
			{
				oTabWindow.SelectNextTab(true);
			}
			else if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual)1124)
			{
				oTabWindow.SelectNextTab(false);
			}
			return __Usual._NIL;
		}
		public virtual void OpenTenderArticleSpesification(params __Usual[] args)
		{
			ArticleManager manager = (ArticleManager)oProject.ArticleManager;
			TenderArticle tenderArticle = (TenderArticle)oTabWindow.Item;
			manager.OpenTenderArticleSpesification(tenderArticle, ListWindow);
		}
		/// <summary>
		/// The window can close only if the tab window agrees.
		/// </summary>
		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual result, oEvent = (args?.Length > 0) ? args[0] : default(__Usual);
			result = oTabWindow.QueryClose(oEvent);
			return result;
		}

        #endregion
    }
