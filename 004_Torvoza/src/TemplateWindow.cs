/*
 * Serves as the abstract base for template editor windows split into two panes. Pane 1, 320 wide,
 * holds the template selector that subclasses assign to oListWindow; pane 2 holds the subclass's
 * editor. Edit lets the user rename the selected template's code and name and saves it. A
 * NOTECHANGED notification refreshes the selected list rows. Article menu requests go to the
 * owner. ChangeRoom, Print and OpenDependentRooms do nothing here and are meant to be overridden.
 */
using System.Windows;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

public abstract class TemplateWindow : FixedSplitWindow
{
    protected TemplateSelectorWindow oListWindow;
    protected Torvoza.Galtenix.Classes.Project oProject;

    /// <summary>The template list goes in pane 1, the kind's editor in pane 2 (the kinds make both).</summary>
    public TemplateWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
    {
        // Stored for subclasses, which pass it to the panes they create.
        this.oProject = oProject;
        this.Layout = new Dimension(new __Usual[] { 2, 1 });
        // Sets pane 1 to width 320; height is given as 0.
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 320, 0 }), 1 });
    }

    [ClipperCallingConvention(new string[] { "oArticle", "oWin" })]
    public virtual __Usual ArticleMenuOpenArticle(params __Usual[] a)
    {
        __Usual RetVal;
        __Usual oArticle = default(__Usual);
        __Usual oWin = default(__Usual);
        switch (a == null ? 0 : a.Length)
        {
            case 0:
                break;
            case 1:
                oArticle = a[0];
                break;
            default:
            case 2:
                oArticle = a[0];
                oWin = a[1];
                break;
        }
        // The arguments are passed on unchanged, NIL included, through a late-bound send, so the
        // owner must have a method of this name.
        Functions.__InternalSend(this.Owner, "ArticleMenuOpenArticle", oArticle, oWin);
        RetVal = __Usual._NIL;
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { "sEvent" })]
    public virtual void Notify(params __Usual[] a)
    {
        __Usual sEvent = default(__Usual);
        switch (a == null ? 0 : a.Length)
        {
            case 0:
                break;
            default:
            case 1:
                sEvent = a[0];
                break;
        }
        // Any other event is ignored. The null check is needed because NoteChanged uses
        // oListWindow, which subclasses assign only in their constructors.
        if (sEvent == (__Usual)new __Symbol("NOTECHANGED") && this.oListWindow != null)
        {
            this.NoteChanged();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenDependentRooms(params __Usual[] nil)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual Print(params __Usual[] nil)
    {
        __Usual RetVal;
        RetVal = __Usual._NIL;
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Edit(params __Usual[] nil)
    {
        // With no selection nothing happens.
        global::Torvoza.Galtenix.Classes.StandardRoom oSelectedTemplateRoom = (global::Torvoza.Galtenix.Classes.StandardRoom)this.oListWindow.GetSelectedDBRecord();
        if (!Functions.Empty(oSelectedTemplateRoom))
        {
            // The dialog opens with two character fields, code and name, prefilled with the
            // template's current values.
            DynamicGUIDialog oEditTemplateDialog = new DynamicGUIDialog(this, 1, Language.Language.GetLang("LANG_EDIT"),
                                                            new __Array(new __Usual[] { Language.Language.GetLang("LANG_CODE"), Language.Language.GetLang("LANG_NAME") }),
                                                            new __Array(new __Usual[] { "C", "C" }), new __Array(new __Usual[] { oSelectedTemplateRoom.RoomFunctionNumber, oSelectedTemplateRoom.Name }),
                                                            true, __Usual._NIL, new __Array(new __Usual[] { 30, 200 }));
            oEditTemplateDialog.Show();
            if (oEditTemplateDialog.Result == 1)
            {
                var oValues = oEditTemplateDialog.Values;
                // The new values go onto the object first; the list row is redrawn only when Save
                // returns true.
                oSelectedTemplateRoom.RoomFunctionNumber = (string)oValues.__GetElement(0);
                oSelectedTemplateRoom.Name = (string)oValues.__GetElement(1);

                if (oSelectedTemplateRoom.Save() == true)
                    this.oListWindow._UpdateItem(oSelectedTemplateRoom, new __Symbol("UPDATE"));
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void NoteChanged(params __Usual[] nil)
    {
        // Redraws the selected rows so they show changed data.
        this.oListWindow.UpdateSelectedItems();
        return;
    }

    [ClipperCallingConvention(new string[] { "oItem" })]
    public virtual __Usual ChangeRoom(params __Usual[] a)
    {
        __Usual RetVal;
        RetVal = __Usual._NIL;
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual EndWindowParent(params __Usual[] nil)
    {
        // Closes this window when called from a child pane.
        this.EndWindow();
        return __Usual._NIL;
    }
}
