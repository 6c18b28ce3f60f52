using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// Choosing TIDA systems and components of the project (e.g. to connect a maintenance routine to them): the quick search
/// by number or name, optionally only the items the user may edit (SearchOnlyEditable); several may be chosen.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseSystemAndComponentDialog : TdbAbstractChooseComponentOrSystemDialog
{
    protected bool lSearchOnlyEditable;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbChooseSystemAndComponentDialog(params __Usual[] a) : base(a)
    {
        UseMultipleSelect = true;
    }

    public TdbChooseSystemAndComponentDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    /// <summary>Whether the search gives only the systems and components the user may edit.</summary>
    public virtual bool SearchOnlyEditable
    {
        get { return lSearchOnlyEditable; }
        set { lSearchOnlyEditable = value; }
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] a)
    {
        return _Manager().SearchComponentsAndSystems(SearchText, SearchText, "", "", 0u, lSearchOnlyEditable, true);
    }
}
