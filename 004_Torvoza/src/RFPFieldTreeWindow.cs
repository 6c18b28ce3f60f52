/*
 * Shows the project's RFP field tree and, when the project defines RFP view filters, a second pane
 * for choosing one. The constructor puts a filter-selection dialog in pane 1 only when
 * SetCustomLayout has chosen the two-pane layout. It then builds the tree. SetRfpViewFilter is
 * called back from that dialog and rebuilds the tree with the chosen filter, or with none.
 */
#region Using
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
#endregion
#region Defines
#endregion
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class RFPFieldTreeWindow : FieldTreeWindow{
	public RFPFieldTreeWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Point oPoint, Dimension oDimension) : base(oOwner, oProject, oPoint, oDimension, oProject.AppData.RFPWindowCache){
		// With view filters the first pane chooses the filter (see SetCustomLayout).
		if (this.nTreeWiewPaneIndex == 2){
			this.SetPaneClient(new RfpViewFilterSelectionWindow(this, oProject), 1);
		}
		// Runs after the filter pane is attached. On first build no filter object has been set
		// here, so the tree starts unfiltered.
		this.BuildTreeView();
	}
	protected override void SetCustomLayout(){
		// Two panes stacked in one column (filter pane above the tree) only if filter names exist;
		// the tree pane index follows the layout.
		if (!VulcanRTFuncs.Functions.Empty(oProject.RfpViewFilterNames)){
			base.oCustomLayout = new Vulcan.VO.Dimension(1, 2);
			this.nTreeWiewPaneIndex = 2;
		} else {
			base.oCustomLayout = new Vulcan.VO.Dimension(1, 1);
			this.nTreeWiewPaneIndex = 1;
		}
		this.lEnableHorizontalDrag = false;
	}
	/// <summary>
	/// An empty name clears the filter and rebuilds. A name missing from the project's list is
	/// ignored. Otherwise a fresh RfpViewFilter for that view type replaces the old one before the
	/// rebuild.
	/// </summary>
	public override void SetRfpViewFilter(string cViewFilterName){
		if (VulcanRTFuncs.Functions.Empty(cViewFilterName)){
			oDynamicCacheFilter = null;
			this.BuildTreeView();
		}
		if (VulcanRTFuncs.Functions.AScan(oProject.RfpViewFilterNames, cViewFilterName) == 0){
			return;
		}
		oDynamicCacheFilter = new RfpViewFilter(oProject);
		oDynamicCacheFilter.SetViewType(cViewFilterName);
		this.BuildTreeView();
	}
}
