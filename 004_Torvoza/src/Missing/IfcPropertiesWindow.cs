using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The IFC property pane of the room view (RoomViewWindow.IfcPropertiesWindow): the model objects
/// the area and zone pages point at (FillByIfcObjects: e.g. the spaces of the selected room level
/// or zone), one row each with its name and GlobalId. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class IfcPropertiesWindow : ChildAppWindow
{
    protected Project oProject;
    protected ListView oList;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public IfcPropertiesWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oList = new ListView(new __Usual[] { this, -1 });
        oList.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        oList.AddColumn(new ListViewColumn(new __Usual[] { 30, new HyperLabel(new __Usual[] { new __Symbol("NAME"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") }) }));
        oList.AddColumn(new ListViewColumn(new __Usual[] { 26, new HyperLabel(new __Usual[] { new __Symbol("GUID"), "GlobalId" }) }));
    }

    /// <summary>Shows the objects of aIfcObjects (IfcRoot items; others are skipped) instead of the ones shown before.</summary>
    public virtual void FillByIfcObjects(__Array aIfcObjects)
    {
        oList.DeleteAll();
        if (aIfcObjects == null)
            return;
        foreach (__Usual uObject in aIfcObjects)
        {
            IfcRoot oObject = __Usual.ToObject(uObject) as IfcRoot;
            if (oObject == null)
                continue;
            ListViewItem oLVI = new ListViewItem();
            oLVI.SetText(oObject.Name, new __Symbol("NAME"));
            oLVI.SetText(oObject.GUID, new __Symbol("GUID"));
            oLVI.Value = new __Usual(oObject);
            oList.AddItem(oLVI);
        }
    }
}
