/*
 * Shows the article occurrences of one room in a list on a tab page, with a context menu that
 * opens the article or the equipment list of the selected row. DrawControls must run first: it
 * creates the list window once, rebuilds its columns, icons and menu on each call, and sets
 * lControlsDrawn. Load then hands the form's item to LoadFromItem, which stores the room and fills
 * the list with occurrences queried for the current columns. Notify repeats that load when the
 * column settings change, and subclasses can add columns through AddSpecialColumn.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Functions = VulcanRTFuncs.Functions;

public class AbstractRoomEquipmentInRFPListWindow : TabDialogPage
{
    /// <summary>
    /// Created lazily by DrawControls; LoadFromItem returns false while it is empty, and the menu
    /// handlers read the selection from it, so they rely on DrawControls having run.
    /// </summary>
    protected DBRecordListWindow2 oListWindow;
    protected Project oProject;
    /// <summary>
    /// Room whose occurrences are listed; LoadFromItem stores it even when it then returns false,
    /// and OpenEquipmentList passes it on.
    /// </summary>
    protected AbstractRoom oRoom;

    public AbstractRoomEquipmentInRFPListWindow(__Usual oOwner, __Usual oProject) : base(oOwner)
    {
        this.oProject = (Project)__Usual.ToObject(oProject);
    }

    /// <summary>
    /// Empty hook that DrawControls calls after the comment column and before the icons are set up,
    /// so columns added by an override come last.
    /// </summary>
    [ClipperCallingConvention()]
    public virtual void AddSpecialColumn(params __Usual[] a)
    {
    } // AddSpecialColumn

    public virtual __Usual DoGetListItemDesc(ArticleOccurrence oAO, string cDefaultName)
    {
        return (new __Usual(new RoomArticleOccurrenceListItemDesc(oAO)));
    } // DoGetListItemDesc

    [ClipperCallingConvention()]
    public virtual void ArticleMenuOpenArticle(params __Usual[] a)
    {
        AbstractRoomArticleOccurrence oRAO;
        ArticleManager oAM = (ArticleManager)oProject.ArticleManager;
        oRAO = (AbstractRoomArticleOccurrence)oListWindow.GetSelectedDBRecord();
        // With no selected row nothing happens.
        if (!Functions.Empty(new __Usual(oRAO)))
        {
            // A RoomArticleOccurrence is opened through its occurrence; any other selected
            // occurrence is opened through its Article, with the list window as owner in both
            // cases.
            if (Functions.IsInstanceOfUsual(new __Usual(oRAO), "ROOMARTICLEOCCURRENCE"))
            {
                oAM.OpenArticleFromOccurrence((RoomArticleOccurrence)oRAO, (ListWindowCommon)oListWindow);
            }
            else
            {
                oAM.OpenArticle(((ArticleOccurrence)oRAO).Article, (ListWindowCommon)oListWindow);
            }
        }
    } // ArticleMenuOpenArticle

    [ClipperCallingConvention()]
    public override void DrawControls(params __Usual[] a)
    {
        base.DrawControls();
        // The list window is built only on the first call; later calls reuse it and drop all its
        // columns before adding them again, so repeated calls do not duplicate columns.
        if (Functions.Empty((__Usual)oListWindow))
        {
            oListWindow = new OccurrenceListWindow(this, new __Usual(oProject));
        }
        oListWindow.ClearColumns();
        ((ListWindowCommon)oListWindow).DeleteAllColumns();
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // The saved column layout is keyed by the runtime class name, so each subclass keeps its
        // own saved columns.
        oProperties.cUniqueSavedListColumnsKey = Functions.Symbol2String((__Symbol)Functions.ClassName((object)this));
        oListWindow.SetProperties(oProperties);
        // The context menu attached next carries the item ids 1069 and 1387 that DoMenuInit
        // enables or disables for the current selection.
        oListWindow.OwnerAlignment = (__Usual)(10);
        ((ListWindowCommon)oListWindow).ListView.ContextMenu = new ContextMenu((__Usual)(new __Array(new __Usual[] { (__Usual)(1069), (__Usual)(1387), (__Usual)(1320) })), new __Usual(oProject), (__Usual)3, (__Usual)3);
        // These two symbol lists are only passed to DbRecordColumnsVAR below.
        __Array aXTRASORTKEYCOLUMNFIRST = new __Array(new __Usual[] { new __Symbol("ARTICLENUMBER"), new __Symbol("NAME") });
        __Array aXTRASORTKEYCOLUMNLAST = new __Array(new __Usual[] { new __Symbol("RESPONSIBILITY"), new __Symbol("BUDGETGROUP"), new __Symbol("BIPTEXT") });
        ArticleManager oAM = (ArticleManager)oProject.ArticleManager;
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", (__Symbol)"ARTICLENUMBER", 12, "C", 1);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", (__Symbol)"NAME", 18, "C", 3);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_EQUIPMENT_LIST") + ":", (__Symbol)"EQUIPMENTLISTNAME", 15, "C", 1);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", (__Symbol)"QUANTITY", 5, "I", 3);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_PRIORITY") + ":", (__Symbol)"PRIORITY", 6, "C", 3);
        __Array res1 = oAM.DbRecordColumnsVAR(aXTRASORTKEYCOLUMNFIRST, aXTRASORTKEYCOLUMNLAST);
        // Each column from the article manager becomes a method column that calls
        // GETARTICLEATTRIBUTE with the column's NameSym as argument, keeping its name, width, type
        // and include option; these columns sit between priority and owner.
        for (int i = 0; i < (int)Functions.ALen(res1); i++)
        {
            DBRecordListColumn oCF = (DBRecordListColumn)__Usual.ToObject(res1.__GetElement(i));
            oListWindow.AddMethodColumn(oCF.Name, (__Symbol)"GETARTICLEATTRIBUTE", (__Usual)oCF.NameSym, oCF.Width, oCF.Type, oCF.IncludeOption);
        } // i
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_OWNER"), (__Symbol)"OWNER", 6, "C", 4);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_STATUS") + ":", (__Symbol)"STATUS", 15, "C", 3);
        oListWindow.AddSimpleColumn(Language.GetLang("LANG_COMMENT") + ":", (__Symbol)"COMMENT", 15, "C", 3);
        AddSpecialColumn();
        // Thirteen icons are added in order, so list positions 0 to 12 are the indexes
        // GetImageIndex can point to: 0 is the note icon, 3 the agreement icon, and 9 and 10 both
        // show the package icon.
        ImageList oIL = new ImageList(new __Usual[] { 13, new Dimension(new __Usual[] { 16, 16 }), __Usual._NIL, 33 });
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_NOTE() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_TENDER() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_OFFER() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_AGREEMENT() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_ORDER() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_ADDORDER() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_WARNING_OVERLAY() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_blank() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_Y() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_PACKAGE() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_PACKAGE() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_PACKAGE_ERROR() }));
        oIL.Add(new Icon(new __Usual[] { new Resource_IDT_PACKAGE_OK() }));
        ((ListWindowCommon)oListWindow).ListView.SmallImageList = (__Usual)oIL;
        // The view is built only after columns and icons are set; lControlsDrawn then lets Load
        // fill the list.
        oListWindow.BuildListView();
        oListWindow.Show();
        lControlsDrawn = true;
    } // DrawControls

    [ClipperCallingConvention(new string[] { "oMenu" })]
    public virtual __Usual DoMenuInit(params __Usual[] a)
    {
        __Usual oMenu = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oMenu = a[0];
        }
        // With no selection both ids are disabled; otherwise 1387 follows whether the row has a
        // ListType, which OpenEquipmentList needs, and 1069 whether it has an Article.
        ArticleOccurrence oAO = (ArticleOccurrence)oListWindow.GetSelectedDBRecord();
        if (Functions.Empty(new __Usual(oAO)))
        {
            Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)(1387) });
            Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)(1069) });
            return __Usual._NIL;
        }
        else
        {
            if (Functions.Empty(new __Usual(oAO.ListType)))
            {
                Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)(1387) });
            }
            else
            {
                Functions.__InternalSend(oMenu, "EnableItem", new __Usual[] { (__Usual)(1387) });
            }
            if (Functions.Empty(new __Usual(oAO.Article)))
            {
                Functions.__InternalSend(oMenu, "DisableItem", new __Usual[] { (__Usual)(1069) });
            }
            else
            {
                Functions.__InternalSend(oMenu, "EnableItem", new __Usual[] { (__Usual)(1069) });
            }
        }
        return __Usual._NIL;
    } // DoMenuInit

    [ClipperCallingConvention()]
    public virtual void EditOccurrence(params __Usual[] a)
    {
        // Editing a row does the same as opening its article.
        this.ArticleMenuOpenArticle();
    } // EditOccurrence

    public virtual int GetImageIndex(DBRecord oItem)
    {
        // For IfcRoomArticleOccurrence rows the index compares the ordered Quantity with NoDrawn.
        if (Functions.IsInstanceOfUsual(new __Usual(oItem), "IFCROOMARTICLEOCCURRENCE"))
        {
            IfcRoomArticleOccurrence oIFCAO = (IfcRoomArticleOccurrence)oItem;
            // With a positive drawn count, Quantity 0 gives 2, a mismatch gives 1 and a match
            // gives 3; for example Quantity 4 with NoDrawn 2 gives 1.
            if (oIFCAO.NoDrawn > 0)
            {
                if (oIFCAO.Quantity == 0)
                {
                    return 2;
                }
                else if (oIFCAO.Quantity != oIFCAO.NoDrawn)
                {
                    return 1;
                }
                else if (oIFCAO.Quantity == oIFCAO.NoDrawn)
                {
                    return 3;
                }
            } // IfcNoDrawn?
            // With nothing drawn, rows not meant to be drawn get 99, past the 13 icons; other rows
            // compare again, so Quantity 0 with NoDrawn 0 gives 3 and Quantity 5 gives 1.
            if (!oIFCAO.ArticleToBeDrawn)
            {
                return 99;
            }
            if (oIFCAO.Quantity != oIFCAO.NoDrawn)
            {
                return 1;
            }
            if (oIFCAO.Quantity == oIFCAO.NoDrawn)
            {
                return 3;
            }
        }
        else
        {
            // Other rows are cast to AbstractRoomArticleOccurrence: a StatusIconIndex of 2 or more
            // is returned as is, otherwise a non-empty comment gives 0 and everything else 99.
            AbstractRoomArticleOccurrence arao = (AbstractRoomArticleOccurrence)oItem;
            if (arao.StatusIconIndex >= 2)
            {
                return arao.StatusIconIndex;
            }
            if (!Functions.Empty((__Usual)arao.Comment))
            {
                return 0;
            }
        }
        return 99;
    } // GetImageIndex

    [ClipperCallingConvention()]
    public virtual void OpenEquipmentList(params __Usual[] a)
    {
        ArticleOccurrence oAO;
        oAO = (ArticleOccurrence)oListWindow.GetSelectedDBRecord();
        // Returns silently when nothing is selected or the row has no ListType.
        if (Functions.Empty(new __Usual(oAO)) || Functions.Empty(new __Usual(oAO.ListType)))
        {
            return;
        }
        RoomManager oRM = (RoomManager)oProject.RoomManager;
        // Uses the room from the last LoadFromItem call and passes no owner list window.
        oRM.OpenRoomArticleQuantityWindow(oRoom, (ListWindowCommon)null, oAO.ListType, false);
    } // OpenEquipmentList

    public virtual bool LoadFromItem(AbstractRoom oRoom, bool lForceReload)
    {
        this.oRoom = oRoom;
        if (Functions.Empty((__Usual)oListWindow) || Functions.Empty(new __Usual(this.oRoom)))
        {
            return false;
        }
        // The query parts are derived from the current columns, so a reload after a column change
        // also fetches the data those columns need.
        FieldQueryParts oQParts = AbstractDynamicDBRecordColumnByMethod.CreateDynDataQueryParts(oListWindow.Columns);
        oListWindow.Items = oRoom.GetArticleOccurrences(true, oQParts, (EquipmentListType)null);
        return true;
    } // LoadFromItem

    [ClipperCallingConvention(new string[] { "sEvent", "uValue" })]
    public override __Usual Notify(params __Usual[] a)
    {
        __Usual sEvent = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            sEvent = a[0];
            if (a.Length > 1)
            {
                __Usual uValue = a[1];
            }
        }
        // A change of column settings reloads the room, so the new columns get their data.
        if (sEvent == (__Usual)(new __Symbol("COLUMNSETTINGSCHANGED")))
        {
            this.LoadFromItem(oRoom, true);
        }
        return __Usual._NIL;
    } // Notify

    public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
    {
        // The base load always runs unforced; true is returned even when the list is not filled,
        // such as before DrawControls or without an item.
        base.Load(oFieldDataManager, false);
        if (!lControlsDrawn || Functions.Empty(new __Usual(oFieldDataManager)) || Functions.Empty(new __Usual(oFieldDataManager.Item)))
        {
            return true;
        }
        // The form's item is cast to AbstractRoom.
        LoadFromItem((AbstractRoom)oFieldDataManager.Item, true);
        return true;
    } // Load
}
