using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The room pane of the room name editor (RoomNameEditorViewWindow): the rooms, of every project,
/// that carry the selected name or name and description (RoomNameRecordCommon.Occurrences), with
/// their project; the selected ones can be given another name (its menu's EditRoomNames).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomNameOccurrenceListWindow : DBRecordListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomNameOccurrenceListWindow(params __Usual[] a) : base(a)
    {
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"), new __Symbol("ProjectName"), 20, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO"), new __Symbol("RoomFunctionNumber"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 24, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), new __Symbol("Description"), 24, __Usual._NIL, 1);
        BuildListView();
        MultipleSelect = true;
        // Its one item: the selected rooms get another name (the editor's EditRoomNames).
        ContextMenu oMenu = new ContextMenu(new __Array(), oProject, 2, 2);
        oMenu.SetDefault((uint)oMenu.AddItem(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), new __Symbol("EditRoomNames"), 2, true));
        oListView.ContextMenu = oMenu;
    }

    /// <summary>The selected rooms.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Array GetSelectedRooms(params __Usual[] a)
    {
        return GetSelectedDBRecords();
    }
}
