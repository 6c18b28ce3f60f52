using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// Choosing TIDA components or systems of the project (TdbChooseComponentDialog, TdbChooseSystemDialog): a search line
/// (Search is the default button) over a list of number, name and contract; the list opens with the DefaultItems (the
/// caller's candidates) and a search replaces them by the hits (DoSearch of the kind). OK gives SelectedItems.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbAbstractChooseComponentOrSystemDialog : Torvoza.Galtenix.Tida.TdbAbstractChooseItemsDialog
{
    protected SingleLineEdit oSearchSLE;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbAbstractChooseComponentOrSystemDialog(params __Usual[] a) : base(a)
    {
        oSearchSLE = new SingleLineEdit(new __Usual[] { this, 12, new Point(new __Usual[] { 8, 388 }), new Dimension(new __Usual[] { 520, 22 }) });
        oSearchPB = new PushButton(new __Usual[] { this, (int)PB_DEFAULT, new Point(new __Usual[] { 540, 387 }), new Dimension(new __Usual[] { 90, 24 }), Lang.GetLang("LANG_SEARCH") });
        oSearchPB.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("Search"), Lang.GetLang("LANG_SEARCH") });
        DBRecordListWindow2 oList = new DBRecordListWindow2(new __Usual[] { this, new __Usual(oProject) });
        oList.AddSimpleColumnCON(Lang.GetLang("LANG_NUMBER"), new __Symbol("Number"), 120);
        oList.AddSimpleColumnCON(Lang.GetLang("LANG_NAME"), new __Symbol("Name"), 300);
        oList.AddSimpleColumnCON(Lang.GetLang("LANG_CONTRACT"), new __Symbol("ContractNo"), 100);
        oList.BuildListView();
        _PlaceListWindow(oList, 40);
        Library.Functions.DialogWindow_ChangeDefaultPB(this, PB_DEFAULT);
    }

    /// <summary>The items listed when the dialog opens (before any search).</summary>
    public virtual __Array DefaultItems
    {
        set { oListWin.Items = value ?? new __Array(); }
    }

    /// <summary>The text searched for.</summary>
    public virtual string SearchText
    {
        get { return Functions.AllTrim(Functions.AsString(oSearchSLE.TextValue)); }
    }

    /// <summary>The project's TIDA manager (a project other than the open one gets its own).</summary>
    protected virtual TdbManager _Manager()
    {
        TdbManager oManager = oProject.TdbManager as TdbManager;
        return oManager ?? new TdbManager(oProject);
    }

    /// <summary>The hits of the quick search (systems and components by number/name) that are of the given class.</summary>
    protected virtual __Array _SearchOfClass(string cClass)
    {
        __Array aRet = new __Array();
        string cSearch = SearchText;
        __Array aHits = _Manager().SearchComponentsAndSystems(cSearch, cSearch, "", "", 0u, false, true);
        foreach (__Usual uHit in aHits)
        {
            if (Functions.IsInstanceOfUsual(uHit, cClass))
                Functions.AAdd(aRet, uHit);
        }
        return aRet;
    }
}
