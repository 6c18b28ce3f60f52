/*
 * Ties a record list window to a companion RoomTabWindow held in oTabWindow. A SAVE notification
 * carrying a record pushes an update into the list. A close request succeeds only when both the
 * list and the tab window agree to close. Records added to the list that are DBItems are also
 * announced to the tab window.
 */
using Vulcan;

using Torvoza.Galtenix.Classes;
using ixlaVik;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public abstract partial class RoomListAndTabWindow : AbstractDBRecordListWindow
{
    protected RoomTabWindow         oTabWindow;

    protected DBRecord              oLastChangedItem;

    protected bool                  lShowRoomCore = false;

    public virtual RoomTabWindow TabWindow => oTabWindow;

    /// <summary>
    /// Acts only on a SAVE event whose second argument is a non-empty object. That record is
    /// refreshed in the list with an UPDATE action. Every call returns NIL.
    /// </summary>
    public override __Usual Notify(params __Usual[] args)
    {
        __Usual result = __Usual._NIL;
        __Usual sEvent = default(__Usual);
        __Usual extra = default(__Usual);
        if (args?.Length > 0)
        {
            sEvent = args[0];
            if (args.Length > 1)
            {
                extra = args[1];
            }
        }

        if ((sEvent == new __Symbol("SAVE")) && !VulcanRTFuncs.Functions.Empty(extra) && VulcanRTFuncs.Functions.IsObject(extra))
        {
            _UpdateItem(
                (DBRecord)__Usual.ToObject(extra),
                new __Symbol("UPDATE"));
        }
        return result;
    }
    public override __Usual QueryClose(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args?.Length > 0)
        {
            oEvent = args[0];
        }

        bool tabCanClose = true;
        // The tab window is asked whenever it exists, even when the base class is about to refuse.
        // Its answer counts only if the base allows closing.
        if (oTabWindow != null)
        {
            tabCanClose = (bool)oTabWindow.QueryClose(oEvent);
        }
        return ((bool)base.QueryClose(oEvent)) ? tabCanClose : false;
    }
    public override void Add(DBRecord oDBRecord)
    {
        // The base list is updated first. Then only records that are DBItems are forwarded to the
        // tab window.
        base.Add(oDBRecord);

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oDBRecord), "DBITEM"))
        {
            var oNewItem = (DBItem)oDBRecord;
            oTabWindow.NewItemAdded(oNewItem);
        }
    }
}
