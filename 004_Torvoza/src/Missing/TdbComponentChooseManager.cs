using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The choices a TIDA list makes for its components: ChooseStandardComponentForItems lets the user pick a standard
/// component of the components' type (tdb_standard_component_classification) and bases the components on it;
/// ClearChooseStandardComponentForItems makes them unique again; the detail page's choosers (room, supplier,
/// manufacturer, type, standard component) of one component. (oOwner, oProject)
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

    /// <summary>A room of the project for the component or system (RoomChooseDialog); the chooser shows it.</summary>
    public virtual void ChooseRoom(DBRecord oItem, GUIElementButton oGERoom)
    {
        if (!(oItem is TdbComponent) && !(oItem is TdbSystem))
            return;
        RoomChooseDialog oDlg = new RoomChooseDialog(oOwner, oProject, false);
        oDlg.Show(3);
        Room oRoom = oDlg.Result == 1 ? oDlg.ChoosenItem as Room : null;
        if (oRoom == null)
            return;
        Functions.IVarPut(oItem, "Room", new __Usual(oRoom));
        if (oGERoom != null)
            oGERoom.SetMethodResult((string)Functions.IVarGet(oItem, "RoomFuncNoAndArchitectNo"), new __Usual(oRoom));
    }

    /// <summary>The component or system is in no room.</summary>
    public virtual void ClearChooseRoom(DBRecord oItem, GUIElementButton oGERoom)
    {
        if (!(oItem is TdbComponent) && !(oItem is TdbSystem))
            return;
        Functions.IVarPut(oItem, "Room", __Usual._NIL);
        if (oGERoom != null)
            oGERoom.SetMethodResult("", __Usual._NIL);
    }

    /// <summary>A supplier (table supplier) chosen in a list; 0 when cancelled.</summary>
    protected virtual int _ChooseSupplierId()
    {
        SelectSupplierDialog oDlg = new SelectSupplierDialog(oOwner, oProject);
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT supplier_id, name, organization_no FROM supplier ORDER BY name", new __Array(), false);
        if (oQuery.Success)
            oDlg.FillListView(oQuery);
        oQuery.Close();
        oDlg.Show(3);
        if (oDlg.Result != 1)
            return 0;
        __Array aIds = oDlg.GetSelectedValues(new __Symbol("SUPPLIER_ID"));
        return Functions.ALen(aIds) == 0 ? 0 : Library.Functions.FromDBToInt(aIds.__GetElement(0));
    }

    /// <summary>The component's supplier.</summary>
    public virtual void ChooseSupplier(DBRecord oItem)
    {
        TdbAbstractComponent oComp = oItem as TdbAbstractComponent;
        int nId = oComp == null ? 0 : _ChooseSupplierId();
        if (nId > 0)
            oComp.SupplierId = nId;
    }

    public virtual void ClearChooseSupplier(DBRecord oItem)
    {
        TdbAbstractComponent oComp = oItem as TdbAbstractComponent;
        if (oComp != null)
            oComp.SupplierId = 0;
    }

    /// <summary>The component's manufacturer (a supplier).</summary>
    public virtual void ChooseManufacturer(DBRecord oItem)
    {
        TdbAbstractComponent oComp = oItem as TdbAbstractComponent;
        int nId = oComp == null ? 0 : _ChooseSupplierId();
        if (nId > 0)
            oComp.ManufacturerId = nId;
    }

    public virtual void ClearChooseManufacturer(DBRecord oItem)
    {
        TdbAbstractComponent oComp = oItem as TdbAbstractComponent;
        if (oComp != null)
            oComp.ManufacturerId = 0;
    }

    /// <summary>The component type (TdbChooseComponentTypeDialog, with the suggestions of the component's system); lSave: saved at once.</summary>
    public virtual void ChooseType(DBRecord oItem, bool lSave)
    {
        TdbComponent oComp = oItem as TdbComponent;
        if (oComp == null)
            return;
        string cType = Torvoza.Galtenix.Tida.TdbDialogs.ShowTypeDialog(oProject, oComp.System as TdbSystem);
        if (Functions.Empty(cType))
            return;
        oComp.ClassificationId = cType;
        if (lSave)
            oComp.Save();
    }

    /// <summary>ChooseStandardComponentForItems for one component.</summary>
    public virtual TdbStandardComponent ChooseStandardComponent(DBRecord oItem)
    {
        return oItem is TdbComponent ? ChooseStandardComponentForItems(new __Array(new __Usual[] { new __Usual(oItem) })) : null;
    }

    /// <summary>ClearChooseStandardComponentForItems for one component.</summary>
    public virtual void ClearChooseStandardComponent(DBRecord oItem)
    {
        if (oItem is TdbComponent)
            ClearChooseStandardComponentForItems(new __Array(new __Usual[] { new __Usual(oItem) }));
    }
}
