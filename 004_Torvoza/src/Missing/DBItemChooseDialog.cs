using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The dialog to choose one item (or several, lMultiple) of the database: the subclass puts a tree
/// (oTreeWindow, tab CHOOSE) and a search list (oSearchWindow, tab SEARCH) into oTabControl.
/// ChoosenItems are the records selected on the tab shown when OK was pressed (the tree gives the
/// item its selected node wraps); OK ends with 1, Cancel with 0.
/// (RoomChooseDialog, ArticleChooseDialog.)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBItemChooseDialog : ResizableDialog
{
    protected Project oProject;
    protected bool lMultiple;
    protected TabControl oTabControl;
    protected AbstractLevelItemTreeWindow oTreeWindow;
    protected DBRecordListWindowCommon oSearchWindow;
    protected __Array aChoosenItems = new __Array();

    public DBItemChooseDialog(Window oOwner, Project oProject, bool lMultiple) : base(new __Usual[] { oOwner })
    {
        this.oProject = oProject;
        this.lMultiple = lMultiple;
        this.Form.ClientSize = new System.Drawing.Size(480, 440);
        oTabControl = new TabControl(new __Usual[] { this, 100, new Point(new __Usual[] { 8, 40 }), new Dimension(new __Usual[] { 464, 392 }) });
        oTabControl.Surface.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 304, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 392, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
    }

    /// <summary>The first chosen item; null when none was chosen.</summary>
    public virtual DBItem ChoosenItem
    {
        get { return Functions.ALen(ChoosenItems) > 0 ? __Usual.ToObject(ChoosenItems.__GetElement(0)) as DBItem : null; }
    }

    /// <summary>The chosen items (only the first one unless the dialog chooses several).</summary>
    public virtual __Array ChoosenItems
    {
        get { return aChoosenItems.Length > 0 ? aChoosenItems : _SelectedItems(); }
    }

    /// <summary>The records selected on the tab shown now.</summary>
    protected virtual __Array _SelectedItems()
    {
        __Array aRet = new __Array();
        if (oSearchWindow != null && oTabControl.SelectedTab == new __Symbol("SEARCH"))
        {
            foreach (__Usual uItem in oSearchWindow.GetSelectedDBRecords())
                Functions.AAdd(aRet, uItem);
        }
        else if (oTreeWindow != null)
        {
            LevelItemDBItemWrapper oLI = oTreeWindow.GetSelectedLevelItem() as LevelItemDBItemWrapper;
            if (oLI != null && oLI.DBItem != null)
                Functions.AAdd(aRet, new __Usual(oLI.DBItem));
        }
        if (!lMultiple && Functions.ALen(aRet) > 1)
            aRet = new __Array(new __Usual[] { aRet.__GetElement(0) });
        return aRet;
    }

    /// <summary>Ends with 1 when something is chosen (the choice is kept for ChoosenItems).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        aChoosenItems = _SelectedItems();
        if (Functions.ALen(aChoosenItems) > 0)
            this.EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        aChoosenItems = new __Array();
        this.EndDialog(0);
        return __Usual._NIL;
    }
}

/// <summary>
/// The CHOOSE tab of RoomChooseDialog: the room levels of the project (of every project with
/// lAllProjects) with their rooms as leaves; only rooms matching cWhereCondition (a condition on
/// table room, parameters aWhereParams) are shown.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomLevelChooseTreeWindow : LevelItemTreeWindow
{
    protected string cWhereCondition;
    protected bool lAllProjects;
    protected __Array aWhereParams;

    public RoomLevelChooseTreeWindow(Window oOwner, Project oProject, string cWhereCondition, bool lAllProjects, __Array aWhereParams) : base(new __Usual[] { oOwner, new __Usual(oProject) })
    {
        this.cWhereCondition = cWhereCondition;
        this.lAllProjects = lAllProjects;
        this.aWhereParams = aWhereParams ?? new __Array();
        BuildTree();
    }

    /// <summary>A double click on a room chooses it (OK of the dialog).</summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
    {
        if (GetSelectedLevelItem() is RoomLevelItem && Functions.IsMethod(__Usual.ToObject(this.Owner), "OKBUTTON"))
            Functions.Send(this.Owner, new __Symbol("OKBUTTON"));
        return __Usual._NIL;
    }

    public virtual void BuildTree()
    {
        oTreeView.DeleteAll();
        __Array aProjects = new __Array();
        if (lAllProjects)
        {
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT id, name FROM project ORDER BY name", new __Array());
            while (oQuery.Success && !oQuery.EOF)
            {
                Functions.AAdd(aProjects, new __Array(new __Usual[] { oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name") }));
                oQuery.Skip(1);
            }
            oQuery.Close();
        }
        else
        {
            Functions.AAdd(aProjects, new __Array(new __Usual[] { oProject.Number, oProject.Name }));
        }
        foreach (__Usual uProject in aProjects)
        {
            __Array aProject = (__Array)uProject;
            AddTopItemWithChilds(_BuildProject(aProject.__GetElement(0), Functions.AsString(aProject.__GetElement(1))));
        }
    }

    /// <summary>The levels of one project under a top item, each level's rooms as its last children.</summary>
    protected virtual LevelItem _BuildProject(__Usual uProjectId, string cName)
    {
        RoomLevelItemSimpleFactory oFactory = new RoomLevelItemSimpleFactory(oProject);
        __Array aItems = new __Array();
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, new __Array(new __Usual[] { uProjectId }));
        while (oQuery.Success && !oQuery.EOF)
        {
            Functions.AAdd(aItems, oFactory.Create(oQuery, oProject));
            oQuery.Skip(1);
        }
        oQuery.Close();
        string cSelect = Room.Query + " WHERE r.level IN (SELECT id FROM room_function_structure WHERE project_id=?)";
        if (!Functions.Empty(cWhereCondition))
            cSelect += " AND " + cWhereCondition;
        __Array aParams = new __Array(new __Usual[] { uProjectId });
        foreach (__Usual uParam in aWhereParams)
            Functions.AAdd(aParams, uParam);
        oQuery = new SQLQuery(oProject.Connection, cSelect + " ORDER BY r.room_func_no, r.name", aParams);
        while (oQuery.Success && !oQuery.EOF)
        {
            RoomLevelItem oItem = new RoomLevelItem(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), oProject, oQuery.FieldGetIntByName("level"));
            oItem.Room = new Room(oQuery.FieldGetIntByName("id"), oProject, oQuery, true);
            Functions.AAdd(aItems, oItem);
            oQuery.Skip(1);
        }
        oQuery.Close();
        LevelItem oTop = new RoomLevelTopItem(0, cName, oProject);
        LevelItem.BuildParentChildRelations(aItems, oTop);
        return oTop;
    }
}

/// <summary>
/// The SEARCH tab of RoomChooseDialog: a search field over the rooms (number, name, user room
/// number or description containing the text) of the project (every project with lAllProjects)
/// matching cWhereCondition; Enter searches, a double click chooses.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomSearchWindow : DBRecordListWindow
{
    protected Project oRoomProject;
    protected string cWhereCondition;
    protected bool lAllProjects;
    protected __Array aWhereParams;
    protected SearchSingleLineEdit oSearchSLE;

    public RoomSearchWindow(Window oOwner, Project oProject, string cWhereCondition, bool lAllProjects, __Array aWhereParams, bool lMultiple) : base(new __Usual[] { oOwner, new __Usual(oProject) })
    {
        oRoomProject = oProject;
        this.cWhereCondition = cWhereCondition;
        this.lAllProjects = lAllProjects;
        this.aWhereParams = aWhereParams ?? new __Array();
        MultipleSelect = lMultiple;
        oSearchSLE = new SearchSingleLineEdit(new __Usual[] { this, 101, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 300, 22 }) });
        oSearchSLE.Surface.Dock = System.Windows.Forms.DockStyle.Top;
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO"), new __Symbol("RoomFunctionNumber"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 30, __Usual._NIL, 1);
        BuildListView();
    }

    /// <summary>Lists the rooms whose number, name, user room number or description contain cText.</summary>
    [ClipperCallingConvention(new string[] { "cText" })]
    public virtual __Usual Search(params __Usual[] a)
    {
        string cText = a != null && a.Length > 0 ? Functions.AsString(a[0]).Trim() : "";
        string cSelect = Room.Query + " WHERE (r.room_func_no ILIKE ? OR r.name ILIKE ? OR r.user_room_no ILIKE ? OR r.description ILIKE ?)";
        string cLike = "%" + cText + "%";
        __Array aParams = new __Array(new __Usual[] { cLike, cLike, cLike, cLike });
        if (!lAllProjects)
        {
            cSelect += " AND r.level IN (SELECT id FROM room_function_structure WHERE project_id=?)";
            Functions.AAdd(aParams, oRoomProject.Number);
        }
        if (!Functions.Empty(cWhereCondition))
            cSelect += " AND " + cWhereCondition;
        foreach (__Usual uParam in aWhereParams)
            Functions.AAdd(aParams, uParam);
        DeleteAll();
        SQLQuery oQuery = new SQLQuery(oRoomProject.Connection, cSelect + " ORDER BY r.room_func_no, r.name", aParams);
        while (oQuery.Success && !oQuery.EOF)
        {
            Add(new Room(oQuery.FieldGetIntByName("id"), oRoomProject, oQuery, true));
            oQuery.Skip(1);
        }
        oQuery.Close();
        return __Usual._NIL;
    }

    /// <summary>A double click chooses the room (OK of the dialog).</summary>
    public override void DoOpen(DBRecord oItem)
    {
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "OKBUTTON"))
            Functions.Send(this.Owner, new __Symbol("OKBUTTON"));
    }
}
