using System.ComponentModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

namespace ixlaVik
{
    /// <summary>
    /// The room tab window's constructor (oOwner, oProject, oListWindow, lShowIfcDataView), lost
    /// with its file: two tab sets under the heading — the single view (one room: DETAIL, the room
    /// core; NOTE, the room's yellow note; EQUIPMENT, the room's equipment with its model view when
    /// lShowIfcDataView; PICTUREANDDOCUMENT; TDB, the room's TIDA systems and components) and the multiple view (several rooms: DETAIL only) — the
    /// save split button (save, save with change list, save with log note) and the rebuild of the
    /// core pages when the project's zones change. Editing needs room rights of 2 or better.
    /// </summary>
    public partial class RoomTabWindow
    {
        protected bool lLastQueryCloseDialogFired;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oListWindow", "lShowIfcDataView" })]
        public RoomTabWindow(params __Usual[] a) : base(a)
        {
            oListWindow = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as RoomItemListWindow : null;
            bool lShowIfcDataView = a != null && a.Length > 3 && !a[3].IsNil && (bool)a[3];
            lUserCanEdit = oProject != null && oProject.User.RoomRights <= 2;

            // The base's tab control gives way to the two views.
            oTabControl.Hide();
            oSingleTab = new MyTabControl(new __Usual[] { this, 103, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 600, 550 }) });
            oSingleTab.AppendTab(new __Symbol("DETAIL"), Language.GetLang("LANG_ROOMCORE"), new RoomCoreDialog(this, new __Usual(oProject), false, false), 0);
            oSingleTab.AppendTab(new __Symbol("NOTE"), Language.GetLang("LANG_NOTE"), new RoomNoteTabPage(this), 0);
            oRoomEquipmentInRFPListWindow = new RoomEquipmentInRFPListWindow(new __Usual(this), new __Usual(oProject), __Usual._NIL);
            oRoomEquipmentInRFPListWindow.ShowIfcData(lShowIfcDataView);
            oSingleTab.AppendTab(new __Symbol("EQUIPMENT"), Language.GetLang("LANG_EQUIPMENT"), oRoomEquipmentInRFPListWindow, 0);
            oSingleTab.AppendTab(new __Symbol("PICTUREANDDOCUMENT"), Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), new RoomPictureAndDocumentsTabPage(new __Usual(this), new __Usual(oProject)), 0);
            up_sync.TdbRoomListWindow oTdbRoomList = new up_sync.TdbRoomListWindow(new __Usual(this), new __Usual(oProject));
            oTdbRoomList.ListWindow = oListWindow;
            oSingleTab.AppendTab(new __Symbol("TDB"), Language.GetLang("LANG_TIDA"), oTdbRoomList, 0);

            oMultipleTab = new MyTabControl(new __Usual[] { this, 104, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 600, 550 }) });
            oMultipleTab.AppendTab(new __Symbol("DETAIL"), Language.GetLang("LANG_ROOMCORE"), new RoomCoreDialog(this, new __Usual(oProject), true, false), 0);
            oMultipleTab.Hide();

            oTabControl = oSingleTab;
            lSingleView = true;
            oSingleTab.SelectTab(new __Symbol("DETAIL"));

            oSaveButtonController = new SaveChangeListSplitButtonController(new __Usual(oProject), "LastSaveUsingChangeListRoom", false, lUserCanEdit, lUserCanEdit);
            oSaveButtonController.Draw(this, new Point(new __Usual[] { 490, 585 }), new Dimension(new __Usual[] { 100, 24 }));
            if (!lUserCanEdit)
                oSaveButtonController.Hide();

            if (oProject != null)
            {
                oZoneEventHandler = new PropertyChangedEventHandler(ZonesChanged);
                oProject.RoomPreferencesManager.GetZoneTopItem(true).PropertyChanged += oZoneEventHandler;
            }
        }

        /// <summary>Whether the last QueryClose asked the user (about unsaved changes); the list starts no drag then.</summary>
        public virtual bool LastQueryCloseDialogFired
        {
            get { return lLastQueryCloseDialogFired; }
        }

        /// <summary>
        /// Gives every page of the current view the item (the base only keeps it): the pictures page
        /// shows its pictures and documents, the equipment page loads from the room, the others Load it.
        /// </summary>
        protected virtual void _LoadPages(__Usual uItem, __Usual lForceReload)
        {
            bool lForce = !lForceReload.IsNil && (bool)lForceReload;
            for (int i = 1; i <= oTabControl.TabCount; i++)
            {
                object oPage = __Usual.ToObject(oTabControl.GetTabPage(i));
                if (oPage is PictureAndDocumentsTabPage)
                    ((PictureAndDocumentsTabPage)oPage).Item = __Usual.ToObject(uItem) as DBItem;
                else if (oPage is up_sync.TdbRoomListWindow)
                    ((up_sync.TdbRoomListWindow)oPage).FillDataSavingFirst(uItem);
                else if (oPage is AbstractRoomEquipmentInRFPListWindow)
                    ((AbstractRoomEquipmentInRFPListWindow)oPage).LoadFromItem(__Usual.ToObject(uItem) as AbstractRoom, lForce);
                else if (oPage != null && RT.IsMethod(oPage, "LOAD"))
                    RT.Send(new __Usual(oPage), new __Symbol("LOAD"), uItem, lForce);
            }
        }
    }

    /// <summary>The room tab window's NOTE page: a page window (a tab holds windows) that the room's yellow note fills; it loads and saves the note.</summary>
    public class RoomNoteTabPage : ChildAppWindow
    {
        protected RoomYellowNoteWindow oNote;

        public RoomNoteTabPage(Window oOwner) : base(new __Usual[] { oOwner })
        {
            oNote = new RoomYellowNoteWindow(this);
            oNote.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public virtual bool HasChanged => oNote.HasChanged;

        public virtual bool Load(AbstractRoom oRoom, bool lForceReload) => oNote.Load(oRoom, lForceReload);

        /// <summary>Saves a changed note; true either way, so the tab window saves its other pages too.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            oNote.Save();
            return true;
        }
    }
}
