using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The zone page of the room tree tab (RoomTreeTab, page ZONES): the zone types of the database
/// with their zones (ZoneTopItem, as RoomPreferencesManager reads it) under one top item. A
/// selection goes to the owner's LevelItemChanged (the room list then lists the zone's rooms).
/// UpdateIfcStatusForLevels marks the zones the model has (an IfcZone of the zone's name) with state
/// image 1, the others with 0.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ZoneTreeView : LevelItemTreeWindow
{
    protected ZoneTopItem oTopLevelItem;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ZoneTreeView(params __Usual[] a) : base(a)
    {
        BuildTreeView();
    }

    /// <summary>Reads the zone types and zones again and shows them.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        aTopLevelItems = new __Array();
        oTopLevelItem = oProject.RoomPreferencesManager.GetZoneTopItem(false);
        if (oTopLevelItem != null)
        {
            AddTopItemWithChilds(oTopLevelItem);
            oTreeView.Expand(Functions.String2Symbol(oTopLevelItem.StrId));
        }
    }

    /// <summary>A new zone type (1338 on the top item) or zone (1338 on a type) is saved under the name its factory gives (1340 renames it); else it is dropped.</summary>
    protected override bool _CompleteNewLevel(LevelItem oChild)
    {
        if (oChild.Save())
            return true;
        oChild.Parent.RemoveChild(oChild);
        return false;
    }

    /// <summary>The zones shown (those of every zone type).</summary>
    public virtual __Array Zones
    {
        get
        {
            __Array aZones = new __Array();
            if (oTopLevelItem != null)
                oTopLevelItem.RecursiveGetChildrenLevelsOfType(aZones, new __Symbol("ZONE"));
            return aZones;
        }
    }

    /// <summary>Marks each zone by whether the model has a zone (IfcZone) of its name; nothing without a model.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void UpdateIfcStatusForLevels(params __Usual[] a)
    {
        if (Functions.Empty(new __Usual(oProject.EDM)))
            return;
        __Array aIfcZones = new IfcRoomReader(new __Usual(oProject)).GetFunctionalZones();
        System.Collections.Generic.HashSet<string> hNames = new System.Collections.Generic.HashSet<string>();
        foreach (__Usual uZone in aIfcZones)
            hNames.Add(((IfcZone)__Usual.ToObject(uZone)).Name);
        foreach (__Usual uZone in Zones)
        {
            Zone oZone = (Zone)__Usual.ToObject(uZone);
            TreeViewItem oItem = __Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(oZone.StrId))) as TreeViewItem;
            if (oItem == null)
                continue;
            oItem.StateImageIndex = hNames.Contains(oZone.Name) ? 1 : 0;
            oTreeView.SetItemAttributes(oItem);
        }
    }
}
