using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The next/previous container of a window stepping through a DBRecordListWindow2 (the lists
    /// with dynamic field columns): as DBRecordNextPrevContainer, the new row is selected alone and
    /// the window gets the row's record (FILLDATASAVINGFIRST), but the record is read through the
    /// list window (GetDBRecord), as those lists read their rows.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecord2NextPrevContainer : NextPrevContainer
    {
        private const int PointerAppStarting = 5;
        private const int PointerArrow = 6;

        [ClipperCallingConvention(new string[] { "oOwner" })]
        public DBRecord2NextPrevContainer(params __Usual[] args) : base(args)
        {
        }

        [ClipperCallingConvention(new string[] { })]
        public override void NextItem(params __Usual[] args)
        {
            oWin.Pointer = new Pointer(PointerAppStarting);
            DBRecordListWindowCommon oList = oListWindow as DBRecordListWindowCommon;
            if (oList == null || Functions.Empty(oList.ListView))
            {
                oWin.Pointer = new Pointer(PointerArrow);
                return;
            }
            ListViewItem oRow = __Usual.ToObject(oList.ListView.GetItemAttributes(nListIndex)) as ListViewItem;
            if (oRow == null)
            {
                new ErrorBox(__Usual._NIL, "Error when fetching next element").Show();
                oWin.Pointer = new Pointer(PointerArrow);
                return;
            }
            DBRecord oItem = oList.GetDBRecord(oRow);
            if (oItem == null)
            {
                oWin.Pointer = new Pointer(PointerArrow);
                return;
            }
            ListViewItem oSelected = __Usual.ToObject(oList.ListView.GetSelectedItem()) as ListViewItem;
            if (oSelected != null)
            {
                oSelected.Selected = false;
                oSelected.Focused = false;
                oList.ListView.SetItemAttributes(oSelected);
            }
            oRow.Selected = true;
            oRow.Focused = true;
            oList.ListView.SetItemAttributes(oRow);
            Functions.Send(oWin, new __Symbol("FILLDATASAVINGFIRST"), new __Usual(oItem));
            oWin.Pointer = new Pointer(PointerArrow);
        }
    }
}
