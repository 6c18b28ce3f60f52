/*
 * Applies actions to the records selected in a list window. Actions include setting a status,
 * clearing the received flag, and opening a detail dialog. Status strings are looked up in
 * oStatusMenuIdMap by a uint key, and the same map serves menu item IDs and digits 1 to 9 typed
 * with key 17 held. Every action first checks the user's ConsignationRights and does nothing when
 * the value is above 1. After an item changes, the list window is told to update its row.
 */
using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

public class ConsignationStatusListManager
{
    /// <summary>
    /// Maps uint keys (menu item IDs and digit values) to status strings passed to SetStatus.
    /// </summary>
    protected HashMap oStatusMenuIdMap;
    protected Project oProject;
    protected DBRecordListWindow oListWin;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oListWin", "oStatusMenuIdMap" })]
    public ConsignationStatusListManager(params __Usual[] a)
        : base()
    {
        __Usual uProject = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;
        __Usual uListWin = (a != null && a.Length > 1) ? a[1] : __Usual._NIL;
        __Usual uStatusMenuIdMap = (a != null && a.Length > 2) ? a[2] : __Usual._NIL;

        // Arguments are positional: project, list window, status map. A missing argument yields a
        // null field, which later methods do not check for.
        this.oProject = (Project)__Usual.ToObject(uProject);
        this.oListWin = (DBRecordListWindow)__Usual.ToObject(uListWin);
        this.oStatusMenuIdMap = (HashMap)__Usual.ToObject(uStatusMenuIdMap);
        return;
    }

    public virtual bool MenuCommand(MenuCommandEvent oMCE)
    {
        if (oMCE == null)
        {
            return false;
        }
        // The checked conversion throws OverflowException if the item ID does not fit in a uint.
        // IDs not in the map return false so other handlers can take the command.
        if (this.oStatusMenuIdMap.ContainsKey(checked((uint)oMCE.ItemID)))
        {
            return this.SetStatus((string)this.oStatusMenuIdMap.Get(checked((uint)oMCE.ItemID)));
        }
        return false;
    }

    public virtual bool Open(bool lForceMultipleEdit)
    {
        if (this.oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        __Array oItems = this.oListWin.GetSelectedDBRecords();

        // Open needs at least one selected record; with none it returns false without creating a
        // dialog.
        long countTotal = VulcanRTFuncs.Functions.ALen(oItems);

        if (countTotal == 0)
        {
            return false;
        }

        ConsignationEquipmentDetailDialog dlg = new ConsignationEquipmentDetailDialog(this.oListWin, this.oProject);
        // A single selection opens the one-record view unless lForceMultipleEdit is set, in which
        // case even one record goes through LoadMultiple.
        if (countTotal == 1 && lForceMultipleEdit == false)
        {
            dlg.Load((DBRecord)__Usual.ToObject(oItems.__GetElement(0)), true);
        }
        else
        {
            dlg.LoadMultiple(oItems);
        }

        ((ResizableDialog)dlg).Show(3);

        // Rows are refreshed only when the dialog's Result equals 1; any other result returns
        // false and leaves the list as it was.
        if (((DialogWindow)dlg).Result == (__Usual)1)
        {
            for (long nItem = 1L; nItem <= countTotal; nItem++)
            {
                oListWin._UpdateItem((DBRecord)__Usual.ToObject(oItems.__GetElement((int)nItem - 1)), new __Symbol("UPDATE"));
            }
            return true;
        }
        return false;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual bool RemoveFromConsignation(params __Usual[] a)
    {
        if (this.oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        __Array oItems = this.oListWin.GetSelectedDBRecords();

        DBItem item;
        long countTotal = VulcanRTFuncs.Functions.ALen(oItems);
        if (countTotal != 0)
        {
            // Nothing is changed unless the user answers yes; declining returns false.
            if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_REMOVE_FROM_CONSIGNATION_WARNING"), oListWin))
            {
                return false;
            }

            this.oListWin.Pointer = new Vulcan.VO.Pointer(5);
            for (long nItem = 1L; nItem <= countTotal; nItem++)
            {
                item = (DBItem)__Usual.ToObject(oItems.__GetElement((int)nItem - 1));
                // RECEIVED is set to false and saved through a dynamic SAVE send. The row is
                // updated whether or not the save succeeded.
                VulcanRTFuncs.Functions.IVarPut(item, "RECEIVED", false);
                VulcanRTFuncs.Functions.Send(new __Usual[] { new __Usual(item), (__Usual)new __Symbol("SAVE") });
                oListWin._UpdateItem((DBRecord)item, new __Symbol("UPDATE"));
            }
            this.oListWin.Pointer = new Vulcan.VO.Pointer(6);
            return true;
        }
        return false;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "wKeyCode" })]
    public virtual bool OnKey(params __Usual[] a)
    {
        __Usual wKeyCode = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;

        if (this.oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        // Key codes 49 to 57 are the characters '1' to '9'. Chr then Val turns, e.g., 51 into "3"
        // and then 3, the map key looked up.
        if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0 && wKeyCode >= (__Usual)49 && wKeyCode <= (__Usual)57)
        {
            uint nStatusKey = (uint)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.Chr((uint)wKeyCode));
            if (this.oStatusMenuIdMap.ContainsKey(nStatusKey)){ 
            return this.SetStatus((string)this.oStatusMenuIdMap.Get(nStatusKey)); 
            }
        }
        return false;
    }

    public virtual bool SetStatus(string cStatus)
    {
        if (this.oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        this.oListWin.Pointer = new Vulcan.VO.Pointer(5);
        __Array oItems = this.oListWin.GetSelectedDBRecords();

        long countTotal = VulcanRTFuncs.Functions.ALen(oItems);
        for (long i = 1L; i <= countTotal; i++)
        {
            DBItem item = (DBItem)__Usual.ToObject(oItems.__GetElement((int)i - 1));
            // Each selected record gets the status and is saved, and only records whose Save
            // returns true have their row updated.
            VulcanRTFuncs.Functions.IVarPut(item, "STATUS", cStatus);
            if (((DBRecord)item).Save())
            {
                oListWin._UpdateItem((DBRecord)item, new __Symbol("UPDATE"));
            }
        }
        this.oListWin.Pointer = new Vulcan.VO.Pointer(6);
        // Returns true whenever any record was selected, even if some or all saves failed.
        return countTotal > 0L;
    }


}
