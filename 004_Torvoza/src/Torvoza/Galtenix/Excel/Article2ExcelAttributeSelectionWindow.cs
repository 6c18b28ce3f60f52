/*
 * Sets up the field chooser for exporting article data to Excel. It fills in the description and
 * header texts, then places an article field tree at the top left of the window and shows it.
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
public class Article2ExcelAttributeSelectionWindow : ExportDynamicGUIElemsTreeSelectionWindow
{


	public Article2ExcelAttributeSelectionWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
	: base(oOwner, oProject)
	{
		cDescription = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_OF_ARTICLE_DATA_TO_EXCEL_DESC_FIELDS");
		cHeader = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
		// The tree takes half the window width minus 20 and the full height, so an 800-wide window
		// gives a 380-wide tree.
		int oWidth = (int)(IVarGet(__Usual.ToObject(this.Size), "Width") / 2);
		int oHeight = (int)(IVarGet(__Usual.ToObject(this.Size), "Height"));
		oFieldTree = new ArticleFieldTreeWindow(this, oProject, new Point(0, 0), new Dimension(oWidth - 20, oHeight));
		((Vulcan.VO.Window)oFieldTree).OwnerAlignment = 52608;
		oFieldTree.Show();
	}


}

}
