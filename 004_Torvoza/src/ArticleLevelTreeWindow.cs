/*
 * Gives a tree of article levels on top of the generic level tree. It adds context-menu entries
 * that depend on the selected node and on the IFC display flag, and it can move articles into a
 * level, export or sync a level with IFC, and edit a level's view filter. It can also add a branch
 * of IFC type objects read from an EDM query. Clicks on that branch go to the owner as
 * IFCLEVELCHANGED instead of to the base handler. Two helper classes follow: one edits and saves
 * an article's note, and one offers to rename an article after its NS3420 data is saved.
 */
using Torvoza.Galtenix.Library;
public class ArticleLevelTreeWindow : AbstractLevelItemTreeWindow
{
    /// <summary>
    /// Assigned through the write-only ViewWindow property. While it is empty, TreeViewFocusChanged
    /// forwards nothing.
    /// </summary>
    protected Torvoza.Galtenix.GUI.AbstractViewWindow oViewWindow;

    /// <summary>
    /// Maps the positional Clipper arguments to oOwner and oProject and hands all of them unchanged
    /// to the base constructor.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ArticleLevelTreeWindow(params Vulcan.__Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// The base items are built first. The extra items are appended only when the Menu ivar of the
    /// first argument is a DYNAMICMENU; otherwise the menu holds only the base items. The method
    /// always returns NIL.
    /// </summary>
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oME = default(Vulcan.__Usual);
        // With no arguments, oME stays NIL and NIL is what the base receives.
        if (args != null && args.Length > 0)
        {
            oME = args[0];
        }
        base.MenuInit(new Vulcan.__Usual[] { oME });
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"), "DYNAMICMENU"))
        {
            DynamicMenu oMenu = (DynamicMenu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));
            // The selection is read once and reused by both ARTICLELEVEL checks below.
            Torvoza.Galtenix.Classes.LevelItem oLevelItem = this.GetSelectedLevelItem();
            ((_Menu)oMenu).AppendItem(-1);
            ((_Menu)oMenu).AppendItem(1210);
            ((Vulcan.VO.Menu)oMenu).EnableItem(1210);

            // Items 1310 and (with IFC levels shown) 1306 are added only when an article level
            // node is selected, not for the root or IFC nodes.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLevelItem), "ARTICLELEVEL"))
            {
                ((_Menu)oMenu).AppendItem(1310);
                ((Vulcan.VO.Menu)oMenu).EnableItem(1310);
                if (lShowIfcLevels)
                {
                    ((_Menu)oMenu).AppendItem(1306);
                    ((Vulcan.VO.Menu)oMenu).EnableItem(1306);
                }
            }

            // Item 1351 is added and item 1210 is checked only while lShowIfcLevels is set, so the
            // check mark follows that flag as it stands when the menu is built.
            if (lShowIfcLevels)
            {
                ((_Menu)oMenu).AppendItem(1351);
                ((Vulcan.VO.Menu)oMenu).EnableItem(1351);
                ((Vulcan.VO.Menu)oMenu).CheckItem(1210);
            }

            // The command symbol SETVIEWFILTER matches the SetViewFilter method of this class.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLevelItem), "ARTICLELEVEL"))
            {
                ((_Menu)oMenu).Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER"), new Vulcan.__Symbol("SETVIEWFILTER"), 1, true, 1);
            }
        }
        return Vulcan.__Usual._NIL;
    }

    /// <summary>A new article level (AddLevel) gets its number and name in the properties dialog and is saved there.</summary>
    protected override bool _CompleteNewLevel(Torvoza.Galtenix.Classes.LevelItem oChild)
    {
        // Non-article children return false without opening the dialog; for article levels the
        // result is whatever Properties returns when called with true.
        return oChild is Torvoza.Galtenix.Classes.ArticleLevel && this.Properties(oChild, true);
    }

    public virtual void AssignTenderGroup(params Vulcan.__Usual[] args)
    {
        Torvoza.Galtenix.Classes.ArticleManager oArtMan = (Torvoza.Galtenix.Classes.ArticleManager)oProject.ArticleManager;
        int iLevelID = this.GetSelectedLevelID();

        // An ID of 0 skips the assignment without any message.
        if (iLevelID != 0)
        {
            oArtMan.AssignTenderGroupToArticleLevel(iLevelID);
        }
    }

    public override void DeleteLevel(params Vulcan.__Usual[] args)
    {
        // Only the value 1 allows deletion; any other rights value turns the call into a silent
        // no-op.
        if (oProject.User.EquipmentRights == 1)
        {
            base.DeleteLevel();
        }

    }

    /// <summary>
    /// Returns true only when the target is an article level with a positive ID and the user
    /// confirms. It is then true even if no article actually moved, and false in every other case.
    /// </summary>
    public virtual bool DoMove(Vulcan.__Array aObjects,Torvoza.Galtenix.Classes.LevelItem oToLevelItem)
    {
        bool functionResult = false;
        Torvoza.Galtenix.Classes.ArticleManager oArtMan = (Torvoza.Galtenix.Classes.ArticleManager)oProject.ArticleManager;
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oToLevelItem), "ARTICLELEVEL"))
        {
            int iLevelID = ((Torvoza.Galtenix.Classes.DBRecord)oToLevelItem).ID;
            if (iLevelID > 0)
            {
                if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE_ARTICLE") ,Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_MOVE_ARTICLE"), this))
                {
                    // The loop counts 1..ALen and reads the zero-based __GetElement(i - 1). For
                    // three elements it reads indexes 0, 1 and 2; for an empty array the loop is
                    // skipped and the result is still true.
                    uint i = 1;
                    uint upb = VulcanRTFuncs.Functions.ALen(aObjects);

                    while (i <= upb)
                    {
                        // Elements that are not ARTICLE objects are skipped.
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects.__GetElement((int)i - 1),"ARTICLE"))
                        {
                            Torvoza.Galtenix.Classes.Article oArt = (Torvoza.Galtenix.Classes.Article)Vulcan.__Usual.ToObject(aObjects.__GetElement((int)i - 1));
                            // An article whose function level already equals the target gets no
                            // MoveArticle call.
                            if (oArt.ArticleFuncLevel != iLevelID)
                            {
                                oArtMan.MoveArticle(((Torvoza.Galtenix.Classes.DBRecord)oArt).ID ,iLevelID);
                            }

                        }

                        i++;
                    }

                    functionResult = true;
                }

            }

        }


        return functionResult;
    }

    public override void HideIFCLevels(params Vulcan.__Usual[] args)
    {
        // The symbol must match the one ShowIFCLevels uses for the branch root, or the node stays
        // in the tree.
        oTreeView.DeleteItem(new Vulcan.__Symbol("IFC_ARTICLES_IN_IFC_ALL"));

        base.HideIFCLevels();
    }

    public virtual void IfcExport(params Vulcan.__Usual[] args)
    {
        Torvoza.Galtenix.Classes.LevelItem oLevelItem = this.GetSelectedLevelItem();
        // Nothing happens unless an article level is selected.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLevelItem),"ARTICLELEVEL"))
        {
            Torvoza.Galtenix.Classes.ArticleLevel oLevel = (Torvoza.Galtenix.Classes.ArticleLevel)oLevelItem;

            Vulcan.VO.SaveAsDialog oDlg = new Vulcan.VO.SaveAsDialog((Vulcan.__Usual)this,"");
            ((Vulcan.VO.StandardFileDialog)oDlg).DefExt = "IFC";
            Vulcan.VO.SaveAsDialog oDialog = oDlg;

            // The first array holds the patterns, the second the descriptions, and the last
            // element is 1.
            Vulcan.__Usual[] aWildcards = new Vulcan.__Usual[]{(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{"*.ifc","*.XML;*.IFCXML"}), (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{"IFC STEP P21" ,"IFC XML" ,"IFC XML"}),1};
            ((Vulcan.VO.StandardFileDialog)oDialog).SetFilter(aWildcards);
            // Cancelling the dialog exports nothing.
            if ((bool)((Vulcan.VO.StandardFileDialog)oDlg).Show())
            {
                // The window pointer is set to pointer 5 before the export and to pointer 6 after
                // ExportLevel returns.
                this.Pointer = (Vulcan.__Usual)new Vulcan.VO.Pointer(5);
                Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleWriter oArtWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleWriter(oProject);
                string sFileName = (string)((Vulcan.VO.StandardFileDialog)oDlg).FileName;
                int iFIlterIndex = (int)((Vulcan.VO.StandardFileDialog)oDlg).FilterIndex;
                // The third argument is true for any filter index other than 1. Picking the second
                // filter (index 2) passes true, while "*.ifc" (index 1) passes false.
                oArtWriter.ExportLevel(oLevel ,sFileName ,iFIlterIndex != 1);
                this.Pointer = (Vulcan.__Usual)new Vulcan.VO.Pointer(6);
            }

        }
    }

    public virtual void PrintReport()
    {
        JrxmlReportManager oReportManager = (JrxmlReportManager)oProject.ReportManager;

        // Runs report 9 through the report dialog; the tree selection plays no part.
        oReportManager.RunReportShowDialog(9);
    }

    public virtual void IfcSync(params Vulcan.__Usual[] args)
    {
        Torvoza.Galtenix.Classes.LevelItem oLevelItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oLevelItem),"ARTICLELEVEL"))
        {
            Torvoza.Galtenix.Classes.ArticleLevel oLevel = (Torvoza.Galtenix.Classes.ArticleLevel)oLevelItem;

            Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleWriter oArtWriter = new Torvoza.Galtenix.ProjectLibrary.IFC.IfcArticleWriter(oProject);
            oArtWriter.IfcSyncLevel(oLevel);
            // After the sync, the owner gets the level, NIL and the selected item, but only if it
            // has a LEVELITEMCHANGED method.
            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner),"LEVELITEMCHANGED"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner ,new Vulcan.__Symbol("LEVELITEMCHANGED") ,new Vulcan.__Usual(oLevel) ,Vulcan.__Usual._NIL ,(Vulcan.__Usual)this.GetSelectedItem());
            }

        }
    }

    public override void RenameLevel(params Vulcan.__Usual[] args)
    {
        // The base rename runs only after the user confirms in the box.
        if (Library.Functions.OkCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_RENAME_LEVEL"),Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_RENAME_ARTICLE_LEVEL"), this))
        {
            base.RenameLevel();
            // The owner is then sent the selected level ID so it can follow the renamed level.
            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner),"LEVELSELECTIONCHANGED"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner ,new Vulcan.__Symbol("LEVELSELECTIONCHANGED") ,this.GetSelectedLevelID());
            }

        }

    }

    public virtual void SetViewFilter(params Vulcan.__Usual[] args)
    {
        DynamicGUIDrawer oDrw;
        DynamicDrawerDBRecordDialog oDlg;
        GUIElementDBItemContainer oDI;
        GUIElementComboBox oViewCB;
        // Starts with an empty string, so the combo's first choice is blank. The list ["A","B"]
        // gives the choices {"", "A", "B"} in list order.
        Vulcan.__Array ViewTypes = new Vulcan.__Array(new Vulcan.__Usual[]{""});
        Torvoza.Galtenix.Classes.ArticleManager oManager = (Torvoza.Galtenix.Classes.ArticleManager)oProject.ArticleManager;

        System.Collections.Generic.List<string> oList = oManager.ArticleViewFilterManager.GetAllViewTypes();
        // A null or empty list of view types means no dialog is shown.
        if (oList != null)
        {
            if (oList.Count > 0)
            {
                int i = 0;

                while (i <= oList.Count - 1)
                {
                    VulcanRTFuncs.Functions.AAdd(ViewTypes,oList[i]);

                    i = i + 1;
                }

                oDrw = new DynamicGUIDrawer();
                oDI = new GUIElementDBItemContainer();
                oViewCB = new GUIElementComboBox((Vulcan.__Usual)ViewTypes);
                Vulcan.__Usual[] aEntry = new Vulcan.__Usual[2];
                aEntry[0] = Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER");
                // Binds the combo's TEXTVALUE to the VIEWTYPE field of the record given to the
                // dialog, which is the selected level item.
                aEntry[1] = oDI.bind(new Vulcan.__Usual(oViewCB), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("VIEWTYPE"));
                oDrw.Add(aEntry);
                oDlg = new DynamicDrawerDBRecordDialog((Vulcan.__Usual)this ,new Vulcan.__Usual(oDrw) ,new Vulcan.__Usual(oDI) ,new Vulcan.__Usual(this.GetSelectedLevelItem()) ,Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER"));
                // Listeners are notified only when Show(3) returns 1; any other result leaves them
                // un-notified.
                if (oDlg.Show(3) == (Vulcan.__Usual)1)
                {
                    oManager.ArticleViewFilterManager.NotifyViewFilterSet();
                }

            }

        }

    }

    public override void ShowIFCLevels(params Vulcan.__Usual[] args)
    {

        // Returns without changes when the project has no EDM connection or the branch is already
        // shown, which keeps a second root node from being added.
        if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oProject.EDM)) || lShowIfcLevels)
        {
            return ;
        }

        Vulcan.VO.TreeViewItem oTI = new Vulcan.VO.TreeViewItem(new Vulcan.__Symbol("IFC_ARTICLES_IN_IFC_ALL"),Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLES_IN_BIM"));
        oTI.Bold = true;
        oTreeView.AddItem(new Vulcan.__Symbol("ROOT"),(Vulcan.__Usual)oTI);

        Torvoza.Galtenix.Library.EDMIConnection oEDM = oProject.EDM;
        Torvoza.Galtenix.Library.IfcConfiguration oIfcConfiguration = oEDM.Configuration;
        // The query parameter is IfcTypeProduct when the configuration has a non-empty BIMID
        // attribute for IfcElementType, and IfcElement otherwise.
        string sType = (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oIfcConfiguration.GetAttribute("IfcElementType","BIMID"))) ? "IfcTypeProduct" : "IfcElement");

        edmiNET.edmiCOM.QueryResult oDbRecs = oEDM.ExecuteQuerySimple("galtenix" ,"GetTypeObjects" ,new Vulcan.__Array(new Vulcan.__Usual[]{sType}), false);
        // On a failed query or zero rows, the root node already added stays empty and
        // base.ShowIFCLevels is not called.
        if ((!oEDM.Success()) || (((edmiNET.edmiTable)oDbRecs).NumberOfRows == 0))
        {
            return ;
        }
        uint i = 0;
        // The zero-row return above keeps this unsigned subtraction from wrapping.
        uint upb = (uint)(((edmiNET.edmiTable)oDbRecs).NumberOfRows - 1);

        while (i <= upb)
        {
            // Rows with an empty first column are skipped.
            if (!VulcanRTFuncs.Functions.Empty(((edmiNET.edmiTable)oDbRecs).CellText(i ,0L)))
            {
                // Column 0 becomes both the node symbol and the label start, and the trimmed
                // column 1 is appended in brackets. The row ("X1", " Wall ") gives the label "X1
                // (Wall)".
                oTI = new Vulcan.VO.TreeViewItem(VulcanRTFuncs.Functions.String2Symbol(((edmiNET.edmiTable)oDbRecs).CellText(i ,0L)),((edmiNET.edmiTable)oDbRecs).CellText(i ,0L) + " (" + VulcanRTFuncs.Functions.AllTrim(((edmiNET.edmiTable)oDbRecs).CellText(i ,1L)) + ")");
                // The node value is a string, not a LEVELITEM, which is how
                // TreeViewSelectionChanged tells these nodes apart.
                oTI.Value = ((edmiNET.edmiTable)oDbRecs).CellText(i ,0L);
                oTreeView.AddItem(new Vulcan.__Symbol("IFC_ARTICLES_IN_IFC_ALL") ,(Vulcan.__Usual)oTI);
            }

            i++;
        }

        oTreeView.Expand(new Vulcan.__Symbol("IFC_ARTICLES_IN_IFC_ALL"));
        base.ShowIFCLevels();
    }

    public virtual Vulcan.__Usual TreeViewFocusChanged(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oFocusChangeEvent = default(Vulcan.__Usual);
        // The focus event is expected as the second argument; with fewer arguments nothing is
        // forwarded.
        if (args != null && args.Length > 1)
        {
            oFocusChangeEvent = args[1];
        }

        if (!VulcanRTFuncs.Functions.Empty(oFocusChangeEvent) && !VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oViewWindow)))
        {
            // Only gaining focus is passed to the view window; losing focus is ignored.
            if ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFocusChangeEvent),"GotFocus"))
            {
                oViewWindow.TreeWindowGotFocus();
            }

        }

        return Vulcan.__Usual._NIL;
    }

    public override Vulcan.__Usual TreeViewSelectionChanged(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oTreeViewSelectionEvent = default(Vulcan.__Usual);
        if (args != null && args.Length > 0)
        {
            oTreeViewSelectionEvent = args[0];
        }

        // Reads the newly selected item from the event's NewTreeViewItem ivar.
        Vulcan.VO.TreeViewItem oTI = (Vulcan.VO.TreeViewItem)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTreeViewSelectionEvent),"NewTreeViewItem"));
        // Nodes whose value is not a LEVELITEM, such as the IFC branch and its entries, go to the
        // owner as a name symbol and a string value, and the base handler never sees them.
        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oTI.Value, "LEVELITEM"))
        {
            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner),"IFCLEVELCHANGED"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner ,new Vulcan.__Symbol("IFCLEVELCHANGED") ,oTI.NameSym ,VulcanRTFuncs.Functions.AsString(oTI.Value));
            }

            return Vulcan.__Usual._NIL;
        }

        return base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
    }

    /// <summary>
    /// There is no getter; the value is read only through the oViewWindow field.
    /// </summary>
    public virtual Torvoza.Galtenix.GUI.AbstractViewWindow ViewWindow
    {
        set
        {
            this.oViewWindow = value;
        }

    }

}
public class ArticleNoteWindow : Torvoza.Galtenix.GUI.YellowLabelWindow
{
    /// <summary>
    /// Set through the Article property; Save writes back into this object.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Article oArticle;
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPoint", "oDimension" })]
    public ArticleNoteWindow(params Vulcan.__Usual[] a) : base(a) { }
    /// <summary>
    /// Setting it also loads the article's note into the edit control, so it has to be set before
    /// Save is used.
    /// </summary>
    public virtual Torvoza.Galtenix.Classes.Article Article
    {
        set
        {
            oArticle = value;
            ((Vulcan.VO.Edit)oMLE).TextValue = value.Note;
        }

    }

    /// <summary>
    /// Returns true after storing the edited note and saving the article. When the edit has not
    /// changed, it returns false and leaves the article untouched.
    /// </summary>
    public override Vulcan.__Usual Save(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual functionResult;
        if (lEditChanged)
        {
            oArticle.Note = (string)((Vulcan.VO.Edit)oMLE).TextValue;
            oArticle.Save();
            functionResult = true;
        }
        else
        {
            functionResult = false;
        }

        return functionResult;
    }

}
public partial class ArticleNS3420TabPage : Torvoza.Galtenix.GUI.NS3420TabPage
{
    /// <summary>
    /// Supplies the current article name and receives the replacement name.
    /// </summary>
    protected Torvoza.Galtenix.GUI.ArticleCoreWindow oArticleWin;

    public override bool Save(params Vulcan.__Usual[] args)
    {
        // Without a manager the page reports success without saving, so it does not block the
        // surrounding save.
        if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oManager)))
        {
            return true;
        }

        if (base.Save())
        {
            // The offer appears only when an NS code is set and its truncated text differs from
            // the current name. The yes/no box shows both names, and the page returns true
            // whatever the answer.
            if ((!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oManager.NSCode)) && !Library.Functions.StrEquals(oManager.TruncText, oArticleWin.GetArticleName()))
            {
                bool answer = Library.Functions.YesNoBox("Benytt som artikkelnavn", "Ønsker du å erstatte navnet på artikkelen:\r\n" + oArticleWin.GetArticleName() + "\r\n" + "med den valgte NS koden:" + "\r\n" + oManager.TruncText, this);
                if (answer)
                {
                    oArticleWin.SetArticleName(oManager.TruncText);
                }
            }
            return true;
        }
        // A failed base save returns false and skips the rename offer.
        return false;

    }


}
