using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The tab window in the right pane of the standard room window (StandardRoomWindow): a heading
/// (number - name of the selected standard room) over the pages of that room template, as
/// RoomTabWindow has them for rooms: #DETAIL its core data (number, name, note, description fields), #EQUIPMENT the
/// equipment of the template (StandardRoomEquipmentInRFPListWindow) and #PICTURES its pictures and
/// documents. ChangeRoom (a new selection in the selector) asks to save unsaved edits first;
/// ReloadRoomCore reads the template again after its core data were changed elsewhere. Pages tell
/// the window of changes through Notify, which goes on to the standard room window. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StandardRoomTabWindow : DbItemTabWindow
{
    protected StandardRoomCoreDialog oCoreDialog;
    protected StandardRoomEquipmentInRFPListWindow oEquipmentWindow;
    protected RoomPictureAndDocumentsTabPage oPictureWindow;
    protected bool lUserCanEdit;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public StandardRoomTabWindow(params __Usual[] a) : base(a)
    {
        lUserCanEdit = oProject.User.RoomRights < 3;
        oCoreDialog = new StandardRoomCoreDialog(this, new __Usual(oProject), false, !lUserCanEdit);
        oTabControl.AppendTab(new __Symbol("DETAIL"), Lang.GetLang("LANG_ROOMCORE"), new __Usual(oCoreDialog));
        if (oProject.User.EquipmentRights < 4)
        {
            oEquipmentWindow = new StandardRoomEquipmentInRFPListWindow(new __Usual[] { new __Usual(oTabControl), new __Usual(oProject), false });
            oTabControl.AppendTab(new __Symbol("EQUIPMENT"), Lang.GetLang("LANG_EQUIPMENT"), new __Usual(oEquipmentWindow));
        }
        oPictureWindow = new RoomPictureAndDocumentsTabPage(new __Usual(oTabControl), new __Usual(oProject));
        oTabControl.AppendTab(new __Symbol("PICTURES"), Lang.GetLang("LANG_PICTURES_AND_DOCUMENTS"), new __Usual(oPictureWindow));
        oPictureWindow.SetReadOnly(!lUserCanEdit);
        oTabControl.SelectTab(new __Symbol("DETAIL"));
        this.ChangeRoom(null);
    }

    /// <summary>
    /// Shows the given standard room in every page (null: none, the pages are disabled). Unsaved
    /// edits of the room shown are saved or dropped first as the user answers; Cancel keeps it.
    /// </summary>
    public virtual bool ChangeRoom(StandardRoom oRoom)
    {
        if (oItem != null && (object)oItem == (object)oRoom)
            return true;
        if (!_QuerySave())
            return false;
        return _LoadRoom(oRoom, false);
    }

    /// <summary>Reads the room shown again from the database and shows it in the pages (its core data changed).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ReloadRoomCore(params __Usual[] a)
    {
        StandardRoom oRoom = oItem as StandardRoom;
        if (oRoom == null)
            return;
        oRoom.Load((SQLQuery)null);
        _LoadRoom(oRoom, true);
    }

    protected virtual bool _LoadRoom(StandardRoom oRoom, bool lForceReload)
    {
        base.Load(new __Usual(oRoom));
        oCoreDialog.Load(oRoom, lForceReload);
        if (oEquipmentWindow != null && oRoom != null)
            oEquipmentWindow.LoadFromItem(oRoom, true);
        oPictureWindow.Item = oRoom;
        if (oRoom == null)
        {
            oHeading.TextValue = "";
            oTabControl.Disable();
        }
        else
        {
            oHeading.TextValue = oRoom.RoomFunctionNumber + " - " + oRoom.Name;
            oTabControl.Enable();
        }
        return true;
    }

    /// <summary>True when the core data of the room shown were edited and not saved.</summary>
    public virtual bool HasChanged
    {
        get { return oCoreDialog.HasChanged; }
    }

    /// <summary>Saves the core data of the room shown; the standard room window is told (#ROOMCORECHANGED).</summary>
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] a)
    {
        if (oItem == null || !oCoreDialog.HasChanged)
            return true;
        if (!oCoreDialog.Save())
            return false;
        oHeading.TextValue = ((StandardRoom)oItem).RoomFunctionNumber + " - " + ((StandardRoom)oItem).Name;
        this.Notify(new __Symbol("ROOMCORECHANGED"), new __Usual(oItem));
        return true;
    }

    /// <summary>Asks whether to save unsaved edits: Yes saves, No drops them, Cancel (false) keeps the room (also on closing, DbItemTabWindow.QueryClose).</summary>
    public override bool _QuerySave()
    {
        if (!HasChanged)
            return true;
        int nAnswer = (int)new TextBox(new __Usual[] { new __Usual(this), Lang.GetLang("LANG_SAVE"), Lang.GetLang("LANG_SAVE_CHANGES"), 3 + 32 }).Show();
        if (nAnswer == 6)
            return Save();
        if (nAnswer == 7)
        {
            oCoreDialog.HasChanged = false;
            return true;
        }
        return false;
    }

    /// <summary>Notifications of the pages go on to the standard room window (#ROOMCORECHANGED refreshes its list).</summary>
    [ClipperCallingConvention(new string[] { "sMethod", "oItem" })]
    public override __Usual Notify(params __Usual[] a)
    {
        __Usual sMethod = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        __Usual uItem = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
            return Functions.Send(this.Owner, new __Symbol("NOTIFY"), sMethod, uItem);
        return __Usual._NIL;
    }

    /// <summary>
    /// The #DETAIL page: number, name, note and description fields of the standard room; its Save writes them to the
    /// standard_room row and standard_room_description.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class StandardRoomCoreDialog : RoomMulipleDBItemDetailDialog
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lMultiple", "lReadOnly" })]
        public StandardRoomCoreDialog(params __Usual[] a) : base(a)
        {
        }

        [ClipperCallingConvention(new string[] { })]
        public override void _DrawControls(params __Usual[] a)
        {
            DrawerProperties oDrawerProperties = new DrawerProperties();
            oDrawerProperties.GroupWidth = 400;
            DynamicGUIDrawer d1 = new DynamicGUIDrawer(oDrawerProperties);
            _AddControl(d1, Lang.GetLang("LANG_NO"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCTIONNUMBER"));
            _AddControl(d1, Lang.GetLang("LANG_NAME"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
            _AddControl(d1, Lang.GetLang("LANG_NOTE"), new GUIElementText(), new __Symbol("TEXTVALUE"), new __Symbol("NOTE"));
            // The template description fields (standard_room_description_field), as RoomCoreDialog has the room's:
            // Get/SetRoomDescription of the field's name; a read-only field is only shown.
            __Array aDescriptions = oProject.RoomPreferencesManager.StandardRoomDescriptionAttributeNames;
            for (int i = 1; i <= (int)Functions.ALen(aDescriptions); i++)
            {
                GroupElementCache oDescription = (GroupElementCache)__Usual.ToObject(aDescriptions.__GetElement(i - 1, 0));
                if ((bool)Functions.IVarGet(__Usual.ToObject(oDescription.Fields.__GetElement(0)), "ReadOnly"))
                    _AddReadOnlyControlBindMethod(d1, Functions.AllTrim(oDescription.Label) + ":", new GUIElementText(), new __Symbol("TEXTVALUE"), "RoomDescription", oDescription.Label);
                else
                    _AddControlBindMethod(d1, Functions.AllTrim(oDescription.Label) + ":", new GUIElementText(), new __Symbol("TEXTVALUE"), "RoomDescription", oDescription.Label);
            }
            // from the canvas's top down, as RoomCoreDialog; the page scrolls to rows it cannot show
            BoundingBox oBox = (BoundingBox)__Usual.ToObject(Draw(new __Usual(d1), new Point(10, (int)CanvasArea.Height - 10)));
            new ScrollBarHelper(this, new Dimension(100, oBox.Height + 20)).EnableScrollBars(ScrollBarHelperStyle.Vertical);
            _PostDrawControls(aGUIElements);
            if (lIsReadOnly)
                SetReadOnly(true);
        }
    }
}
