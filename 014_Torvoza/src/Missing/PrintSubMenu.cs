using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The print drop-down of the tool bars (oProject, nPermissionGroup): one item per report, its
/// hyper label carrying the JrxmlReportInfo as cargo and no command (the windows' MenuCommand
/// prints the cargo of an item above id 2048), then the export entries sending Export2Excel / Export2Word to the
/// window. Each item is registered in the window's menu too, so the window knows its command.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PrintSubMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public PrintSubMenu(params __Usual[] a) : base(a)
    {
    }

    public PrintSubMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }

    /// <summary>Adds cText (command symName, hyper label carrying oCargo) and registers it in oMenuToRegister.</summary>
    protected virtual int _AddAndRegister(string cText, __Symbol symName, object oCargo, _Menu oMenuToRegister)
    {
        int nID = Add(cText, symName, __Usual._NIL, true, nPermissionGroup);
        HyperLabelWithCargo oHL = new HyperLabelWithCargo(symName, cText, __Usual._NIL, cText);
        oHL.Cargo = oCargo;
        RegisterItem(nID, oHL);
        if (oMenuToRegister != null)
            oMenuToRegister.RegisterItem(nID, oHL);
        return nID;
    }

    /// <summary>The project's own report templates, followed by a separator; nothing when there are none.</summary>
    public virtual void AddCustomReports(IList<JrxmlReportInfo> aCustomReports, _Menu oMenuToRegister)
    {
        if (aCustomReports == null || aCustomReports.Count == 0)
            return;
        AddReports(aCustomReports, oMenuToRegister);
        AppendSeperator();
    }

    public virtual void AddReports(IList<JrxmlReportInfo> aReports, _Menu oMenuToRegister)
    {
        if (aReports == null)
            return;
        foreach (JrxmlReportInfo oReport in aReports)
            _AddAndRegister(oReport.MenuLabel, default(__Symbol), oReport, oMenuToRegister);
    }

    /// <summary>Export to Excel and to Word of the window's list, after a separator when reports stand above.</summary>
    public virtual void AddExportEntries(_Menu oMenuToRegister, bool lHasReports)
    {
        if (lHasReports)
            AppendSeperator();
        _AddAndRegister(Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_TO_EXCEL"), new __Symbol("EXPORT2EXCEL"), null, oMenuToRegister);
        _AddAndRegister(Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_TO_WORD"), new __Symbol("EXPORT2WORD"), null, oMenuToRegister);
    }
}
