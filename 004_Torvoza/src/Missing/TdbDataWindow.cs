using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The data page of one TIDA item (a system or a standard component, TgPlusOverrides' kinds): Load shows the item's
/// specification fields through the field data manager of its kind (saving the shown item's changed fields first
/// when asked to), Save writes the changed fields back. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbDataWindow : TabDialogPage
{
    protected Project oProject;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbDataWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
    }

    /// <summary>The field data manager of the item's kind; null for an item that is no TIDA item.</summary>
    protected virtual FieldDataManager _CreateFieldDataManager(DBItem oItem)
    {
        if (oItem is TdbSystem)
            return new TdbSystemFieldDataManager(oProject);
        if (oItem is TdbStandardComponent)
            return new TdbStandardComponentFieldDataManager(oProject);
        if (oItem is TdbComponent)
            return new TdbComponentFieldDataManager(oProject);
        return null;
    }

    /// <summary>Shows oItem's fields; with lSavingFirst the item shown before is saved first (false when that fails).</summary>
    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        if (lSavingFirst && oFieldDataManager != null && oFieldDataManager.HasAnyFieldDataChanged() && !Save())
            return false;
        FieldDataManager oManager = _CreateFieldDataManager(oItem);
        if (oManager == null)
            return false;
        oManager.Item = oItem;
        return Load(oManager, true);
    }

    /// <summary>Writes the changed fields of the item shown; true when there is none.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] a)
    {
        return oFieldDataManager == null || oFieldDataManager.Save();
    }
}
