/*
 * Drives a multi-page export wizard inside a dialog. BuildWizardMainWindow lays out the shared
 * texts, the two split-button menus and the Previous, Next and Generate buttons. A subclass then
 * hands its page windows to BuildWizard, which places and hides them and shows page one. Continue,
 * Previous and SelectFirst move a 1-based page index over aSubWindows, switch buttons on or off,
 * and copy each page's Description and Header into the shared texts. SetExportConfiguration has to
 * run before the edit, new, template and end-of-generation paths, because they read oConfig; it
 * also chooses which split button the drop-down menu uses.
 */
using System;
using System.IO;

using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// Base for each export kind. A subclass supplies the pages, the filter, the included columns
    /// and Generate, and this class handles page navigation and the controls shared by all pages.
    /// </summary>
    public abstract class ExcelExportWizard : DialogWindow
    {
        protected Project oProject;
        private ReportViewWindow oReportWindow;
        /// <summary>
        /// Assigned only by SetExportConfiguration and null until then. The edit, new, template and
        /// end-of-generation paths all dereference it.
        /// </summary>
        protected ExportConfiguration oConfig;
        /// <summary>
        /// After each EndGenerate this wrapper is replaced by a new one, so each generation starts
        /// from a new instance.
        /// </summary>
        protected IExcelWrapper oExcel;

        /// <summary>
        /// The two column counts, 256 and 16384, are set in the constructor and kept for subclasses
        /// to check against.
        /// </summary>
        protected int EXCEL_COLUMN_LIMIT_PRE_VERSION_12;
        protected int EXCEL_COLUMN_LIMIT_VERSION_12;

        /// <summary>
        /// Page windows in display order. The page index is 1-based, so page n is read as element
        /// n-1.
        /// </summary>
        protected __Array aSubWindows;
        /// <summary>
        /// 1-based index of the visible page. BuildWizard and SelectFirst set it to 1, and Continue
        /// and Previous move it one step.
        /// </summary>
        private int nCurrentSubWin;

        #region VO Designer
        private FixedText oCreatedByFT;
        private FixedText oDescriptionFT;
        private FixedText oHeaderFT;
        private FixedText oSharedFT;
        private PushButton oContinueButton;
        private PushButton oGenerateButton;
        private PushButton oPreviousButton;
        #endregion

        /// <summary>
        /// Holds the controller that SetExportConfiguration made visible. It is null for a
        /// configuration that is neither built-in nor editable.
        /// </summary>
        private SplitButtonController oCurrentController;
        private SplitButtonController oEditDeleteController;
        private SplitButtonController oNewController;

        /// <summary>
        /// The wizard of one export in the report window's right pane: the shared buttons and
        /// texts (BuildWizardMainWindow); the kind adds its pages with BuildWizard.
        /// </summary>
        protected ExcelExportWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(new __Usual[] { oOwner })
        {
            this.oProject = oProject;
            this.oReportWindow = oReportWindow;
            this.oExcel = new ExcelWrapperVO();
            this.EXCEL_COLUMN_LIMIT_PRE_VERSION_12 = 256;
            this.EXCEL_COLUMN_LIMIT_VERSION_12 = 16384;
            this.aSubWindows = new __Array();
            // Runs after oProject is assigned, because the split-button controllers built there
            // take the project as their first argument.
            this.BuildWizardMainWindow();
        }

        public abstract ExportOptionWindow RestrictionWin { get; }
        /// <summary>
        /// When this is true, SelectFirst returns without changing the page.
        /// </summary>
        public abstract bool ExporterCanNotRun { get; }
        public abstract ExcelExportGridListViewDialog ListView { get; }

        public abstract void Generate();
        /// <summary>
        /// EditExport and NewExport store this result and GetIncludedColumns in oConfig before they
        /// call the report window.
        /// </summary>
        protected abstract string GetFilter();
        protected abstract string[] GetIncludedColumns();

        /// <summary>
        /// Walks the GUI elements returned by the option window and records each listed label's
        /// value as an export option of the given exporter type. Most listed labels are saved
        /// whatever their value. BIP and OnlyUsed are saved only when their value is true.
        /// IncludeDeletedRooms goes straight into the configuration and never becomes an option.
        /// Any other label is saved only if it equals one of three translated texts; all remaining
        /// labels are dropped.
        /// </summary>
        protected virtual void CreateItemExportOptions(ExportOptionWindow oRestrictionWin, ExporterType oExporterType)
        {
            // The loop counter is 1-based and elements are read 0-based, so element nWin-1 is
            // taken. An empty result array gives no iterations.
            __Array aGuiElements = (__Array)oRestrictionWin.GetResult();
            GUIElement oGuiElement;
            uint nWinCount=VulcanRTFuncs.Functions.ALen(aGuiElements);
            for(uint nWin=1u; nWin<=nWinCount; nWin++)
            {
                oGuiElement=(GUIElement)__Usual.ToObject(aGuiElements.__GetElement((int)nWin-1));
                FieldCache oFieldCache = oGuiElement.FieldCache;
                bool lSave = false;
                switch (oFieldCache.Label)
                {
                    case "Agreement":
                        lSave = true;
                        break;
                    case "ArchitectNo":
                        lSave = true;
                        break;
                    case "ArticleFuncNo":
                        lSave = true;
                        break;
                    case "ArticleLevel":
                        lSave = true;
                        break;
                    case "BIMID":
                        lSave = true;
                        break;
                    case "BIP":
                        // The value is cast to a logical. When it is false, lSave stays false and
                        // no option is written for BIP.
                        if ((bool)oGuiElement.Value) lSave = true;
                        break;
                    case "BudgetGroup":
                        lSave = true;
                        break;
                    case "EquipmentList":
                        lSave = true;
                        break;
                    case "ExistingArticleName":
                        lSave = true;
                        break;
                    case "ExistingArticleRegNo":
                        lSave = true;
                        break;
                    case "NoSubArticles":
                        lSave = true;
                        break;
                    case "OnlyUsed":
                        if ((bool)oGuiElement.Value) lSave = true;
                        break;
                    case "Order":
                        lSave = true;
                        break;
                    case "Responsibility":
                        lSave = true;
                        break;
                    case "RoomFuncNo":
                        lSave = true;
                        break;
                    case "RoomFunctionStructureDepth":
                        lSave = true;
                        break;
                    case "RoomLevel":
                        lSave = true;
                        break;
                    case "Specification":
                        lSave = true;
                        break;
                    case "Tender":
                        lSave = true;
                        break;
                    case "TenderGroup":
                        lSave = true;
                        break;
                    case "TenderLevel":
                        lSave = true;
                        break;
                    case "Zones":
                        lSave = true;
                        break;
                        //Write the value for IncludeDeletedRooms to ExportConfiguration.
                    case "IncludeDeletedRooms":
                        oConfig.IncludeDeletedRooms = (bool)oGuiElement.Value;
                        break;
                    default:
                        // These labels are compared with texts in the language active at call
                        // time, so whether they match depends on that language.
                        if (oFieldCache.Label == Language.Language.GetLang("LANG_LIMIT_TO_CONTRACT") ||
                            oFieldCache.Label == Language.Language.GetLang("LANG_NUMBER") ||
                            oFieldCache.Label == Language.Language.GetLang("LANG_TDB_INCLUDE_ALL_PROJECTS"))
                            lSave = true;
                        break;
                }

                if (lSave)
                {
                    oConfig.CreateExportOption(oFieldCache.Label, oGuiElement.Value, oExporterType);
                }
            }
        }

        public virtual void ShowDropDownButtonMenu()
        {
            // Needs a controller chosen by SetExportConfiguration, which leaves oCurrentController
            // null for configurations that are neither built-in nor editable.
            oCurrentController.ShowDropDownButtonMenu();
        }

        public virtual void DeleteExport()
        {
            oReportWindow.DeleteExcelExport();
        }

        public virtual string Description
        {
            set { oDescriptionFT.TextValue = value; }
        }

        /// <summary>
        /// Keeps the given page array, places every page at the same origin below the shared header
        /// area, and hides them all. It then shows page one and copies that page's Description and
        /// Header. It expects at least one page, because element 0 is read after the loop.
        /// </summary>
        protected virtual void BuildWizard(__Array aWindows)
        {
            aSubWindows = aWindows;
            for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aSubWindows); i++)
            {
                // IVarPut and IVarGet access Origin, OwnerAlignment, Description and Header by
                // name at run time. Pages therefore need those members but no common type.
                VulcanRTFuncs.Functions.IVarPut((object)((__Usual.ToObject(aSubWindows.__GetElement(i - 1)))), "Origin", new Point(0, 40));
                VulcanRTFuncs.Functions.IVarPut((__Usual.ToObject(aSubWindows.__GetElement(i - 1))), "OwnerAlignment", 1408U);
                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(i - 1)), "Hide", new __Usual[] { });
            }
            nCurrentSubWin = 1;
            this.Description = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Description");
            this.Header = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Header");
            VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Show", new __Usual[] { });
        }

        public virtual string Header
        {
            set { oHeaderFT.TextValue = value; }
        }

        /// <summary>
        /// Advances one page. It reads element nCurrentSubWin, which is the next page's 0-based
        /// slot, so a page must exist after the current one. Disabling Continue on the last page
        /// keeps that true. PageChanging returns true, so the step always goes ahead.
        /// </summary>
        public virtual void Continue()
        {
            if (PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin + 1 - 1)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))))
            {
                // Leaving page one is the only move that re-enables Previous.
                if (nCurrentSubWin == 1)
                    oPreviousButton.Enable();

                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Hide", new __Usual[] { });
                // The pre-increment moves the index between the hide and the show. For example, on
                // page 2 of 4, element 1 is hidden, nCurrentSubWin becomes 3, and element 2 is
                // shown.
                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(++nCurrentSubWin - 1)), "Show", new __Usual[] { });
                // A grid list page is repainted when it is reached. The check is made by class
                // name at run time.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aSubWindows.__GetElement(nCurrentSubWin - 1), "EXCELEXPORTGRIDLISTVIEWDIALOG"))
                {
                    VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Repaint", new __Usual[] { });
                }
                if (nCurrentSubWin == VulcanRTFuncs.Functions.ALen(aSubWindows))
                    oContinueButton.Disable();

                // Builds a caption from translated texts, such as the wizard title followed by
                // (step 3 of 4) on page 3 of four, with the "of" word in lower case.
                this.Caption =
                    Language.Language.GetLang("LANG_EXPORT_WIZARD") +
                    " (" + Language.Language.GetLang("LANG_STEP") + " " + VulcanRTFuncs.Functions.AsString(nCurrentSubWin) + " " +
                    VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_OF")) + " " +
                    VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ALen(aSubWindows)) + ")";
                this.Description = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Description");
                this.Header = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Header");
            }
        }

        /// <summary>
        /// Stores the configuration, then refreshes the creator and shared texts and chooses which
        /// split button shows. A built-in configuration shows no creator or shared marker and gets
        /// the New button. An editable one gets Edit/Delete. Any other gets neither, which leaves
        /// oCurrentController null.
        /// </summary>
        public virtual void SetExportConfiguration(ExportConfiguration oConfig)
        {
            string sCreateByCreated = "";

            this.oConfig = oConfig;
            if (this.oConfig.BuiltIn)
            {
                oCreatedByFT.TextValue = String.Empty;
                oSharedFT.TextValue = String.Empty;
            }
            else
            {
                if (this.oConfig.Shared)
                {
                    oSharedFT.TextValue = "[ " + Language.Language.GetLang("LANG_SHARED") + " ]";
                }
                else
                {
                    oSharedFT.TextValue = String.Empty;
                }
                // The creator and creation time are each added only when not empty. When both are
                // present, the trailing space after the creator part separates it from the
                // creation part.
                if (!VulcanRTFuncs.Functions.Empty(this.oConfig.CreatedBy))
                {
                    sCreateByCreated = Language.Language.GetLang("LANG_CREATED_BY") + ": " + this.oConfig.CreatedBy + " ";
                }
                if (!VulcanRTFuncs.Functions.Empty(this.oConfig.CreatedAt))
                {
                    sCreateByCreated += Language.Language.GetLang("LANG_CREATED") + ": " +
                        this.oConfig.CreatedAt;
                }
                oCreatedByFT.TextValue = sCreateByCreated;
            }

            // Reads the parameter here, while the block above uses this.oConfig. After the
            // assignment both refer to the same object.
            if (oConfig.BuiltIn)
            {
                oCurrentController = oNewController;
               oCurrentController.Show();
                oEditDeleteController.Hide();
            }
            else if (this.oConfig.Editable)
            {
                oCurrentController = oEditDeleteController;
                oCurrentController.Show();
                oNewController.Hide();
            }
            else
            {
                oCurrentController = null;
                oEditDeleteController.Hide();
                oNewController.Hide();
            }
        }

        /// <summary>
        /// The pages' current filter and columns are stored in the configuration before the report
        /// window is asked to edit it.
        /// </summary>
        public virtual void EditExport()
        {
            oConfig.Filter = GetFilter();
            oConfig.IncludedColumns = GetIncludedColumns();
            oReportWindow.EditExcelExport();
        }

        /// <summary>
        /// Hides every shared text, the navigation buttons, both split buttons and the current
        /// page. The Generate button is not touched.
        /// </summary>
        protected virtual void HideWizardGUIElements()
        {
            oCreatedByFT.Hide();
            oDescriptionFT.Hide();
            oHeaderFT.Hide();
            oSharedFT.Hide();
            oPreviousButton.Hide();
            oContinueButton.Hide();
            oEditDeleteController.Hide();
            oNewController.Hide();
            VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Hide", new __Usual[] { });
        }

        /// <summary>
        /// Stores the current filter and columns in the same way as EditExport, but then asks the
        /// report window for a copy instead of an edit.
        /// </summary>
        public virtual void NewExport()
        {
            oConfig.Filter = GetFilter();
            oConfig.IncludedColumns = GetIncludedColumns();
            oReportWindow.CreateExcelExportCopy();
        }

        /// <summary>
        /// Works like Continue in reverse. It reads element nCurrentSubWin-2, so a page must exist
        /// before the current one. Disabling Previous on page one keeps that true.
        /// </summary>
        public virtual void Previous()
        {
            if (PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1 - 1)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))))
            {
                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Hide", new __Usual[] { });
                // This runs before the index drops, so it detects leaving the last page and
                // re-enables Continue.
                if (nCurrentSubWin == VulcanRTFuncs.Functions.ALen(aSubWindows))
                    oContinueButton.Enable();

                // Pre-decrement example: from page 3, element 2 was hidden above, the index
                // becomes 2, and element 1 is shown.
                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(--nCurrentSubWin - 1)), "Show", new __Usual[] { });

                if (nCurrentSubWin == 1)
                {
                    oPreviousButton.Disable();
                    // Once Previous is disabled on page one, focus moves to Continue.
                    oContinueButton.SetFocus();
                }
                this.Caption =
                    Language.Language.GetLang("LANG_EXPORT_WIZARD") +
                    " (" + Language.Language.GetLang("LANG_STEP") + " " + VulcanRTFuncs.Functions.AsString(nCurrentSubWin) + " " +
                    VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_OF")) + " " +
                    VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ALen(aSubWindows)) + ")";
                this.Description = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Description");
                this.Header = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Header");
            }
        }

        /// <summary>
        /// Jumps back to page one, unless ExporterCanNotRun is true, in which case nothing changes.
        /// The caption here is the short form, for example "1 / 4", not the step text that Continue
        /// and Previous build.
        /// </summary>
        public virtual void SelectFirst()
        {
            if (PageChanging((Window)__Usual.ToObject(aSubWindows.__GetElement(0)), (Window)__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))))
            {
                if (ExporterCanNotRun)
                    return;

                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(nCurrentSubWin - 1)), "Hide", new __Usual[] { });
                // Checks the index before it is reset to 1, so leaving the last page re-enables
                // Continue.
                if (nCurrentSubWin == VulcanRTFuncs.Functions.ALen(aSubWindows))
                    oContinueButton.Enable();

                VulcanRTFuncs.Functions.__InternalSend((aSubWindows.__GetElement(0)), "Show", new __Usual[] { });
                nCurrentSubWin = 1;
                oPreviousButton.Disable();
                this.Caption =
                    VulcanRTFuncs.Functions.AsString(nCurrentSubWin) + " / " + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ALen(aSubWindows));
                this.Description = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Description");
                this.Header = (string)VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(aSubWindows.__GetElement(nCurrentSubWin - 1))), "Header");
            }
        }

        /// <summary>
        /// Acts only when the configuration has a template. It points the wrapper at the saved
        /// template file and sets the sheet number and data start cell first. When no saved path
        /// exists yet, it writes the stored template bytes to a new temp file and keeps that path
        /// in the configuration. Later calls that find the path already set skip the write.
        /// </summary>
        protected virtual void CheckTemplateFileProperties()
        {
            if (oConfig.HasTemplateFile)
            {
                if (!string.IsNullOrEmpty(oConfig.PathToSavedTemplateFile))
                {
                    oExcel.SheetNumber = oConfig.SheetNumber;
                    oExcel.DataStartCell = oConfig.DataStartCell;
                    oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);
                }
                else
                {
                    oConfig.PathToSavedTemplateFile =
                        global::Library.Functions.TempFile(Path.GetExtension(oConfig.TemplateFileName));
                    FileStream oFileStream =
                        new System.IO.FileStream(oConfig.PathToSavedTemplateFile, System.IO.FileMode.OpenOrCreate);
                    // Writes the whole TemplateFile array, starting at offset 0, and closes the
                    // stream before the wrapper is told to open the path.
                    oFileStream.Write(oConfig.TemplateFile, 0, oConfig.TemplateFile.Length);
                    oFileStream.Close();
                    oExcel.SheetNumber = oConfig.SheetNumber;
                    oExcel.DataStartCell = oConfig.DataStartCell;
                    oExcel.SetFilePathToOpen(oConfig.PathToSavedTemplateFile, false);
                }
            }

        }

        /// <summary>
        /// Optionally shows the result, then cleans up the wrapper and the configuration. ShowExcel
        /// is called before CleanUpExcel. A new wrapper is installed so the next generation starts
        /// from scratch.
        /// </summary>
        protected virtual void EndGenerate(bool lShowExcel)
        {
            if (lShowExcel)
                oExcel.ShowExcel();

            oExcel.CleanUpExcel();
            oConfig.CleanUp();
            oExcel = new ExcelWrapperVO();
        }

        #region Implementation
        /// <summary>
        /// Every page move passes the new page and the old page to this hook. It returns true, so
        /// it never blocks a move.
        /// </summary>
        private bool PageChanging(Window oNewPage, Window oOldPage)
        {
            return true;

        }
        /// <summary>
        /// Sizes the dialog and lays out the shared controls at positions computed from the canvas
        /// size. With canvas width W, the three buttons sit at W-270, W-180 and W-90, which is 90
        /// apart for 80-wide buttons.
        /// </summary>
        private void BuildWizardMainWindow()
        {
            this.Size = (Dimension)new Dimension(600, 430);
            Font oFixedTextHeader = new Font(__Usual._NIL, 12, "Microsoft Sans Serif");
            oFixedTextHeader.Bold = true;
            this.SetStyle(0x800000u, false);

            // The description sits at height minus 65 and the header at height minus 35. Both
            // texts are 30 high, so they meet without overlapping.
            this.oDescriptionFT = new FixedText(this, -1, new Point(30, VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Height") - 65), new Dimension(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 120, 30), "");
            this.oDescriptionFT.OwnerAlignment = 1152U;
            this.oDescriptionFT.Show();

            this.oHeaderFT = new FixedText(this, -1, new Point(20, VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Height") - 35), new Dimension(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 90, 30));
            this.oHeaderFT.Font(oFixedTextHeader, false);
            this.oHeaderFT.OwnerAlignment = 1152U;
            this.oHeaderFT.Show();

            // A second, smaller bold font is made for the shared marker. The creator text keeps
            // the default font.
            oFixedTextHeader = new Font(__Usual._NIL, 8, "Microsoft Sans Serif");
            oFixedTextHeader.Bold = true;

            this.oSharedFT = new FixedText(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 750, 10), new Dimension(60, 20), "");
            this.oSharedFT.OwnerAlignment = 20608U;
            oSharedFT.Font(oFixedTextHeader);
            this.oSharedFT.Show();
            this.oCreatedByFT = new FixedText(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 680, 10), new Dimension(270, 20), "");
            this.oCreatedByFT.OwnerAlignment = 20608U;
            this.oCreatedByFT.Show();

            // Each menu row holds a symbol, a caption and a third value. The symbols match the
            // names EditExport, DeleteExport and NewExport.
            oEditDeleteController = new SplitButtonController(
                new __Usual(this.oProject), (__Usual)new __Array(new __Usual[]
                {
                    (__Usual)new __Array(new __Usual[]
                    {
                        (__Usual)(__Symbol)"EDITEXPORT",
                        (__Usual)Language.Language.GetLang("LANG_EDIT"),
                        __Usual._NIL
                    }),
                    (__Usual)new __Array(new __Usual[]
                    {
                        (__Usual)(__Symbol)"DELETEEXPORT",
                        (__Usual)Language.Language.GetLang("LANG_DELETE"),
                        __Usual._NIL
                    })
                }),
                ""
            );
            // Both controllers are drawn at the same spot, W-400. SetExportConfiguration hides
            // whichever one does not apply.
            oEditDeleteController.Draw(this, new Point((__Usual)VulcanRTFuncs.Functions.IVarGet(
                (__Usual.ToObject(this.CanvasArea)), "Width") - (__Usual)400, (__Usual)10), new Dimension((__Usual)120, (__Usual)20));
            oEditDeleteController.OwnerAlignment = 20608;
            oEditDeleteController.Show();

            oNewController = new SplitButtonController(new __Usual(this.oProject), (__Usual)new __Array(new __Usual[]
            {
                (__Usual)new __Array(new __Usual[] {
                    (__Usual)(__Symbol)"NEWEXPORT",
                    (__Usual)Language.Language.GetLang("LANG_NEW_SAVE_EXPORT"),
                    (__Usual)Language.Language.GetLang("LANG_NEW_SAVE_REPORT_SHORT") })

            }), "");
            oNewController.Draw(this, new Point((__Usual)VulcanRTFuncs.Functions.IVarGet(
                (__Usual.ToObject(this.CanvasArea)), "Width") - (__Usual)400, (__Usual)10), new Dimension((__Usual)120, (__Usual)20));
            oNewController.OwnerAlignment = 20608;
            oNewController.Show();

            this.oPreviousButton = new PushButton(this, -1, new Point(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 270, 10), new Dimension(80, 20), "", 0x10000u);
            // The HyperLabel symbols PREVIOUS, CONTINUE and GENERATE match the method names
            // Previous, Continue and Generate.
            this.oPreviousButton.HyperLabel = new HyperLabel((__Symbol)"PREVIOUS", Language.Language.GetLang("LANG_PREVIOUS"),
                "", "");
            this.oPreviousButton.OwnerAlignment = 20608U;
            this.oPreviousButton.Show();
            this.oContinueButton = new PushButton(this, 1, new Point(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 180, 10), new Dimension(80, 20), "", (__Usual)65537);
            this.oContinueButton.HyperLabel = new HyperLabel((__Symbol)"CONTINUE", Language.Language.GetLang("LANG_NEXT"), "", "");
            this.oContinueButton.OwnerAlignment = 20608U;
            this.oContinueButton.Show();
            this.oGenerateButton = new PushButton(this, 1, new Point(VulcanRTFuncs.Functions.IVarGet((__Usual.ToObject(this.CanvasArea)), "Width") - 90, 10), new Dimension(80, 20), "", (__Usual)65537);
            this.oGenerateButton.HyperLabel = new HyperLabel((__Symbol)"GENERATE", Language.Language.GetLang("LANG_GENERATE"), "", "");
            this.oGenerateButton.OwnerAlignment = 20608U;
            this.oGenerateButton.Show();
            // Previous starts disabled because the wizard opens on page one.
            this.oPreviousButton.Disable();
        }

        #endregion
    }
}
