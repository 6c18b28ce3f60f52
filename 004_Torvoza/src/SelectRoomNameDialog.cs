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

    
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual oReturn, oCE = __Usual._NIL;
        if(a != null && a.Length > 0) oCE = a[0];

        base.ListBoxSelect(oCE);
        // Events without a source control are ignored.
        if(Functions.Empty(oCE) || Functions.Empty(Functions.IVarGet(__Usual.ToObject(oCE), "Control")))
        {
            oReturn = __Usual._NIL;
            return oReturn;
        }
        // Choosing a room name fills the description list with the descriptions allowed for that
        // name.
        if(Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oGERoomName.Control)
        {
            ((Vulcan.VO.ComboBox)oGEDescription.Control).FillUsing(oProject.RoomPreferencesManager.PossibleDescriptions((string)((Vulcan.VO.ComboBox)oGERoomName.Control).CurrentText));
        }
        oReturn = __Usual._NIL;
        return oReturn;
    }



    public override __Usual OKButton(params __Usual[] a)
    {
        // Both texts are taken before the base OK closes the dialog, because the controls may not
        // be readable after that.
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
