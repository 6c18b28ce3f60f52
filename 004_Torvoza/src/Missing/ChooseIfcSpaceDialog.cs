using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The dialog to choose a space of the model (IfcSpace) for a room (oOwner, oProject): Items are
/// the spaces offered (the room list gives those without a room), one row each with the room
/// function number the space carries, its name and GlobalId; SelectedItem is the chosen space
/// once the dialog ended with OK (Result 1).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ChooseIfcSpaceDialog : ListSelectorDialog
{
    protected Project oProject;
    protected __Array aItems = new __Array();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ChooseIfcSpaceDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_IFCSPACE") })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oListView.AddColumn(new ListViewColumn(new __Usual[] { 14, new HyperLabel(new __Usual[] { new __Symbol("ROOMFUNCTIONNUMBER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO") }) }));
        oListView.AddColumn(new ListViewColumn(new __Usual[] { 24, new HyperLabel(new __Usual[] { new __Symbol("NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") }) }));
        oListView.AddColumn(new ListViewColumn(new __Usual[] { 24, new HyperLabel(new __Usual[] { new __Symbol("GLOBALID"), "GlobalId" }) }));
    }

    /// <summary>The spaces offered (IfcSpace), listed in their order.</summary>
    public virtual __Array Items
    {
        get { return aItems; }
        set
        {
            aItems = value ?? new __Array();
            oListView.DeleteAll();
            foreach (__Usual uSpace in aItems)
            {
                IfcSpace oSpace = __Usual.ToObject(uSpace) as IfcSpace;
                if (oSpace == null)
                    continue;
                ListViewItem oLVI = new ListViewItem();
                oLVI.SetText(Functions.AsString(oSpace.GetProperty(new __Symbol("RoomFunctionNumber"))), new __Symbol("ROOMFUNCTIONNUMBER"));
                oLVI.SetText(oSpace.Name, new __Symbol("NAME"));
                oLVI.SetText(oSpace.GUID, new __Symbol("GLOBALID"));
                oLVI.Value = new __Usual(oSpace);
                oListView.AddItem(oLVI);
            }
        }
    }

    /// <summary>The chosen space; null when none was chosen or the dialog was cancelled.</summary>
    public virtual object SelectedItem
    {
        get
        {
            ListViewItem oLVI = GetSelectedItem;
            return this.Result != 1 || oLVI == null ? null : __Usual.ToObject(oLVI.Value);
        }
    }
}
