using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Choosing systems of a project (moving systems to/from another project, copying components to systems): it opens with
/// all systems of the project, several may be chosen; a search narrows them by number or name. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseSystemDialog : TdbAbstractChooseComponentOrSystemDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbChooseSystemDialog(params __Usual[] a) : base(a)
    {
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM");
        UseMultipleSelect = true;
        DefaultItems = _AllSystems();
    }

    public TdbChooseSystemDialog(Vulcan.VO.Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    protected virtual __Array _AllSystems()
    {
        __Array aRet = new __Array();
        List<TdbSystem> aSystems = _Manager().GetAllSystems();
        if (aSystems != null)
        {
            foreach (TdbSystem oSystem in aSystems)
                Functions.AAdd(aRet, new __Usual(oSystem));
        }
        return aRet;
    }

    /// <summary>The systems whose number or name matches the search (all of them for an empty search).</summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] a)
    {
        return SearchText == "" ? _AllSystems() : _SearchOfClass("TDBSYSTEM");
    }
}
