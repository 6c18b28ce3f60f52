/*
 * Sets up the field chooser for exporting room surface treatment data to Excel. Only the
 * description text is set here, not the header, and the tree receives an extra true argument.
 */
using Torvoza.Galtenix.Language;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;


namespace Torvoza.Galtenix.Excel
{
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class RoomSurfaceTreatment2ExcelAttributeSelectionWindow : ExportDynamicGUIElemsTreeSelectionWindow
{


	public RoomSurfaceTreatment2ExcelAttributeSelectionWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
	: base(oOwner, oProject)
	{
		cDescription = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_OF_RST_DATA_TO_EXCEL_DESC_FIELDS");
		// The tree is half the window width minus 20 and the full height, so a 600-wide window
		// gives a 280-wide tree.
		int oWidth = (int)(IVarGet(__Usual.ToObject(this.Size), "Width") / 2);
		int oHeight = (int)(IVarGet(__Usual.ToObject(this.Size), "Height"));
		oFieldTree = new RoomSurfaceTreatmentFieldTreeWindow(this, oProject, new Point(0, 0), new Dimension(oWidth - 20, oHeight), true);
		((Vulcan.VO.Window)oFieldTree).OwnerAlignment = 52608;
		oFieldTree.Show();
	}


}

}
