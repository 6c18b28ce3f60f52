using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The drop-down of the module windows' find button (oProject, nPermissionGroup, oManager,
/// oWindowMenu): the find action itself (1292, the advanced search) and, below a separator, the
/// saved searches of the manager (Manager.SavedSearches of its SavedSearchType), one item each,
/// command SAVEDSEARCH with the SearchViewWindowResult as cargo — the windows' MenuCommand runs
/// the cargo through _SearchAdvanced. The items are registered in the window's menu too, so the
/// window knows them. The list is read anew each time the menu opens, so a search saved since shows.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchDropDownMenu : ContextMenu
{
    protected Manager oManager;
    protected Menu oWindowMenu;
    protected __Array aSearchIds;

    public SearchDropDownMenu(Project oProject, int nPermissionGroup, Manager oManager, Menu oWindowMenu)
        : base(new __Usual(new __Array(new __Usual[] { 1292 })), oProject, nPermissionGroup, 3)
    {
        this.oManager = oManager;
        this.oWindowMenu = oWindowMenu;
        aSearchIds = new __Array(new __Usual[0]);
        AddSeperator();
        Rebuild();
        oDrop.Opening += (s, e) => Rebuild();
    }

    /// <summary>Replaces the saved search items by the manager's current ones (a disabled "none" item when there are none).</summary>
    public virtual void Rebuild()
    {
        foreach (__Usual nID in aSearchIds)
        {
            DeleteItem(nID);
            if (oWindowMenu != null)
                oWindowMenu.RegisterItem(nID, __Usual._NIL);
        }
        aSearchIds = new __Array(new __Usual[0]);
        __Array aSearches = null;
        if (oManager != null)
        {
            oManager.ResetSavedSearches();
            aSearches = oManager.SavedSearches;
        }
        if (aSearches == null || aSearches.Length == 0)
        {
            VulcanRTFuncs.Functions.AAdd(aSearchIds, AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_NON_CHOOSEN"), new __Symbol("SAVEDSEARCH"), 3, false));
            return;
        }
        foreach (__Usual uSearch in aSearches)
        {
            SearchViewWindowResult oSearch = (SearchViewWindowResult)__Usual.ToObject(uSearch);
            Torvoza.Galtenix.Classes.Action oAction = AddItemWithCargo(oSearch.Name, new __Symbol("SAVEDSEARCH"), 3, true, oSearch);
            if (oWindowMenu != null)
                oWindowMenu.RegisterItem(oAction.AID, oAction.HyperLabel);
            VulcanRTFuncs.Functions.AAdd(aSearchIds, oAction.AID);
        }
    }
}
