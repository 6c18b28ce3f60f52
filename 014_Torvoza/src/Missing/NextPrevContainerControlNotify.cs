using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public partial class NextPrevContainer
    {
        /// <summary>
        /// A control notification the window passes on (NextPrevDBRecordListWindow.ControlNotify):
        /// when it comes from the list the container steps through, the current row follows the
        /// list's selection and the buttons are set again; any other control's is of no concern here.
        /// </summary>
        public virtual void ControlNotify(ControlNotifyEvent oEvent)
        {
            if (oEvent == null || Functions.Empty(oListWindow) || Functions.Empty(oListWindow.ListView))
                return;
            if (!ReferenceEquals(Vulcan.__Usual.ToObject(oEvent.Control), oListWindow.ListView))
                return;
            ListViewItem oLI = Vulcan.__Usual.ToObject(oListWindow.ListView.GetSelectedItem()) as ListViewItem;
            if (oLI == null)
                return;
            nListIndex = (int)oLI.ItemIndex;
            this.DisableEnableToolBarItems();
        }
    }
}
