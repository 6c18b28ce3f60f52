using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Library;
using Vulcan.VO;
using IFWindow = Vulcan.VO.Window;

namespace Torvoza.Galtenix
{
	public class AdditionOrderArticleSplitWindow : OrderOccurrenceSplitWindow { 

		/// <summary>The order lists' addition order kinds (AdditionOrderAOWin, AdditionOrderOIRWin: their new occurrence) over an addition order.</summary>
		public AdditionOrderArticleSplitWindow(IFWindow oOwner, Project oProject, EquipmentListType oListType) : base(oOwner, oProject, oListType)
		{
		}

		public override bool Load( LevelItem oLI,  bool lForceReload)
		{ 
			bool result = default;
			OrderOIRWin oOIR;
			// oOccurrenceWin must be an OrderOIRWin. Its Order is set before the base load so that
			// it is already in place.
			oOIR = (OrderOIRWin)oOccurrenceWin;
			oOIR.Order = (Order)oLI;
			result = base.Load(oLI, lForceReload);
			return result;
		}
	}
}
