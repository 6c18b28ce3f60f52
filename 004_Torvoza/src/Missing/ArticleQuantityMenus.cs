using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.WindowsApp;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The context menu of a room's equipment list (RoomArticleQuantityWindow): the items its DoMenuInit enables for the
/// selected occurrence — edit (1079), delete (1078), undelete (1080), add (1077), delete all (1081), 1355, split
/// (1381), move (1397), 1111, the article (1069), 1097, copy from/to (1098, 1213), save (1262), log (1082), print
/// (1090), show in the model (1385), 1210, the note (1125). Items come from the project's action table; the sub
/// menus "switch article" and "existing equipment" are built for the occurrence as they open. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleQuantityMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ArticleQuantityMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in new int[] { 1079, 1078, 1080, 1077, 1081, 1355, 1381, 1397, 1111, 1069, 1097, 1098, 1213, 1262, 1082, 1090, 1385, 1210, 1125 })
            AddAID(nAID);
        AppendItem(new ArticleQuantitySwitchSubMenu(new __Usual(oProject), nPermissionGroup), 3, Lang.GetLang("LANG_SWITCH_ARTICLE"));
        AppendItem(new ArticleQuantityMenuExistingEquipment(new __Usual(oProject), nPermissionGroup), 3, Lang.GetLang("LANG_EXISTING_EQUIPMENT"));
    }
}

/// <summary>
/// The context menu of a room template's equipment list (StdRoomArticleQuantityWindow): the items its DoMenuInit
/// enables, as the room's list has them, with copy from a room (1212). (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleStdQuantityMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ArticleStdQuantityMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in new int[] { 1079, 1078, 1080, 1077, 1081, 1381, 1069, 1097, 1098, 1213, 1212, 1262, 1082, 1090, 1125 })
            AddAID(nAID);
    }
}

/// <summary>
/// The context menu of an article's sub-article list (SubArticleQuantityWindow): the items its DoMenuInit enables —
/// the article (1069), edit (1079), add (1077), delete (1078), delete all (1081), undelete (1080), print (1090),
/// 1115, 1116, the article's log (1056) and the "switch article" sub menu. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SubArticleQuantityMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public SubArticleQuantityMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in new int[] { 1069, 1079, 1077, 1078, 1081, 1080, 1090, 1115, 1116, 1056 })
            AddAID(nAID);
        AppendItem(new ArticleQuantitySwitchSubMenu(new __Usual(oProject), nPermissionGroup), 3, Lang.GetLang("LANG_SWITCH_ARTICLE"));
    }
}
