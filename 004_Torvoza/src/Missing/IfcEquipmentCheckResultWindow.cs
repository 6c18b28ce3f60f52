/*
 * Lists the results of an equipment check in a child window. The constructor takes the owner and
 * project from its Clipper-style arguments, sets the caption and builds a list view filling the
 * window, with one column per row of the shared column table. Setting Items clears the list and
 * adds a row for each IfcEquipmentCheckResult it holds, reading each cell through the result's
 * property named by the table's first entry.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The result of the equipment check between the database and the model (oOwner, oProject):
/// Items are the check results (IfcEquipmentCheckResult), one row each — room, article, the
/// quantity planned in galteNix, the quantity in the model and the severity of the difference.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class IfcEquipmentCheckResultWindow : ChildAppWindow
{
    protected Project oProject;
    protected ListView oListView;
    protected __Array aItems = new __Array();

    /// <summary>
    /// Each pair is the property and column symbol, then the language key of its header; this order
    /// is the column order on screen.
    /// </summary>
    private static readonly string[,] aColumns = new string[,]
    {
        { "ROOM_FUNC_NO", "LANG_ROOM_FUNC_NO" }, { "ROOM_NAME", "LANG_ROOMNAME" },
        { "ARTICLE_FUNC_NO", "LANG_ARTICLE_NO" }, { "ARTICLE_NAME", "LANG_NAME" },
        { "GALTENIX_QUANTITY", "LANG_QUANTITY" }, { "BIM_QUANTITY", "LANG_IFC" }, { "SEVERITY_TEXT", "LANG_STATUS" }
    };

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public IfcEquipmentCheckResultWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        // A missing or non-Project second argument leaves oProject null instead of failing.
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_CHECK_EQUIPMENT");
        oListView = new ListView(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 600, 300 }) });
        // Docking to Fill overrides the 600 by 300 size once the window lays out.
        oListView.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        for (int i = 0; i < aColumns.GetLength(0); i++)
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 16, new HyperLabel(new __Usual[] { new __Symbol(aColumns[i, 0]), Torvoza.Galtenix.Language.Language.GetLang(aColumns[i, 1]) }) }));
    }

    /// <summary>The check results listed (IfcEquipmentCheckResult), in their order.</summary>
    public virtual __Array Items
    {
        get { return aItems; }
        set
        {
            // Null becomes an empty array, so the getter never returns null.
            aItems = value ?? new __Array();
            oListView.DeleteAll();
            foreach (__Usual uResult in aItems)
            {
                IfcEquipmentCheckResult oResult = __Usual.ToObject(uResult) as IfcEquipmentCheckResult;
                // Entries that are not check results are skipped, so aItems may hold more entries
                // than the list has rows.
                if (oResult == null)
                    continue;
                ListViewItem oLVI = new ListViewItem();
                for (int i = 0; i < aColumns.GetLength(0); i++)
                    oLVI.SetText(Functions.AsString(Functions.IVarGet(oResult, aColumns[i, 0])), new __Symbol(aColumns[i, 0]));
                oLVI.Value = new __Usual(oResult);
                oListView.AddItem(oLVI);
            }
        }
    }
}
