/*
 * Shows where one article of a tender group occurs across rooms, with one list row per room.
 * GetOccurrenceObjectsFromItem collects the occurrences for an article or offered article,
 * filtered by the tender group shown in the owning article window. GetListItemDesc labels each row
 * by its room. Opening a row, or choosing context menu item 1076, goes through
 * OpenRoomArticleQuantityWindow, which loads the room and passes it to the project's room manager.
 * DoOpen and MenuInit both allow this only when the selected occurrence has a non-empty list type.
 * Delete is overridden to do nothing.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;


using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
public class TenderGroupOIRWin : PurchaseOccurrenceInRoomWindow
    { 
    /// <summary>
    /// Taken from the project in the constructor and used by OpenRoomArticleQuantityWindow to open
    /// the quantity window.
    /// </summary>
    protected RoomManager oManager;

    /// <summary>
    /// The occurrences in rooms of an article of a tender group: one row per room (number, name)
    /// with the quantity and the owner; the room's equipment list (1076, MenuInit enables it) opens
    /// through the room manager.
    /// </summary>
    public TenderGroupOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        oManager = (RoomManager)this.oProject.RoomManager;
        // The first two columns are read through the occurrence's ROOM member and the last two
        // directly from the occurrence. The field, name, width and type arrays each hold four
        // entries and must stay parallel.
        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "RoomFunctionNumber" }),
            new __Array(new __Usual[] { 2, new __Symbol("ROOM"), "Name" }),
            "Quantity", "Owner" });
        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ROOM_FUNC_NO") + ":",
            Language.GetLang("LANG_ROOM") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_OWNER") + ":" });
        this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 9, 10 });
        // Only the quantity column gets a type code.
        this.aListViewColumType = new __Array(new __Usual[] { "", "", "I", "" });
        // Builds the list view before the context menu is attached, because the next line sets the
        // menu on oListView.
        this.BuildListView();
        this.oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[] { 1076 }), this.oProject, 4, 1);
    }
    [Vulcan.Internal.ClipperCallingConvention()]
    public override void Delete(params __Usual[] a)
    {
    }

    public override void DoOpen(DBRecord oItem)
    {
        // Ignores oItem and acts on the current selection. Occurrences without a list type do not
        // open.
        if ((bool)Functions.IsInstanceOf(this.GetSelectedDBRecord(), "ROOMARTICLEOCCURRENCE"))
        {
            RoomArticleOccurrence oMainOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
            if ((bool)!Functions.Empty(oMainOccurrence.ListType))
            {
                this.OpenRoomArticleQuantityWindow();
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention()]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual RetVal = __Usual._NIL;
        __Usual oItem = a.Length > 0 ? a[0] : __Usual._NIL;
        __Usual cDefaultName = a.Length > 1 ? a[1] : __Usual._NIL;
        // The row text is the room's function number, and the room itself is stored as the row
        // object. The second argument is read but not used.
        RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence)__Usual.ToObject(oItem);
        Room oRoom = (Room)oOccurrence.OccursIn;
        RetVal = new __Usual(new DBRecordListItemDesc(oRoom.RoomFunctionNumber, oRoom));
        return RetVal;
    }

    [Vulcan.Internal.ClipperCallingConvention()]
    public override void OpenRoomArticleQuantityWindow(params __Usual[] a)
    {
        RoomArticleOccurrence oRAOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
        if (!Functions.Empty(oRAOccurrence))
        {
            if (!Functions.Empty(oRAOccurrence.Room))
            {
                // Loads the room before the manager receives it, so the quantity window gets a
                // loaded room. Nothing happens if there is no selection or no room.
                oRAOccurrence.Room.Load(null);
                oManager.OpenRoomArticleQuantityWindow(oRAOccurrence.Room, (ListWindowCommon)this, oRAOccurrence.ListType, false);
            }

        }

    }

    public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        // The filter group is the item of the owning article window, not a field of this window.
        TenderGroup oTenderGroup = (TenderGroup)((PurchaseOccurrenceWindow)this.oArticleWin).Item;
        Vulcan.__Array RetVal;
        if ((bool)Functions.IsInstanceOf(oItem, "ARTICLE"))
        {
            Article oArticle = (Article)oItem;
            // For articles, occurrences are filtered by both the group ID and this window's list
            // type. Offered articles are filtered by the group ID alone. Any other item type gives
            // an empty array, which leaves the list empty.
            RetVal = oArticle.OccurrencesInRoom(oTenderGroup.ID, oListType);
        }
        else if ((bool)Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
        {
            OfferedArticle oOfferedArticle = (OfferedArticle)oItem;
            RetVal = oOfferedArticle.OccurrencesInRoom(oTenderGroup.ID);
        }
        else
        {
            RetVal = new Vulcan.__Array();
        }
        return RetVal;
    }
    [Vulcan.Internal.ClipperCallingConvention()]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual RetVal = __Usual._NIL;
        __Usual oMenuInitEvent = a.Length > 0 ? a[0] : __Usual._NIL;
        if (!Functions.Empty(oMenuInitEvent))
        {
            // The menu comes from the event's Menu property. Nothing changes if the event is empty
            // or the selection is not a room article occurrence.
            _Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
            if ((bool)Functions.IsInstanceOf(this.GetSelectedDBRecord(), "ROOMARTICLEOCCURRENCE"))
            {
                RoomArticleOccurrence oMainOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
                // Uses the same list-type condition as DoOpen, so item 1076 is enabled exactly
                // when opening would succeed.
                if (Functions.Empty(oMainOccurrence.ListType))
                {
                    oMenu.DisableItem(1076);
                }
                else
                {
                    oMenu.EnableItem(1076);
                }
            }

        }

        return RetVal;
    }

}
