using Torvoza.Galtenix.Classes;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Load gives the item to the tab window's fixed pages (the base only keeps it): the detail page, the data pages and
    /// the standard component's lists; the dynamic flag pages show the item's fields through the data page's manager. The TIDA window the tab window belongs to.
    /// </summary>
    public partial class TdbTabWindow
    {
        public virtual TdbViewWindow TdbViewWindow
        {
            get { return oTdbViewWindow; }
        }

        protected virtual void _LoadPages(__Usual uItem, __Usual lForceReload)
        {
            bool lForce = !lForceReload.IsNil && (bool)lForceReload;
            DBItem oItem = __Usual.ToObject(uItem) as DBItem;
            FieldDataManager oManager = null;
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                object oPage = __Usual.ToObject(oTabControl.GetTabPage(i));
                if (oPage is TdbDataWindow && ((TdbDataWindow)oPage).Load(oItem, false))
                    oManager = ((TdbDataWindow)oPage).FieldDataManager;
            }
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                object oPage = __Usual.ToObject(oTabControl.GetTabPage(i));
                if (oPage is DBItemDetailWindow)
                    ((DBItemDetailWindow)oPage).Load(oItem as DBRecord, lForce);
                else if (oPage is TdbExtraDynamicFlagWindow && !(oPage is TdbDataWindow))
                    ((TdbExtraDynamicFlagWindow)oPage).Load(oManager, lForce);
                else if (oPage is TdbStandardComponentClassificationListWindow)
                    ((TdbStandardComponentClassificationListWindow)oPage).Load(oItem, false);
                else if (oPage is TdbChooseComponentListWin)
                    ((TdbChooseComponentListWin)oPage).Load(oItem, false);
            }
            // the pages' fill told of edits (#EDITED): none yet
            lEdited = false;
        }
    }
}
