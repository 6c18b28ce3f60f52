/*
 * Tab window that shows the specification of a tender article, built from the project's article
 * type window cache and a tender article field data manager. Load accepts a tender article, or an
 * offered article that it resolves to its tender article, and titles the window after it. The Open
 * methods hand the loaded tender article to the project's article manager.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Library;
using System.Data.SqlTypes;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderArticleSpesificationWindow : DynamicTabWindow
	{
		public TenderArticleSpesificationWindow(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
		{
			oFieldDataManager = new TenderArticleFieldDataManager(oProject);
			oWindowCache = oProject.ArticleTypeWindowCache;
			DrawDynamicTabDialog();
		}

		
		/// <summary>
		/// An empty item reaches base.Load with a null tender article and leaves the caption
		/// unchanged; any other type is logged and rejected with false.
		/// </summary>
		public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			TenderArticle tenderArticle = default(TenderArticle);
			if (Functions.IsInstanceOf(oItem, "TENDERARTICLE"))
			{
				tenderArticle = (TenderArticle)oItem;
			}
			else if (Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
			{
				var offeredArticle = (OfferedArticle)oItem;
				// An offered article without a tender article is logged and rejected before
				// base.Load runs.
				if (Functions.Empty(offeredArticle.TenderArticle)) {
					Library.Functions.DebugOutput("Error: Loading with offered article, but this does not have an tender article");
					return false;
				}
				tenderArticle = offeredArticle.TenderArticle;
			}
			else if (!Functions.Empty(oItem)) {
				Library.Functions.DebugOutput("ERROR: Trying to load an unknown object:", Functions.AsString(oItem)); 
				
				return false;
			}
			var result = base.Load(tenderArticle, lSavingFirst, lForceReload);
			if (tenderArticle != null)
			{
				Caption = Language.GetLang("LANG_TENDER_ARTICLE") + " - " + tenderArticle.ArticleNumber + " " + tenderArticle.Name;
			}
			return result;
		}
		/// <summary>
		/// Both Open methods read the item from the tab dialog's field data manager, so a tender
		/// article must already be loaded.
		/// </summary>
		public virtual void OpenPlannedArticle(params __Usual[] args)
		{
			ArticleManager manager = (ArticleManager)oProject.ArticleManager;
			TenderArticle tenderArticle = (TenderArticle)oTabDialog.FieldDataManager.Item;
			manager.OpenArticle(tenderArticle.PlannedArticle, ListWindow);
		}
		public virtual void OpenTenderArticle(params __Usual[] args)
		{
			ArticleManager manager = (ArticleManager)oProject.ArticleManager;
			TenderArticle tenderArticle = (TenderArticle)oTabDialog.FieldDataManager.Item;
			manager.OpenTenderArticle(tenderArticle, ListWindow);
		}
	}
