/*
 * Enables OK in the tender-group tree dialog only when a single-select tree has a tender group of
 * type 2 selected, and stores that group in oTGI. In a multi-select tree, neither the button nor
 * oTGI is changed here.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class SupplierTenderGroupTreeDialog : TenderGroupTreeDialog
{
	private const int TVS_MULTISELECT = 256;
	private const int TENDER_GROUP_OTHER_TYPE = 2;

	public override void LevelItemChanged(LevelItem oLVI, Vulcan.VO.TreeViewItem oOldTVI, Vulcan.VO.TreeViewItem oNewTVI)
	{
		if ((bool)oTreeWindow.TreeView.HasStyle(TVS_MULTISELECT))
		{
			// do nothing when multiple item tree
		}
		else
		{
			if (Functions.IsInstanceOf((object)oLVI, "TENDERGROUP") && ((TenderGroup)(object)oLVI).Type == TENDER_GROUP_OTHER_TYPE)
			{
				oOkButton.Enable(new Vulcan.__Usual[0]);
				oTGI = (TenderGroup)(object)oLVI;
			}
			else
			{
				oOkButton.Disable(new Vulcan.__Usual[0]);
			}
		}
	}
}
