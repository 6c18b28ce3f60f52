using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;

namespace up_sync
{
    /// <summary>
    /// A tab window that forwards saves of maintenance routines to the list window, so the list row
    /// is added or refreshed.
    /// </summary>
    public class TdbMaintenanceTabWindow : DBItemTabInListWindow
    {
        protected TdbMaintenanceDetailDialog oDetailWin;

        public override Usual Notify(params Usual[] args)
        {
            Usual sEvent = (args != null && args.Length > 0) ? args[0] : default(Usual);
            Usual oItem = (args != null && args.Length > 1) ? args[1] : default(Usual);
            Usual uRet;
            // Notifications about any other object type are ignored.
            if (!Functions.IsInstanceOfUsual(oItem, "TDBMAINTENANCE"))
            {
                uRet = Usual._NIL;
            }
            else
            {
                if (!Functions.Empty(oListWindow) && !Functions.Empty(oItem) && Functions.IsObject(oItem))
                {
                    // The ADD event inserts a new row; every other event refreshes the existing
                    // row.
                    if (sEvent == (Usual)new Symbol("ADD"))
                    {
                        ((DBRecordListWindowCommon)oListWindow)._UpdateItem((DBRecord)Usual.ToObject(oItem), new Symbol("ADD"));
                    }
                    else
                    {
                        ((DBRecordListWindowCommon)oListWindow)._UpdateItem((DBRecord)Usual.ToObject(oItem), new Symbol("UPDATE"));
                    }
                }
                uRet = Usual._NIL;
            }
            return uRet;
        }
    }
}
