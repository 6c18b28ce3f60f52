/*
 * Sets up the field chooser for exporting tida data to Excel. Only the description text is set
 * here. The placement type and an empty string are passed to the tree.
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
public class Tida2ExcelAttributeSelectionWindow : ExportDynamicGUIElemsTreeSelectionWindow
{


	public Tida2ExcelAttributeSelectionWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, string cPlacementType)
	: base(oOwner, oProject)
	{
		cDescription = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_OF_TIDA_DATA_TO_EXCEL_DESC_FIELDS");
		// Half the window width minus 20 sets the tree width, and the full height sets its height;
		// a 1000-wide window gives 480.
		int oWidth = (int)(IVarGet(__Usual.ToObject(this.Size), "Width") / 2);
		int oHeight = (int)(IVarGet(__Usual.ToObject(this.Size), "Height"));
		oFieldTree = new TidaFieldTreeWindow(this, oProject, new Point(0, 0), new Dimension(oWidth - 20, oHeight), cPlacementType, "");
		((Vulcan.VO.Window)oFieldTree).OwnerAlignment = 52608;
		oFieldTree.Show();
	}


}

}
