using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The IFC sub menu of the article module (ArticleMenu's "IFC"): show the IFC data (1210), export
/// (1310) and import (1311) articles as IFC, the 3D viewer (1186), highlight the selected article's
/// elements (1185) or the spaces it is planned in (1353), the IFC property pane (1351). The
/// window's MenuInit enables the items for the selection. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleViewIfcMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ArticleViewIfcMenu(params __Usual[] a) : base(a)
    {
        _AppendCommand(1210, "RECONNECTIFC", "LANG_SHOW_IFC_DATA");
        _AppendCommand(1186, "SWITCHIFCVIEWER", "LANG_VIEW_3D");
        _AppendCommand(1185, "IFCHIGHLIGHTARTICLEDETAILS", "LANG_IFC_HIGHLIGHT_ARTICLE");
        _AppendCommand(1353, "IFCHIGHLIGHTARTICLESPACEOCCURRENCES", "LANG_IFC_HIGHLIGHT_ARTICLE_SPACES");
        _AppendCommand(1310, "IFCEXPORT", "LANG_IFC_EXPORT");
        _AppendCommand(1311, "IFCIMPORTMENU", "LANG_IFC_IMPORT");
        _AppendCommand(1351, "SWITCHIFCPROPERTYWINDOW", "LANG_DETAILS");
    }

    /// <summary>An item nID sending the window's method cMethod, its text in the user's language.</summary>
    protected virtual void _AppendCommand(int nID, string cMethod, string cLangKey)
    {
        base.AppendItem(new __Usual(nID), new __Usual(new HyperLabel(new __Usual[] { new __Symbol(cMethod), Torvoza.Galtenix.Language.Language.GetLang(cLangKey) })));
    }
}
