/*
 * Sets up the field chooser for exporting tender data to Excel. The purchase field tree receives
 * cType, which lets the caller choose which purchase fields are offered.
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
public class Purchase2ExcelAttributeSelectionWindow : ExportDynamicGUIElemsTreeSelectionWindow
{


	public Purchase2ExcelAttributeSelectionWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, string cType)
	: base(oOwner, oProject)
	{
		cDescription = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_OF_TENDER_DATA_TO_EXCEL_DESC_FIELDS");
		cHeader = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
		// The tree is half the window width minus 20 and the full height, so a 700-wide window
		// gives a 330-wide tree.
		int oWidth = (int)(IVarGet(__Usual.ToObject(this.Size), "Width") / 2);
		int oHeight = (int)(IVarGet(__Usual.ToObject(this.Size), "Height"));
		oFieldTree = new PurchaseFieldTreeWindow(this, oProject, new Point(0, 0), new Dimension(oWidth - 20, oHeight), cType);
		((Vulcan.VO.Window)oFieldTree).OwnerAlignment = 52608;
		oFieldTree.Show();
	}


}

}
