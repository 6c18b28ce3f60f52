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
		[ClipperCallingConvention(new string[] { "oFocusChangeEvent" })]
		public override __Usual FocusChange(params __Usual[] a)
		{
			__Usual result;
			__Usual oFocusChangeEvent = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
			
			base.FocusChange((__Usual) oFocusChangeEvent);
			// When this pane gets focus, focus passes on to the article window.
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
			// The order has to be set before the base load runs, because loading the occurrences
			// reads Order to find consignation equipment.
			oEquipment.Order = new __Usual(oLI);
			result = base.Load((LevelItem) oLI, lForceReload);
			return result;
		}
	}
	
}
