using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The menu of the article module's article list (the window's menu and the list's context
/// menu): new article in the level (1066) or below the selected one (1373), open (1069), delete
/// (1067), combine into another (1097), become child of another (1391) or a parent again (1392),
/// the standard room occurrences (1130), the sub articles (1146), the log (1056), print the level's report (1226);
/// one "add to rooms" item per equipment list type (EquipmentTypeItems: {item id, list type}; the
/// list sends AddToRoom with the type); the IFC sub menu (ArticleViewIfcMenu). The window's
/// MenuInit enables the items for the selection and the user's rights. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleMenu : _Menu
{
    protected __Array aEquipmentTypeItems = new __Array();
    protected ArticleViewIfcMenu oIfcMenu;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ArticleMenu(params __Usual[] a) : base(a)
    {
        _AppendCommand(1066, "ARTICLEMENUNEWARTICLE", "LANG_NEW_ARTICLE");
        _AppendCommand(1373, "ARTICLEMENUNEWCHILDARTICLE", "LANG_NEW_CHILD_ARTICLE");
        _AppendCommand(1069, "ARTICLEMENUOPENARTICLE", "LANG_OPEN");
        _AppendCommand(1067, "DELETE", "LANG_DELETE");
        base.AppendItem(new __Usual(-1));
        _AppendCommand(1097, "COMBINEARTICLES", "LANG_COMBINE_ARTICLES");
        _AppendCommand(1391, "ARTICLEMENUBECOMECHILDOFARTICLE", "LANG_BECOME_CHILD_ARTICLE");
        _AppendCommand(1392, "ARTICLEMENUBECOMEPARENTARTICLE", "LANG_BECOME_PARENT_ARTICLE");
        _AppendCommand(1130, "OPENSTDROOMOCCURRENCELISTWINDOW", "LANG_STD_OCCURENCES");
        _AppendCommand(1146, "OPENSUBARTICLEQUANTITYWINDOW", "LANG_SUB_ARTICLES");
        _AppendCommand(1056, "ARTICLEMENUSHOWARTICLELOGWINDOW", "LANG_LOG");
        _AppendCommand(1226, "PRINTREPORT", "LANG_REPORTS");
        if (oProject != null && oProject.RoomPreferencesManager != null)
        {
            base.AppendItem(new __Usual(-1));
            foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
            {
                int nID = AppendItemFor(new __Symbol("ADDTOROOM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD") + ": " + oListType.Name, oListType, true, 2);
                VulcanRTFuncs.Functions.AAdd(aEquipmentTypeItems, new __Usual(new __Array(new __Usual[] { nID, new __Usual(oListType) })));
            }
        }
        oIfcMenu = new ArticleViewIfcMenu(new __Usual(oProject), nPermissionGroup);
        AppendItem(oIfcMenu, 0, "IFC");
    }

    /// <summary>The "add to rooms" items: {item id, equipment list type} each.</summary>
    public virtual __Array EquipmentTypeItems
    {
        get { return aEquipmentTypeItems; }
    }

    /// <summary>The IFC sub menu.</summary>
    public virtual ArticleViewIfcMenu IfcMenu
    {
        get { return oIfcMenu; }
    }

    /// <summary>An item nID sending the window's method cMethod, its text in the user's language.</summary>
    protected virtual void _AppendCommand(int nID, string cMethod, string cLangKey)
    {
        base.AppendItem(new __Usual(nID), new __Usual(new HyperLabel(new __Usual[] { new __Symbol(cMethod), Torvoza.Galtenix.Language.Language.GetLang(cLangKey) })));
    }
}
