using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    public abstract partial class DBRecordListWindowCommon
    {
        /// <summary>Scrolls the row of oRecord into view (lPartialOK: a partly visible row will do); false when it is not listed.</summary>
        public virtual bool EnsureVisible(DBRecord oRecord, bool lPartialOK)
        {
            for (int i = 1; i <= oListView.ItemCount; i++)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                if (oLVI != null && ReferenceEquals(_ItemOf(oLVI), oRecord))
                    return oListView.EnsureVisible(i, lPartialOK);
            }
            return false;
        }
    }
}
