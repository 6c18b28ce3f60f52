/*
 * Shows one maintenance routine in two tabs, a detail dialog and the list of systems and
 * components linked to it, with a Save button below them. Load passes the same routine to both
 * pages. The occurrence page receives the routine list so it can refresh that list's rows itself.
 * Notify forwards routine changes to that list: an ADD event inserts the routine's row, and any
 * other event updates it.
 */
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
    public class TdbMaintenanceTabWindow : DBItemTabInListWindow
    {
        protected TdbMaintenanceDetailDialog oDetailWin;
        protected TdbMaintenanceOccurrenceListWindow oOccurrenceWin;

        /// <summary>(oOwner, oProject, oListWindow): the routine's details (DETAIL) and its systems and components (OCCURRENCES), saved by the Save button.</summary>
        public TdbMaintenanceTabWindow(params Usual[] a) : base(a)
        {
            oDetailWin = new TdbMaintenanceDetailDialog(new Usual(this), new Usual(oProject));
            oTabControl.AppendTab(new Symbol("DETAIL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_MAINTENANCE"), new Usual(oDetailWin));
            oOccurrenceWin = new TdbMaintenanceOccurrenceListWindow(new Usual(this), new Usual(oProject), new Usual(oListWindow));
            oTabControl.AppendTab(new Symbol("OCCURRENCES"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCES"), new Usual(oOccurrenceWin));
            var oSaveButton = new PushButton(new Usual[] { this, 110, new Point(new Usual[] { 420, 585 }), new Dimension(new Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") });
            oSaveButton.HyperLabel = new HyperLabel(new Usual[] { new Symbol("SaveAll"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") });
        }

        /// <summary>Load(oItem, lForceReload): the routine into both pages.</summary>
        public override bool Load(params Usual[] a)
        {
            // The pages are loaded only after the base Load succeeds. The result then comes from
            // the occurrence list, so a non-routine item makes Load return false.
            if (!base.Load(a))
                return false;
            oDetailWin.Load(oItem, true);
            return oOccurrenceWin.Load(oItem, false);
        }

        public override Usual Notify(params Usual[] args)
        {
            Usual sEvent = (args != null && args.Length > 0) ? args[0] : default(Usual);
            Usual oItem = (args != null && args.Length > 1) ? args[1] : default(Usual);
            Usual uRet;
            // Events whose item is not a routine are ignored; every path returns NIL.
            if (!Functions.IsInstanceOfUsual(oItem, "TDBMAINTENANCE"))
            {
                uRet = Usual._NIL;
            }
            else
            {
                // Nothing is forwarded when there is no list window, or when the item is empty or
                // not an object.
                if (!Functions.Empty(oListWindow) && !Functions.Empty(oItem) && Functions.IsObject(oItem))
                {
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
