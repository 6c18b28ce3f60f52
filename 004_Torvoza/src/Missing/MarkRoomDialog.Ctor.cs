using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vulcan.Internal;

/// <summary>
/// The mark-room dialog's constructor (oOwner, oProject), lost with its form: the room tree asks
/// with it how rooms are copied. A check box (mark the copies) and a text of several lines (the
/// mark's text, enabled only while the box is checked: ButtonClick); Values = {lMark, cText},
/// as RoomManager.CopyRoom takes them.
/// </summary>
public partial class MarkRoomDialog
{
    public MarkRoomDialog(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public MarkRoomDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, 1,
        Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY"),
        new __Usual(new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_ROOM"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TEXT") })),
        new __Usual(new __Array(new __Usual[] { "L", "M" })), new __Usual(new __Array(new __Usual[] { false, "" })), true,
        new __Usual(new __Array(new __Usual[] { 250, 250 })) })
    {
        __Array aRows = oDrawer.GUIElements;
        oGE = (GUIElementLogical)__Usual.ToObject(((__Array)__Usual.ToObject(aRows.__GetElement(0))).__GetElement(0));
        oGE2 = (GUIElementMultiLine)__Usual.ToObject(((__Array)__Usual.ToObject(aRows.__GetElement(1))).__GetElement(0));
        oGE2.Disable();
    }
}
