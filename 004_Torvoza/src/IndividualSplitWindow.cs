/*
 * Points the contained individual window at the level item before loading, and always forces a
 * reload.
 */
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public partial class IndividualSplitWindow : PurchaseOccurrenceSplitWindow
{
	public override bool Load(LevelItem oLI, bool lForceReload)
	{
		((IndividualWindow)oOccurrenceWin).LevelItem = oLI;
		return base.Load(oLI, lForceReload: true);
	}
}
