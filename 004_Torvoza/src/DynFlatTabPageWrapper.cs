/*
 * Wraps a flat window in a fixed split window and forwards export, save, change and close queries
 * to it, with fixed answers when no flat window is set. Report menu commands are routed to
 * PrintReport before the base handling.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Library;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

public class DynFlatTabPageWrapper : FixedSplitWindow
{
    /// <summary>
    /// Every member checks this for emptiness first; without it HasChanged and Save give false and
    /// QueryClose allows closing.
    /// </summary>
    protected FlatFlagWindow oFlatWindow;
    protected Project oProject;
    protected LevelItem oCurrentItem;
    protected bool lToolbarAdded;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public DynFlatTabPageWrapper(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    [ClipperCallingConvention()]
    public virtual void _AddToolbar(params __Usual[] a)
    {
    } // _AddToolbar

    public virtual void Export2Word()
    {
        if (!Functions.Empty((__Usual)oFlatWindow))
        {
            oFlatWindow.ExportAll2Word();
        }
    } // Export2Word

    public virtual void PrintReport(JrxmlReportInfo oReport)
    {
        // Here it only writes a debug message, so printing a report needs a subclass override.
        Library.Functions.DebugOutput((__Usual)("ERROR - must be overwritten"));
    } // PrintReport

    public virtual void Export2Excel()
    {
        if (!Functions.Empty((__Usual)oFlatWindow))
        {
            oFlatWindow.ExportAll2Excel();
        }
    } // Export2Excel

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual oEvent = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        // Only items with an id above 2048 whose HyperLabel is a HyperLabelWithCargo are
        // inspected, and a JrxmlReportInfo cargo goes to PrintReport; every event then still
        // reaches the base class.
        if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 && Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
        {
            __Usual uHyperLabel = Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
            if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(uHyperLabel), "Cargo"), "JRXMLREPORTINFO"))
            {
                PrintReport((JrxmlReportInfo)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(uHyperLabel), "Cargo")));
            }
        }
        return base.MenuCommand(oEvent);
    } // MenuCommand

    public virtual bool HasChanged
    {
        get
        {
            if (!Functions.Empty((__Usual)oFlatWindow))
            {
                return oFlatWindow.HasChanged;
            }
            return false;
        }
    } // HasChanged

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        __Usual oEvent = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        if (!Functions.Empty((__Usual)oFlatWindow))
        {
            // The flat window's answer decides whether closing goes ahead.
            return (__Usual)oFlatWindow.QueryClose(oEvent);
        }
        return (__Usual)(true);
    } // QueryClose

    [ClipperCallingConvention()]
    public virtual bool Save(params __Usual[] a)
    {
        if (!Functions.Empty((__Usual)oFlatWindow))
        {
            return oFlatWindow.Save();
        }
        return false;
    } // Save
}
