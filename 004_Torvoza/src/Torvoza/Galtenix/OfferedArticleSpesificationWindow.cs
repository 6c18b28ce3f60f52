/*
 * Shows one offered article as a detail pane above a dynamic tab dialog, with a print item on the
 * tool bar. The constructor picks the priced or the no-price detail pane by mode, lays out the two
 * panes and draws the tabs. Load sets the caption, loads the detail pane and shows or hides print
 * item 1090 by agreement and user rights. QueryClose, Save and SetReadOnly call the base first and
 * then the detail pane, so both act as one window. FillDataSavingFirst takes an offered article
 * directly or the OfferedArticle of a room article occurrence or an article.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;
using Torvoza.Galtenix.ProjectLibrary;

namespace Torvoza.Galtenix
{
	public class OfferedArticleSpesificationWindow : DynamicTabWindow { 

		/// <summary>
		/// Set once in the constructor; Load, PrintReport, QueryClose, Save and SetReadOnly all go
		/// through it.
		/// </summary>
		protected OfferedArticleDetailBaseWindow oDetailWindow;

		// #NOPRICE shows the offered article without its prices; without a mode it shows them.
		public OfferedArticleSpesificationWindow(IFWindow oOwner, Project oProject, ListWindowCommon oListWindow, __Symbol symMode = default(__Symbol)) : base(new __Usual(oOwner), new __Usual(oProject))
		{
			// The field data manager and window cache come from the project before the tab dialog
			// is drawn at the end of the constructor.
			oFieldDataManager = new OfferedArticleFieldDataManager(oProject);
			oWindowCache = oProject.ArticleTypeWindowCache;
			// The mode is compared as text ignoring case, and any other mode gives the priced
			// detail pane.
			if (string.Equals(symMode.ToString(), "NOPRICE", System.StringComparison.OrdinalIgnoreCase))
				oDetailWindow = new OfferedArticleSpesificationDetailNoPriceWindow(new __Usual(this), new __Usual(oProject));
			else
				oDetailWindow = new OfferedArticleSpesificationDetailWindow(new __Usual(this), new __Usual(oProject));
			// The details above (their Resize gives pane 1 the canvas width and 150 high), the tabs below.
			Layout = new Dimension(new __Usual[] { 1, 2 });
			SetPaneClient(oDetailWindow, 1);
			// The tab dialog goes into pane 2, under the detail pane in pane 1.
			nTabDialogPane = 2;
			if (oListWindow != null)
				ListWindow = oListWindow;
			// The tool bar's print (1090), which Load hides or shows and MenuCommand handles.
			_ToolbarWithIcons oToolBar = new _ToolbarWithIcons(oProject, 4);
			oToolBar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
			ToolBar = new __Usual(oToolBar);
			// Drawn last, after layout, panes, list window and tool bar are set.
			DrawDynamicTabDialog();
		}

		public override bool CheckListItemDesc( ListItemDesc oLID)
		{ 
			bool result = default;
			// Whether a list item belongs to this window is left to the item's IncludeItem(2).
			result = oLID.IncludeItem(2);
			return result;
		}

		public override bool FillDataSavingFirst( __Usual xIn)
		{ 
			bool result = default;
			// QueryClose runs first, but its result does not stop the fill.
			QueryClose();
			// An OFFEREDARTICLE is used as it is, a ROOMARTICLEOCCURRENCE or an ARTICLE is
			// replaced by its OfferedArticle, and anything else returns false without loading.
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(xIn, "OFFEREDARTICLE") )
			{
				result = base.FillDataSavingFirst(xIn);
			}
			else if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(xIn, "ROOMARTICLEOCCURRENCE") )
			{
				result = base.FillDataSavingFirst(VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject(xIn), "OfferedArticle"));
			}
			else if ( VulcanRTFuncs.Functions.IsInstanceOfUsual(xIn, "ARTICLE") )
			{
				result = base.FillDataSavingFirst(VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject(xIn), "OfferedArticle"));
			}
			else
			{
				result = false;
			}
			return result;
		}

		public override bool Load( DBItem oItem,  bool lSavingFirst,  bool lForceReload)
		{ 
			bool result = default;
			// The base load runs first, and its result is what Load returns, whatever the steps
			// below do.
			bool lRes = base.Load(oItem, lSavingFirst, lForceReload);
			OfferedArticle oArticle = (OfferedArticle)oItem;
			// The name in parentheses is added only when Name is not empty, for example "…: 12 -
			// Chair (Desk chair)" or "…: 12 - Chair".
			Caption = Language.Language.GetLang("LANG_OFFERED_ARTICLE")+": "+oArticle.TenderArticleNumber+" - "+oArticle.TenderArticleName+((!VulcanRTFuncs.Functions.Empty(oArticle.Name)? " ("+oArticle.Name+")" : ""));
			oDetailWindow.Caption = Caption;
			oDetailWindow.Load(oArticle, true);
			oTabDialog.MarkElements = true;
			// Print is hidden when there is no agreement or when TenderRights is above 3, so
			// rights of 4 hide it and rights of 3 with an agreement show it.
			if ( VulcanRTFuncs.Functions.Empty( oArticle.Agreement) || (oProject.User.TenderRights > 3) )
			{
				VulcanRTFuncs.Functions.__InternalSend( ToolBar, "HideITem", new __Usual[] { 1090 } );
			}
			else
			{
				VulcanRTFuncs.Functions.__InternalSend( ToolBar, "ShowItem", new __Usual[] { 1090 } );
			}
			result = lRes;
			return result;
		}

		public override void PrintReport()
		{ 
			JrxmlReportManager oReportMan = (JrxmlReportManager)oProject.ReportManager;
			// The article comes from the detail pane, so this is the one Load last gave it.
			OfferedArticle oArticle = (OfferedArticle)oDetailWindow.Item;
			// Report 60 gets a query string, for example "&article-no=A7&agreement-selection=5"
			// for article A7 under agreement 5.
			oReportMan.RunReport(60, "&article-no=" + oArticle.ArticleNumber + "&agreement-selection=" + VulcanRTFuncs.Functions.AsString( oArticle.Agreement.ID));
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })] public override __Usual MenuCommand( params __Usual[] a)
		{ 
			__Usual result = default;
			__Usual oEvent = default;
			if ( (a != null) && (a.Length >= 1) )
			{
				oEvent = a[0];
			}
			// Item 1090 prints, and every event, 1090 included, still reaches base.MenuCommand.
			if ( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject(oEvent), "ItemId") == 1090 )
			{
				PrintReport();
			}
			result = base.MenuCommand(oEvent);
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })] public override __Usual QueryClose( params __Usual[] a)
		{ 
			__Usual result = default;
			__Usual oE = default;
			if ( (a != null) && (a.Length >= 1) )
			{
				oE = a[0];
			}
			// The detail pane is asked only when the base agrees to close, so a base refusal
			// settles the result.
			bool lRes = (bool)base.QueryClose(oE);
			if ( lRes )
			{
				lRes = (bool)oDetailWindow.QueryClose();
			}
			result = lRes;
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public override bool Save( params __Usual[] a)
		{ 
			bool result = default;
			// The && means the detail pane is saved only after the base save succeeds.
			result = base.Save() && oDetailWindow.Save();
			return result;
		}

		public override void SetReadOnly( bool lValue)
		{ 
			base.SetReadOnly(lValue);
			oDetailWindow.SetReadOnly(lValue);
		}
	}
}
