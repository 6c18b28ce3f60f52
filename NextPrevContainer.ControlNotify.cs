using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public partial class NextPrevContainer
    {
        /// <summary>
        /// A notification of the window's controls (NextPrevDBRecordListWindow.ControlNotify): when it
        /// comes from the list view of the list stepped through (its selection changed), the selected
        /// row becomes the current one and the previous/next buttons follow it.
        /// </summary>
        public virtual void ControlNotify(ControlNotifyEvent oEvent)
        {
            if (oEvent == null || Functions.Empty(oListWindow) || !ReferenceEquals(__Usual.ToObject(oEvent.Control), oListWindow.ListView))
                return;
            ListViewItem oLI = __Usual.ToObject(oListWindow.ListView.GetSelectedItem()) as ListViewItem;
            if (oLI == null)
                return;
            nListIndex = oLI.ItemIndex;
            this.DisableEnableToolBarItems();
        }
    }
}
