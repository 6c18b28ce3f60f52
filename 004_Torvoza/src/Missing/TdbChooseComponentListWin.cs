using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// A TIDA list of components shown for an item (e.g. where a standard component is used): Load lists the item's
/// components (the kinds read them), GoTo shows the selected row's system in the TIDA window. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseComponentListWin : AbstractTdbListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbChooseComponentListWin(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Selects the selected system in the TIDA window's system tree.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void GoTo(params __Usual[] a)
    {
        TdbLevelItem oSystem = GetSelectedDBRecord() as TdbLevelItem;
        if (oSystem != null && oTdbViewWindow != null)
            oTdbViewWindow.SelectLevelItem(oSystem);
    }

    /// <summary>Lists the components of oItem (none here; the kinds read them). lSavingFirst: the caller saved first.</summary>
    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        Items = new __Array();
        return oItem == null;
    }
}
