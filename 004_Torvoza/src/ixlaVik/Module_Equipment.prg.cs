/*
 * Four window classes for template lists share one pattern: each split template window puts a
 * selector list in pane 1 and an editor in pane 2. On every selection change, ChangeRoom puts
 * either a fresh default dialog or the reused editor in pane 2 and re-links the editor to the
 * list. The constructors must create the editor before calling ChangeRoom, because ChangeRoom does
 * nothing while the editor field is empty. Each selector list builds its context menu, enables or
 * disables menu items by selection, allows copy and delete only with enough user rights, and
 * reports a one-letter TemplateType code.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using System.Windows.Forms;

using VO = Vulcan.VO;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace ixlaVik
{
    /// <summary>
    /// Equipment template window for one equipment list type: the template list sits in pane 1 and
    /// a room-article quantity editor sits in pane 2.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class EquipmentTemplateWindow : global::TemplateWindow
    {
        // Methods
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem" })]
        public override __Usual ChangeRoom(params __Usual[] a)
        {
            __Usual result, oItem = default(__Usual);
            // Arguments arrive as a Clipper-style params array. A null or empty array leaves oItem
            // as a NIL usual, which Empty treats as no selection.
            if ((!(a == null)) && a.Length > 0)
            {
                oItem = a[0];
            }
            // Guard against a missing editor: if oQuantityWin is empty, the whole call is a no-op,
            // including the list re-link below.
            if (!(Empty((__Usual)this.oQuantityWin))) {
            // With no selected template, pane 2 gets a new default dialog. The editor object
            // itself is kept and returns to pane 2 on the next real selection.
            if (Empty(oItem)) {
            this.SetPaneClient(
                (__Usual)new VO.DialogWindow((__Usual)this, "IDD_DEFDLG", false), 
                2);
        }
        else
        {
            this.SetPaneClient(
                (__Usual)this.oQuantityWin, 
                2);
            // The editor is put back into pane 2 before it is filled with the selected item.
            this.oQuantityWin.FillDataItemSavingFirst(oItem);
        }
        // The list link is reset in both branches, so the editor always refers to the current list
        // window.
        this.oQuantityWin.ListWindow = (ListWindowCommon) this.oListWindow; }
            result = __Usual._NIL;
            return result;
        }


        /// <summary>
        /// The order matters: the list is created and shown in pane 1, then the editor is created,
        /// linked and shown in pane 2, and only then does ChangeRoom run. Calling ChangeRoom before
        /// oQuantityWin exists would leave pane 2 unset.
        /// </summary>
        public EquipmentTemplateWindow(VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Torvoza.Galtenix.Classes.EquipmentListType oEquipmentListType) : 
                base(oOwner, oProject)
        {
            this.oEquipmentListType = oEquipmentListType;
            this.oListWindow = new global::EquipmentTemplateSelectorWindow(this, oProject, oEquipmentListType);
            this.SetPaneClient(new __Usual(this.oListWindow), 1);
            this.oListWindow.Show();
            this.oQuantityWin = new Torvoza.Galtenix.StdRoomArticleQuantityWindow(new __Usual(this), oProject, true, oEquipmentListType, true);
            this.oQuantityWin.ListWindow = (ListWindowCommon) this.oListWindow;
            ((VO.SplitWindow)this.oQuantityWin).Background = (__Usual) Library.Functions.GetSysBrush(15u);
            this.SetPaneClient(new __Usual(this.oQuantityWin), 2);
            ((FixedSplitWindow)this.oQuantityWin).Show();
            // The caption is the localized templates text, " - ", and the list type's Name, for
            // example "Templates - Lighting".
            this.Caption = (Torvoza.Galtenix.Language.Language.GetLang("LANG_TEMPLATES") + " - " + oEquipmentListType.Name);
            // Initial sync: the list's first selection, or none, decides whether pane 2 shows the
            // editor or the default dialog.
            this.ChangeRoom(new __Usual(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()));
            return;
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void OpenDependentRooms(params __Usual[] a)
        {
            // Does nothing when the list has no selection. Otherwise the selected record is used
            // as a StandardRoom.
            if (!(Empty(new __Usual(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord())))) {
                // The pointer is switched to style 5 while the dependent window is built and
                // restored to style 6 after it is shown.
                this.Pointer = (__Usual)new VO.Pointer((__Usual)5);
                // A new dependent-rooms window, owned by this window's owner, is created on each
                // call and receives the same equipment list type.
                DependentEquipmentListWindow oWin = new DependentEquipmentListWindow(this.Owner, new __Usual(this.oProject), this.oEquipmentListType);
                StandardRoom oRoom = (StandardRoom) ((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord();
                oWin.ChangeRoom(oRoom);
                oWin.Size = new VO.Dimension((__Usual)800, (__Usual)400);
                // Caption example: the dependent-rooms text, ": ", the room function number, " -
                // ", and the name, for example "...: 12.3 - Office".
                oWin.Caption = (Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_DEPENDENT_ROOMS") + ": " + oRoom.RoomFunctionNumber + " - " + oRoom.Name);
                oWin.Show();
                this.Pointer = (__Usual)new VO.Pointer((__Usual)6);
            }
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual __Usual SendCloseWindow(params __Usual[] a)
        {
            // Closes this window through EndWindow and always returns NIL.
            this.EndWindow();
            
            return __Usual._NIL;
        }


        // Fields
        protected DependentEquipmentListWindow oDependentListWindow;
        
        /// <summary>
        /// The pane 2 editor, created once in the constructor and reused for every selection.
        /// ChangeRoom relies on it being non-empty.
        /// </summary>
        protected StdRoomArticleQuantityWindow oQuantityWin;
        
        /// <summary>
        /// The list type given to the constructor. It is passed on to the selector list, the
        /// quantity editor and each dependent-rooms window.
        /// </summary>
        Torvoza.Galtenix.Classes.EquipmentListType oEquipmentListType;
    }

}

namespace ixlaVik
{
    /// <summary>
    /// Selector list for RFP templates. Copy and delete are allowed only when the user's RoomRights
    /// equals exactly 1.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class RFPTemplateSelectorWindow : global::TemplateSelectorWindow
    {
        public RFPTemplateSelectorWindow(global::TemplateWindow oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject)
        {
            // The list's menu holds the ids its MenuInit enables (1128 add), as the equipment template list's does.
            this.ListView.ContextMenu = new global::ContextMenu(new __Array(new __Usual[] { 1128, 1129, 1384, 1164, 1126 }), oProject, 2, 0);
            // Lists the templates, as the equipment template list's constructor does.
            this.RefreshListView();
        }

        // Methods
        public virtual void CopyRDSTemplate()
        {
            // The copy needs both a selected standard room and RoomRights equal to 1; otherwise
            // the call silently does nothing. It copies by the record's ID and Name.
            if (!(Empty(new __Usual(this.oSelectedStandardRoom))) && this.oProject.User.RoomRights == 1) {
            this.CopyTemplate(((Torvoza.Galtenix.Classes.DBRecord) this.oSelectedStandardRoom).ID, ((Torvoza.Galtenix.Classes.DBRecord) this.oSelectedStandardRoom).Name); }
            return;
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a)
        {
            // The request goes to the base Delete only when RoomRights is 1. Any other value
            // ignores it.
            if (this.oProject.User.RoomRights == 1) {
                base.Delete();
            }
            return;
        }


        /// <summary>
        /// Picks a list icon per record. A StandardRoom with a non-empty Note gets 2. Everything
        /// else gets 99, including standard rooms without a note and records of other classes.
        /// </summary>
        public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            if (IsInstanceOf((object)oItem, "STANDARDROOM")) {
                Torvoza.Galtenix.Classes.StandardRoom oStandardRoom;
                oStandardRoom = (Torvoza.Galtenix.Classes.StandardRoom)oItem;
                if (!(Empty((__Usual) ((Torvoza.Galtenix.Classes.AbstractRoom)oStandardRoom).Note))) {

                        return 2;
                    }
                
            }
            return 99;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual result, oME = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oME = a[0];
            }
            _Menu oMenu;
            // The menu is read late-bound from the event's Menu instance variable.
            oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
            // With a selection, all five menu ids are enabled. With none, only 1128 stays enabled
            // and the other four are disabled.
            if (!(Empty(new __Usual(this.GetSelectedDBRecord())))) {
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1128);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1129);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1384);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1164);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1126);
        }
        else
        {
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1128);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1129);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1384);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1164);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1126);
        }
        result = __Usual._NIL;
            return result;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void PopulateImageList(params __Usual[] a)
        {
            VO.ImageList _ImageList;
            // Builds a 16x16 image list and adds two icons in order: stock icon 5, then the note
            // icon. It registers an overlay from its arguments, then becomes the list view's small
            // image list.
            _ImageList = new VO.ImageList((__Usual)1, (__Usual)new VO.Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
            _ImageList.Add(
            (__Usual)new VO.Icon((__Usual)5));
            _ImageList.Add(
            (__Usual)new VO.Icon((__Usual)new Resource_IDT_NOTE()));
            _ImageList.CreateOverlayImage((__Usual)10, (__Usual)1);
            ((VO.ListView)this.ListView).SmallImageList = (__Usual) _ImageList;
            return;
        }


        // Properties
        public override string TemplateType
        {
            get
            {
                string result;
                // Constant type code for this list. The surface-treatment selector returns "S"
                // instead.
                result = "R";
                return result;
            }
        }


    }
}

namespace ixlaVik
{
    /// <summary>
    /// RFP template window: it forwards menu commands, menu setup, copy and save requests to the
    /// RFP editor in pane 2.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class RFPTemplateWindow : global::TemplateWindow
    {
        /// <summary>The template list in pane 1, the chosen template's requirement sheet (as RoomManager opens a template's) in pane 2.</summary>
        public RFPTemplateWindow(VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject)
        {
            // Same construction order as the equipment window: the list comes first, then the
            // editor, and ChangeRoom runs last because it needs oRFPWin to be set.
            this.oListWindow = new RFPTemplateSelectorWindow(this, oProject);
            this.SetPaneClient(new __Usual(this.oListWindow), 1);
            this.oListWindow.Show();
            // The editor is created once here and reused for every selected template.
            this.oRFPWin = new RFPStandardWindow(this, oProject, 5, true);
            this.SetPaneClient(new __Usual(this.oRFPWin), 2);
            // Example caption: "Templates - RFP", built from two localized texts.
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_TEMPLATES") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP");
            this.ChangeRoom(new __Usual(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()));
        }

        // Methods
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem" })]
        public override __Usual ChangeRoom(params __Usual[] a)
        {
            __Usual result, oItem = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oItem = a[0];
            }
            // An empty oRFPWin makes the call a no-op. Otherwise, in both branches, focus returns
            // to the list afterwards and the editor is re-linked to the list window.
            if (!(Empty((__Usual) this.oRFPWin))) {
            // With no selection, pane 2 shows a new default dialog while the editor is kept for
            // later.
            if (Empty(oItem)) {
            this.SetPaneClient(
                (__Usual)new VO.DialogWindow((__Usual)this, "IDD_DEFDLG", false), 
                2);
        }
        else
        {
            this.SetPaneClient(
                (__Usual)this.oRFPWin, 
                2);
            // The selected usual is unwrapped, cast to DBItem and loaded with both flags set to
            // true.
            this.oRFPWin.Load((Torvoza.Galtenix.Classes.DBItem) __Usual.ToObject(oItem), true, true);
        }
        ((ListWindowCommon) this.oListWindow).SetFocus(); ((NextPrevSplitWindow) this.oRFPWin).ListWindow = (ListWindowCommon) this.oListWindow; }
            result = __Usual._NIL;
            return result;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void CopyRFPFromUnique(params __Usual[] a)
        {
            // Forwards straight to the editor without checking the list selection. CopyRFPFrom
            // below works the same way.
            this.oRFPWin.CopyRFPFromUnique();
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] a)
        {
            __Usual result, oEvent = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oEvent = a[0];
            }
            // The editor handles the command first, then the base class does. Only the base class
            // result is returned.
            this.oRFPWin.MenuCommand(oEvent);
            result = base.MenuCommand(oEvent);
            return result;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oRoom", "l" })]
        public virtual void LogMenuShowRFPLogWindow(params __Usual[] a)
        {
            __Usual oRoom = default(__Usual), l = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oRoom = a[0];
                if (a.Length > 1) {
                    l = a[1];
                }
            }
            // Requests without a room are dropped. Otherwise they are sent by name to the owner
            // with both arguments, so the owner must answer LogMenuShowRFPLogWindow.
            if (Empty(oRoom)) {
            return;
        }
        __InternalSend(this.Owner, 
            "LogMenuShowRFPLogWindow", 
            new __Usual[] { oRoom, l });
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oRoom", "l" })]
        public virtual void LogMenuShowRoomLogWindow(params __Usual[] a)
        {
            __Usual oRoom = default(__Usual), l = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oRoom = a[0];
                if (a.Length > 1) {
                    l = a[1];
                }
            }
            // Same as the RFP log request: an empty room ends the call, and anything else is
            // forwarded by name to the owner's LogMenuShowRoomLogWindow.
            if (Empty(oRoom)) {
            return;
        }
        __InternalSend(this.Owner, 
            "LogMenuShowRoomLogWindow", 
            new __Usual[] { oRoom, l });
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual result, oEvent = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oEvent = a[0];
            }
            // Only a menu whose class matches RFPVIEWFILTERMENU is rebuilt against the editor
            // before the base MenuInit runs. Other menus go straight to the base.
            if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oEvent), "Menu"), "RFPVIEWFILTERMENU")) {
                Torvoza.Galtenix.Classes.RfpViewFilterMenu cMenu;
                cMenu = (Torvoza.Galtenix.Classes.RfpViewFilterMenu)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "Menu"));
                cMenu.Rebuild((Torvoza.Galtenix.ProjectLibrary.DynamicTabWindow) this.oRFPWin);
            }
            result = base.MenuInit(oEvent);
            return result;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void CopyRFPFrom(params __Usual[] a)
        {
            this.oRFPWin.CopyRFPFrom();
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void OpenDependentRooms(params __Usual[] a)
        {
            // Same flow as the equipment window, but the dependent RFP window takes no list type.
            if (!(Empty(new __Usual(((DBRecordListWindowCommon) this.oListWindow).GetSelectedDBRecord())))) {
                this.Pointer = (__Usual)new VO.Pointer((__Usual)5);
                global::DependentRFPListWindow oWin;
                oWin = new global::DependentRFPListWindow(this.Owner, new __Usual(this.oProject));
                Torvoza.Galtenix.Classes.StandardRoom oRoom;
                oRoom = (Torvoza.Galtenix.Classes.StandardRoom)((DBRecordListWindowCommon) this.oListWindow).GetSelectedDBRecord();
                oWin.ChangeRoom(oRoom);
                oWin.Size = new VO.Dimension((__Usual)800, (__Usual)400);
                oWin.Caption = (Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_DEPENDENT_ROOMS") + ": " + oRoom.RoomFunctionNumber + " - " + oRoom.Name);
                oWin.Show();
                this.Pointer = (__Usual)new VO.Pointer((__Usual)6);
            }
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            bool result;
            // Save reports exactly the editor's Save result.
            result = this.oRFPWin.Save();
            return result;
        }


        // Fields
        protected DependentRFPListWindow oDependentListWindow;
        
        /// <summary>
        /// The pane 2 editor, created in the constructor and used directly by the copy, menu, log
        /// and save methods.
        /// </summary>
        protected RFPStandardWindow oRFPWin;
    }

}

namespace ixlaVik
{

    /// <summary>
    /// Selector list for surface-treatment templates, type "S". Copy and delete need
    /// RoomSurfaceTreatmentRights of 2 or lower.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class RoomSurfaceTreatmentTemplateSelectorWindow : global::TemplateSelectorWindow
    {
        public RoomSurfaceTreatmentTemplateSelectorWindow(global::TemplateWindow oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject)
        {
            // The list's menu holds the ids its MenuInit enables (1181 add).
            this.ListView.ContextMenu = new global::ContextMenu(new __Array(new __Usual[] { 1181, 1182, 1382, 1183, 1126 }), oProject, 5, 0);
            this.RefreshListView();
        }

        // Methods
        public virtual void CopyCoveringTemplate()
        {
            // Surface treatments need edit rights (2 or lower), unlike room sheets, which need 1.
            if (!(Empty(new __Usual(this.oSelectedStandardRoom))) && this.oProject.User.RoomSurfaceTreatmentRights <= 2) {
            // Copies by the selected record's ID and Name, just as the RFP list does.
            this.CopyTemplate(((Torvoza.Galtenix.Classes.DBRecord) this.oSelectedStandardRoom).ID, ((Torvoza.Galtenix.Classes.DBRecord) this.oSelectedStandardRoom).Name); }
            return;
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a)
        {
            // Deletion is allowed only with surface-treatment edit rights (2 or lower). Otherwise it is ignored.
            if (this.oProject.User.RoomSurfaceTreatmentRights <= 2) {
                base.Delete();
            }
            return;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual result, oME = default(__Usual);
            if ((!(a == null)) && a.Length > 0)
            {
                oME = a[0];
            }
            _Menu oMenu;
            oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
            // Selection is tested with GetSelectedItem rather than GetSelectedDBRecord. With a
            // selection, all five ids are enabled. With none, only 1181 stays enabled.
            if (!(Empty((__Usual) this.GetSelectedItem()))) {
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1181);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1182);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1382);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1183);
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1126);
        }
        else
        {
            ((VO.Menu)oMenu).EnableItem(
            (__Usual)1181);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1182);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1382);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1183);
            ((VO.Menu)oMenu).DisableItem(
            (__Usual)1126);
        }
        result = __Usual._NIL;
            return result;
        }


        // Properties
        public override string TemplateType
        {
            get
            {
                string result;
                // Constant type code for this list. The RFP selector returns "R".
                result = "S";
                return result;
            }
        }


    }
}
