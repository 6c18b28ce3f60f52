using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// What the room level tree (the function structure of the room module, page ROOMLEVELS of
/// RoomTreeTab) lost with the rest of its file: the constructor (oOwner, oProject) that reads the
/// project's room levels (room_function_structure) under a top item named after the project
/// (oTopLevelItem; BuildTreeView reads them again), the IFC tool bar's menu and tool bar fields,
/// the viewer the owner pushes (IfcViewer), the selected model container, and the properties dialog
/// of a level (number and name, AbstractLevelItemTreeWindow.Properties; CopyOrMoveLevel asks for a free number with it).
/// </summary>
public partial class RoomLevelTreeWindow
{
    protected LevelItem oTopLevelItem;
    protected __Usual oMenu = __Usual._NIL;
    protected ToolBar oToolBar;
    protected __Usual oIfcViewer = __Usual._NIL;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomLevelTreeWindow(params __Usual[] a) : base(a)
    {
        oRoomManager = oProject.RoomManager as RoomManager;
        aIfcProjects = new __Array();
        oTopLevelItem = new RoomLevelTopItem(0, oProject.Name, oProject);
        BuildTreeView();
    }

    /// <summary>
    /// Reads the project's room levels (RoomLevelItemSimpleFactory, rooms counted per level) below
    /// a new top item and shows them, the top item expanded, and the model's levels while shown.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        aTopLevelItems = new __Array();
        oTopLevelItem = new RoomLevelTopItem(0, oProject.Name, oProject);
        RoomLevelItemSimpleFactory oFactory = new RoomLevelItemSimpleFactory(oProject);
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, new __Array(new __Usual[] { oProject.Number }));
        if (oQuery.Success)
        {
            __Array aLevels = new __Array();
            while (!oQuery.EOF)
            {
                Functions.AAdd(aLevels, oFactory.Create(oQuery, oProject));
                oQuery.Skip(1);
            }
            LevelItem.BuildParentChildRelations(aLevels, oTopLevelItem);
        }
        oQuery.Close();
        AddTopItemWithChilds(oTopLevelItem);
        oTreeView.Expand(Functions.String2Symbol(oTopLevelItem.StrId));
        // the model's levels, while shown, stay below the room levels
        if (lShowIfcLevels)
            foreach (__Usual uIfcProject in aIfcProjects)
                AddTopItemWithChilds((LevelItem)__Usual.ToObject(uIfcProject));
    }

    /// <summary>The project's top item (the function structure's root).</summary>
    public virtual LevelItem TopLevelItem
    {
        get { return oTopLevelItem; }
    }

    /// <summary>The model viewer the room module shows (the context menu offers to hide it); the owner sets it.</summary>
    public virtual IfcViewerWindow IfcViewer
    {
        get { return __Usual.ToObject(oIfcViewer) as IfcViewerWindow; }
        set { oIfcViewer = value == null ? __Usual._NIL : new __Usual(value); }
    }

    /// <summary>The window itself: VO's implementation object, which holds the tool bar.</summary>
    protected virtual RoomLevelTreeWindow oImp
    {
        get { return this; }
    }

    /// <summary>Lays the tree out again after the tool bar came or went.</summary>
    public virtual void __ResizeSplitView()
    {
        this.Form.PerformLayout();
    }

    /// <summary>Adds oLevel's node under its parent level's node (at the top when it has none).</summary>
    public virtual TreeViewItem _AddLevelItem(LevelItem oLevel)
    {
        return _AddLevelItem(oLevel, oLevel.Parent == null ? __Usual._NIL : (__Usual)Functions.String2Symbol(oLevel.Parent.StrId));
    }

    /// <summary>The selected model container (sites, buildings or storeys of one name); null when another node is selected.</summary>
    public virtual IfcSpatialStructureElementContainer GetSelectedElementContainer()
    {
        return GetSelectedLevelItem() as IfcSpatialStructureElementContainer;
    }

    /// <summary>
    /// Records dragged from the room list are let go over this tree (the position in the room module's canvas, nOffset
    /// added to its y gives the tree tab's): they go to the level under the mouse (DoMove). After a move the tree counts
    /// its levels' rooms again.
    /// </summary>
    public virtual void DoMouseButtonUp(MouseEvent oMouseEvent, __Array aObjects, int nOffset)
    {
        Point oPage = this.Origin, oTree = oTreeView.Origin;
        TreeViewItem oItem = oTreeView.GetItemAtPosition(new Point((int)oMouseEvent.Position.X - (int)oPage.X - (int)oTree.X, (int)oMouseEvent.Position.Y + nOffset - (int)oPage.Y - (int)oTree.Y));
        LevelItem oLevel = oItem == null ? null : __Usual.ToObject(oItem.Value) as LevelItem;
        if (oLevel == null || !DoMove(aObjects, oLevel))
            return;
        BuildTreeView();
    }

    /// <summary>A new room level (AddLevel) gets its number and name in the properties dialog and is saved there.</summary>
    protected override bool _CompleteNewLevel(LevelItem oChild)
    {
        return oChild is RoomLevel && Properties(oChild, true);
    }

    /// <summary>A room level's node text is its label, "full number - name" (and the count of its rooms): the last part
    /// of the full number is the level's number and the rest its name (a text without " - " is the name alone);
    /// false, the old number kept, when the save refuses it.</summary>
    protected override bool _SaveLabel(LevelItem oItem, string cLabel)
    {
        RoomLevel oLevel = oItem as RoomLevel;
        int nAt = cLabel.IndexOf(" - ");
        if (oLevel == null || nAt < 0)
            return base._SaveLabel(oItem, cLabel);
        string cOldNumber = oLevel.Number;
        string cFullNo = cLabel.Substring(0, nAt).Trim();
        oLevel.Number = cFullNo.Substring(cFullNo.LastIndexOf('.') + 1);
        oLevel.HasChanged = true;
        if (base._SaveLabel(oItem, cLabel.Substring(nAt + 3).Trim()))
            return true;
        oLevel.Number = cOldNumber;
        return false;
    }
}
