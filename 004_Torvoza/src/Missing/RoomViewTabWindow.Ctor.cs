using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// The room module's tab window's constructor (oOwner, oProject, oViewWindow), lost with its
    /// file: the room list (RoomItemListWindow, page ROOMLIST, told of the module window) is its
    /// first page and stays; the layouts add the pages of a room level, a zone or a zone type
    /// after it. Load gives the item to every page (the base only keeps it).
    /// </summary>
    public partial class RoomViewTabWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oViewWindow" })]
        public RoomViewTabWindow(params __Usual[] a) : base(a)
        {
            oViewWindow = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as RoomViewWindow : null;
            cCurrentLayout = "";
            oRoomListWindow = new RoomItemListWindow(this, new __Usual(oProject), oViewWindow);
            oTabControl.AppendTab(new __Symbol("ROOMLIST"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMS"), oRoomListWindow, 0);
            oTabControl.SelectTab(new __Symbol("ROOMLIST"));
        }

        /// <summary>Loads oItem into every page of the current layout (the room list: the rooms of the level, zone or model object).</summary>
        protected virtual void _LoadPages(__Usual uItem, __Usual lForceReload)
        {
            bool lForce = !lForceReload.IsNil && (bool)lForceReload;
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                object oPage = __Usual.ToObject(oTabControl.GetTabPage(i));
                if (oPage == oRoomListWindow)
                    oRoomListWindow.Load(__Usual.ToObject(uItem) as DBRecord, lForce);
                else if (oPage is PictureAndDocumentsTabPage)
                    ((PictureAndDocumentsTabPage)oPage).Item = __Usual.ToObject(uItem) as DBItem;
                else if (oPage != null && RT.IsMethod(oPage, "LOAD"))
                    RT.Send(new __Usual(oPage), new __Symbol("LOAD"), uItem, lForce);
            }
        }
    }
}
