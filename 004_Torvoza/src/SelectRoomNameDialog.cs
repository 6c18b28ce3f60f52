/*
 * Lets the user pick a room name and one of its descriptions in two combo boxes laid out by a
 * DynamicGUIDrawer. Both lists come from the project's RoomPreferencesManager, the same cache the
 * name editors invalidate after saving. Picking a name refills the description box. OK copies both
 * texts into the fields behind SelectedName and SelectedDescription, which stay null until OK is
 * pressed.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

public partial class SelectRoomNameDialog : DynamicGUIDialog
{
    protected GUIElementComboBox oGEDescription;
    protected GUIElementComboBox oGERoomName;
    protected string cSelectedName;
    protected string cSelectedDescription;
    protected Torvoza.Galtenix.Classes.Project oProject;
    protected RoomManager oRoomManager;

    /// <summary>
    /// Chooses a room name and one of the descriptions allowed for it, for the rooms aRooms (the
    /// room name editor renames them with the choice): the project's room names, the descriptions
    /// of the chosen name (ListBoxSelect refills them); both start at the first room's.
    /// </summary>
    public SelectRoomNameDialog(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, __Array aRooms) : base(new __Usual[] { oOwner })
    {
        this.oProject = oProject;
        this.oRoomManager = (RoomManager)oProject.RoomManager;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME");
        // With no rooms, or when the first element is not a Room, both defaults are empty and the
        // description list is the one for an empty name.
        Room oFirst = aRooms != null && aRooms.Length > 0 ? __Usual.ToObject(aRooms.__GetElement(0)) as Room : null;
        string cName = oFirst == null ? "" : oFirst.Name;
        oGERoomName = new GUIElementComboBox(oProject.RoomPreferencesManager.RoomNames, __Usual._NIL, new Dimension(200, 20), __Usual._NIL, false) { DefaultVal = cName };
        oGEDescription = new GUIElementComboBox(oProject.RoomPreferencesManager.PossibleDescriptions(cName), __Usual._NIL, new Dimension(200, 20), __Usual._NIL, false) { DefaultVal = oFirst == null ? "" : oFirst.Description };
        oDrawer = new DynamicGUIDrawer();
        oDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), oGERoomName);
        oDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), oGEDescription);
        _Layout();
    }

    
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual oReturn, oCE = __Usual._NIL;
        if(a != null && a.Length > 0) oCE = a[0];

        base.ListBoxSelect(oCE);
        // After the base handling, events without a control are ignored.
        if(VulcanRTFuncs.Functions.Empty(oCE) || VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control")))
        {
            oReturn = __Usual._NIL;
            return oReturn;
        }
        // Only a change in the name box refills the descriptions. It uses the box's current text,
        // which may have been typed rather than picked from the list.
        if(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oGERoomName.Control)
        {
            ((Vulcan.VO.ComboBox)oGEDescription.Control).FillUsing(oProject.RoomPreferencesManager.PossibleDescriptions((string)((Vulcan.VO.ComboBox)oGERoomName.Control).CurrentText));
        }
        oReturn = __Usual._NIL;
        return oReturn;
    }



    public override __Usual OKButton(params __Usual[] a)
    {
        // Both texts are captured before the base OK handling, and a typed value that is not in
        // the list is kept as it is.
        cSelectedName = (string)((Vulcan.VO.ComboBox)oGERoomName.Control).CurrentText;
        cSelectedDescription = (string)((Vulcan.VO.ComboBox)oGEDescription.Control).CurrentText;

        __Usual oReturn = base.OKButton();
        return oReturn;
    }

    public virtual string SelectedDescription
    {
        get
        {
            return cSelectedDescription;
        }
    }
    public virtual string SelectedName
    {
        get
        {
            return cSelectedName;
        }
    }

}
