/*
 * Split window for evaluating the offered articles of a tender article, with a list of offered
 * articles beside an evaluation matrix pane. Load fills the list, creates the matrix window in
 * pane 2 and shows the selected article in it. Each change of selection saves the matrix for the
 * previous article before loading the next one. Close checks, the HasChanged state and save
 * requests are handed to the matrix window.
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
	public partial class TenderArticleOfferedArticlesEvaluationWindow : PurchaseExportSplitWindow
	{
		#region  Protected  Fields
		
		protected TenderOfferedArticleListWindow oOfferedArticleWindow;
		protected DBItemDetailWindow oEvaluationWindow;
		
		protected Project oProject;
		protected TenderArticle oCurrentTenderArticle;
		#endregion

		#region  Public  Methods
		/// <summary>
		/// Saving comes first so that edits for the previously selected article are written before
		/// the controls are rebound; the list pointer is switched while this runs.
		/// </summary>
		public virtual void AggregatedOccurrenceChanged(OfferedArticle oNew)
		{
			
			oOfferedArticleWindow.Pointer = new Pointer(5);
			if (!Functions.Empty(oEvaluationWindow)) oEvaluationWindow.Save();
			oEvaluationWindow.Load((DBRecord)oNew, false);
			
			oOfferedArticleWindow.Pointer = new Pointer(6);
		}
		public virtual bool HasChanged
		{
			get
			{
				return oEvaluationWindow.HasChanged;
			}
		}
		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual result, oEvent = (args?.Length > 0) ? args[0] : default(__Usual);
			result = oEvaluationWindow.QueryClose(oEvent);
			return result;
		}
		/// <summary>
		/// #UPDATE, sent by the matrix window after a save, refreshes that article's row without
		/// moving focus; #SAVEEVALUATION saves the matrix.
		/// </summary>
		public override __Usual Notify(params __Usual[] args)
		{
			__Usual sEvent = (args?.Length > 0) ? args[0] : default(__Usual), item = (args?.Length > 1) ? args[1] : default(__Usual);
			if (sEvent == (__Usual)new __Symbol("UPDATE") && !Functions.Empty(item))
			{
				oOfferedArticleWindow._UpdateItem((DBRecord)__Usual.ToObject(item), new __Symbol("NOFOCUS"));
			}
			else if (sEvent == (__Usual)new __Symbol("SAVEEVALUATION"))
			{
				oEvaluationWindow.Save();
			}
			return __Usual._NIL;
		}
		public virtual bool Load(DBItem oItem, bool lForceReload)
		{
			
			oOfferedArticleWindow.Load(oItem, true);
			// A new matrix window is created on every Load.
			oEvaluationWindow = new OfferedArticleEvaluationMatrixWindow(this, oProject, oItem);
			
			SetPaneClient(oEvaluationWindow, 2);
			oEvaluationWindow.Show();
			
			AggregatedOccurrenceChanged((OfferedArticle)oOfferedArticleWindow.GetSelectedDBRecord());
			 
			return true;
		}

        #endregion
    }
