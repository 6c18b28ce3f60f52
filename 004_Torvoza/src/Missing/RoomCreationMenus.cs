using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The room list's "requirements" sub menu (oProject, nPermissionGroup): the requirement actions
/// 1035–1039 and 1267 of the action table, all disabled until the room list's MenuInit enables
/// those that fit the selected rooms' requirement type (EnableRFPMenuSection).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RFPCreationMenu : _Menu
{
    protected static readonly int[] aActions = { 1035, 1036, 1037, 1038, 1039, 1267 };

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public RFPCreationMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in aActions)
        {
            AddAID(nAID);
            DisableItem(nAID);
        }
    }

    public RFPCreationMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }
}

/// <summary>
/// The room list's "surface treatment" sub menu (oProject, nPermissionGroup): the surface
/// treatment actions 1167–1171 and 1269, all disabled until the room list's MenuInit enables
/// those that fit the selected rooms (EnableFinishesMenuSelection).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomSurfaceTreatmentCreationMenu : _Menu
{
    protected static readonly int[] aActions = { 1167, 1168, 1169, 1170, 1171, 1269 };

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public RoomSurfaceTreatmentCreationMenu(params __Usual[] a) : base(a)
    {
        foreach (int nAID in aActions)
        {
            AddAID(nAID);
            DisableItem(nAID);
        }
    }

    public RoomSurfaceTreatmentCreationMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }
}

/// <summary>
/// The room list's sub menu of one equipment list type (oProject, nPermissionGroup, oListType,
/// aRooms): create unique / standard / derived / copied equipment and delete it, each item carrying
/// the list type (commands CREATE…EQUIPMENTLISTTYPE / DELETEEQUIPMENTLISTTYPE, which the room list's
/// MenuCommand runs for the selected rooms). As for the requirements, creating is offered while no
/// selected room has equipment of that list yet, deleting while one has; both need write
/// level (2) in the menu's group.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class EquipmentCreationMenu : _Menu
{
    public EquipmentCreationMenu(Project oProject, int nPermissionGroup, EquipmentListType oListType, __Array aRooms)
        : base(new __Usual(oProject), nPermissionGroup)
    {
        bool lNone = true, lAny = false;
        if (aRooms != null)
        {
            foreach (__Usual uRoom in aRooms)
            {
                AbstractRoom oRoom = __Usual.ToObject(uRoom) as AbstractRoom;
                if (oRoom == null)
                    continue;
                if (oRoom.EquipmentTypeFor(oListType) > 0)
                {
                    lAny = true;
                    lNone = false;
                }
            }
        }
        AppendItemFor(new __Symbol("CREATEUNIQUEEQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATE_UNIQUE"), oListType, lNone, 2);
        AppendItemFor(new __Symbol("CREATESTANDARDEQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATE_STANDARD"), oListType, lNone, 2);
        AppendItemFor(new __Symbol("CREATEDERIVEDEQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATE_DERIVED"), oListType, lNone, 2);
        AppendItemFor(new __Symbol("CREATECOPIEDEQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATE_COPIED"), oListType, lNone, 2);
        AppendSeperator();
        AppendItemFor(new __Symbol("DELETEEQUIPMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), oListType, lAny, 2);
    }
}
