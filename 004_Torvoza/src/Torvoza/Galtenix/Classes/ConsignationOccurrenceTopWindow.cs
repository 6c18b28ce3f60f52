/*
 * Edit-all action for a whole order, plus resize handling that sizes the owner's first pane. Both
 * work from the project and the article window held in this class's fields.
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
	public partial class ConsignationOccurrenceTopWindow : DialogWindow
	{
		protected Project oProject;
		
		protected ConsignationArticleWindow oArticleWin;
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void EditAll(params __Usual[] a)
		{
			// Users with ConsignationRights above 1, or an article window without an order, get no
			// dialog.
			if (this.oProject.User.ConsignationRights > 1)
			{
				return;
			}
			if (Functions.Empty(new __Usual(this.oArticleWin.Order)))
			{
				return;
			}
            ConsignationEquipmentDetailDialog oDlg = new ConsignationEquipmentDetailDialog(this, this.oProject);
            // The dialog edits one accumulated entry covering the whole order. On Result 1 the
            // article list is refreshed.
            oDlg.LoadMultiple(new __Array(new __Usual[] { new __Usual(new ConsignationOrderLevelEquipmentAccumulated(__Usual._NIL, (Order)this.oArticleWin.Order, this.oProject)) }));
			oDlg.Show(3);
			if (oDlg.Result == 1)
			{
				this.oArticleWin.Refresh();
			}
		}
		
		[ClipperCallingConvention(new string[] { "oRE" })]
		public override __Usual Resize(params __Usual[] a)
		{
			__Usual result;
			__Usual oRE = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
			
			base.Resize((__Usual) oRE);
			if (Functions.Empty((__Usual) oRE))
			{
				result = __Usual._NIL;
			}
			else
			{
				// Once the owner's canvas is more than 30 high, pane 1 is set to 26 high and 30
				// wider than the canvas. Example: an 800 by 400 canvas gives SetPaneSize with 830
				// by 26 for pane 1.
				if ((__Usual) Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner),"CanvasArea")),"Height") > (__Usual) 30)
				{
					Functions.__InternalSend(this.Owner,"SetPaneSize", new Dimension((__Usual) Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner),"CanvasArea")),"Width") + (__Usual) 30, 26), 1);
				}
				result = __Usual._NIL;
			}
			return result;
        }
	}
	
}
