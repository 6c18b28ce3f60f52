using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TenderOIRWin : PurchaseOccurrenceInRoomWindow
{
    protected int nSwapBuyOptionValuesMenuId;

    /// <summary>
    /// One row per room the tender article occurs in: the room (number, name), the quantity to buy
    /// and as option (SwapBuyOptionValues swaps them), the owner (Properties edits it).
    /// </summary>
    public TenderOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "RoomFunctionNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "Name" }),
            "Quantity", "QuantityOption", "Owner" });
        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ROOM_FUNC_NO") + ":",
            Language.GetLang("LANG_ROOM") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_QUANTITY_OPTION") + ":",
            Language.GetLang("LANG_OWNER") + ":" });
        this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 9, 9, 10 });
        this.aListViewColumType = new __Array(new __Usual[] { "", "", "I", "I", "" });
        this.BuildListView();

        // Open (1151), its log (1142), the room's equipment list (1076; MenuInit enables these by
        // the selection) and the swap of quantity and option.
        ContextMenu oM = new ContextMenu(new __Array(new __Usual[] { 1151, 1142, 1076 }), (Project)__Usual.ToObject(oProject), 4, 1);
        this.nSwapBuyOptionValuesMenuId = oM.AddItem(Language.GetLang("LANG_SWAP_BUY_OPTION_VALUES"), new __Symbol("SWAPBUYOPTIONVALUES"), 1, true);
        this.oListView.ContextMenu = oM;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
        if (global::VulcanRTFuncs.Functions.Empty(this.oItem))
        {
            return;
        }
        // The locked check has to come before base.Delete, because a locked tender must not lose
        // rows through this window.
        TenderArticle tenderArticle = (TenderArticle)this.oItem;
        Tender oTender = tenderArticle.Tender;
        if (oTender.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
            return;
        }
        base.Delete(new __Usual[0]);
    }

    /// <summary>
    /// Only users whose TenderRights equal exactly 1 may open the edit dialog; any other value
    /// ignores the open request.
    /// </summary>
    public override void DoOpen(DBRecord oItem)
    {
        if (this.oProject.User.TenderRights != 1)
        {
            return;
        }
        this.Properties(oItem);
    }

    /// <summary>
    /// Edits only the owner of the selected occurrence. The oItem argument is ignored and the
    /// current list selection is used instead.
    /// </summary>
    public override DBRecord Properties(DBRecord oItem)
    {
        TenderOccurrence tenderOccurrence = (TenderOccurrence)this.GetSelectedDBRecord(new __Usual[0]);
        if (global::VulcanRTFuncs.Functions.Empty(tenderOccurrence))
        {
            return null;
        }
        Tender tender = tenderOccurrence.TenderArticle.Tender;
        // A locked tender stays read-only here, as it does in Delete.
        if (tender.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
            return null;
        }
        DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer();
        GUIElement gUIElement = new GUIElementComboBox(new __Usual[]
        {
            this.oProject.ArticleOwner,
            5
        });
        // Preselecting the current owner means a plain OK keeps the value unchanged.
        gUIElement.DefaultVal = tenderOccurrence.Owner;
        dynamicGUIDrawer.Add(new __Usual[]
        {
            Language.GetLang("LANG_OWNER"),
            new __Usual(gUIElement)
        });
        DynamicGUIDialog dynamicGUIDialog = new DynamicGUIDialog(new __Usual[]
        {
            this,
            1,
            Language.GetLang("LANG_EDIT"),
            new __Usual(dynamicGUIDrawer)
        });
        dynamicGUIDialog.Show(new __Usual[0]);
        // Only an OK result (1) saves. On cancel the occurrence is still returned, unchanged.
        if (dynamicGUIDialog.Result == 1)
        {
            __Array values = dynamicGUIDialog.Values;
            tenderOccurrence.Owner = (string)values.__GetElement(0);
            tenderOccurrence.Save();
            // Refreshes the list row so the new owner shows without a reload.
            this._UpdateItem(tenderOccurrence, new __Symbol("UPDATE"));
        }
        return tenderOccurrence;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DoOpenMenuCommand(params __Usual[] a)
    {
        this.DoOpen(null);
    }

    [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        // Expects a TenderOccurrence whose OccursIn is a Room. The row is labelled by the room's
        // function number.
        TenderOccurrence oItem = (TenderOccurrence) __Usual.ToObject((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
        Room room = (Room)oItem.OccursIn;
        return new __Usual(new DBRecordListItemDesc(new __Usual[]
        {
            room.RoomFunctionNumber,
            new __Usual(room)
        }));
    }

    /// <summary>
    /// Only tender articles have occurrences here. Any other item is logged to the console and
    /// gives an empty array, so the list stays empty.
    /// </summary>
    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        if (global::VulcanRTFuncs.Functions.IsInstanceOf(oItem, "TENDERARTICLE"))
        {
            return ((TenderArticle)oItem).Occurrences;
        }
        global::VulcanRTFuncs.Functions.QOut("TenderGroupOIRWin:GetOccurrenceObjectsFromItem() item is not a tenderarticle");
        global::VulcanRTFuncs.Functions.QOut(new __Usual(oItem));
        return new __Array(new __Usual[0]);
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        Menu menu = (Menu)__Usual.ToObject(global::VulcanRTFuncs.Functions.IVarGet((a != null && a.Length > 0) ? a[0] : __Usual._NIL, "MENU"));
        // Item 1076 is enabled only when the selected purchase occurrence has a non-empty
        // ListType.
        if (global::VulcanRTFuncs.Functions.IsInstanceOf(this.GetSelectedDBRecord(new __Usual[0]), "PURCHASEOCCURRENCE"))
        {
            if (global::VulcanRTFuncs.Functions.Empty(((PurchaseOccurrence)this.GetSelectedDBRecord(new __Usual[0])).ListType))
            {
                menu.DisableItem(new __Usual[]
                {
                    1076
                });
            }
            else
            {
                menu.EnableItem(new __Usual[]
                {
                    1076
                });
            }
        }
        // The selection-dependent items below are set only when the window shows a tender article.
        // Otherwise their state is left as it was.
        if (!global::VulcanRTFuncs.Functions.IsInstanceOf(this.oItem, "TENDERARTICLE"))
        {
            return __Usual._NIL;
        }
        TenderArticle tenderArticle = (TenderArticle)this.oItem;
        if (!global::VulcanRTFuncs.Functions.Empty(tenderArticle))
        {
            Tender oTender = tenderArticle.Tender;
            if (!global::VulcanRTFuncs.Functions.Empty(oTender))
            {
                // With nothing selected, the commands that work on the selection, including the
                // swap, are disabled.
                if (this.SelectedCount == 0)
                {
                    menu.DisableItem(new __Usual[]
                    {
                        1151
                    });
                    menu.DisableItem(new __Usual[]
                    {
                        1142
                    });
                    menu.DisableItem(new __Usual[]
                    {
                        this.nSwapBuyOptionValuesMenuId
                    });
                }
                else
                {
                    menu.EnableItem(new __Usual[]
                    {
                        1151
                    });
                    menu.EnableItem(new __Usual[]
                    {
                        1142
                    });
                    menu.EnableItem(new __Usual[]
                    {
                        this.nSwapBuyOptionValuesMenuId
                    });
                }
            }
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Swaps Quantity and QuantityOption on every selected occurrence. For example, Quantity 4 with
    /// option 1 becomes Quantity 1 with option 4. Running the swap twice restores the original
    /// values.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void SwapBuyOptionValues(params __Usual[] a)
    {
        __Array selectedRecords = this.GetSelectedDBRecords(new __Usual[0]);
        uint count = global::VulcanRTFuncs.Functions.ALen(selectedRecords);
        // The loop index is 1-based in the Vulcan style, while __GetElement is 0-based, hence
        // index - 1.
        for (uint index = 1u; index <= count; index++)
        {
            TenderOccurrence tenderOccurrence = (TenderOccurrence)__Usual.ToObject(selectedRecords.__GetElement(checked((int)index - 1)));
            // The temporary keeps the old option value, which the next line overwrites.
            int quantityOption = tenderOccurrence.QuantityOption;
            tenderOccurrence.QuantityOption = tenderOccurrence.Quantity;
            tenderOccurrence.Quantity = quantityOption;
            tenderOccurrence.Save();
            this._UpdateItem(tenderOccurrence, new __Symbol("UPDATE"));
        }
        // The article window is reloaded after all saves so it shows the swapped quantities.
        if (!global::VulcanRTFuncs.Functions.Empty(this.oArticleWin))
        {
            ((PurchaseOccurrenceWindow)this.oArticleWin).ReloadSelectedItem(new __Usual[0]);
        }
    }
}
