/*
 * Base dialog that lists the rows of one database table belonging to an item and lets the user
 * delete or edit them. The constructor first calls the virtual InitializeSettings, where a
 * subclass fills the table name, the WHERE fragment, the column arrays and the button list; only
 * then does it size the form, build one list column per field and one push button per aButtons
 * entry, and fill the list through RefreshListView. Each list row keeps the table's id as its
 * Value, and Remove and Properties use that id to target the row before refreshing. Properties
 * hands the row's values to a DynamicGUIDialog and writes the returned values back with an UPDATE.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A dialog editing the rows of one table (cTableName, key column id) that belong to an item: the
/// kinds tell in InitializeSettings(oItem) the listed fields (aListViewColumFields, headings
/// aListViewColumNames, widths aListViewColumWidth), how a row is edited (aColumnTypes, aColumnWidth
/// for the DynamicGUIDialog), the WHERE part that picks the item's rows (cOrderField) and the buttons
/// (aButtons: {#Method, cCaption}, methods of the dialog). Remove deletes the selected row after
/// asking, Properties edits it; Add and the Copy commands are the kinds'. (oOwner, oProject, oItem)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TableEditorDialog : ResizableDialog
{
    protected Project oProject;
    protected string cTableName = "";
    /// <summary>
    /// Appended directly after the table name in the SELECT and before " ORDER BY id", so it must
    /// bring its own leading space; left empty, every row of the table is listed.
    /// </summary>
    protected string cOrderField = "";
    protected __Array aListViewColumFields = new __Array();
    protected __Array aListViewColumNames = new __Array();
    protected __Array aListViewColumWidth = new __Array();
    protected __Array aListViewColumType = new __Array();
    /// <summary>
    /// Passed unchanged with aColumnWidth to the DynamicGUIDialog in Properties, so their positions
    /// must match those of aListViewColumFields.
    /// </summary>
    protected __Array aColumnTypes = new __Array();
    protected __Array aColumnWidth = new __Array();
    /// <summary>
    /// Each entry is a two-element array: element 0 is the name given to the button's HyperLabel,
    /// element 1 is its caption.
    /// </summary>
    protected __Array aButtons = new __Array();
    protected ListView oListView;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oItem" })]
    public TableEditorDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        // Normalises a null argument list so the Length checks below cannot throw; the base call
        // tests for null on its own.
        a = a ?? new __Usual[0];
        oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        // Must run before any layout, because the number of buttons sets the height and the field
        // arrays set the columns.
        InitializeSettings(a.Length > 2 ? __Usual.ToObject(a[2]) as DBItem : null);
        int nButtons = (int)Functions.ALen(aButtons);
        // The form is at least 320 high and grows once the buttons need more room: 10 buttons give
        // 316, so 320 is used; 11 give 346.
        int nHeight = System.Math.Max(320, 16 + nButtons * 30);
        this.Form.ClientSize = new System.Drawing.Size(560, nHeight);
        // The list keeps an 8-pixel margin above and below, so its height tracks the form height
        // computed above.
        oListView = new ListView(new __Usual[] { this, 100, new Point(new __Usual[] { 8, 8 }), new Dimension(new __Usual[] { 400, nHeight - 16 }) });
        for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
        {
            string cField = Functions.AsString(aListViewColumFields.__GetElement(i));
            // A missing heading falls back to the field name, and a missing or non-numeric width
            // falls back to 15.
            string cName = i < (int)Functions.ALen(aListViewColumNames) ? Functions.AsString(aListViewColumNames.__GetElement(i)) : cField;
            int nWidth = i < (int)Functions.ALen(aListViewColumWidth) && aListViewColumWidth.__GetElement(i).IsNumeric ? (int)aListViewColumWidth.__GetElement(i) : 15;
            // The column is keyed by the field's symbol, so the SetValue, SetText and GetValue
            // calls made with the same symbol find it.
            oListView.AddColumn(new ListViewColumn(new __Usual[] { nWidth, new HyperLabel(new __Usual[] { new __Symbol(cField), cName }) }));
        }
        for (int i = 0; i < nButtons; i++)
        {
            __Array aButton = (__Array)__Usual.ToObject(aButtons.__GetElement(i));
            // Buttons are stacked 30 apart, starting at nHeight - 38: with a height of 320, button
            // 0 sits at 282 and button 1 at 252. Their ids start at 200.
            PushButton oButton = new PushButton(new __Usual[] { this, 200 + i, new Point(new __Usual[] { 420, nHeight - 38 - i * 30 }), new Dimension(new __Usual[] { 130, 24 }), aButton.__GetElement(1) });
            oButton.HyperLabel = new HyperLabel(new __Usual[] { aButton.__GetElement(0), aButton.__GetElement(1) });
        }
        RefreshListView();
    }

    /// <summary>The kinds set the table, fields, buttons and WHERE part for oItem here.</summary>
    protected virtual void InitializeSettings(DBItem oItem)
    {
    }

    /// <summary>Lists the item's rows (id first, kept as the row's value; then the fields).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void RefreshListView(params __Usual[] a)
    {
        // Cleared first, so every early return below leaves an empty list rather than stale rows.
        oListView.DeleteAll();
        // Nothing is queried when there is no project, no table or no fields.
        if (oProject == null || Functions.Empty(cTableName) || Functions.ALen(aListViewColumFields) == 0)
            return;
        string cFields = "";
        // Every field gets a ", " prefix, so the fields {name, qty} turn into "SELECT id, name,
        // qty FROM t" plus cOrderField plus " ORDER BY id".
        for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
            cFields += ", " + Functions.AsString(aListViewColumFields.__GetElement(i));
        SQLQuery oQ = new SQLQuery(oProject.Connection, "SELECT id" + cFields + " FROM " + cTableName + cOrderField + " ORDER BY id", new __Array(), false);
        // A failed query simply leaves the list empty.
        while (oQ.Success && !oQ.EOF)
        {
            ListViewItem oLVI = new ListViewItem();
            for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
            {
                string cField = Functions.AsString(aListViewColumFields.__GetElement(i));
                __Usual uValue = oQ.FieldGetByName(cField);
                // The typed value is stored for Properties to read back, and its text is what the
                // list shows.
                oLVI.SetValue(uValue, new __Symbol(cField));
                oLVI.SetText(Functions.AsString(uValue), new __Symbol(cField));
            }
            // The id is the only key Remove and Properties have for the row.
            oLVI.Value = oQ.FieldGetIntByName("id");
            oListView.AddItem(oLVI);
            oQ.Skip(1);
        }
        oQ.Close();
    }

    /// <summary>
    /// Add and the three Copy methods do nothing here; a subclass whose aButtons names them
    /// provides the behaviour.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Add(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Copy(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void CopyStandard(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void CopyTo(params __Usual[] a)
    {
    }

    /// <summary>Deletes the selected row after asking.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Remove(params __Usual[] a)
    {
        ListViewItem oLVI = __Usual.ToObject(oListView.GetSelectedItem()) as ListViewItem;
        // Returns without deleting when no row is selected or when the user answers no.
        if (oLVI == null || !global::Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE"), this))
            return;
        // Deletes by id alone; cOrderField plays no part here.
        SQLQuery oQ = new SQLQuery(oProject.Connection, "DELETE FROM " + cTableName + " WHERE id=?", new __Array(new __Usual[] { oLVI.Value }), false);
        oQ.Close();
        RefreshListView();
    }

    /// <summary>Edits the selected row's fields in a dialog and writes them back.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Properties(params __Usual[] a)
    {
        ListViewItem oLVI = __Usual.ToObject(oListView.GetSelectedItem()) as ListViewItem;
        if (oLVI == null)
            return;
        __Array aValues = new __Array();
        string cSet = "";
        for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
        {
            string cField = Functions.AsString(aListViewColumFields.__GetElement(i));
            Functions.AAdd(aValues, oLVI.GetValue(new __Symbol(cField)));
            cSet += (i == 0 ? "" : ", ") + cField + "=?";
        }
        DynamicGUIDialog oDialog = new DynamicGUIDialog(this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"), aListViewColumNames, aColumnTypes, aValues, true, aColumnWidth);
        oDialog.Show();
        // Only a Result of 1 writes anything back; any other result leaves the row unchanged.
        if ((int)oDialog.Result != 1)
            return;
        __Array aParams = oDialog.Values;
        // The id goes last so it fills the "WHERE id=?" placeholder after the SET placeholders,
        // e.g. {newName, newQty, id}.
        Functions.AAdd(aParams, oLVI.Value);
        SQLQuery oQ = new SQLQuery(oProject.Connection, "UPDATE " + cTableName + " SET " + cSet + " WHERE id=?", aParams, false);
        oQ.Close();
        RefreshListView();
    }
}
