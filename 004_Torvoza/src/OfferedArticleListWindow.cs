/*
 * Shows the offered articles of one offer in a list and adds, opens, imports and filters them. The
 * constructor fills four parallel 12-entry column arrays, builds the list view and, outside dialog
 * mode, adds a context menu and drag-and-drop. AddMenuCommand creates one article per chosen
 * tender article and then reloads the list. Drop passes each dropped Excel file to
 * ImportOfferedArticlesFromExcel. MenuInit enables items by selection count, and MenuCommand
 * toggles the tender's subgroup filter before handing every event on to the base class.
 */
using Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class OfferedArticleListWindow : PurchaseArticleOccurrenceWindow
{
    /// <summary>
    /// When true, DoOpen opens nothing and the constructor adds no context menu or drag-and-drop,
    /// so Drop is never enabled.
    /// </summary>
    protected bool lUseInDialog;
    [ClipperCallingConvention(new string[] { })]
    public override void AddMenuCommand(params __Usual[] paramList)
    {
        // The window's current item is treated as an Offer; it supplies the Approved flag checked
        // next.
        Offer tmpOffer = (Offer)oItem;
        // For an unapproved offer the user must confirm; answering no returns before the chooser
        // dialog is shown.
        if (!tmpOffer.Approved && 
            !Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_OFFER_NOT_APPROVED"), Torvoza.Galtenix.Language.Language.GetLang("LANG_APPROV_OFFFER"), this))return;
        var oDlg = new OfferChooseOccurrencesDialog(this, oProject, oItem);
        oDlg.Show(3);
        // Only a result of 1 from the chooser leads to any articles being created.
        if (oDlg.Result == 1)
        {
            var aOccurrences = oDlg.Occurrences;
            var nMax = ALen(aOccurrences);

            ProgressBarDialog oPBDlg = new ProgressBarDialog(this);
            // The range runs from 0 to the number of chosen occurrences, and Position is set to i
            // after each save, so it ends at nMax.
            oPBDlg.Range = new Vulcan.VO.Range(0, nMax);
            oPBDlg.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADDING");
            oPBDlg.Show(3);
            // Processing pending application events lets the progress dialog paint before the
            // first save and between saves.
            ApplicationExec(1);
            // The loop counts from 1 like the runtime's array functions, so element i is read at
            // index i - 1; with 3 occurrences it reads indices 0, 1 and 2.
            for (uint i = 1; i <= nMax; i++)
            {
                var tenderArticle = ((TenderArticle)__Usual.ToObject(aOccurrences[(int)i - 1]));
                oPBDlg.AppendProgress(tenderArticle.Name);
                // Each tender article gets its own new OfferedArticle with id 0 under the current
                // offer, saved immediately, one at a time.
                var oNewItem = new OfferedArticle(0, oProject, (Offer)oItem, tenderArticle);
                oNewItem.Save();
                oPBDlg.Position = i;
                ApplicationExec(1);
            }
            // The list is reloaded once after every save has run, and only then is the progress
            // dialog closed.
            Load(oItem, true);
            oPBDlg.EndDialog(1);
        }
    }
    public override void DoOpen(DBRecord oItem)
    {
        // Nothing is opened for an empty record or while the window is used in a dialog.
        if (Empty(oItem) || lUseInDialog)
        {
        }
        else
        {
            OfferedArticleDetailViewWindow oWindow = new OfferedArticleDetailViewWindow(oProject.ShellWindow, oProject, (OfferedArticle)oItem);
            // The detail window gets a reference back to this list window.
            oWindow.ListWindow = this;
            oWindow.Show();
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void AddAlternativeOfferedArticle(params __Usual[] paramList)
    {
        var vkoItem = (DBItem)GetSelectedDBRecord();
        if (Empty(vkoItem))
        {
        }
        else
        {
            OfferedArticle vkoItem1 = (OfferedArticle)vkoItem;
            // An article that already has AlternativeToId set is itself an alternative, so no
            // alternative can be made from it.
            if (!Empty((__Usual)vkoItem1.AlternativeToId))
            {
                Library.Functions.InformationBox("", Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_CREATE_ALTERNATIVE_TO_ALTERNATIVE_ARTICLE"), this);
            }
            else
            {
                // The tender article number is appended directly to the confirmation text.
                if (Library.Functions.YesNoBox("", Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_CREATE_ALTERNATIVE_ARTICLE") + vkoItem1.TenderArticleNumber, this))
                {
                    // The new alternative is added to this list and then passed to DoOpen, which
                    // opens it only outside dialog mode.
                    var vkoItem2 = vkoItem1.AddAlternative();
                    Add(vkoItem2);
                    DoOpen(vkoItem2);
                }
            }

        }
    }

    [ClipperCallingConvention(new string[] { "oDragEvent" })]
    public override __Usual Drop(params __Usual[] paramList)
    {
        // A call with no arguments yields a default value, which the Empty check below ends at
        // once.
        __Usual oDragEvent = paramList == null || paramList.Length <= 0x0 ? default(__Usual) : paramList[0];
        if (Empty(oDragEvent))
        {
            return __Usual._NIL;
        }
        // The file count is read by late-bound access, so any drag event object exposing FileCount
        // and FileName works here.
        var nFiles = (uint)IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
        if (nFiles == 0)
        {
            return __Usual._NIL;
        }
        var aFileList = new __Array();
        var cMessage = "";
        for (uint i = 1; i <= nFiles; i++)
        {
            var cFileName = (string)__InternalSend(oDragEvent, "FileName", (__Usual)i);
            // Only the name's ending is compared, upper-cased: "Prices.xlsx" fails the 3-character
            // test ("LSX") but passes the 4-character one ("XLSX").
            if (Upper(SubStr((__Usual)cFileName, -3)) == "XLS" || Upper(SubStr((__Usual)cFileName, -4)) == "XLSX")
            {
                AAdd(aFileList, (__Usual)cFileName);
                // Each accepted file name is added on its own line to the text of the confirmation
                // box.
                cMessage += "\r\n" + cFileName;
            }
        }
        if (ALen(aFileList) != 0)
        {
            // The import runs only when the box's Show returns 6; otherwise the accepted files are
            // ignored.
            if (new Vulcan.VO.TextBox(this, Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_FROM_EXCEL"), 
                Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_OFFERED_ARTICLES_FROM_FILES") + cMessage, 
                4).Show() == 6)
            {
                // nFiles is reused to hold the count of accepted Excel files, not of all dropped
                // files.
                nFiles = ALen(aFileList);
                for(uint i = 1; i <= nFiles; i++)
                {
                    ImportOfferedArticlesFromExcel(aFileList[(int)i - 1]);
                }
            }
        }
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { "cFileName" })]
    public virtual void ImportOfferedArticlesFromExcel(params __Usual[] paramList)
    {
        __Usual cFileName = paramList == null || paramList.Length <= 0x0 ? default(__Usual) : paramList[0];
        Default(ref cFileName, "");
        // The current item must be an OFFER for the cast and import below.
        if (!IsInstanceOfUsual(new __Usual(oItem), "OFFER"))
        {
            new ErrorBox(__Usual._NIL, "Not an valid offer - unable to import offered articles").Show();
        }
        // A new import manager is created for the project on each call, and the list is refreshed
        // afterwards to show what the import added.
        PurchaseExcelExportImportManager oManager = new PurchaseExcelExportImportManager(new __Usual(this.oProject));
        Offer offer = (Offer)this.oItem;
        oManager.ImportOfferedArticles(offer, (string)cFileName);
        Refresh();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DoOpenMenuCommand(params __Usual[] paramList)
    {
        DoOpen(this.GetSelectedDBRecord());
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenOfferedArticleSpesification(params __Usual[] paramList)
    {
        OfferedArticle oCurrentOfferedArticle = (OfferedArticle)this.GetSelectedDBRecord();
        if (Empty(oCurrentOfferedArticle))
        {
        }
        else
        {
            // The specification window is given this list window and then loaded with the selected
            // article.
            OfferedArticleSpesificationWindow oSpesAdd = new OfferedArticleSpesificationWindow(oProject.ShellWindow, oProject, this);
            oSpesAdd.Load(oCurrentOfferedArticle, false, true);
            oSpesAdd.Show();
        }
    }
    /// <summary>
    /// lUseInDialog defaults to false when not given, and it decides whether the context menu and
    /// drag-and-drop are set up.
    /// </summary>
    public OfferedArticleListWindow(__Usual oOwner, __Usual oProject, __Usual lUseInDialog, EquipmentListType oListType) 
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
    {
        Default(ref lUseInDialog, false);
        this.lUseInDialog = (bool)lUseInDialog;
        // The field names, captions, widths and types below are index-aligned, 12 entries each;
        // adding a column means extending all four arrays.
        this.aListViewColumFields = new __Array("TenderArticleNumber", "TenderArticleName", "TenderArticleBimId",
                      "ModelNo", "Name", "ModelName", "Fabricate", "TenderArticlePrice",
                       "CurrencyCalculatedPrice", "CorrectedPrice", "LifeTimeCostPrice", "Comment");

        this.aListViewColumNames = new __Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURE") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGET_PRICE") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_UNIT_PRICE") + " (" + this.oProject.AppData.DefaultCurrency + "):",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_LIFETIME_COST") + ":",
                                               Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT") + ":");

        this.aListViewColumWidth = new __Array(12, 16, 12, 8, 16, 10, 8, 12, 11, 11, 11, 10);

        // The four price columns are typed "Price"; the others get an empty type.
        this.aListViewColumType = new __Array("", "", "", "", "", "", "", "Price", "Price", "Price", "Price", "");

        // All four column arrays are assigned before the list view is built.
        this.BuildListView();

        if (!lUseInDialog)
        {
            this.oListView.ContextMenu = new ContextMenu(new __Array(
                      MNI_OPEN,
                      MNI_ADDTO,
                      MNI_DELETEFROM,
                      MNI_SEPARATOR, MNI_OPENOFFEREDARTICLE, MNI_OPENTENDERARTICLE, MNI_OPENTENDERARTICLEDESIGN, MNI_EDIT),
                oProject, 4, 3);

            // Open is made the default context menu command.
            __InternalSend(this.oListView.ContextMenu, "SetDefault", MNI_OPEN);

            // A TenderSubgroupMenu is appended as a submenu captioned LANG_ONLY_SUBGROUP, and the
            // next call enables it by that same caption.
            __InternalSend(IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), "AppendItem",
                new TenderSubgroupMenu(oProject, 4), 3,
                Torvoza.Galtenix.Language.Language.GetLang("LANG_ONLY_SUBGROUP")
                );

            __InternalSend(IVarGet(__Usual.ToObject(this.oListView.ContextMenu), "Menu"), "EnableSubMenu", Torvoza.Galtenix.Language.Language.GetLang("LANG_ONLY_SUBGROUP"), true);

            this.EnableDragDropClient(true);
        }       
    }
    [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] paramList)
    {
        __Usual oItem = paramList == null || paramList.Length <= 0x0 ? default(__Usual) : paramList[0];
        __Usual cDefaultName = paramList == null || paramList.Length <= 0x1 ? default(__Usual) : paramList[1];
        // Offered articles are labelled by their tender article number; any other record falls
        // back to the given default name.
        if (IsInstanceOfUsual(oItem, "OFFEREDARTICLE"))
        {
            var oOfferedArticle = (OfferedArticle)__Usual.ToObject(oItem);
            return new __Usual(new DBRecordListItemDesc(oOfferedArticle.TenderArticleNumber, oItem));
        }
        else
        {
            return new __Usual(new DBRecordListItemDesc(cDefaultName, oItem));
        }
    }
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] paramList)
    {
        __Usual oEvent = paramList == null || paramList.Length <= 0x0 ? default(__Usual) : paramList[0];
        __Usual result;

        // Only commands whose HyperLabel name symbol is FILTERINSUBGROUP change the filter; every
        // event still reaches the base class below.
        if (IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (__Usual)new __Symbol("FILTERINSUBGROUP"))
        {
            var oItem = (HyperLabelWithCargo)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
            var offer = (Offer)this.oItem;
            var oTender = offer.Tender;
            // Reference comparison makes the command a toggle: with group A active, choosing A
            // again clears the filter, while choosing B switches to B.
            if ((object)oTender.SubGroupFilter == oItem.Cargo)
            {
                oTender.SubGroupFilter = null;
            }
            else
            {
                oTender.SubGroupFilter = (TenderGroup)oItem.Cargo;
            }

            this.Load(this.oItem, true);
            // After reloading, the owner's owner is sent a NOTIFY with UPDATE and the tender, so
            // it can react to the changed filter.
            Send(new __Usual(IVarGet(__Usual.ToObject(this.Owner), "Owner")), (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("UPDATE"), new __Usual(oTender));
        }
        result = base.MenuCommand(oEvent);
        return result;
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] paramList)
    {
        __Usual oME = paramList == null || paramList.Length <= 0x0 ? default(__Usual) : paramList[0];
        _Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));

        var offer = (Offer)this.oItem;
        // Edit and the offered-article command stay enabled whatever the selection is.
        oMenu.EnableItem(MNI_EDIT);
        oMenu.EnableItem(MNI_OPENOFFEREDARTICLE);
        // The other five commands are enabled only when exactly one row is selected; zero or
        // several selected rows disable them.
        if (this.SelectedCount > 1 || this.SelectedCount == 0)
        {
            oMenu.DisableItem(MNI_OPEN);
            oMenu.DisableItem(MNI_DELETEFROM);
            oMenu.DisableItem(MNI_ADDTO);
            oMenu.DisableItem(MNI_OPENTENDERARTICLE);
            oMenu.DisableItem(MNI_OPENTENDERARTICLEDESIGN);
        }
        else
        {
            oMenu.EnableItem(MNI_OPEN);
            oMenu.EnableItem(MNI_DELETEFROM);
            oMenu.EnableItem(MNI_ADDTO);
            oMenu.EnableItem(MNI_OPENTENDERARTICLE);
            oMenu.EnableItem(MNI_OPENTENDERARTICLEDESIGN);
        }
        // When the menu being initialised is the subgroup submenu, it is rebuilt from the offer's
        // tender each time it opens.
        if (IsInstanceOf(oMenu, "TENDERSUBGROUPMENU"))
        {
            var moeTender = offer.Tender;
            var menu = (TenderSubgroupMenu)oMenu;

            // The mouse pointer is switched for the duration of the rebuild and set again
            // afterwards.
            this.Pointer = new Pointer(5);
            menu.RebuildFromArray(moeTender);
            this.Pointer = new Pointer(6);
        }
        return __Usual._NIL;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenTenderArticle(params __Usual[] paramList)
    {
        OfferedArticle currentArticle = (OfferedArticle)this.GetSelectedDBRecord();
        if (Empty(currentArticle))
        {
        }
        else
        {
            // The view window shows the tender article linked to the selected offered article.
            TenderArticleViewWindow oSpesAdd = new TenderArticleViewWindow(oProject.ShellWindow, 
                new __Usual(oProject), 
                new __Usual(currentArticle.TenderArticle));
            oSpesAdd.ListWindow = this;
            oSpesAdd.Show();
        }
    }
    public override DBRecord Properties(DBRecord oItem)
    {
        // Without an argument the selected record is used; if that is empty too, DoOpen does
        // nothing and the empty value is returned.
        if (Empty(oItem))
        {
            oItem = this.GetSelectedDBRecord();
        }
        DoOpen(oItem);
        return oItem;
    }
}
