/*
 * Builds a room picker with two tabs, a tree browser and a search view. Both views get the same
 * filter condition, project scope flag and parameter array. All three constructors pass to one
 * initializer and fill omitted arguments with an empty condition, false for all projects and null
 * parameters.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;


/// <summary>
/// The RoomChooseDialog FormWindow.
/// </summary>
public class RoomChooseDialog : DBItemChooseDialog
{

    public RoomChooseDialog(Window oOwner, Project oProject, bool lMultiple) : base(oOwner, oProject, lMultiple)  
    {
        RoomChooseDialog_Initialize(oOwner, oProject, lMultiple, "", false, null);

    }

    public RoomChooseDialog(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects) : base(oOwner, oProject, lMultiple)  
    {
        RoomChooseDialog_Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects,null);
   
    }


    public RoomChooseDialog(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, __Array aWhereParams) : base(oOwner, oProject, lMultiple)
    {
        RoomChooseDialog_Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects, aWhereParams);

    }


    private void RoomChooseDialog_Initialize(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, __Array aWhereParams)
    {

        // A caller's condition is wrapped in parentheses before the AND, so an OR inside it cannot
        // bypass the deleted filter. For example, "a=1 or b=2" becomes " (a=1 or b=2) and deleted
        // is false". An empty condition gives only " deleted is false".
        if (!Functions.Empty((__Usual)cWhereCondition))
        {
            cWhereCondition = " (" + cWhereCondition + ") and deleted is false";
        }
        else
        {
            cWhereCondition = " deleted is false";
        }

        // Pointer 5 stays in place while both child windows are created and their tabs are added.
        Pointer = new Vulcan.VO.Pointer(5);
        oTreeWindow = new RoomLevelChooseTreeWindow(this, this.oProject, cWhereCondition, lAllProjects, aWhereParams);
        oTabControl.AppendTab(new __Symbol("CHOOSE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE"), (Window)oTreeWindow, 0);


        // Unlike the tree window, the search window also receives lMultiple.
        oSearchWindow = new RoomSearchWindow(this, this.oProject, cWhereCondition, lAllProjects, aWhereParams, lMultiple);
        oTabControl.AppendTab(new __Symbol("SEARCH"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH") + " (F3)", (Window)oSearchWindow, 0);

        // The last selection wins, so the dialog opens on the tree tab. Swapping these two calls
        // would open it on the search tab.
        oTabControl.SelectTab(new __Symbol("SEARCH"));
        oTabControl.SelectTab(new __Symbol("CHOOSE"));

        /// set mouse-pointer back to normal
        Pointer = new Vulcan.VO.Pointer(6);
    }

}
