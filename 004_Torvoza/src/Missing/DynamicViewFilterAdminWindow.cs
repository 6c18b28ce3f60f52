using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using SWF = System.Windows.Forms;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Admin window of a view filter (the group elements a view type shows, rows type, flag_no, group_no,
/// group_element_no of cViewTable, as DynamicCacheFilter reads them): the view type chooser on top
/// (oDetailWindow; HideSelect hides it when the caller fixes the type, as the zone type page does),
/// below it the flags, groups and group elements of the window cache with a check box each; a checked
/// group element belongs to the view type. Save writes the checked ones and tells the windows given
/// by NotifyOnChangeInFilter (NotifyViewFilterSaved). Closing with unsaved changes asks to save.
/// (oOwner, oProject, oWindowCache, cViewTable, cTypeTable)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicViewFilterAdminWindow : FixedSplitWindow
{
    protected Project oProject;
    protected WindowCache oWindowCache;
    protected string cViewTable = "";
    protected string cViewType = "";
    protected DynamicViewFilterAdminDetailWindow oDetailWindow;
    protected ChildAppWindow oTreeWindow;
    protected SWF.TreeView oTree;
    protected List<object> aNotifyWindows = new List<object>();
    protected bool lChanged;
    protected bool lFilling;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oWindowCache", "cViewTable", "cTypeTable" })]
    public DynamicViewFilterAdminWindow(params __Usual[] a) : base(a)
    {
        a = a ?? new __Usual[0];
        oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oWindowCache = a.Length > 2 ? __Usual.ToObject(a[2]) as WindowCache : null;
        cViewTable = a.Length > 3 && !a[3].IsNil ? Functions.AsString(a[3]) : "";
        string cTypeTable = a.Length > 4 && !a[4].IsNil ? Functions.AsString(a[4]) : "";
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER");
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 0, 40 }), 1 });

        oDetailWindow = _CreateDetailWindow(cTypeTable);
        oTreeWindow = new ChildAppWindow(new __Usual[] { this });
        oTree = new SWF.TreeView { Dock = SWF.DockStyle.Fill, CheckBoxes = true, HideSelection = false };
        oTree.AfterCheck += (s, e) => _NodeChecked(e.Node);
        var oButtons = new SWF.FlowLayoutPanel { Dock = SWF.DockStyle.Bottom, Height = 32, FlowDirection = SWF.FlowDirection.RightToLeft };
        var oClose = new SWF.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE") };
        oClose.Click += (s, e) => this.EndWindow();
        var oSave = new SWF.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") };
        oSave.Click += (s, e) => Save();
        oButtons.Controls.Add(oClose);
        oButtons.Controls.Add(oSave);
        oTreeWindow.Form.Controls.Add(oTree);
        oTreeWindow.Form.Controls.Add(oButtons);
        this.SetPaneClient(oDetailWindow, 1);
        this.SetPaneClient(oTreeWindow, 2);
        _FillTree();
        if (oDetailWindow != null)
            oDetailWindow.Load();
    }

    /// <summary>The type chooser of the kind (a DynamicViewFilterAdminDetailWindow on cTypeTable).</summary>
    protected virtual DynamicViewFilterAdminDetailWindow _CreateDetailWindow(string cTypeTable)
    {
        return new DynamicViewFilterAdminDetailWindow(new __Usual(this), new __Usual(oProject), cTypeTable);
    }

    public virtual Project Project
    {
        get { return oProject; }
    }

    /// <summary>The view type being edited.</summary>
    public virtual string ViewType
    {
        get { return cViewType; }
    }

    /// <summary>Edits the view type cType (pending changes of the one shown are offered for saving first).</summary>
    public virtual void UserViewTypeChanged(string cType)
    {
        if (lChanged && !string.Equals(cType ?? "", cViewType, StringComparison.Ordinal) &&
            global::Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), this))
        {
            Save();
        }
        cViewType = cType ?? "";
        _LoadChecks();
    }

    /// <summary>Hides the view type chooser (the caller has chosen the type).</summary>
    public virtual void HideSelect()
    {
        if (oDetailWindow != null)
        {
            oDetailWindow.Hide();
            this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 0, 0 }), 1 });
        }
    }

    /// <summary>oWindow is told (NotifyViewFilterSaved) each time the filter is saved.</summary>
    public virtual void NotifyOnChangeInFilter(object oWindow)
    {
        if (oWindow != null && !aNotifyWindows.Contains(oWindow))
            aNotifyWindows.Add(oWindow);
    }

    /// <summary>The group elements of the window cache as a tree (flag, group, element); the element's tag is its cache.</summary>
    protected virtual void _FillTree()
    {
        oTree.Nodes.Clear();
        if (oWindowCache == null || oWindowCache.Flags == null)
            return;
        foreach (__Usual uFlag in oWindowCache.Flags)
        {
            FlagCache oFlag = __Usual.ToObject(uFlag) as FlagCache;
            if (oFlag == null)
                continue;
            SWF.TreeNode oFlagNode = oTree.Nodes.Add(oFlag.Label);
            foreach (__Usual uGroup in oFlag.Groups)
            {
                GroupCache oGroup = __Usual.ToObject(uGroup) as GroupCache;
                if (oGroup == null)
                    continue;
                SWF.TreeNode oGroupNode = oFlagNode.Nodes.Add(oGroup.Label);
                foreach (__Usual uElement in oGroup.Elements)
                {
                    GroupElementCache oElement = __Usual.ToObject(uElement) as GroupElementCache;
                    if (oElement == null)
                        continue;
                    SWF.TreeNode oElementNode = oGroupNode.Nodes.Add(oElement.Label);
                    oElementNode.Tag = oElement;
                }
            }
        }
    }

    /// <summary>Checks the group elements the view type has in the table.</summary>
    protected virtual void _LoadChecks()
    {
        var oIncluded = new HashSet<string>();
        if (oProject != null && !Functions.Empty(cViewTable) && !Functions.Empty(cViewType))
        {
            SQLQuery oQ = new SQLQuery(oProject.Connection, "SELECT flag_no, group_no, group_element_no FROM " + cViewTable + " WHERE type=?", new __Array(new __Usual[] { cViewType }), false);
            while (oQ.Success && !oQ.EOF)
            {
                oIncluded.Add(_Key(global::Library.Functions.FromDBToString(oQ.FieldGetByName("flag_no")), global::Library.Functions.FromDBToString(oQ.FieldGetByName("group_no")), global::Library.Functions.FromDBToString(oQ.FieldGetByName("group_element_no"))));
                oQ.Skip(1);
            }
            oQ.Close();
        }
        lFilling = true;
        foreach (SWF.TreeNode oElementNode in _ElementNodes())
        {
            GroupElementCache oElement = (GroupElementCache)oElementNode.Tag;
            oElementNode.Checked = oIncluded.Contains(_Key(oElement.Group.Flag.FlagNo, oElement.Group.GroupNo, oElement.GroupElementNo));
        }
        foreach (SWF.TreeNode oFlagNode in oTree.Nodes)
        {
            foreach (SWF.TreeNode oGroupNode in oFlagNode.Nodes)
                oGroupNode.Checked = _AllChecked(oGroupNode);
            oFlagNode.Checked = _AllChecked(oFlagNode);
        }
        lFilling = false;
        lChanged = false;
        oTree.Enabled = !Functions.Empty(cViewType);
    }

    private static string _Key(string cFlagNo, string cGroupNo, string cGroupElementNo)
    {
        return cFlagNo + "\u0001" + cGroupNo + "\u0001" + cGroupElementNo;
    }

    private static bool _AllChecked(SWF.TreeNode oNode)
    {
        if (oNode.Nodes.Count == 0)
            return false;
        foreach (SWF.TreeNode oChild in oNode.Nodes)
            if (!oChild.Checked)
                return false;
        return true;
    }

    protected virtual IEnumerable<SWF.TreeNode> _ElementNodes()
    {
        foreach (SWF.TreeNode oFlagNode in oTree.Nodes)
            foreach (SWF.TreeNode oGroupNode in oFlagNode.Nodes)
                foreach (SWF.TreeNode oElementNode in oGroupNode.Nodes)
                    yield return oElementNode;
    }

    /// <summary>A flag or group checked by the user checks (or unchecks) everything below it.</summary>
    protected virtual void _NodeChecked(SWF.TreeNode oNode)
    {
        if (lFilling)
            return;
        lChanged = true;
        lFilling = true;
        foreach (SWF.TreeNode oChild in oNode.Nodes)
        {
            oChild.Checked = oNode.Checked;
            foreach (SWF.TreeNode oGrandChild in oChild.Nodes)
                oGrandChild.Checked = oNode.Checked;
        }
        lFilling = false;
    }

    /// <summary>Writes the checked group elements as the view type's rows; false without a type or when the database refuses.</summary>
    public virtual bool Save()
    {
        if (oProject == null || Functions.Empty(cViewTable) || Functions.Empty(cViewType))
            return false;
        Torvoza.Galtenix.Library.cSQLConnection oConnection = oProject.Connection;
        oConnection.BeginTransaction();
        SQLQuery oQ = new SQLQuery(oConnection, "DELETE FROM " + cViewTable + " WHERE type=?", new __Array(new __Usual[] { cViewType }), false);
        bool lOk = oQ.Success;
        oQ.Close();
        foreach (SWF.TreeNode oElementNode in _ElementNodes())
        {
            if (!lOk)
                break;
            if (!oElementNode.Checked)
                continue;
            GroupElementCache oElement = (GroupElementCache)oElementNode.Tag;
            oQ = new SQLQuery(oConnection, "INSERT INTO " + cViewTable + " (type, flag_no, group_no, group_element_no) VALUES (?,?,?,?)",
                new __Array(new __Usual[] { cViewType, oElement.Group.Flag.FlagNo, oElement.Group.GroupNo, oElement.GroupElementNo }), false);
            lOk = oQ.Success;
            oQ.Close();
        }
        if (!lOk)
        {
            oConnection.Rollback();
            global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_FAILED"), this);
            return false;
        }
        oConnection.Commit();
        lChanged = false;
        foreach (object oWindow in aNotifyWindows)
        {
            if (Functions.IsMethod(oWindow, "NotifyViewFilterSaved"))
                Functions.Send(new __Usual(oWindow), new __Symbol("NotifyViewFilterSaved"));
        }
        return true;
    }

    /// <summary>Unsaved changes: Yes saves and closes, No closes, Cancel keeps the window.</summary>
    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        if (!lChanged)
            return true;
        int nAnswer = global::Library.Functions.YesNoCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), this);
        if (nAnswer == 1)
            return Save();
        return nAnswer == 2;
    }
}

/// <summary>
/// The view type chooser of a view filter admin window (oViewWin): the types of cTypeTable in a combo
/// box (Load), New and Edit buttons (NewViewType, Edit — the kinds write them for their table); choosing
/// a type tells oViewWin (UserViewTypeChanged). (oViewWin, oProject, cTypeTable)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicViewFilterAdminDetailWindow : ChildAppWindow
{
    protected Project oProject;
    protected DynamicViewFilterAdminWindow oViewWin;
    protected string cTypeTable = "";
    protected ComboBox oViewsCB;

    [ClipperCallingConvention(new string[] { "oViewWin", "oProject", "cTypeTable" })]
    public DynamicViewFilterAdminDetailWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        a = a ?? new __Usual[0];
        oViewWin = a.Length > 0 ? __Usual.ToObject(a[0]) as DynamicViewFilterAdminWindow : null;
        oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        cTypeTable = a.Length > 2 && !a[2].IsNil ? Functions.AsString(a[2]) : "";
        oViewsCB = new ComboBox(new __Usual[] { this, -1, new Point(new __Usual[] { 8, 8 }), new Dimension(new __Usual[] { 260, 22 }) });
        oViewsCB.Show();
        var oNew = new PushButton(new __Usual[] { this, -1, new Point(new __Usual[] { 276, 8 }), new Dimension(new __Usual[] { 80, 22 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") });
        oNew.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("NEWVIEWTYPE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW") });
        oNew.Show();
        var oEdit = new PushButton(new __Usual[] { this, -1, new Point(new __Usual[] { 362, 8 }), new Dimension(new __Usual[] { 80, 22 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT") });
        oEdit.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("EDIT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT") });
        oEdit.Show();
    }

    /// <summary>Fills the combo box with the types of cTypeTable (first entry empty); false when they cannot be read.</summary>
    public virtual bool Load(params __Usual[] parms)
    {
        __Array aTypes = new __Array(new __Usual[] { "" });
        bool lOk = true;
        if (oProject != null && !Functions.Empty(cTypeTable))
        {
            SQLQuery oSel = new SQLQuery(oProject.Connection, "SELECT type FROM " + cTypeTable + " ORDER BY type", new __Array(new __Usual[0]), false);
            lOk = oSel.Success;
            while (oSel.Success && !oSel.EOF)
            {
                string cType = global::Library.Functions.FromDBToString(oSel.FieldGetByName("type"));
                Functions.AAdd(aTypes, new __Usual(new __Array(new __Usual[] { cType, cType })));
                oSel.Skip(1);
            }
            oSel.Close();
        }
        oViewsCB.FillUsing(aTypes);
        oViewsCB.CurrentItemNo = 1;
        return lOk;
    }

    /// <summary>Edits the chosen type (the kinds write it for their table).</summary>
    public virtual void Edit(params __Usual[] parms)
    {
    }

    /// <summary>Adds a type (the kinds write it for their table).</summary>
    public virtual void NewViewType(params __Usual[] parms)
    {
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        if (oViewWin != null)
            oViewWin.UserViewTypeChanged(Functions.AsString(oViewsCB.Value));
        return __Usual._NIL;
    }
}

/// <summary>
/// The RFP elements of a zone type (ZoneTypeDetailViewModel's "edit RFP elements"): the view filter
/// admin window over the RFP window cache and table rfp_zone_view, the view types being the zone
/// types (zone_type.name; the caller chooses one with UserViewTypeChanged and hides the chooser).
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RfpZoneAdminWindow : DynamicViewFilterAdminWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RfpZoneAdminWindow(params __Usual[] a) : base(new __Usual[]
    {
        a != null && a.Length > 0 ? a[0] : __Usual._NIL,
        a != null && a.Length > 1 ? a[1] : __Usual._NIL,
        a != null && a.Length > 1 && __Usual.ToObject(a[1]) is Project ? new __Usual(((Project)__Usual.ToObject(a[1])).RFPWindowCache) : __Usual._NIL,
        "rfp_zone_view",
        ""
    })
    {
    }

    protected override DynamicViewFilterAdminDetailWindow _CreateDetailWindow(string cTypeTable)
    {
        return new RfpZoneTypeChooser(this, oProject);
    }

    /// <summary>The zone types of table zone_type as the view types.</summary>
    protected class RfpZoneTypeChooser : DynamicViewFilterAdminDetailWindow
    {
        public RfpZoneTypeChooser(DynamicViewFilterAdminWindow oViewWin, Project oProject) : base(new __Usual(oViewWin), new __Usual(oProject), "zone_type")
        {
        }

        public override bool Load(params __Usual[] parms)
        {
            __Array aTypes = new __Array(new __Usual[] { "" });
            bool lOk = true;
            if (oProject != null)
            {
                SQLQuery oSel = new SQLQuery(oProject.Connection, "SELECT name FROM zone_type ORDER BY name", new __Array(new __Usual[0]), false);
                lOk = oSel.Success;
                while (oSel.Success && !oSel.EOF)
                {
                    string cName = global::Library.Functions.FromDBToString(oSel.FieldGetByName("name"));
                    Functions.AAdd(aTypes, new __Usual(new __Array(new __Usual[] { cName, cName })));
                    oSel.Skip(1);
                }
                oSel.Close();
            }
            oViewsCB.FillUsing(aTypes);
            oViewsCB.CurrentItemNo = 1;
            return lOk;
        }
    }
}
