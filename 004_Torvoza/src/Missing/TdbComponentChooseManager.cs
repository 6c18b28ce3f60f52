using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The choices a TIDA list makes for its components: ChooseStandardComponentForItems lets the user pick a standard
/// component of the components' type (tdb_standard_component_classification) and bases the components on it;
/// ClearChooseStandardComponentForItems makes them unique again. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbComponentChooseManager
{
    protected Window oOwner;
    protected Project oProject;

    public TdbComponentChooseManager(Window oOwner, Project oProject)
    {
        this.oOwner = oOwner;
        this.oProject = oProject;
    }

    /// <summary>
    /// Picks a standard component of the type of the first component and makes every component standard on it (those of
    /// another type are asked about by MakeStandard). Returns the standard component; null when cancelled or nothing to do.
    /// </summary>
    public virtual TdbStandardComponent ChooseStandardComponentForItems(__Array aComponents)
    {
        if (Functions.ALen(aComponents) == 0)
            return null;
        TdbComponent oFirst = (TdbComponent)__Usual.ToObject(aComponents.__GetElement(0));
        ListSelectorDialog oDlg = new ListSelectorDialog(new __Usual[] { new __Usual(oOwner), Lang.GetLang("LANG_STANDARD_COMPONENT") });
        SQLQuery oQuery = new SQLQuery(oProject.Connection,
            "SELECT c.id, c.name, c.product_name FROM tdb_standard_component c JOIN tdb_standard_component_classification sc ON (sc.standard_component = c.id) WHERE sc.classification = ? ORDER BY c.name",
            new __Array(new __Usual[] { oFirst.ClassificationId }), false);
        if (oQuery.Success)
            oDlg.FillListView(oQuery);
        oQuery.Close();
        oDlg.Show(3);
        if (oDlg.Result != 1)
            return null;
        ListViewItem oRow = oDlg.GetSelectedItem;
        __Array aRow = oRow == null ? null : __Usual.ToObject(oRow.Value) as __Array;
        if (aRow == null || Functions.ALen(aRow) == 0)
            return null;
        TdbStandardComponent oStdComp = new TdbStandardComponent(Library.Functions.FromDBToInt(aRow.__GetElement(0)), oProject);
        if (!oStdComp.Load(null))
            return null;
        foreach (__Usual uComp in aComponents)
        {
            TdbComponent oComp = __Usual.ToObject(uComp) as TdbComponent;
            if (oComp != null && oComp.MakeStandard(oStdComp, true))
                oComp.Save();
        }
        return oStdComp;
    }

    /// <summary>Makes the components unique again (no standard component; the standard's data is dropped).</summary>
    public virtual void ClearChooseStandardComponentForItems(__Array aComponents)
    {
        foreach (__Usual uComp in aComponents ?? new __Array())
        {
            TdbComponent oComp = __Usual.ToObject(uComp) as TdbComponent;
            if (oComp != null && oComp.IsStandard)
            {
                oComp.MakeUnique(false);
                oComp.Save();
            }
        }
    }
}
