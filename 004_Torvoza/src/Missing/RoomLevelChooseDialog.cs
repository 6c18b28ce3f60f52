using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Chooses a room level of the project (the room tree moves or copies a level below it):
/// the project's function structure as a tree under the top item named after the project
/// (choosable only with lAllowTopItem). (oOwner, oProject, lAllowTopItem, cCaption);
/// SelectedLevels = the chosen level(s), Result 1 after OK.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomLevelChooseDialog : DBItemChooseDialog
{
    protected bool lAllowTopItem;

    public RoomLevelChooseDialog(Window oOwner, Project oProject, bool lAllowTopItem, string cCaption) : base(oOwner, oProject, false)
    {
        this.lAllowTopItem = lAllowTopItem;
        if (!string.IsNullOrEmpty(cCaption))
            this.Caption = cCaption;
        oTreeWindow = new LevelItemTreeWindow(this, new __Usual(oProject));
        oTabControl.AppendTab(new __Symbol("CHOOSE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_LEVELS"), oTreeWindow, 0);
        oTabControl.SelectTab(new __Symbol("CHOOSE"));
        LevelItem oTop = new RoomLevelTopItem(0, oProject.Name, oProject);
        RoomLevelItemSimpleFactory oFactory = new RoomLevelItemSimpleFactory(oProject);
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, new __Array(new __Usual[] { oProject.Number }));
        if (oQuery.Success)
        {
            __Array aLevels = new __Array();
            while (!oQuery.EOF)
            {
                Functions.AAdd(aLevels, oFactory.Create(oQuery, oProject));
                oQuery.Skip(1);
            }
            LevelItem.BuildParentChildRelations(aLevels, oTop);
        }
        oQuery.Close();
        oTreeWindow.AddTopItemWithChilds(oTop);
        oTreeWindow.TreeView.Expand(Functions.String2Symbol(oTop.StrId));
    }

    /// <summary>The chosen levels (AbstractRoomLevel).</summary>
    public virtual __Array SelectedLevels
    {
        get { return ChoosenItems; }
    }

    /// <summary>The selected room level (the top item only when allowed).</summary>
    protected override __Array _SelectedItems()
    {
        __Array aRet = new __Array();
        AbstractRoomLevel oLevel = oTreeWindow.GetSelectedLevelItem() as AbstractRoomLevel;
        if (oLevel != null && (lAllowTopItem || !(oLevel is RoomLevelTopItem)))
            Functions.AAdd(aRet, new __Usual(oLevel));
        return aRet;
    }
}
