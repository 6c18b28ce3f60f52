/*
 * Shows and edits the equipment (article occurrences) that one room holds for one equipment list
 * type, and handles the window's menus, tool bar, list columns and reports. FillDataSavingFirst
 * turns whatever item it is given into a Room and loads it through the base class, which then
 * calls FillData to set the caption, the note window and which menu items are enabled. DoMenuInit
 * runs again for each menu and reads the list window's current selection, so the commands that act
 * on a selected occurrence depend on the selection at that moment. Commands that change data
 * (copying equipment, assigning existing equipment, moving occurrences) write to the database and
 * then reload the room. The note window is saved, and the owner is sent NOTIFY with
 * CURRENTROOMCORECHANGED, whenever a new room is loaded, the window is saved or it is about to
 * close.
 */
using System;
using System.Collections.Generic;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.VO;
using GalteNix;
using Torvoza.Galtenix.WindowsApp;
using Torvoza.Galtenix;
/// <summary>
/// The displayed item, oItem, is always treated as a Room, and oListType chooses which list of the
/// room's equipment is shown; FillDataSavingFirst can change oListType before it loads a room.
/// </summary>
public class RoomArticleQuantityWindow : AbstractRoomArticleQuantityWindow {
    /// <summary>
    /// Created in the constructor. It is used only by ShowInRevit and by DoMenuInit, which enables
    /// item 1385 only when this link is not empty and SingleCadInstanceIsRunning returns true.
    /// </summary>
    protected Torvoza.Galtenix.WCF.IDbToModelWcfClient oRevitLink;
    /// <summary>
    /// Keeps the same condition that makes FillData disable the add and delete items: when the
    /// room's equipment type for this list is 2, or the user's EquipmentRights is above 2, no new
    /// quantity is created.
    /// </summary>
    public override void ArticleQuantityMenuNewQuantity(params __Usual[] a) {
        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)this.oItem;
        if (oRoom.EquipmentTypeFor(this.oListType) == 2 || oProject.User.EquipmentRights > 2) {
            return;
        }
        base.ArticleQuantityMenuNewQuantity();
    }
    /// <summary>
    /// Copies equipment from rooms the user picks into the current room, for the current list type
    /// only.
    /// </summary>
    override public void CopyTo(params __Usual[] a) {
        // With no room loaded there is nothing to copy into, so the method returns before the
        // pointer is changed.
        if (Functions.Empty(this.oItem)) {
            return;
        }

        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)this.oItem;

        // The text "deleted IS FALSE" is the extra SQL condition given to the dialog, so deleted
        // rooms can't be chosen.
        RoomChooseDialog oDialog = new RoomChooseDialog(this, this.oProject, true, "deleted IS FALSE", false);
        oDialog.Show(3);
        // Pointer(5) stays in place from here, and Pointer(6) at the end is reached on every path
        // after this line.
        this.Pointer = new Pointer(5);
        __Array x = oDialog.ChoosenItems;

        // ChoosenItems is read before Result is checked, but it is used only when Result is 1.
        if (oDialog.Result == 1) {
            uint lLen = Functions.ALen(x);

            // When no room was chosen, lLen is 0 and the question is never asked: the loop runs
            // zero times, but the owner still gets ROOMCORECHANGED.
            if (lLen == 0 || Library.Functions.YesNoBox(Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), String.Format(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), oRoom.RoomFunctionNumber), this)) {
                // The loop counts from 1 while __GetElement is zero-based, hence the i - 1; with
                // two rooms chosen, elements 0 and 1 are read.
                for (uint i = 1; i <= lLen; i++) {
                    Torvoza.Galtenix.Classes.Room oCopyFrom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(x.__GetElement((int)i - 1));
                    oRoom.CopyEquipment(oCopyFrom.ID, this.oListType);
                }

                // The owner is sent ROOMCORECHANGED only if it has that method, so owners without
                // it are left alone.
                if (Functions.IsMethod(__Usual.ToObject(this.Owner), "ROOMCORECHANGED")) {
                    Functions.Send(this.Owner, new __Symbol("ROOMCORECHANGED"));
                }
            }
        }

        this.Pointer = new Pointer(6);
    }
    /// <summary>
    /// Links an existing-equipment record to a new occurrence of its article in the current room.
    /// </summary>
    virtual public void AddExistingArticle(params __Usual[] a) {
        // Both the article and the room are passed as null, unlike
        // AssignExistingEquipmentToOccurrence, which passes those of the selected occurrence.
        ExistingEquipmentSelectDialog oDialog = new ExistingEquipmentSelectDialog(
                this,
                this.oProject,
                (object)null,
                (object)null);

        oDialog.Show(3);

        if (oDialog.Result == 1) {

            ExistingArticle ea = oDialog.ExistingArticle;
            // A selection without a record, or with a record that has no article, stops here with
            // a message, because the new occurrence needs that article.
            if (Functions.Empty(ea) || Functions.Empty(ea.Article)) {
                Library.Functions.InformationBox(Language.GetLang("You selection was not valid"), Language.GetLang("LANG_SELECT_EXISTING_EQUIPMENT_ATTACHED_TO_PLANNED_ARTICLE"), this);
                return;
            }

            // The user is asked to confirm only when the record is already assigned to a room; the
            // message gets the old room's function number and then the current room's.
            if (Functions.Empty(ea.Room) == false) {
                if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CHANGE"), Library.Functions.StringMergeArray(
                            Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE"),
                            new __Array(new __Usual[] { ea.Room.RoomFunctionNumber, ((Torvoza.Galtenix.Classes.Room)this.oItem).RoomFunctionNumber })

                            ), this) == false) {
                    return;
                }
            }

            // The new occurrence is built from the record's article, with the current room as its
            // item and the current list type.
            Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)((Torvoza.Galtenix.Classes.Room)this.oItem).CreateOccurrence(ea.Article, this.oItem, this.oListType);

            // Every occurrence made here starts with a quantity of 1.
            oRAO.Quantity = 1;

            // The occurrence joins the list before it is saved, so a failed Save leaves it in the
            // list and skips the assignment and the reload.
            this.oItemsListWindow.Add(oRAO);

            if (oRAO.Save() == false) {
                return;
            }

            // Runs only after oRAO.Save succeeded, so the record is only ever pointed at an
            // occurrence that saved.
            ea.AssignRoom(this.oItem.ID, oRAO.ID);

            if (ea.Save() == false) {
                return;
            }

            // Reloads the room, whose occurrences now include the new one and its link.
            this.FillDataSavingFirst(new __Usual(this.oItem));
        }
    }
    /// <summary>
    /// Attaches a record that the user picks to the occurrence selected in the list, and moves that
    /// record to the occurrence's article and room.
    /// </summary>
    virtual public void AssignExistingEquipmentToOccurrence(params __Usual[] a) {
        if (Functions.Empty(this.oItem)) {
            return;
        }

        // Acts only on the selected row; if nothing is selected, oRAO is empty and the method
        // returns.
        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();

        if (Functions.Empty(oRAO)) {
            return;
        }

        // The dialog gets the occurrence's article and room, where AddExistingArticle passes null
        // for both.
        ExistingEquipmentSelectDialog oDialog = new ExistingEquipmentSelectDialog(
                this,
                this.oProject,
                oRAO.Article,
                oRAO.Room);

        oDialog.Show(3);

        if (oDialog.Result == 1) {

            ExistingArticle ea = oDialog.ExistingArticle;
            if (Functions.Empty(ea)) {
                return;
            }

            // A question is asked only when the record already has an article and its article
            // number differs from the occurrence's; for example, record article number A-2 against
            // occurrence article number A-1 asks, with A-2 shown first.
            if (Functions.Empty(ea.Article) == false && ea.Article.ArticleNumber != oRAO.Article.ArticleNumber) {
                if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CHANGE"), Library.Functions.StringMergeArray(
                            Language.GetLang("LANG_CONFIRM_CHANGE_ROOM_FOR_EXISTING_ARTICLE"),
                            new __Array(new __Usual[] { ea.Article.ArticleNumber, oRAO.Article.ArticleNumber })
                        ), this) == false) {
                    return;
                }
            }
            // In the same way, a record whose room has a different function number from the
            // occurrence's room needs a second confirmation; answering no to either question
            // changes nothing.
            if (Functions.Empty(ea.Room) == false && ea.Room.RoomFunctionNumber != oRAO.Room.RoomFunctionNumber) {
                if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CHANGE"), Library.Functions.StringMergeArray(
                            Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE"),
                            new __Array(new __Usual[] { ea.Room.RoomFunctionNumber, oRAO.Room.RoomFunctionNumber })
                            ), this) == false) {
                    return;
                }
            }

            // Once both checks pass, the record takes the occurrence's article, room ID and
            // occurrence ID, whatever it had before.
            ea.Article = oRAO.Article;
            ea.AssignRoom(oRAO.Room.ID, oRAO.ID);

            // The result of Save is not checked, so the room reloads in either case.
            ea.Save();

            this.FillDataSavingFirst(new __Usual(this.oItem));
        }
    }
    /// <summary>
    /// Copying from another room is done by _CopyFromRoom in the base class.
    /// </summary>
    override public void CopyFrom(params __Usual[] a) {
        this._CopyFromRoom();
    }
    /// <summary>
    /// Registers a new existing-equipment record for the selected occurrence, filled in with that
    /// occurrence's article, room and ID.
    /// </summary>
    virtual public void AssignNewExistingEquipementToOccurrence(params __Usual[] a) {
        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();

        if (Functions.Empty(oRAO)) {
            return;
        }

        // Both room and article are needed to fill the new record, so if either is missing the
        // method only writes a debug message.
        if (Functions.Empty(oRAO.Room) || Functions.Empty(oRAO.Article)) {
            Library.Functions.DebugOutput("ERROR: room or article empty - unable to assign existing quanitty");
            return;
        }
        this.Pointer = new Pointer(5);

        ExistingArticle ea = new ExistingArticle(new __Usual(this.oProject));
        ea.Article = oRAO.Article;
        ea.AssignRoom(oRAO.Room.ID, oRAO.ID);

        // The dialog gets the project's shell window as owner and is given the new record; the
        // pointer is reset before Show.
        ExistingArticleTabWindowWrapper oDialog = new ExistingArticleTabWindowWrapper(this.oProject.ShellWindow, this.oProject, ea, true);
        this.Pointer = new Pointer(6);
        oDialog.Show();

        // The room is reloaded only when the dialog's Result is 1; any other result leaves the
        // list as it was.
        if (oDialog.Result == 1) {
            this.Pointer = new Pointer(5);
            this.FillDataSavingFirst(new __Usual(this.oItem));
            this.Pointer = new Pointer(6);
        }
    }
    /// <summary>
    /// Builds the tool bar and hangs it on the window's menu, so oMenu must exist before this runs
    /// (the constructor keeps that order).
    /// </summary>
    private void DrawToolbar(Torvoza.Galtenix.Classes.Project oProject, _Menu oMenu) {
        _ToolbarWithIcons oToolBar = new _ToolbarWithIcons(oProject, 2);
        // The tool bar is stored in the menu's Toolbar field and read back from there, so
        // this.ToolBar is what the menu holds.
        Functions.IVarPut(__Usual.ToObject(this.Menu), "Toolbar", oToolBar);
        this.ToolBar = Functions.IVarGet(__Usual.ToObject(this.Menu), "Toolbar");

        oToolBar.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
        oToolBar.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
        oToolBar.AppendSeperator();

        oToolBar.AppendItemAID(1262, new Resource_IDT_DISC_BLUE(), oMenu);

        bool bReadOnly = true;

        // bReadOnly stays true only when the user has permission level 1 for every responsibility
        // of the list type; one missing permission sets it false. With no responsibilities at all
        // it stays true.
        foreach (string oResponsibility in this.oListType.Responsibilities) {
            if (this.oProject.User.HasResponsibilityPermission(oResponsibility, 1) == false) {
                bReadOnly = false;
            }
        }

        // The copy button and its drop-down, holding items 1098 and 1213, are added only while
        // bReadOnly is true.
        if (bReadOnly) {
            int iMenuCopy = oToolBar.AppendItemParams(
                    new __Symbol("NA"),
                    Language.GetLang("LANG_COPY") + "...",
                    "",
                    new Resource_IDT_COPY(),
                    2,
                    3,
                    0,
                    oMenu
                    );
            _DropDownToolBar dd = (_DropDownToolBar)oToolBar;
            ContextMenu oDropDown = new ContextMenu(new __Array(new __Usual[0]), oProject, 3, 2);
            oDropDown.AddAIDAndRegister(1098, oMenu);
            oDropDown.AddAIDAndRegister(1213, oMenu);
            dd.EnableButtonDropDown(iMenuCopy, oDropDown, true);
        }

        // The print button is added without a menu here; EnablePrintDropDown further down attaches
        // oMenu and the report list to item 1090.
        oToolBar.AppendItemAID(1090, new Resource_IDT_PRINTER(), (_Menu)null);
        oToolBar.AppendSeperator();

        oToolBar.AppendItemAID(1077, new Resource_IDT_ADD(), oMenu);
        oToolBar.AppendItemAID(1078, new Resource_IDT_X(), oMenu);
        oToolBar.AppendItemAID(1082, new Resource_IDT_LOG(), oMenu);
        oToolBar.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);

        // All four built-in choices use report 7 and differ only in the query text added to it;
        // each one ends with equipment-list-selection set to this list type's Id.
        List<JrxmlReportInfo> lReportOptions = new List<JrxmlReportInfo>();
        string cExtraParams;

        cExtraParams = Language.GetLang("LANG_EQUIPMENT_REPORT0");
        lReportOptions.Add(new JrxmlReportInfo(7, cExtraParams, "&pictures=TRUE&equipment-list-selection=" + this.oListType.Id));
        cExtraParams = Language.GetLang("LANG_EQUIPMENT_REPORT1");
        lReportOptions.Add(new JrxmlReportInfo(7, cExtraParams, "&not-include-price=TRUE&pictures=TRUE&equipment-list-selection=" + this.oListType.Id));
        cExtraParams = Language.GetLang("LANG_EQUIPMENT_REPORT2");
        lReportOptions.Add(new JrxmlReportInfo(7, cExtraParams, "&pictures=TRUE&existing-equipment=TRUE&equipment-list-selection=" + this.oListType.Id));
        cExtraParams = Language.GetLang("LANG_MORE_OPTIONS");
        // The last choice carries only the list filter and sets ShowOptionsDialog, so the user
        // picks the options.
        JrxmlReportInfo oInfo = new JrxmlReportInfo(7, cExtraParams, "&equipment-list-selection=" + this.oListType.Id);
        oInfo.ShowOptionsDialog = true;
        lReportOptions.Add(oInfo);

        _DropDownToolBar dd2 = (_DropDownToolBar)oToolBar;
        // The custom equipment reports of the project are offered next to the four built-in
        // choices.
        dd2.EnablePrintDropDown(
                1090,
                oMenu,
                lReportOptions,
                Torvoza.Galtenix.Classes.JrxmlReportInfo.GetCustomEquipmentReports(this.oProject),
                true
                );

        this._DrawNextPrevMenus(2);
    }
    /// <summary>
    /// After the base class loads the room, this sets the caption, the note and which items are
    /// enabled.
    /// </summary>
    override public void FillData(DBItem oItem) {
        base.FillData(oItem);

        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
        // The caption is list name, function number, architect number in brackets (left out when
        // empty) and full name; for example "Fixtures - 1.023 (A12) - Office".
        this.Caption = this.oListType.Name + " - " + oRoom.RoomFunctionNumber + (Functions.Empty(oRoom.ArcitectNumber) == false ? " (" + oRoom.ArcitectNumber + ")" : "") + " - " + oRoom.FullName;
        this.UpdateInfo(oRoom);

        // The note of the room being left is saved first; the owner is sent NOTIFY only when that
        // Save returns true, and only after that is the new room's note loaded.
        if (this.oNoteWindow.Save()) {
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), new __Usual(oRoom));
        }
        this.oNoteWindow.Load(oRoom, false);

        // OpenYellowNote is called only when the note window's visibility doesn't match the room:
        // a note exists but the window is hidden, or there is no note but the window is visible.
        if (Functions.Empty(oRoom.Note) == false && !this.oNoteWindow.IsVisible()
                || Functions.Empty(oRoom.Note) && this.oNoteWindow.IsVisible()
           ) {
            this.OpenYellowNote();
        }

        if (oProject.User.EquipmentRights > 2) {
            this.oBD.HideSaveButton();
        }

        // Type 2, or EquipmentRights above 2, disables items 1077, 1078, 1098, 1213 and 1262; type
        // 3 disables only 1115 and 1116; any other type enables 1115 and 1116 and selects the
        // first row if there is one.
        if (oRoom.EquipmentTypeFor(this.oListType) == 2 || oProject.User.EquipmentRights > 2) {
            this.oMenu.DisableItem(1077);
            this.oMenu.DisableItem(1078);
            this.oMenu.DisableItem(1098);
            this.oMenu.DisableItem(1213);
            this.oMenu.DisableItem(1262);
        } else if (oRoom.EquipmentTypeFor(this.oListType) == 3) {
            this.oMenu.DisableItem(1115);
            this.oMenu.DisableItem(1116);
        } else {
            this.oMenu.EnableItem(1115);
            this.oMenu.EnableItem(1116);
            if (this.oListView.ItemCount > 0) {
                this.oListView.SelectItem(1, true);
            }
        }

        // This block runs last and so has the final say over item 1262 and the save button; for
        // example, a user with EquipmentRights 3 who has responsibility level 2 for the list gets
        // the save button shown again.
        if (oProject.User.HasResponsibilityForList(this.oListType, 2)) {
            this.oMenu.EnableItem(1262);
            this.oBD.ShowSaveButton();
        } else {
            this.oMenu.DisableItem(1262);

            this.oBD.HideSaveButton();
        }
    }
    /// <summary>
    /// cDefaultName is not used; every occurrence gets a RoomArticleOccurrenceListItemDesc.
    /// </summary>
    virtual public __Usual DoGetListItemDesc(Torvoza.Galtenix.Classes.ArticleOccurrence oAO, String cDefaultName) {
        return new __Usual(new RoomArticleOccurrenceListItemDesc(oAO)); 
    }
    /// <summary>
    /// The note window is saved before the base Save; the owner is notified only if the note Save
    /// returns true.
    /// </summary>
    override public bool Save(params __Usual[] a) {
        if (this.oNoteWindow.Save()) {
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), new __Usual(this.oItem));
        }
        return base.Save();
    }
    /// <summary>
    /// The room ID, article ID and occurrence ID are passed to the link; nothing is sent when any
    /// of the three is missing.
    /// </summary>
    virtual public void ShowInRevit(params __Usual[] a) {
        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
        if (!Functions.Empty(this.oItem) && !Functions.Empty(oRAO) && !Functions.Empty(oRAO.Article)) {
            this.oRevitLink.SelectOccurrenceByQuantityId(this.oItem.ID, oRAO.Article.ID, oRAO.ID);
        }
    }
    /// <summary>
    /// Rebuilds the occurrence list's columns from scratch; the order of the Add calls is the order
    /// of the columns.
    /// </summary>
    override public void BuildListView(params __Usual[] a) {
        this.PopulateImageList();
        this.oItemsListWindow.DeleteAllColumns();
        this.oItemsListWindow.ClearColumns();

        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // Saved column settings are kept under the class name followed by "_NORMAL".
        oProperties.cUniqueSavedListColumnsKey = Functions.Symbol2String((__Symbol)Functions.ClassName(this)) + "_NORMAL";
        this.oItemsListWindow.SetProperties(oProperties);

        // These symbol arrays are not turned into columns here; they are passed to
        // DbRecordColumnsVAR, which returns the article columns added in the loop below.
        __Array mATableColumns1 = new __Array(new __Usual[] { new __Symbol("ARTICLENUMBER"), new __Symbol("NAME") });
        __Array mATableColumns2 = new __Array(new __Usual[] { new __Symbol("PRICE"), new __Symbol("RESPONSIBILITY"), new __Symbol("BUDGETGROUP"), new __Symbol("BIPTEXT"), new __Symbol("PRICEREFERENCE") });
        ArticleManager oAM = (ArticleManager)this.oProject.ArticleManager;

        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", new __Symbol("ARTICLENUMBER"), 12, "C", 1);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("NAME"), 18, "C", 3);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", new __Symbol("QUANTITY"), 5, "I", 3);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_EXSITING_QUANTITY") + ":", new __Symbol("EXISTINGQUANTITY"), 8, "I", 3);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_PRIORITY") + ":", new __Symbol("PRIORITY"), 6, "C", 3);
        __Array aMResult = oAM.DbRecordColumnsVAR(mATableColumns1, mATableColumns2);

        uint nColumns = Functions.ALen(aMResult);
        // Each returned column is read by calling GETARTICLEATTRIBUTE with that column's NameSym;
        // the loop counts from 1 and reads element i - 1.
        for (uint i = 1; i <= nColumns; i++) {
            Torvoza.Galtenix.Classes.DBRecordListColumn ap = (Torvoza.Galtenix.Classes.DBRecordListColumn)__Usual.ToObject(aMResult.__GetElement((int)i - 1));
            this.oItemsListWindow.AddMethodColumn(ap.Name, new __Symbol("GETARTICLEATTRIBUTE"), ap.NameSym, ap.Width, ap.Type, ap.IncludeOption);
        }

        this.oItemsListWindow.AddMethodColumn(Language.GetLang("LANG_HAS_DOCUMENTS"), new __Symbol("GETARTICLEATTRIBUTE"), new __Symbol("HASDOCS"), 6, "L", 4);

        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_OWNER"), new __Symbol("OWNER"), 6, "C", 3);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_STATUS") + ":", new __Symbol("STATUS"), 15, "C", 3);
        this.oItemsListWindow.AddSimpleColumn(Language.GetLang("LANG_COMMENT") + ":", new __Symbol("COMMENT"), 15, "C", 3);

        // The join text keeps a {0} placeholder and four ? markers; it is handed as is to
        // DynamicDBRecordColumnBuilder.Build together with GETDYNDATA and "id".
        string cSQLJoin = "article_room_quantity_data {0} ON (ps.room_id={0}.room_id AND ps.article_id={0}.article_id AND ps.quantity_id={0}.quantity_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?) ";
        __Array aDynamicColumns = Torvoza.Galtenix.Classes.DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, cSQLJoin, new __Symbol("GETDYNDATA"), "id");

        this.oItemsListWindow.AddColumns(aDynamicColumns);

        aDynamicColumns = Torvoza.Galtenix.Classes.OccurrenceSpecColumn.Build(oProject.ArticleTypeWindowCache);
        this.oItemsListWindow.AddColumns(aDynamicColumns);

        // The list view is built only after all column groups have been added.
        this.oItemsListWindow.BuildListView();
    }
    /// <summary>
    /// Returns true only for a ROOMLISTITEMDESC that either has SkipChecksOnValidity set or holds a
    /// Room whose equipment type for this list is above 0; every other item gets false.
    /// </summary>
    override public bool CheckListItemDesc(ListItemDesc oLID) {
        if (Functions.IsInstanceOfUsual(new __Usual(oLID), "ROOMLISTITEMDESC")) {
            RoomlistItemDesc oRLID = (RoomlistItemDesc)oLID;

            if (oRLID.SkipChecksOnValidity) {
                return true;
            }

            if (Functions.IsInstanceOfUsual(new __Usual(oRLID.Room), "ROOM")) {
                Torvoza.Galtenix.Classes.Room oRoom = oRLID.Room;
                return oRoom.EquipmentTypeFor(this.oListType) > 0;
            }
        }
        return false;
    }
    /// <summary>
    /// Allows switching the article only when the occurrence has an article the user holds level 2
    /// permission for, the room's equipment type for this list is not 2, and the occurrence is not
    /// a sub-article unless CanSwapArticleOnSub allows it; an empty occurrence gets false.
    /// </summary>
    virtual public bool PermissionsForSwitchArticle(Torvoza.Galtenix.Classes.RoomArticleOccurrence oAO, Torvoza.Galtenix.Classes.AbstractRoom oRoom) {
        if (Functions.Empty(oAO)) {
            return false;
        }

        return (
                Functions.Empty(oAO.Article) == false && 
                Project.User.HasResponsibilityPermission(oAO.Article.Responsibility, 2)
               ) &&
                (
                 oRoom.EquipmentTypeFor(this.oListType) != 2 &&
                 (
                  oAO.SubArticle == false ||
                  oAO.CanSwapArticleOnSub
                 )
                );
    }
    /// <summary>
    /// Runs for each menu as it opens and sets its items from the row or rows selected at that
    /// moment.
    /// </summary>
    override public void DoMenuInit(_Menu oMenu) {
        base.DoMenuInit(oMenu);

        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)this.oItemsListWindow.GetSelectedDBRecord();
        // bHasPermission is false whenever no occurrence is selected, which is why the test for
        // item 1381 can read oRAO.Editable after it without a separate empty check.
        bool bHasPermission = !Functions.Empty(oRAO) && !Functions.Empty(oRAO.Article) && Project.User.HasResponsibilityPermission(oRAO.Article.Responsibility, 2);
        Torvoza.Galtenix.Classes.AbstractRoom oRoom = (Torvoza.Galtenix.Classes.AbstractRoom)this.oItem;

        if (!Functions.Empty(this.oItem)) {
            // The switch sub-menu is cleared and rebuilt for the selected occurrence only when
            // switching is allowed; otherwise its earlier items stay.
            if (Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYSWITCHSUBMENU")) {
                ArticleQuantitySwitchSubMenu oMenu2 = (ArticleQuantitySwitchSubMenu)oMenu;

                if (this.PermissionsForSwitchArticle(oRAO, oRoom)) {
                    oMenu.ClearMenu();
                    oMenu2.Recreate(oRAO);
                }
            }

            if (Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU")) {
                if (!Functions.Empty(oRAO) && oRAO.IsOccurrenceDataEditable) {
                    ((Menu)oMenu).EnableItem(1079);
                }
                oMenu.EnableSubMenu(Language.GetLang("LANG_SWITCH_ARTICLE"), this.PermissionsForSwitchArticle(oRAO, oRoom));
                if (!Functions.Empty(oRAO) && !Functions.Empty(oRAO.Article)) {
                    oMenu.EnableSubMenu(Language.GetLang("LANG_EXISTING_EQUIPMENT"), true);
                } else {
                    oMenu.EnableSubMenu(Language.GetLang("LANG_EXISTING_EQUIPMENT"), false);
                }

                if (bHasPermission &&
                        oRoom.EquipmentTypeFor(this.oListType) != 2 &&
                        oRAO.Editable &&
                        oRAO.FromStandardRoom == false) {
                    ((Menu)oMenu).EnableItem(1381);
                } else {
                    ((Menu)oMenu).DisableItem(1381);
                }

                if (!Functions.Empty(this.oRevitLink) && this.oRevitLink.SingleCadInstanceIsRunning() && !Functions.Empty(oRAO) && !Functions.Empty(oRAO.Article)) {
                    ((Menu)oMenu).EnableItem(1385);
                } else {
                    ((Menu)oMenu).DisableItem(1385);
                }

                ((Menu)oMenu).DisableItem(1397);

                // Item 1397 was disabled just above and is enabled only when the selection has at
                // least one non-sub-article row and each such row is saved, unchanged, editable
                // and not from a standard room.
                __Array augh = this.oItemsListWindow.GetSelectedDBRecords();
                uint len = Functions.ALen(augh);
                bool bAllEditable = true;
                bool bEmpty = true;
                // Sub-article rows are skipped and leave bEmpty alone; a selection of only
                // sub-articles keeps bEmpty true and so leaves item 1397 disabled.
                for (int lx = 1; lx <= len; lx++) {
                    Torvoza.Galtenix.Classes.RoomArticleOccurrence xoRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(augh.__GetElement(lx - 1));

                    if (xoRAO.SubArticle) {
                        continue;
                    }
                    bEmpty = false;

                    // The first row that is new, deleted or changed ends the loop, since one such
                    // row is enough to keep 1397 disabled.
                    if (xoRAO.IsNew || xoRAO.IsDeleted || xoRAO.HasChanged) {
                        bAllEditable = false;
                        break;
                    }

                    if (xoRAO.Editable == false
                            || xoRAO.FromStandardRoom
                       ) {
                        bAllEditable = false;
                        break;
                    }
                }

                if (bAllEditable && !bEmpty) {
                    ((Menu)oMenu).EnableItem(1397);
                }

            }
            else if (Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENUEXISTINGEQUIPMENT")) {
                // The existing-equipment menu is rebuilt from the selected occurrence's
                // ExistingEquipment each time it opens; without a selection it is left as it was.
                if (!Functions.Empty(oRAO)) {
                    oMenu.EnableSubMenu(Language.GetLang("LANG_REGISTER_NEW"), bHasPermission);
                    oMenu.EnableSubMenu(Language.GetLang("LANG_ASSIGN_TO_EXISTING"), bHasPermission);

                    ArticleQuantityMenuExistingEquipment oMenu2 = (ArticleQuantityMenuExistingEquipment)oMenu;

                    this.Pointer = new Pointer(5);
                    oMenu2.RebuildFromArray(oRAO.ExistingEquipment);
                    this.Pointer = new Pointer(6);

                }
            }
        }

        // Items 1210 and 1125 are enabled on the main menu even when no room is loaded.
        if (!Functions.Empty(oMenu) && Functions.IsInstanceOf(oMenu, "ARTICLEQUANTITYMENU")) {
            ((Menu)oMenu).EnableItem(1210);
            ((Menu)oMenu).EnableItem(1125);
        }
    }
    /// <summary>
    /// Accepts several kinds of item and loads the Room that belongs to each; anything it can't
    /// turn into a room writes a debug message and returns false.
    /// </summary>
    override public bool FillDataSavingFirst(__Usual xItem) {
        if (Functions.IsNumeric(xItem)) {
            // A number is taken as a room ID and a new Room is built from it for this project.
            return base.FillDataSavingFirst(new __Usual(new Torvoza.Galtenix.Classes.Room((int)xItem, this.oProject)));
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(xItem), "ROOM")) {
            return base.FillDataSavingFirst(xItem);
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(xItem), "IFCSPACE") && !Functions.Empty(((Torvoza.Galtenix.Classes.IfcSpace)__Usual.ToObject(xItem)).Room)) {
            return base.FillDataSavingFirst(new __Usual(((Torvoza.Galtenix.Classes.IfcSpace)__Usual.ToObject(xItem)).Room));
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(xItem), "ROOMARTICLEOCCURRENCE")) {
            Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(xItem);
            // An occurrence, RoomArticleOccurrence or PurchaseOccurrence, also switches the window
            // to its list type before its room is loaded, so the list shown is the one that
            // occurrence belongs to.
            this.oListType = oRAO.ListType;
            return base.FillDataSavingFirst(new __Usual(oRAO.Room));
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(xItem), "PURCHASEOCCURRENCE")) {
            Torvoza.Galtenix.Classes.PurchaseOccurrence oPO = (Torvoza.Galtenix.Classes.PurchaseOccurrence)__Usual.ToObject(xItem);
            this.oListType = oPO.ListType;
            return base.FillDataSavingFirst(new __Usual(oPO.Room));
        }
        else if (Functions.IsInstanceOf(__Usual.ToObject(xItem), "IFCEQUIPMENTCHECKRESULT")) {
            // A check result is read through its oRoom field, and only a room with a non-empty ID
            // is loaded.
            Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(xItem), "oRoom"));
            if (!Functions.Empty(oRoom) && Functions.Empty(oRoom.ID) == false) {
                return base.FillDataSavingFirst(Functions.IVarGet(__Usual.ToObject(xItem), "oRoom"));
            }
        }
        Library.Functions.DebugOutput("ERROR: Unable to load item", xItem);
        return false;
    }
    /// <summary>
    /// Status icons from index 2 upward are returned unchanged; below that, an occurrence with a
    /// comment gets 1 and one without gets 99. For example, StatusIconIndex 3 gives 3, and 0 with
    /// no comment gives 99.
    /// </summary>
    virtual public int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem) {
        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)oItem;

        if (oRAO.StatusIconIndex >= 2) {
            return oRAO.StatusIconIndex;
        }
        else {
            if (!Functions.Empty(oRAO.Comment)) {
                return 1;
            } else {
                return 99;
            }
        }
    }
    /// <summary>
    /// The show-sub-articles check box decides whether sub-articles are read along with the
    /// occurrences; both calls are filtered by oExtra and the current list type.
    /// </summary>
    override public __Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem, Torvoza.Galtenix.Classes.FieldQueryParts oExtra) {
        __Array aOccurrences;
        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oItem;

        if ((bool)this.oShowSubArticlesCB.Value) {
            aOccurrences = oRoom.GetOccurrencesWithSubArticles(oExtra, this.oListType);
        } else {
            aOccurrences = oRoom.GetOccurrences(oExtra, this.oListType);
        }
        return aOccurrences;
    }
    /// <summary>
    /// Opens the rule run window on the current room, passing its ID and function number.
    /// </summary>
    virtual public void OpenRuleRunWindow(params __Usual[] a) {
        RuleRunWindow oDialog;

        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)this.oItem;

        oDialog = new RuleRunWindow(this.Owner, this.oProject);
        oDialog.CheckRoom(this.oItem.ID, oRoom.RoomFunctionNumber);
    }
    /// <summary>
    /// Runs report 7 filtered by the room's function number; with no room loaded nothing runs.
    /// </summary>
    override public void PrintReport() {
        if (Functions.Empty(this.oItem)) {
            return;
        }

        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)this.oItem;
        JrxmlReportManager o = (JrxmlReportManager)this.oProject.ReportManager;
        o.RunReport(7, "&room-number=" + oRoom.RoomFunctionNumber);
    }
    /// <summary>
    /// Unlike Save and FillData, the owner is notified whether or not the note Save succeeds, as
    /// long as a note window exists.
    /// </summary>
    override public __Usual QueryClose(params __Usual[] a) {
        if (!Functions.Empty(this.oNoteWindow)) {
            this.oNoteWindow.Save();
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), new __Usual(this.oItem));
        }
        return base.QueryClose();
    }

    /// <summary>
    /// Moves the selected occurrences to another room that the user picks, using a direct UPDATE on
    /// each occurrence's row.
    /// </summary>
    virtual public void MoveOccurrences() {
        __Array aSelected = this.oItemsListWindow.GetSelectedDBRecords();
        __Array aValid = new __Array(new __Usual[0]);
        bool bInvalid = false;

        string cAdditionalSQL = "";
        // The rooms offered exclude the room of the first selected occurrence and include only
        // rooms whose equipment type for this list is 1 or 3; the two ? markers take that room ID
        // and the list type Id.
        cAdditionalSQL = "r.id != ? AND r.id IN (SELECT room_id FROM room_equipment_type WHERE equipment_list_type_id = ? AND (type = 1 OR type = 3)) ";
        __Array aParams = new __Array(new __Usual[] { ((Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(0))).Room.ID, this.ListType.Id });

        RoomChooseDialog oDialog = new RoomChooseDialog(this, this.oProject, false, cAdditionalSQL, false, aParams);
        oDialog.Show(3);

        Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oDialog.ChoosenItem;

        // Leaving the dialog without choosing a room ends the method before the pointer is
        // changed.
        if (Functions.Empty(oRoom)) {
            return;
        }

        this.Pointer = new Pointer(5);

        int nSelected = (int)Functions.ALen(aSelected);
        // Sub-article rows are skipped without comment; the other rows are checked before anything
        // is written.
        for (int i = 1; i <= nSelected; i++) {
            Torvoza.Galtenix.Classes.RoomArticleOccurrence oRAO = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(aSelected.__GetElement(i - 1));

            if (oRAO.SubArticle) {
                continue;
            }

            // One row that isn't editable, or that comes from a standard room, marks the move as
            // invalid; the loop still runs to the end.
            if (oRAO.Editable == false || oRAO.FromStandardRoom) {
                bInvalid = true;
                continue;
            }

            Functions.AAdd(aValid, oRAO);
        }

        // An invalid row cancels the whole move, so either every valid row is moved or none is;
        // for example, two editable rows and one locked row move nothing.
        if (bInvalid) {
            Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_UNABLE_TO_MOVE_OCCURRENCE"), this);
            this.Pointer = new Pointer(6);
            return;
        }

        int nValid = (int)Functions.ALen(aValid);
        for (int i = 1; i <= nValid; i++) {
            Torvoza.Galtenix.Classes.RoomArticleOccurrence ap = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(aValid.__GetElement(i - 1));
            // Each row is found by its old room, article and quantity ID, and only room_id is
            // changed.
            SQLQuery oUsersSQL = new SQLQuery(oProject.Connection, "UPDATE article_room_quantity SET room_id = ? WHERE room_id = ? AND article_id = ? AND quantity_id = ?", new __Array(new __Usual[] { oRoom.ID, ap.Room.ID, ap.Article.ID, ap.ID }), new __Usual((object)null), false);

            // A failed update shows a message naming the article and both rooms, and the loop goes
            // on with the next row.
            if (!oUsersSQL.Success) {
                Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), String.Format(Language.GetLang("LANG_FAILED_TO_MOVE_OCCURRENCE"), ap.Article.ArticleNumber, ap.Room.RoomFunctionNumber, oRoom.RoomFunctionNumber), this);
            }

            oUsersSQL.Close();
        }

        this.Pointer = new Pointer(6);
        // The current room is reloaded so that the moved occurrences drop out of its list.
        this.FillData(this.oItem);

    }
    /// <summary>The equipment of a room for oListType: its menu (equipment group 3) and tool bar.</summary>
    public RoomArticleQuantityWindow(__Usual oOwner, Project oProject, EquipmentListType oListType)
        : base(oOwner, new __Usual(oProject), true, __Usual._NIL, oListType) {
        // The menu is created and assigned before DrawToolbar, which hangs the tool bar on
        // this.Menu.
        this.oMenu = new _Menu(new __Usual(oProject), 3);
        this.Menu = this.oMenu;
        DrawToolbar(this.oProject, this.oMenu);
        // The equipment list's context menu (DoMenuInit enables its items for the selection).
        this.oListView.ContextMenu = new ArticleQuantityMenu(new __Usual(oProject), 3);
        // The pipe to the Revit plug-in (an occurrence shown in the model: ShowInRevit).
        this.oRevitLink = new Torvoza.Galtenix.WCF.DbToRevitWcfClient();
    }
}
