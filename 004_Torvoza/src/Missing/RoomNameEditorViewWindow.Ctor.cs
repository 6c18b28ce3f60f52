using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The room name editor's lost constructor (oOwner, oProject): the names (all projects' room_name),
/// the selected name's descriptions and the rooms using the selected name or description, side by
/// side; the names are listed at once. Opened from the room module (RoomViewWindow.OpenRoomNameEditor).
/// </summary>
public partial class RoomNameEditorViewWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomNameEditorViewWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Lang.GetLang("LANG_ROOMNAME");
        this.Layout = new Dimension(new __Usual[] { 3, 1 });
        oNameList = new RoomNameListEditorWindowName(this, new __Usual(oProject));
        oDescList = new RoomNameListEditorWindowDesc(this, new __Usual(oProject));
        oRoomList = new RoomNameOccurrenceListWindow(this, new __Usual(oProject));
        this.SetPaneClient(oNameList, 1);
        this.SetPaneClient(oDescList, 2);
        this.SetPaneClient(oRoomList, 3);
        oNameList.RefreshListView();
    }
}

/// <summary>The name and description lists' lost constructor part: the editor they sit in is their owner.</summary>
public partial class RoomNameListEditorWindowCommon
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomNameListEditorWindowCommon(params __Usual[] a) : base(a)
    {
        oViewWin = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as RoomNameEditorViewWindow : null;
        MultipleSelect = true;
    }

    /// <summary>The refresh item (1271, whose action's command is BuildTreeView) lists again.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildTreeView(params __Usual[] a)
    {
        Refresh();
    }
}

public partial class RoomNameListEditorWindowName
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomNameListEditorWindowName(params __Usual[] a) : base(a)
    {
        AddSimpleColumn(Lang.GetLang("LANG_NAME"), new __Symbol("Val"), 24, "C", 1);
        AddSimpleColumn(Lang.GetLang("LANG_DRAWING_NAME"), new __Symbol("DrawingName"), 16, "C", 1);
        AddSimpleColumn(Lang.GetLang("LANG_ROOMS"), new __Symbol("NoOccurrences"), 6, __Usual._NIL, 1);
        AddSimpleColumn(Lang.GetLang("LANG_DESCRIPTION"), new __Symbol("NoDescs"), 6, __Usual._NIL, 1);
        BuildListView();
        PostInit();
    }
}

public partial class RoomNameListEditorWindowDesc
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomNameListEditorWindowDesc(params __Usual[] a) : base(a)
    {
        AddSimpleColumn(Lang.GetLang("LANG_DESCRIPTION"), new __Symbol("Val"), 24, "C", 1);
        AddSimpleColumn(Lang.GetLang("LANG_DRAWING_NAME"), new __Symbol("DrawingName"), 16, "C", 1);
        AddSimpleColumn(Lang.GetLang("LANG_ROOMS"), new __Symbol("NoOccurrences"), 6, __Usual._NIL, 1);
        BuildListView();
        PostInit();
    }
}
