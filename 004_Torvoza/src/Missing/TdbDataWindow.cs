using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The data page of one TIDA item (a system or a standard component, TgPlusOverrides' kinds): Load shows the item's
/// specification fields (the "spec" flags of the TIDA window cache) through the field data manager of its kind (saving
/// the shown item's changed fields first when asked to), Save writes the changed fields back. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbDataWindow : TdbExtraDynamicFlagWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbDataWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>The specification flags of the TIDA window cache ("spec" placement).</summary>
    protected override System.Collections.Generic.IEnumerable<FlagCache> _Flags()
    {
        WindowCache oCache = oProject == null ? null : oProject.TidaWindowCache;
        if (oCache != null)
            foreach (__Usual uFlag in oCache.GetFlagsFromPlacement("spec"))
                yield return (FlagCache)__Usual.ToObject(uFlag);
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

}
