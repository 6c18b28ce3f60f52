using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The list of the project's standard rooms (room templates: standard_room rows without a
/// template type) in the standard room window: number, name, note; quick search; a copy of the
/// selected template with its equipment, requirements and surface treatments. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StandardRoomSelectorWindow : AbstractStandardRoomSelectorWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public StandardRoomSelectorWindow(params __Usual[] a) : base(a)
    {
        AddSimpleColumn(Lang.GetLang("LANG_NO"), new __Symbol("RoomFunctionNumber"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Lang.GetLang("LANG_NAME"), new __Symbol("Name"), 30, __Usual._NIL, 1);
        AddSimpleColumn(Lang.GetLang("LANG_NOTE"), new __Symbol("Note"), 30, __Usual._NIL, 1);
        BuildListView();
    }

    /// <summary>Standard rooms have no template type (equipment templates have "E").</summary>
    public override string TemplateType
    {
        get { return ""; }
    }

    /// <summary>
    /// A new standard room named after the selected one (its name with the copy prefix; the
    /// database numbers it, as template numbers are unique), with its equipment of every list
    /// type, its requirements (RFP) and surface treatments; it is added to the list and selected.
    /// </summary>
    public virtual void CopyRoomTemplate()
    {
        StandardRoom oFrom = GetSelectedDBRecord() as StandardRoom;
        if (oFrom == null)
            return;
        StandardRoom oCopy = new StandardRoom(0, Project);
        oCopy.Name = Lang.GetLang("LANG_COPY_OF") + " " + oFrom.Name;
        oCopy.Note = oFrom.Note;
        if (!oCopy.Save())
            return;
        foreach (EquipmentListType oListType in Project.RoomPreferencesManager.EquipmentListTypes)
            oFrom.CopyEquipment(oCopy.ID, oListType);
        oFrom.CopyRFP(oCopy.ID);
        oFrom.CopyRoomSurfaceTreatment(oCopy.ID);
        Add(oCopy);
    }
}
