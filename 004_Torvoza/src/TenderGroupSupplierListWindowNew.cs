/*
 * Lists the suppliers linked to a tender group and lets the user add more. Load stores the group
 * and sets the caption. RefreshListView uses the group's Suppliers as the list items.
 * AddMenuCommand offers only the suppliers not yet mapped to the group. For each one the user
 * checks, it creates a relation, asks for a contact person when the supplier has contacts, and
 * adds the relation to the list only if it saves.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;


using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
public partial class TenderGroupSupplierListWindowNew : SupplierTenderGroupRelationListWndow
{
    protected TenderGroup oTenderGroup;

    [Vulcan.Internal.ClipperCallingConvention()]
    public override void AddMenuCommand(params __Usual[] a)
    {
        SelectSupplierDialog diag = new SelectSupplierDialog(this, oProject);
        diag.CheckBoxes = true;
        // Excludes suppliers already mapped to this group and sorts by name. If the query fails,
        // the dialog is still shown with an empty list.
        SQLQuery select = new SQLQuery(oProject.Connection, "SELECT * FROM supplier s WHERE NOT EXISTS (SELECT * FROM supplier_tendergroup_map m WHERE s.supplier_id=m.supplier_id AND m.tender_group_id=?) ORDER BY s.name", new __Array(oTenderGroup.ID), false);
        if ((bool)select.Success)
        {
            diag.FillListView(select);
        }
        select.Close();
        diag.Show(new __Usual(3));
        // Relations are created only when the dialog result is 1.
        if (diag.Result == 1)
        {
            __Array selected = diag.GetSelectedValues(new __Symbol("SUPPLIER_ID"));
            // The loop counter is 1-based while the element index is 0-based. Each selected ID
            // arrives as a string and is converted with Val.
            for (int i = 1, upb = (int)Functions.ALen(selected); i <= upb; i = checked(i + 1))
            {
                int iSupplierID = (int)Functions.Val((String)selected.__GetElement(i - 1));
                Supplier oSupplier = new Supplier(new __Usual(oProject), iSupplierID);
                TenderGroupSupplierRelation oRelation;
                oRelation = new TenderGroupSupplierRelation(oTenderGroup, oSupplier);
                if ((uint)Functions.ALen(oSupplier.Contacts) != 0U)
                {
                    this.SetContactPerson(oRelation);
                }
                if ((bool)oRelation.Save())
                {
                    this.Add(oRelation);
                }
            }

        }
    }
    [Vulcan.Internal.ClipperCallingConvention()]
    override public void RefreshListView(params __Usual[] a)
    {
        // Reads oTenderGroup, so Load must set that field before calling this method.
        aItems = oTenderGroup.Suppliers;
        base.RefreshListView();
    }

    public virtual bool Load(TenderGroup oItem, bool lForceReload)
    {
        bool RetVal = false;

        // Compares by reference. The window reloads on the first call, for a different group, or
        // when forced. In every case the method returns true.
        if (!Functions.Empty(this.oTenderGroup) && (object)this.oTenderGroup == (object)oItem && !lForceReload)
        {
            /// We have already loaded some dataa
            RetVal = true;
        }
        else
        {
            this.Caption = Language.GetLang("LANG_POSSIBLE_SUPPLIERS") + " - " + oItem.Name;
            this.oTenderGroup = oItem;
            this.RefreshListView();
            RetVal = true;
        }

        return RetVal;
    }

}
