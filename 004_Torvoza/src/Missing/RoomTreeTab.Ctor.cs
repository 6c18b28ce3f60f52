using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace galteNix
{
    /// <summary>
    /// The room tree tab's constructor (oOwner, oProject, oViewWindow), lost with its file: the left
    /// pane of the room module (RoomViewWindow) with two pages, the room levels (ROOMLEVELS,
    /// RoomLevelTreeWindow: the function structure) and the zones (ZONES, ZoneTreeView: zone types
    /// and zones). The room tree tells the zone tree of a model sync (ZoneTreeView). Both trees send
    /// their selection here (LevelItemChanged), which passes it to the module window.
    /// </summary>
    public partial class RoomTreeTab
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oViewWindow" })]
        public RoomTreeTab(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, __Usual._NIL, false })
        {
            __Usual uProject = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
            oViewWindow = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as RoomViewWindow : null;
            this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            oTabControl = new MyTabControl(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 260, 400 }) });
            oTabControl.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
            oRoomLevelTreeWindow = new RoomLevelTreeWindow(this, uProject);
            oZoneTreeView = new ZoneTreeView(this, uProject);
            oRoomLevelTreeWindow.ZoneTreeView = oZoneTreeView;
            oTabControl.AppendTab(new __Symbol("ROOMLEVELS"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_LEVELS"), oRoomLevelTreeWindow, 0);
            oTabControl.AppendTab(new __Symbol("ZONES"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONES"), oZoneTreeView, 0);
            oTabControl.SelectTab(new __Symbol("ROOMLEVELS"));
        }

        /// <summary>The zone page (zone types and their zones).</summary>
        public virtual ZoneTreeView ZoneTreeView
        {
            get { return oZoneTreeView; }
        }
    }
}
