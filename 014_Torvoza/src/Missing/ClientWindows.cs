using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

// The client's VO window framework (lowest users 014 and 004): the parts that stand on the Vulcan
// window classes alone. The DBRecord lists are in DBRecordListWindows.cs.

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// One row of a list window: the text of the first column and the record the next/previous
    /// windows step to for it (mostly the listed object itself; the row keeps the listed object).
    /// IncludeItem says whether the row is listed (always, unless a kind says otherwise).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ListItemDesc
    {
        protected string cText = "";
        protected object oItem;
        protected int nIndex;

        /// <summary>(cText, oItem)</summary>
        [ClipperCallingConvention(new string[] { "cText", "oItem" })]
        public ListItemDesc(params __Usual[] a)
        {
            if (a != null && a.Length > 0 && !a[0].IsNil)
                cText = Functions.AsString(a[0]);
            if (a != null && a.Length > 1)
                oItem = __Usual.ToObject(a[1]);
        }

        public ListItemDesc(string cText, object oItem)
        {
            this.cText = cText ?? "";
            this.oItem = oItem;
        }

        public ListItemDesc(ListItemDesc oLID)
        {
            cText = oLID.cText;
            oItem = oLID.oItem;
            nIndex = oLID.nIndex;
        }

        public virtual string TextValue
        {
            get { return cText; }
            set { cText = value ?? ""; }
        }

        public virtual object Item
        {
            get { return oItem; }
            set { oItem = value; }
        }

        /// <summary>Position of the row in the list view, from 1 (0 while not listed).</summary>
        public virtual int Index
        {
            get { return nIndex; }
            set { nIndex = value; }
        }

        public virtual bool IncludeItem(int nType)
        {
            return true;
        }
    }

    /// <summary>
    /// Base of the client's list windows: a list view filling the window, the listed objects
    /// (Items, a VO array) and one row per object made by GetListItemDesc. Subclasses give the
    /// columns (BuildListView) and the row texts (GetListItemDesc / _FillRow).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class ListWindowCommon : ChildAppWindow
    {
        protected ListView oListView;
        protected __Array aItems = new __Array();
        protected Project oProject;

        /// <summary>(oOwner, oProject)</summary>
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        protected ListWindowCommon(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            if (a != null && a.Length > 1)
                oProject = __Usual.ToObject(a[1]) as Project;
            // A FastSortListView (007), as the list windows' code takes it (AdditionOrderAOWin).
            oListView = new global::Library.FastSortListView(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 300, 200 }) });
            // The list fills the window and follows its size.
            oListView.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
            // Return (and Ctrl+Return: the kinds read the Ctrl key) pressed in the list goes to OnReturnKeyDown.
            oListView.Surface.KeyDown += (s, e) => { if (e.KeyCode == System.Windows.Forms.Keys.Return) OnReturnKeyDown(new __Usual(oListView)); };
            BuildListView();
        }

        /// <summary>Return pressed in the list (oControl); the kinds open or edit the selected row. A list in a split window's pane leaves it to the split window (the article quantity windows).</summary>
        [ClipperCallingConvention(new string[] { "oControl" })]
        public virtual __Usual OnReturnKeyDown(params __Usual[] a)
        {
            return __Usual.ToObject(this.Owner) is global::FixedSplitWindow oSplit ? oSplit.OnReturnKeyDown(a) : __Usual._NIL;
        }

        public virtual ListView ListView
        {
            get { return oListView; }
        }

        public virtual __Array Items
        {
            get { return aItems; }
            set
            {
                aItems = value ?? new __Array();
                RefreshListView();
            }
        }

        /// <summary>Rows get check boxes (read back by ItemsChecked).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void EnableCheckBoxes(params __Usual[] a)
        {
            ((System.Windows.Forms.ListView)oListView.Surface).CheckBoxes = true;
        }

        /// <summary>Whether several rows can be selected at once.</summary>
        public virtual bool MultipleSelect
        {
            get { return ((System.Windows.Forms.ListView)oListView.Surface).MultiSelect; }
            set { ((System.Windows.Forms.ListView)oListView.Surface).MultiSelect = value; }
        }

        public virtual int SelectedCount
        {
            get { return oListView.SelectedCount; }
        }

        /// <summary>Makes the columns; the plain list has one column with the row text.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void BuildListView(params __Usual[] a)
        {
            oListView.DeleteAllColumns();
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 30, new HyperLabel(new __Usual[] { new __Symbol("NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") }) }));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DeleteAllColumns(params __Usual[] a)
        {
            oListView.DeleteAllColumns();
        }

        /// <summary>The row description of the item a[0]: its text (cDefaultName a[1]; else AsString) and the item.</summary>
        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public virtual __Usual GetListItemDesc(params __Usual[] a)
        {
            __Usual uItem = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
            return new __Usual(new ListItemDesc(a != null && a.Length > 1 && !a[1].IsNil ? Functions.AsString(a[1]) : Functions.AsString(uItem), __Usual.ToObject(uItem)));
        }

        /// <summary>The row description of oItem: GetListItemDesc(oItem, cDefaultName), cDefaultName a record's name, else the item as text.</summary>
        protected ListItemDesc _GetListItemDesc(object oItem)
        {
            __Usual uItem = oItem == null ? __Usual._NIL : new __Usual(oItem);
            return __Usual.ToObject(GetListItemDesc(new __Usual[] { uItem, oItem is DBRecord oRecord ? oRecord.Name : Functions.AsString(uItem) })) as ListItemDesc;
        }

        /// <summary>Whether this window's previous/next steps to the row oLID of its list (NextPrevContainer asks it).</summary>
        public virtual bool CheckListItemDesc(ListItemDesc oLID)
        {
            return oLID.IncludeItem(0);
        }

        /// <summary>Fills the row's cells from its description (first column: the text).</summary>
        protected virtual void _FillRow(ListViewItem oLVI, ListItemDesc oLID)
        {
            oLVI.SetText(oLID.TextValue, new __Symbol("NAME"));
            // The row keeps its listed object (_AddRow), its description under #ITEM (the
            // next/previous containers read it there: the description's record is the one they step to).
            oLVI.SetValue(new __Usual(oLID), new __Symbol("ITEM"));
        }

        /// <summary>Keeps the row's object as its value and as its first column's value (the windows read it there).</summary>
        protected void _SetRowObject(ListViewItem oLVI, object oItem)
        {
            oLVI.Value = new __Usual(oItem);
            if (oListView.ColumnCount > 0)
                oLVI.SetValue(new __Usual(oItem), ((ListViewColumn)__Usual.ToObject(oListView.GetColumn(1))).NameSym);
        }

        protected virtual int _AddRow(object oItem)
        {
            ListItemDesc oLID = _GetListItemDesc(oItem);
            if (oLID == null)
                return 0;
            ListViewItem oLVI = new ListViewItem();
            _SetRowObject(oLVI, oItem);
            _FillRow(oLVI, oLID);
            oLID.Index = oListView.AddItem(oLVI);
            return oLID.Index;
        }

        /// <summary>Lists Items again (one row per item).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void RefreshListView(params __Usual[] a)
        {
            oListView.DeleteAll();
            for (int i = 1; i <= Functions.ALen(aItems); i++)
            {
                _AddRow(__Usual.ToObject(aItems[i - 1]));
            }
        }

        /// <summary>The object of a row (the value kept in its first column).</summary>
        protected virtual object _ItemOf(ListViewItem oLVI)
        {
            return oLVI == null ? null : __Usual.ToObject(oLVI.Value);
        }

        /// <summary>Writes the texts of the selected rows again from their items.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void UpdateSelectedItems(params __Usual[] a)
        {
            for (int i = 1; i <= oListView.ItemCount; i++)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                if (oLVI != null && oLVI.Selected)
                {
                    ListItemDesc oLID = _GetListItemDesc(_ItemOf(oLVI));
                    if (oLID != null)
                    {
                        _FillRow(oLVI, oLID);
                        oListView.SetItemAttributes(oLVI);
                    }
                }
            }
        }

        /// <summary>
        /// The next row after (lNext) or before row nCurrent (from 1) whose description includes
        /// items of kind nType (ListItemDesc.IncludeItem), as a one-element array of its
        /// description with the row position in Index; empty when there is none.
        /// </summary>
        public virtual __Array GetNextListItems(bool lNext, int nType, int nCurrent)
        {
            __Array aResult = new __Array();
            int nStep = lNext ? 1 : -1;
            for (int i = nCurrent + nStep; i >= 1 && i <= oListView.ItemCount; i += nStep)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                ListItemDesc oLID = _GetListItemDesc(oLVI == null ? null : _ItemOf(oLVI));
                if (oLID == null || !oLID.IncludeItem(nType))
                    continue;
                oLID.Index = i;
                Functions.AAdd(aResult, oLID);
                break;
            }
            return aResult;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual ListViewItem GetSelectedItem(params __Usual[] a)
        {
            return __Usual.ToObject(oListView.GetSelectedItem()) as ListViewItem;
        }

        /// <summary>The item of the first selected row; null when nothing is selected.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual GetSelectedObject(params __Usual[] a)
        {
            object o = _ItemOf(GetSelectedItem());
            return o == null ? __Usual._NIL : new __Usual(o);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void SelectAll(params __Usual[] a)
        {
            oListView.SelectAll();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DeselectAll(params __Usual[] a)
        {
            oListView.DeselectAll();
        }

        /// <summary>Adds the item a[0] to Items and lists it.</summary>
        [ClipperCallingConvention(new string[] { "oItem" })]
        public virtual void Add(params __Usual[] a)
        {
            if (a == null || a.Length == 0 || Functions.Empty(a[0]))
                return;
            Functions.AAdd(aItems, a[0]);
            int nPos = _AddRow(__Usual.ToObject(a[0]));
            if (nPos > 0)
            {
                oListView.DeselectAll();
                oListView.SelectItem(nPos, true);
                oListView.EnsureVisible(nPos);
            }
        }

        /// <summary>Takes the item a[0] out of Items and the list; false when it is not listed.</summary>
        [ClipperCallingConvention(new string[] { "oItem" })]
        public virtual bool Remove(params __Usual[] a)
        {
            if (a == null || a.Length == 0)
                return false;
            object oItem = __Usual.ToObject(a[0]);
            uint nPos = Functions.AScan(aItems, oItem);
            if (nPos == 0)
                return false;
            Functions.ADel(aItems, nPos);
            Functions.ASize(aItems, Functions.ALen(aItems) - 1);
            RefreshListView();
            return true;
        }

        /// <summary>
        /// Lists the rows of a query: each row becomes an item (the array of its field values)
        /// and a list row whose cells are the fields of the same name as the columns; a list
        /// without columns of its own (none, or only the plain list's NAME column of BuildListView)
        /// gets one column per field first. lDeleteOld (default true) clears the
        /// rows shown; false adds the rows to them (RuleRunWindow, level by level). False when no
        /// query is given.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oQuery", "lDeleteOld" })]
        public virtual __Usual FillListView(params __Usual[] a)
        {
            Torvoza.Galtenix.Library.cSQLSelect oQuery = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as Torvoza.Galtenix.Library.cSQLSelect : null;
            if (oQuery == null)
                return false;
            bool lDeleteOld = a.Length < 2 || a[1].IsNil || (bool)a[1];
            int nFields = oQuery.FCount;
            if (oListView.ColumnCount == 0 || oListView.ColumnCount == 1 && ((ListViewColumn)__Usual.ToObject(oListView.GetColumn(1))).NameSym == "NAME")
            {
                oListView.DeleteAllColumns();
                for (int i = 1; i <= nFields; i++)
                {
                    string cField = oQuery.FieldName(i);
                    oListView.AddColumn(new ListViewColumn(new __Usual[] { 16, new HyperLabel(new __Usual[] { new __Symbol(cField), cField }) }));
                }
            }
            if (lDeleteOld)
            {
                aItems = new __Array();
                oListView.DeleteAll();
            }
            oQuery.GoTop();
            while (!oQuery.EOF)
            {
                __Array aRow = new __Array();
                ListViewItem oLVI = new ListViewItem();
                for (int i = 1; i <= nFields; i++)
                {
                    __Usual uValue = oQuery.FieldGet(i);
                    Functions.AAdd(aRow, uValue);
                    __Symbol symField = new __Symbol(oQuery.FieldName(i));
                    oLVI.SetValue(uValue, symField);
                    oLVI.SetText(uValue.IsNil ? "" : Functions.AsString(uValue), symField);
                }
                oLVI.Value = aRow;
                Functions.AAdd(aItems, aRow);
                oListView.AddItem(oLVI);
                oQuery.Skip(1);
            }
            return true;
        }

        /// <summary>Called when the selected rows change (the list view's item changes).</summary>
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public virtual __Usual ListViewSelectionChanged(params __Usual[] a)
        {
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual ListViewItemChanged(params __Usual[] a)
        {
            base.ListViewItemChanged(a);
            return ListViewSelectionChanged(a);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DeleteAll(params __Usual[] a)
        {
            aItems = new __Array();
            oListView.DeleteAll();
        }

        /// <summary>Exports the list as shown (column titles, then the rows' texts) to Excel, as a ;-separated file opened by the program registered for it.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Export2Excel(params __Usual[] a)
        {
            string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + System.DateTime.Now.Ticks + ".csv");
            var oText = new System.Text.StringBuilder();
            foreach (string[] aRow in _ExportRows())
                oText.Append(string.Join(";", System.Array.ConvertAll(aRow, c => "\"" + (c ?? "").Replace("\"", "\"\"") + "\""))).Append("\r\n");
            System.IO.File.WriteAllText(cFile, oText.ToString(), System.Text.Encoding.UTF8);
            System.Diagnostics.Process.Start(cFile);
        }

        /// <summary>Exports the list as shown to Word, as a table (column titles in the first row).</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Export2Word(params __Usual[] a)
        {
            string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + System.DateTime.Now.Ticks + ".doc");
            var oText = new System.Text.StringBuilder("<html><body><table border=\"1\">");
            foreach (string[] aRow in _ExportRows())
                oText.Append("<tr><td>").Append(string.Join("</td><td>", System.Array.ConvertAll(aRow, c => System.Net.WebUtility.HtmlEncode(c ?? "")))).Append("</td></tr>");
            System.IO.File.WriteAllText(cFile, oText.Append("</table></body></html>").ToString(), System.Text.Encoding.UTF8);
            System.Diagnostics.Process.Start(cFile);
        }

        /// <summary>The column titles, then one row of texts per list row.</summary>
        protected virtual System.Collections.Generic.List<string[]> _ExportRows()
        {
            var aRows = new System.Collections.Generic.List<string[]>();
            if (!(oListView?.Surface is System.Windows.Forms.ListView oList))
                return aRows;
            var aTitles = new string[oList.Columns.Count];
            for (int i = 0; i < aTitles.Length; i++)
                aTitles[i] = oList.Columns[i].Text;
            aRows.Add(aTitles);
            foreach (System.Windows.Forms.ListViewItem oItem in oList.Items)
            {
                var aRow = new string[aTitles.Length];
                for (int i = 0; i < aRow.Length && i < oItem.SubItems.Count; i++)
                    aRow[i] = oItem.SubItems[i].Text;
                aRows.Add(aRow);
            }
            return aRows;
        }

        /// <summary>Writes the list as shown (column titles, then the rows) into an Excel writer (a split window's export of its list pane).</summary>
        public virtual bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
        {
            return oWriter.WriteList(_ExportRows(), nHeaderStyle);
        }

        /// <summary>Writes the list as shown into a Word writer.</summary>
        public virtual bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
        {
            return oWriter.WriteList(_ExportRows(), nHeaderStyle);
        }
    }
}

/// <summary>A list window of any objects (ListWindowCommon as it is).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListWindow : Torvoza.Galtenix.Classes.ListWindowCommon
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ListWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// Columns given as the VO list arrays (set before BuildListView): field names (the row's
    /// fields), headings, widths in characters (default 10) and types; none given = the plain list's column.
    /// </summary>
    protected __Array aListViewColumFields;
    protected __Array aListViewColumNames;
    protected __Array aListViewColumWidth;
    protected __Array aListViewColumType;

    [ClipperCallingConvention(new string[] { })]
    public override void BuildListView(params __Usual[] a)
    {
        if (aListViewColumFields == null)
        {
            base.BuildListView(a);
            return;
        }
        oListView.DeleteAllColumns();
        for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
        {
            string cField = Functions.AsString(aListViewColumFields.__GetElement(i));
            string cName = aListViewColumNames != null && i < (int)Functions.ALen(aListViewColumNames) ? Functions.AsString(aListViewColumNames.__GetElement(i)) : cField;
            __Usual uWidth = aListViewColumWidth != null && i < (int)Functions.ALen(aListViewColumWidth) ? aListViewColumWidth.__GetElement(i) : __Usual._NIL;
            oListView.AddColumn(new ListViewColumn(new __Usual[] { uWidth.IsNumeric ? uWidth : 10, new HyperLabel(new __Usual[] { new __Symbol(cField), cName }) }));
        }
    }
}

/// <summary>A hyper label that carries an object (the menu item's article, zone …).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class HyperLabelWithCargo : HyperLabel
{
    [ClipperCallingConvention(new string[] { "symName", "cCaption", "cDescription", "cHelpContext" })]
    public HyperLabelWithCargo(params __Usual[] a) : base(a)
    {
    }

    public virtual object Cargo { get; set; }
}

/// <summary>One of the client's accelerator tables, by its resource number.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class _Accelerator : Accelerator
{
    [ClipperCallingConvention(new string[] { "nResourceID" })]
    public _Accelerator(params __Usual[] a) : base(new __Usual[] { new ResourceID(a) })
    {
    }
}

/// <summary>A dialog the user can resize (sizable border, minimum size = the size it opens with).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ResizableDialog : DialogWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "xResourceID", "lModal" })]
    public ResizableDialog(params __Usual[] a) : base(a)
    {
        this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.Form.Shown += (s, e) => this.Form.MinimumSize = this.Form.Size;
    }
}

/// <summary>
/// A split window whose panes keep the sizes the window gives them (no dragging): the client's
/// module windows put a tree or list in one pane and the detail in the other.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FixedSplitWindow : SplitWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public FixedSplitWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, false, false })
    {
    }

    /// <summary>Return pressed in the list of a pane (oControl: its list view); the kinds with a list act on its selected row.</summary>
    [ClipperCallingConvention(new string[] { "oControl" })]
    public virtual __Usual OnReturnKeyDown(params __Usual[] a)
    {
        return __Usual._NIL;
    }
}
