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
    protected RoomManager oManager;
    [Vulcan.Internal.ClipperCallingConvention()]
    public override void Delete(params __Usual[] a)
    {
    }

    public virtual void DoOpen(DBRecord oItem)
    {
        // Only room article occurrences with a list type open anything; any other selection or an
        // empty list type does nothing.
        if ((bool)Functions.IsInstanceOfUsual(this.GetSelectedDBRecord(), "ROOMARTICLEOCCURRENCE"))
        {
            RoomArticleOccurrence oMainOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
            if ((bool)!Functions.Empty(oMainOccurrence.ListType))
            {
                this.OpenRoomArticleQuantityWindow();
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention()]
    public virtual __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual RetVal = null;
        __Usual oItem = a.Length > 0 ? a[0] : null;
        __Usual cDefaultName = a.Length > 1 ? a[1] : null;
        // The item is cast to RoomArticleOccurrence without a check, so every list item must be
        // one; the row is labelled with its room's function number.
        RoomArticleOccurrence oOccurrence = (RoomArticleOccurrence)oItem;
        Room oRoom = (Room)oOccurrence.OccursIn;
        RetVal = new DBRecordListItemDesc(oRoom.RoomFunctionNumber, oRoom);
        return RetVal;
    }

    [Vulcan.Internal.ClipperCallingConvention()]
    public override void OpenRoomArticleQuantityWindow(params __Usual[] a)
    {
        RoomArticleOccurrence oRAOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
        // Nothing opens when no occurrence is selected or it has no room; the room is loaded first
        // so the quantity window gets its data.
        if (!Functions.Empty(oRAOccurrence))
        {
            if (!Functions.Empty(oRAOccurrence.Room))
            {
                oRAOccurrence.Room.Load();
                oManager.OpenRoomArticleQuantityWindow(oRAOccurrence.Room, (ListWindowCommon)this, oRAOccurrence.ListType);
            }

        }

    }

    public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        // Occurrences are limited to this window's tender group, taken from the article window's
        // item.
        TenderGroup oTenderGroup = (TenderGroup)((PurchaseOccurrenceWindow)this.oArticleWin).Item;
        Vulcan.__Array RetVal;
        if ((bool)Functions.IsInstanceOfUsual(oItem, "ARTICLE"))
        {
            Article oArticle = (Article)oItem;
            RetVal = oArticle.OccurrencesInRoom(oTenderGroup.ID);
        }
        else if ((bool)Functions.IsInstanceOfUsual(oItem, "OFFEREDARTICLE"))
        {
            OfferedArticle oOfferedArticle = (OfferedArticle)oItem;
            RetVal = oOfferedArticle.OccurrencesInRoom(oTenderGroup.ID);
        }
        else
        {
            // Items that are neither Article nor OfferedArticle yield an empty array rather than
            // null.
            RetVal = new Vulcan.__Array();
        }
        return RetVal;
    }
    [Vulcan.Internal.ClipperCallingConvention()]
    public virtual __Usual MenuInit(params __Usual[] a)
    {
        __Usual RetVal = null;
        __Usual oMenuInitEvent = a.Length > 0 ? a[0] : null;
        if (!Functions.Empty(oMenuInitEvent))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
            // Menu item 1076 is the quantity list command; it is enabled only when the selected
            // occurrence has a list type, matching what DoOpen allows.
            if ((bool)Functions.IsInstanceOfUsual(this.GetSelectedDBRecord(), "ROOMARTICLEOCCURRENCE"))
            {
                RoomArticleOccurrence oMainOccurrence = (RoomArticleOccurrence)this.GetSelectedDBRecord();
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
