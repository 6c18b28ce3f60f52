/*
 * Sets up the field chooser for exporting RFP data to Excel. It sets the description and header
 * texts, then shows an RFP field tree at the top left.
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
public class RFP2ExcelAttributeSelectionWindow : ExportDynamicGUIElemsTreeSelectionWindow
{


	public RFP2ExcelAttributeSelectionWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
	: base(oOwner, oProject)
	{
		cDescription = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_OF_RFP_DATA_TO_EXCEL_DESC_FIELDS");
		cHeader = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
		// The tree width is half the window width minus 20, and its height is the full window
		// height; a 900-wide window gives a 430-wide tree.
		int oWidth = (int)(IVarGet(__Usual.ToObject(this.Size), "Width") / 2);
		int oHeight = (int)(IVarGet(__Usual.ToObject(this.Size), "Height"));
		oFieldTree = new RFPFieldTreeWindow(this, oProject, new Point(0, 0), new Dimension(oWidth - 20, oHeight));
		((Vulcan.VO.Window)oFieldTree).OwnerAlignment = 52608;
		oFieldTree.Show();
	}


}

}
