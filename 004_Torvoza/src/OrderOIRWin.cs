/*
 * Lists, for one ordered article, each room it occurs in under the current order, and lets the
 * user edit, move or delete those occurrences. The article comes in through
 * GetOccurrenceObjectsFromItem, which picks addition-order or plain order occurrences by the
 * order's kind. The order comes in through the write-only Order property. It must be set before
 * any edit command runs, since those commands read its Locked flag. Opening a row and the
 * Properties command both end in Properties, which edits the selected row's quantity and owner in
 * a dialog that repeats until the input passes ValidataData or is cancelled. MenuInit enables the
 * context menu items by how many rows are selected.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The OrderOIRWin class.
/// </summary>
public class OrderOIRWin : PurchaseOccurrenceInRoomWindow
{
    /// <summary>
    /// Menu command ids shared by the context menu built in the constructor and by MenuInit, which
    /// enables and disables them.
    /// </summary>
    private const int IDM_LISTS_SHOW_ARTICLES = 1076;
    private const int IDM_OPEN = 1151;
    private const int IDM_DEFAULT_MENU_PROPERTIES = 1202;
    private const int IDM_CHANGE_ROOM_PLACEMENT = 1203;

    /// <summary>
    /// The order whose occurrences are shown; the edit commands read its Locked flag, and
    /// GetOccurrenceObjectsFromItem gives an empty list while it is null.
    /// </summary>
    protected Order oOrder;

    /// <summary>
    /// One row per room the ordered article occurs in: the room (number, name), the quantity and
    /// the owner (Properties edits both), the status.
    /// </summary>
    public OrderOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        // Each column entry is either a field name of the occurrence or an array naming a field of
        // the related ROOM; the names, widths and types below line up with these five entries by
        // position.
        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "RoomFunctionNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "Name" }),
            "Quantity", "Owner", "Status" });
        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ROOM_FUNC_NO") + ":",
            Language.GetLang("LANG_ROOM") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_OWNER") + ":",
            Language.GetLang("LANG_STATUS") + ":" });
        this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 9, 10, 10 });
        this.aListViewColumType = new __Array(new __Usual[] { "", "", "I", "", "" });
        this.BuildListView();

        // The ids MenuInit enables by the selection: open, properties, change room placement, the
        // room's equipment list.
        this.oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[] { IDM_OPEN, IDM_DEFAULT_MENU_PROPERTIES, IDM_CHANGE_ROOM_PLACEMENT, IDM_LISTS_SHOW_ARTICLES }), (Project)__Usual.ToObject(oProject), 4, 1);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ChangeRoomPlacement(params __Usual[] args)
    {
        // A locked order only gets an information box, and nothing is moved.
        if (oOrder.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
        }
        else
        {
            OrderOccurrence oItem;
            RoomChooseDialog oWin;

            // The command acts on the selected occurrence only; with nothing selected it does
            // nothing.
            oItem = (OrderOccurrence)GetSelectedDBRecord();
            if (oItem != null)
            {
                oWin = new RoomChooseDialog((Vulcan.VO.Window)oParent, oProject, false);
                oWin.Caption = Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
                Pointer = new Vulcan.VO.Pointer(6);
                oWin.Show(3);
                Pointer = new Vulcan.VO.Pointer(5);
                // The room is changed only when the dialog returns 1, a room was chosen, and the
                // user confirms the message that ends with the chosen room's function number.
                if (oWin.Result == 1)
                {
                    Room oRoom;
                    oRoom = (Room)oWin.ChoosenItem;
                    if (oRoom != null)
                    {
                        if (Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + oRoom.RoomFunctionNumber + "\r\n" + "\r\n" + Language.GetLang("LANG_CONFIRM_CONTINUE"), this))
                        {
                            // Moving means pointing the occurrence at the new room's ID and saving
                            // it; Refresh follows so the list reflects the move.
                            oItem.RoomId = oRoom.ID;
                            oItem.Save();
                            Refresh();
                        }
                    }
                }
                Pointer = new Vulcan.VO.Pointer(6);
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DoOpenMenuCommand(params __Usual[] args)
    {
        // This goes through DoOpen, so the rights check there applies; the null argument is enough
        // because Properties edits the selected row, not its argument.
        DoOpen((DBRecord)null);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void PropertiesMenuCommand(params __Usual[] args)
    {
        // Unlike DoOpenMenuCommand, this skips DoOpen's rights check and goes straight to
        // Properties.
        Properties((DBRecord)null);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] args)
    {
        // Deleting needs TenderRights of exactly 1, and any other value makes the command do
        // nothing, while DoOpen allows 1 or lower.
        if (oProject.User.TenderRights == 1)
        {
            if (oOrder.Locked)
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
            }
            else
            {
                base.Delete();
            }
        }
    }

    public override void DoOpen(DBRecord oItem)
    {
        // Rights of 1 or lower open the edit dialog; higher values leave the row unopened.
        if (oProject.User.TenderRights <= 1)
        {
            Properties(oItem);
        }
    }

    /// <summary>
    /// The property is write-only: the order can be set from outside, but inside the class it is
    /// read only through the oOrder field.
    /// </summary>
    public virtual Order Order
    {
        set
        {
            oOrder = value;
        }
    }

    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        __Array aRes;
        // Anything other than an OfferedArticle is written out with QOut and yields an empty list.
        if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
        {
            VulcanRTFuncs.Functions.QOut("TenderGroupOIRWin:GetOccurrenceObjectsFromItem() item is not a tenderarticle");
            VulcanRTFuncs.Functions.QOut(new __Usual(oItem));
            aRes = new __Array(new __Usual[0]);
        }
        else
        {
            OfferedArticle oArticle = (OfferedArticle)oItem;
            if (oOrder != null)
            {
                // An addition order reads AdditionOrderOccurrences and any other order reads
                // OrderOccurrences; both calls are keyed by the order's ID and AgreementId.
                if (VulcanRTFuncs.Functions.IsInstanceOf(oOrder, "ADDITIONORDER"))
                {
                    aRes = oArticle.AdditionOrderOccurrences(oOrder.ID, oOrder.AgreementId);
                }
                else
                {
                    aRes = oArticle.OrderOccurrences(oOrder.ID, oOrder.AgreementId);
                }
            }
            else
            {
                // Without an order there is nothing to list, so the view gets an empty array.
                aRes = new __Array(new __Usual[0]);
            }
        }
        return aRes;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oMenuInitEvent = default(__Usual);
        // The event arrives as the first Clipper-style argument; a missing or empty event leaves
        // the menu untouched.
        if (args != null && args.Length > 0)
        {
            oMenuInitEvent = args[0];
        }
        if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
        {
            _Menu oMenu;
            oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
            if (oMenu != null)
            {
                // The equipment-list item follows the selected occurrence's ListType; if the
                // selection is not a PurchaseOccurrence, the item keeps whatever state it had.
                if (VulcanRTFuncs.Functions.IsInstanceOf(GetSelectedDBRecord(), "PURCHASEOCCURRENCE"))
                {
                    PurchaseOccurrence oOcc = (PurchaseOccurrence)GetSelectedDBRecord();
                    if (VulcanRTFuncs.Functions.Empty(oOcc.ListType))
                    {
                        ((Vulcan.VO.Menu)oMenu).DisableItem(IDM_LISTS_SHOW_ARTICLES);
                    }
                    else
                    {
                        ((Vulcan.VO.Menu)oMenu).EnableItem(IDM_LISTS_SHOW_ARTICLES);
                    }
                }
                if (SelectedCount == 0)
                {
                    ((Vulcan.VO.Menu)oMenu).DisableItem(IDM_OPEN);
                }
                else
                {
                    ((Vulcan.VO.Menu)oMenu).EnableItem(IDM_OPEN);
                }
                // Properties and room moving act on a single row, so selecting two rows disables
                // them while Open stays enabled.
                if (SelectedCount == 1)
                {
                    ((Vulcan.VO.Menu)oMenu).EnableItem(IDM_DEFAULT_MENU_PROPERTIES);
                    ((Vulcan.VO.Menu)oMenu).EnableItem(IDM_CHANGE_ROOM_PLACEMENT);
                }
                else
                {
                    ((Vulcan.VO.Menu)oMenu).DisableItem(IDM_DEFAULT_MENU_PROPERTIES);
                    ((Vulcan.VO.Menu)oMenu).DisableItem(IDM_CHANGE_ROOM_PLACEMENT);
                }
            }
        }
        return __Usual._NIL;
    }

    public override DBRecord Properties(DBRecord oItem)
    {
        // A locked order returns null, so the caller sees that nothing was edited.
        if (oOrder.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
            oItem = null;
        }
        else
        {
            OrderOccurrence oOcc = (OrderOccurrence)GetSelectedDBRecord();
            if (oOcc == null)
            {
                oItem = null;
            }
            else
            {
                bool l = true;
                __Array aRes;
                // This is the quantity before editing, used to put it back if the save fails.
                int nNumber = oOcc.Quantity;

                // The dialog is rebuilt and shown again after each rejected input, with the stored
                // quantity and owner as defaults; cancelling ends the loop without changes.
                // Example: entering -2 fails ValidataData, an error box appears, and the dialog
                // reopens showing the old quantity.
                while (l)
                {
                    DynamicGUIDialog oDlg;
                    DynamicGUIDrawer oDrawer;
                    GUIElement oElem;
                    oDrawer = new DynamicGUIDrawer();
                    oElem = new GUIElementNumeric(9, 0);
                    oElem.DefaultVal = oOcc.Quantity;
                    oDrawer.Add(Language.GetLang("LANG_QUANTITY"), oElem);

                    // The owner is picked from the project's ArticleOwner list.
                    oElem = new GUIElementComboBox(oProject.ArticleOwner, 5);
                    oElem.DefaultVal = oOcc.Owner;
                    oDrawer.Add(Language.GetLang("LANG_OWNER"), oElem);

                    oDlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_EDIT"), new __Usual(oDrawer));
                    oDlg.Show();
                    if (oDlg.Result == 1)
                    {
                        // Values come back in the order the elements were added: quantity first,
                        // owner second.
                        aRes = oDlg.Values;
                        if (ValidataData(aRes))
                        {
                            oOcc.Quantity = (int)aRes.__GetElement(0);
                            oOcc.Owner = (string)aRes.__GetElement(1);

                            // A failed save restores the quantity in memory, and the list row is
                            // updated either way.
                            if (!oOcc.Save())
                            {
                                oOcc.Quantity = nNumber;
                            }

                            _UpdateItem(oOcc, new __Symbol("UPDATE"));
                            l = false;
                        }
                    }
                    else
                    {
                        l = false;
                    }
                }

                // The selected occurrence is returned, edited or unchanged if cancelled, rather
                // than the argument.
                oItem = oOcc;
            }
        }
        return oItem;
    }

    public virtual bool ValidataData(__Array aRes)
    {
        // Only negative quantities are rejected. For example, 0 passes, while -1 shows an error
        // and returns false, so Properties reopens its dialog.
        if (aRes.__GetElement(0) < 0)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
            return false;
        }
        else
        {
            return true;
        }
    }
}
