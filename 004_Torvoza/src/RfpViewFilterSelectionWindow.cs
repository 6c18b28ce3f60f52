/*
 * Lets the user pick an RFP view filter for its owning field tree window, which hosts it in a
 * pane. A combo box lists an empty entry followed by each of the project's filter names. Each
 * selection is passed back to the owner's SetRfpViewFilter. On resize the dialog keeps its pane a
 * fixed 30 pixels high and 20 wider than the owner's canvas.
 */
#region Using
using Vulcan;
using Vulcan.VO;
#endregion
#region Defines
#endregion
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class RfpViewFilterSelectionWindow : DialogWindow{
	public RfpViewFilterSelectionWindow(RFPFieldTreeWindow oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, Vulcan.__Usual._NIL, false){
		// No filter (empty) or one of the project's view filters.
		oTreeWindow = oOwner;
		oComboBox = new ComboBox(this, 100, new Point(4, 4), new Dimension(240, 22));
		// The empty first entry lets the user switch filtering off, since SetRfpViewFilter treats
		// an empty name as "no filter".
		oComboBox.AddItem("");
		foreach (Vulcan.__Usual cName in oProject.RfpViewFilterNames){
			oComboBox.AddItem(cName);
		}
		oComboBox.SelectItem(1);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] o){
		ComboBox box;
		string cSelectText;
		__Usual oControlEvent = default(__Usual);
		if (o != null && o.Length > 0){
			oControlEvent = o[0];
		}
		cSelectText = "";
		base.ListBoxSelect(oControlEvent);
		// The combo box is taken from the event's Control, not from oComboBox. Its text value is
		// the filter name, or empty for the blank entry.
		box = (ComboBox)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control"));
		cSelectText = (string)box.Value;
		oTreeWindow.SetRfpViewFilter(cSelectText);
		return Vulcan.__Usual._NIL;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oRE" })]
	public override __Usual Resize(params __Usual[] o){
		__Usual oRE = default(__Usual);
		__Usual oCanvasArea;
		if (o != null && o.Length > 0){
			oRE = o[0];
		}
		base.Resize(oRE);
		oCanvasArea = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Owner), "CanvasArea");
		// Pane 1 becomes canvas width + 20 by 30. For example, a 400-wide canvas gives a 420 x 30
		// pane.
		VulcanRTFuncs.Functions.Send(Owner, "SetPaneSize", new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oCanvasArea), "Width") + 20, 30), 1);
		return Vulcan.__Usual._NIL;
	}
	#region Binary Section
	/// <summary>
	/// The owner that receives each selection.
	/// </summary>
	private RFPFieldTreeWindow oTreeWindow;
	private ComboBox oComboBox;
	#endregion Binary Section
}
