using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A dialog to choose a row of a list filled from a query (zones, NKKN groups, occurrences):
/// FillListView lists the query's rows (one column per field unless the list has columns),
/// GetSelectedItem is the chosen row; OK ends with 1, Cancel with 0.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListSelectorDialog : ResizableDialog
{
    protected ListView oListView;

    [ClipperCallingConvention(new string[] { "oOwner", "cCaption" })]
    public ListSelectorDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        if (a != null && a.Length > 1 && Functions.IsString(a[1]))
            this.Caption = Functions.AsString(a[1]);
        this.Form.ClientSize = new System.Drawing.Size(420, 320);
        oListView = new ListView(new __Usual[] { this, 100, new Point(new __Usual[] { 8, 44 }), new Dimension(new __Usual[] { 404, 268 }) });
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 244, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 332, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
    }

    public virtual ListView ListView
    {
        get { return oListView; }
    }

    /// <summary>The selected row; null when none is selected.</summary>
    public virtual ListViewItem GetSelectedItem
    {
        get { return __Usual.ToObject(oListView.GetSelectedItem()) as ListViewItem; }
    }

    /// <summary>
    /// Lists the rows of the query: a cell per field, under the column of the field's name (one
    /// column per field is made when the list has none). The row's value is the array of its fields.
    /// </summary>
    public virtual bool FillListView(Torvoza.Galtenix.Library.cSQLSelect oQuery)
    {
        if (oQuery == null)
            return false;
        int nFields = oQuery.FCount;
        if (oListView.ColumnCount == 0)
        {
            for (int i = 1; i <= nFields; i++)
            {
                string cField = oQuery.FieldName(i);
                oListView.AddColumn(new ListViewColumn(new __Usual[] { 16, new HyperLabel(new __Usual[] { new __Symbol(cField), cField }) }));
            }
        }
        oListView.DeleteAll();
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
            oListView.AddItem(oLVI);
            oQuery.Skip(1);
        }
        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        this.EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        this.EndDialog(0);
        return __Usual._NIL;
    }

    /// <summary>
    /// Check boxes on the rows (the "...WithCheckboxes" selectors): then the checked rows are the
    /// chosen ones, else the selected rows.
    /// </summary>
    public virtual bool CheckBoxes
    {
        get { return (oListView.GetExStyle() & Vulcan.VO.ListView.LVS_EX_CHECKBOXES) != 0; }
        set { oListView.SetExStyle(Vulcan.VO.ListView.LVS_EX_CHECKBOXES, value); }
    }

    /// <summary>The chosen rows (checked or selected, see CheckBoxes); none unless the dialog ended with OK.</summary>
    protected virtual System.Collections.Generic.List<ListViewItem> _ChosenRows()
    {
        var aRows = new System.Collections.Generic.List<ListViewItem>();
        if (this.Result != 1)
            return aRows;
        bool lChecked = CheckBoxes;
        for (int i = 1; i <= oListView.ItemCount; i++)
        {
            ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
            if (oLVI != null && (lChecked ? oLVI.Checked : oLVI.Selected))
                aRows.Add(oLVI);
        }
        return aRows;
    }

    /// <summary>The texts of the chosen rows' first column.</summary>
    public virtual __Array GetSelectedItems
    {
        get
        {
            __Array aItems = new __Array();
            foreach (ListViewItem oLVI in _ChosenRows())
                Functions.AAdd(aItems, _FirstText(oLVI));
            return aItems;
        }
    }

    /// <summary>The texts of the chosen rows' first column, separated by commas ("" when none or cancelled).</summary>
    public virtual string GetSelectedItemsString
    {
        get { return string.Join(",", _ChosenRows().ConvertAll(_FirstText)); }
    }

    private static string _FirstText(ListViewItem oLVI)
    {
        __Array aRow = __Usual.ToObject(oLVI.Value) as __Array;
        return aRow == null || Functions.ALen(aRow) == 0 ? "" : Functions.AsString(aRow.__GetElement(0));
    }

    /// <summary>The values of one field (column symbol, e.g. #TENDER_ID) of the chosen rows, separated by commas.</summary>
    public virtual string GetSelectedValuesString(__Usual symField)
    {
        return string.Join(",", _ChosenRows().ConvertAll(o => Functions.AsString(o.GetValue(symField))));
    }

    /// <summary>Lists the rows of a query with parameters; the connection's errors leave the list empty.</summary>
    protected virtual void _FillFromQuery(Torvoza.Galtenix.Classes.Project oProject, string cSQL, params __Usual[] aParams)
    {
        global::SQLQuery oQuery = new global::SQLQuery(oProject.Connection, cSQL, new __Array(aParams ?? new __Usual[0]), false);
        if (oQuery.Success)
            FillListView(oQuery);
        oQuery.Close();
    }

    // The (oOwner, oProject[, nWidth, nHeight]) callers name their columns before filling:
    // ListViewColumFields (query fields), ListViewColumNames (headings), ListViewColumWidth (0 = hidden), BuildListView.
    protected __Array aColumnFields = new __Array();
    protected __Array aColumnNames = new __Array();
    protected __Array aColumnWidths = new __Array();

    public virtual __Array ListViewColumFields
    {
        get { return aColumnFields; }
        set { aColumnFields = value ?? new __Array(); }
    }

    public virtual __Array ListViewColumNames
    {
        get { return aColumnNames; }
        set { aColumnNames = value ?? new __Array(); }
    }

    public virtual __Array ListViewColumWidth
    {
        get { return aColumnWidths; }
        set { aColumnWidths = value ?? new __Array(); }
    }

    /// <summary>Makes one column per field of ListViewColumFields (its heading and width; width 0 keeps it out of sight).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildListView(params __Usual[] a)
    {
        oListView.DeleteAllColumns();
        for (int i = 0; i < (int)Functions.ALen(aColumnFields); i++)
        {
            string cField = Functions.AsString(aColumnFields.__GetElement(i));
            string cName = i < (int)Functions.ALen(aColumnNames) ? Functions.AsString(aColumnNames.__GetElement(i)) : cField;
            int nWidth = i < (int)Functions.ALen(aColumnWidths) && aColumnWidths.__GetElement(i).IsNumeric ? (int)aColumnWidths.__GetElement(i) : 16;
            oListView.AddColumn(new ListViewColumn(new __Usual[] { nWidth, new HyperLabel(new __Usual[] { new __Symbol(cField), cName }) }));
        }
    }

    /// <summary>The values (as text) of one field (column symbol) of the chosen rows.</summary>
    public virtual __Array GetSelectedValues(__Symbol symField)
    {
        __Array aValues = new __Array();
        foreach (ListViewItem oLVI in _ChosenRows())
            Functions.AAdd(aValues, Functions.AsString(oLVI.GetValue(symField)));
        return aValues;
    }
}
