using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The model check of the room module (the room tree's IfcOpenRuleWindow): the rules the model is
/// checked against the database with and how many objects break each: rooms only in the database,
/// spaces only in the model, space numbers used twice (IfcRoomReader). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class IfcRuleCheckerWindow : FixedSplitWindow
{
    protected Project oProject;
    protected ListView oList;

    public IfcRuleCheckerWindow(object oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public IfcRuleCheckerWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_COMPARE_DB_AND_MODEL");
        this.Form.ClientSize = new System.Drawing.Size(420, 200);
        oList = new ListView(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 420, 200 }) });
        oList.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        oList.AddColumn(new __Usual(new ListViewColumn(new __Usual[] { 40, new HyperLabel(new __Usual[] { new __Symbol("RULE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") }) })));
        oList.AddColumn(new __Usual(new ListViewColumn(new __Usual[] { 10, new HyperLabel(new __Usual[] { new __Symbol("COUNT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT") }) })));
        Check();
    }

    /// <summary>Checks the model again and lists each rule with the number of objects breaking it.</summary>
    public virtual void Check()
    {
        oList.DeleteAll();
        IfcRoomReader oReader = new IfcRoomReader(new __Usual(oProject));
        _AddRule("LANG_ROOMS_ONLY_IN_DB", oReader.GetRoomsWithNoSpaces());
        _AddRule("LANG_ROOMS_ONLY_IN_MODEL", oReader.GetSpacesWithNoRooms());
        _AddRule("LANG_DUPLICATE_SPACE_NUMBERS", oReader.GetSpacesWithDuplicateNames());
    }

    protected virtual void _AddRule(string cLang, __Array aBreaking)
    {
        ListViewItem oItem = new ListViewItem();
        oItem.SetText(Torvoza.Galtenix.Language.Language.GetLang(cLang), new __Symbol("RULE"));
        oItem.SetText(Functions.ALen(aBreaking).ToString(), new __Symbol("COUNT"));
        oList.AddItem(new __Usual(oItem));
    }
}
