namespace Library
{
    public sealed partial class Functions
    {
        /// <summary>
        /// The library's init routine, which the executable's start calls once before using it.
        /// </summary>
        public static void __n9f7b49565799606c48825301()
        {
            Module1.RunInitProcs();
        }

        /// <summary>
        /// Library setup: menu item IDs are handed out from 2048 on.
        /// </summary>
        public static void InitializeLibrary()
        {
            MenuIDCounter = 2048;
        }

        /// <summary>
        /// Sets or clears the check box of the tree view item hItem in the tree view hwnd.
        /// </summary>
        public static unsafe void TreeView_SetCheckState(void* hwnd, void* hItem, bool lChecked)
        {
            Vulcan.VO.TreeView oTV = VulcanVOGUIClasses.Functions.__WCGetControlByHandle(hwnd) as Vulcan.VO.TreeView;
            if (oTV == null || hItem == null)
                return;
            System.Windows.Forms.TreeView oTree = (System.Windows.Forms.TreeView)oTV.Surface;
            oTree.CheckBoxes = true;
            System.Windows.Forms.TreeNode oNode = FindNode(oTree.Nodes, new System.IntPtr(hItem));
            if (oNode != null)
                oNode.Checked = lChecked;
        }

        private static System.Windows.Forms.TreeNode FindNode(System.Windows.Forms.TreeNodeCollection aNodes, System.IntPtr hItem)
        {
            foreach (System.Windows.Forms.TreeNode oNode in aNodes)
            {
                if (oNode.Handle == hItem)
                    return oNode;
                System.Windows.Forms.TreeNode oFound = FindNode(oNode.Nodes, hItem);
                if (oFound != null)
                    return oFound;
            }
            return null;
        }
    }

    /// <summary>
    /// List view that sorts by one column's values (oSortColumn.__ValueList, one per item, in the
    /// order the items were added) through FastSortListViewCompare and the view's SortRule.
    /// </summary>
    public class FastSortListView : Vulcan.VO.ListView
    {
        public Vulcan.VO.ListViewColumn oSortColumn;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
        public FastSortListView(params Vulcan.__Usual[] a) : base(a)
        {
        }

        /// <summary>
        /// Sorts the items by oColumn, comparing the values at each item's position in the value list.
        /// </summary>
        public virtual void SortItemsByColumn(Vulcan.VO.ListViewColumn oColumn)
        {
            oSortColumn = oColumn;
            System.Windows.Forms.ListView oList = (System.Windows.Forms.ListView)this.Surface;
            int nHandle = oList.Handle.ToInt32();
            oList.ListViewItemSorter = new ItemComparer(nHandle);
            oList.Sort();
        }

        private sealed class ItemComparer : System.Collections.IComparer
        {
            private readonly int nHandle;
            internal ItemComparer(int nHandle)
            {
                this.nHandle = nHandle;
            }
            public int Compare(object x, object y)
            {
                return Functions.FastSortListViewCompare(ValueIndex(x), ValueIndex(y), nHandle);
            }
            private static int ValueIndex(object oItem)
            {
                return ((Vulcan.VO.ListViewItem)((System.Windows.Forms.ListViewItem)oItem).Tag).ValueIndex;
            }
        }
    }
}
