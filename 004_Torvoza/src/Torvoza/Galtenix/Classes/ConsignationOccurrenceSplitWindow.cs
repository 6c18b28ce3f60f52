/*
 * Splits an order's consignment view into two panes and ties them together. The constructor links
 * each pane to the other, and the equipment pane relies on that link to reload the article row
 * after a change. Load passes the order on before the base class loads. Focus arriving at the
 * split window is handed to the article pane.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Windows.Forms;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Library;
using Functions = VulcanRTFuncs.Functions;
        
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
	{
		/// <summary>
		/// An order's consignment: the articles (ConsignationArticleWindow) above, the equipment of
		/// the selected one per room and individual (ConsignationEquipmentWindow) below.
		/// </summary>
		public ConsignationOccurrenceSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType) : base(oOwner)
		{
			this.oProject = oProject;
			this.oRealOwner = oOwner;
			this.Layout = new Dimension(new __Usual[] { 1, 2 });
			this.oArticleWin = new ConsignationArticleWindow(new __Usual(this), new __Usual(oProject), oListType);
			this.oOccurrenceWin = new ConsignationEquipmentWindow(new __Usual(this), new __Usual(oProject), oListType);
			// Both links are needed: the article pane drives the equipment list, and the equipment
			// pane calls back to refresh the article row.
			this.oArticleWin.OccurrenceInItemWin = this.oOccurrenceWin;
			this.oOccurrenceWin.ArticleWin = this.oArticleWin;
			this.SetPaneClient(this.oArticleWin, 1);
			this.SetPaneClient(this.oOccurrenceWin, 2);
		}

		[ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
		public override __Usual FocusChange(params __Usual[] a)
		{
			__Usual result;
			__Usual oFocusChangeEvent = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
			
			base.FocusChange((__Usual) oFocusChangeEvent);
			// Only gained focus is redirected; lost focus or an empty event goes through the base
			// handler alone.
			if (!Functions.Empty((__Usual) oFocusChangeEvent) && (bool) Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent),"GotFocus"))
			{
				if (!Functions.Empty((__Usual) this.oArticleWin))
				{
					this.oArticleWin.SetFocus();
				}
			}
			result = __Usual._NIL;
			return result;
		}
		
		public override bool Load(LevelItem oLI, bool lForceReload)
		{
			bool result = false;
			ConsignationEquipmentWindow oEquipment = (ConsignationEquipmentWindow) this.oOccurrenceWin;
			// Set before base.Load, so that whatever loading triggers in the equipment pane
			// already sees this order; while Order is empty, GetOccurrenceObjectsFromItem returns
			// no rows.
			oEquipment.Order = new __Usual(oLI);
			result = base.Load((LevelItem) oLI, lForceReload);
			return result;
		}
	}
	
}
