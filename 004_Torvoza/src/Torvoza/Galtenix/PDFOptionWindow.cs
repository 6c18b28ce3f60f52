/*
 * Builds the option page shown before a report is run: a split button of report actions at the
 * top, and a bordered block of extra output options drawn below the base canvas. The constructor
 * fills the split button's entries. AddOptions then draws the option block, merges its elements
 * into the shared GUIElement collection, and places a "more options" check box. ShowOptions shows
 * or hides every stored option element, and ButtonClick sends the check box's clicks to it. Choose
 * runs the report through the project's JrxmlReportManager. The three Choose...Spesefication
 * methods open a search window and store its where-clause as a method result.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.VO;
    using Vulcan.Internal;
    using System.Drawing.Printing;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Reporting;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class PDFOptionWindow : ReportViewOptionWindow
    {
        /// <summary>
        /// The report's option page with a split button for the report (edit, new based on it,
        /// delete; save its design and XSL files) and the extra PDF options (AddOptions), shown
        /// or hidden by the "more options" check box (lShowOption at first).
        /// </summary>
        public PDFOptionWindow(object oOwner, object oProject, object oReport, object oReportViewWindow, bool lShowOption)
            : base(oOwner, oProject, oReport, oReportViewWindow)
        {
            // Each entry is a three-element array: a symbol, a translated label, and a short label
            // or NIL. The symbols match the names of this class's Edit, Delete, New,
            // SaveDesignFile and SaveXslFile methods.
            __Array aEntries = new __Array();
            // Edit, Delete and New all call through oReportViewWindow and oCurrentReport, so their
            // entries are offered only when both are set.
            if (this.oReportViewWindow != null && oCurrentReport != null)
            {
                // Edit and delete are offered only for reports marked Editable, while "new based
                // on this" is offered for any current report.
                if (oCurrentReport.Editable)
                {
                    VulcanRTFuncs.Functions.AAdd(aEntries, new __Array(new __Usual[] { new __Symbol("EDIT"), Language.Language.GetLang("LANG_EDIT"), __Usual._NIL }));
                    VulcanRTFuncs.Functions.AAdd(aEntries, new __Array(new __Usual[] { new __Symbol("DELETE"), Language.Language.GetLang("LANG_DELETE"), __Usual._NIL }));
                }
                VulcanRTFuncs.Functions.AAdd(aEntries, new __Array(new __Usual[] { new __Symbol("NEW"), Language.Language.GetLang("LANG_NEW_SAVE_REPORT"), Language.Language.GetLang("LANG_NEW_SAVE_REPORT_SHORT") }));
            }
            // The two save entries are added unconditionally, whether or not a report view window
            // exists.
            VulcanRTFuncs.Functions.AAdd(aEntries, new __Array(new __Usual[] { new __Symbol("SAVEDESIGNFILE"), Language.Language.GetLang("LANG_SAVE_DESIGN_FILE"), __Usual._NIL }));
            VulcanRTFuncs.Functions.AAdd(aEntries, new __Array(new __Usual[] { new __Symbol("SAVEXSLFILE"), Language.Language.GetLang("LANG_SAVE_XSL_FILE"), __Usual._NIL }));
            // The controller receives the project, the entry list and the owner name
            // "PDFOptionWindow" as its three arguments.
            oSB = new SplitButtonController(new __Usual[] { new __Usual(this.oProject), aEntries, "PDFOptionWindow" });
            // Placed at the top-left of the window, at (10,10) with a size of 120x20.
            oSB.Draw(this, new Point(new __Usual[] { 10, 10 }), new Dimension(new __Usual[] { 120, 20 }));
            oSB.Show();
            // This has to run after the base constructor, because AddOptions reads CanvasArea,
            // aButtons and oGUIElementCollection, which the base sets up.
            AddOptions(this.oProject, lShowOption);
            // A saved report's fixed choices of these options too (the base filled its flag's before they were drawn).
            if (oCurrentReport != null && !VulcanRTFuncs.Functions.Empty(oCurrentReport.StaticChoices) && this.oProject.ReportManager is ReportManager)
                ((ReportManager)this.oProject.ReportManager).FillOptionToFlagWindow(this, oCurrentReport.StaticChoices, true);
        }

        /// <summary>
        /// ElementAlignment is shared by every element in the option block, while CheckBoxAlignment
        /// is used only for the "more options" check box.
        /// </summary>
        private const uint ElementAlignment = 4224u;
        private const uint CheckBoxAlignment = 20608u;

        /// <summary>
        /// Holds the elements returned by the drawer. ShowOptions reads it as an array of rows,
        /// each row being an array of GUIElements.
        /// </summary>
        protected __Array aMoreOptionsControls;
        protected CheckBox oCB;
        /// <summary>
        /// Set only through the write-only DialogToCloseAfterGenerate property. When it is not
        /// empty, Choose ends this dialog with result 1 after running the report.
        /// </summary>
        protected DialogWindow oDialogToCloseAfterGenerate;
        protected SplitButtonController oSB;
        /// <summary>
        /// Holds the output-format combo box created in AddOptions.
        /// </summary>
        private GUIElementComboBox oFormatGUIElement;

        /// <summary>
        /// Returns the PaperKind name from the default page settings, such as "A4" or "Letter". It
        /// falls back to "A4" when the settings are null or reading them throws any exception.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual string GetDefaultPaperSize(params __Usual[] args)
        {
            PrintDocument d = new PrintDocument();
            try
            {
                if (d.DefaultPageSettings == null)
                {
                    return "A4";
                }
                return d.DefaultPageSettings.PaperSize.Kind.ToString();
            }
            catch (Exception)
            {
            }
            return "A4";
        }

        /// <summary>
        /// Write-only, so callers can set the dialog but cannot read it back.
        /// </summary>
        public virtual DialogWindow DialogToCloseAfterGenerate
        {
            set
            {
                oDialogToCloseAfterGenerate = value;
            }
        }

        /// <summary>
        /// Draws six option rows with a DynamicGUIDrawer below the canvas, stores the drawn
        /// elements, and adds them to oGUIElementCollection. It then creates the check box that
        /// toggles them and applies lShowOption as the starting visibility.
        /// </summary>
        public virtual void AddOptions(Project oProject, bool lShowOption)
        {
            DynamicGUIDrawer oDrawer;
            GUIElement oTempBox;
            GUIElement oTempLabel;
            FieldCache oFieldCache;
            GUIElement oTempLabel2;
            GUIElement oTempComboBox;
            GUIElement oTempLabel3;
            DrawerProperties oDrawerProperties = new DrawerProperties();
            oDrawerProperties.DrawBorder = true;
            oDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_MORE_OPTIONS");

            // Actual elements

            oDrawer = new DynamicGUIDrawer();

            // Added to the canvas bottom plus 10 to get the block's top. For example, a canvas
            // bottom of 200 puts the first row at y = 316.
            int SpaceBetweenCheckBoxAndFirstLine = 106;

            //
            // Title
            //
            oTempLabel = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_USERDEFINED_TITLE"));
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            oTempBox = new GUIElementText();
            oTempBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            // Each input element gets a FieldCache whose Label names its option: report-title,
            // report-subtitle, paper-size, output-format, landscape, frontpage or no-selection.
            oFieldCache.Label = "report-title";
            oTempBox.FieldCache = oFieldCache;

            // Each Add call passes one row, here a label followed by its input element.
            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempBox) }));

            //
            // Sub-title
            //

            oTempLabel = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_USERDEFINED_SUBTITLE"));
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            oTempBox = new GUIElementText();
            oTempBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "report-subtitle";
            oTempBox.FieldCache = oFieldCache;

            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempBox) }));

            //
            // Paper size
            //

            oTempLabel = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_PAPER_SIZE"));
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            // The paper-size choices are limited to these five names.
            oTempComboBox = new GUIElementComboBox(
                (__Usual)new __Array(new __Usual[] { (__Usual)"A3", (__Usual)"A4", (__Usual)"Ledger", (__Usual)"Letter", (__Usual)"Tabloid" }),
                (__Usual)4);
            // The preselected paper size comes from the system printer defaults through
            // GetDefaultPaperSize.
            oTempComboBox.DefaultVal = (__Usual)GetDefaultPaperSize();
            oTempComboBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "paper-size";
            oTempComboBox.FieldCache = oFieldCache;

            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempComboBox) }));

            //
            // Output format
            //

            __Array aFormats = new __Array(new __Usual[] {
                (__Usual)new __Array(new __Usual[] { (__Usual)"PDF", (__Usual)"application/pdf" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_RTF_FORMAT"), (__Usual)"application/rtf" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)"XML", (__Usual)"text/xml" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_PDF_BATCH"), (__Usual)"PDF-batch" }) });

            // The DOCX, HTML, PPTX and WordML entries are added only when the
            // "custom-rendering-server" preference is logically true. Otherwise the list stays at
            // four entries.
            if (oProject.AppData.GetPreferenceValueAsLogic("custom-rendering-server"))
            {
                aFormats.Add(new __Array(new __Usual[] { (__Usual)"DOCX", (__Usual)"docx" }));
                aFormats.Add(new __Array(new __Usual[] { (__Usual)"HTML", (__Usual)"html" }));
                aFormats.Add(new __Array(new __Usual[] { (__Usual)"PPTX", (__Usual)"pptx" }));
                aFormats.Add(new __Array(new __Usual[] { (__Usual)"WordML", (__Usual)"wordml" }));
            }

            oTempLabel = new GUIElementFixedText((__Usual)"Format");
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            // Each format entry pairs a display text with a value; the default below uses the
            // value column of the PDF entry.
            oTempComboBox = new GUIElementComboBox((__Usual)aFormats, (__Usual)4);
            oTempComboBox.DefaultVal = (__Usual)"application/pdf";
            oTempComboBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "output-format";
            oTempComboBox.FieldCache = oFieldCache;

            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempComboBox) }));
            // A reference to this combo box is kept in the field after the local variable is
            // reused.
            oFormatGUIElement = (GUIElementComboBox)oTempComboBox;

            //
            // Landscape
            //

            oTempLabel = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_LANDSCAPE"));
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            oTempBox = new GUIElementLogical();
            oTempBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "landscape";
            // Only the three logical elements (landscape, frontpage, no-selection) get FieldCache
            // Type "l"; the text and combo box caches have no Type set.
            oFieldCache.Type = "l";
            oTempBox.FieldCache = oFieldCache;

            oTempLabel3 = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_FRONTPAGE"));
            oTempLabel3.OwnerAlignment = (__Usual)ElementAlignment;

            // Despite its name, oTempLabel2 holds the frontpage check element.
            oTempLabel2 = new GUIElementLogical();
            oTempLabel2.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "frontpage";
            oFieldCache.Type = "l";
            oTempLabel2.FieldCache = oFieldCache;

            // This row carries four elements: the landscape label, the landscape box, the
            // front-page label and the front-page box.
            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempBox), new __Usual(oTempLabel3), new __Usual(oTempLabel2) }));

            //
            // Hide selection option
            //

            oTempLabel = new GUIElementFixedText((__Usual)Language.Language.GetLang("LANG_HIDE_SELECTION"));
            oTempLabel.OwnerAlignment = (__Usual)ElementAlignment;

            oTempBox = new GUIElementLogical();
            oTempBox.OwnerAlignment = (__Usual)ElementAlignment;
            oFieldCache = new FieldCache();
            oFieldCache.Label = "no-selection";
            oFieldCache.Type = "l";
            oTempBox.FieldCache = oFieldCache;

            oDrawer.Add((__Usual)new __Array(new __Usual[] { new __Usual(oTempLabel), new __Usual(oTempBox) }));

            // Reads the "bottom" of CanvasArea dynamically, then adds 10 and the 106 offset.
            __Usual nTop = global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "bottom") + (__Usual)10 + (__Usual)SpaceBetweenCheckBoxAndFirstLine;
            // The whole block is drawn starting at x = 10.
            oDrawer.Draw(new __Usual(this), new __Usual(new Point((__Usual)10, nTop)));
            // Storing these elements is what allows ShowOptions to toggle them later; until this
            // line runs, ShowOptions does nothing.
            aMoreOptionsControls = oDrawer.GUIElements;

            // If the base already built a collection, its elements are kept and the new ones are
            // appended after them. Otherwise the collection holds only the option elements.
            if (oGUIElementCollection != null)
            {
                oGUIElementCollection = new GUIElementCollection(global::Library.Functions.ArrayMerge(oGUIElementCollection.GUIElements, aMoreOptionsControls));
            }
            else
            {
                oGUIElementCollection = new GUIElementCollection(aMoreOptionsControls);
            }

            // The check box x position is the window width minus 140 for each button plus one
            // more. For example, a width of 800 with 2 buttons gives 800 − 420 = 380, and y is
            // fixed at 10.
            Point oCBPosition = new Point(
                global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width") - (__Usual)checked(140u * (global::VulcanRTFuncs.Functions.ALen(aButtons) + 1u)),
                (__Usual)10);
            // Created with id -1 and a size of 80x20, using the same translated text as the option
            // block's border label.
            oCB = new CheckBox(new __Usual(this), (__Usual)(-1), new __Usual(oCBPosition), new __Usual(new Dimension((__Usual)80, (__Usual)20)), (__Usual)Language.Language.GetLang("LANG_MORE_OPTIONS"));
            oCB.OwnerAlignment = (__Usual)CheckBoxAlignment;
            oCB.Show();
            // The checked state is set before ShowOptions, so the box and the initial visibility
            // of the options agree.
            oCB.Checked = lShowOption;

            ShowOptions(lShowOption);
        }

        /// <summary>
        /// Opens the current report in the report view window's editor. oReportViewWindow must be
        /// set.
        /// </summary>
        public virtual void Edit()
        {
            oReportViewWindow.EditReport(oCurrentReport);
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Choose(params __Usual[] args)
        {
            // Requires the project's ReportManager to be a JrxmlReportManager, because the cast
            // throws for any other type. The report's ID and this window are passed to RunReport.
            JrxmlReportManager oReport = (JrxmlReportManager)oProject.ReportManager;
            oReport.RunReport(oCurrentReport.ID, this);
            // The dialog is closed only after RunReport returns, and only if one was set through
            // DialogToCloseAfterGenerate.
            if (!global::VulcanRTFuncs.Functions.Empty(new __Usual(oDialogToCloseAfterGenerate)))
            {
                oDialogToCloseAfterGenerate.EndDialog((__Usual)1);
            }
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] args)
        {
            // The event is optional; with no arguments it stays NIL, and only the base handler
            // sees it.
            __Usual oControlEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oControlEvent = args[0];
            }

            // The base handling runs first for every click, and then this method checks whether
            // the click came from the options check box.
            base.ButtonClick(oControlEvent);

            // The Empty test skips events that carry no Control before comparing that control with
            // oCB.
            if (!global::VulcanRTFuncs.Functions.Empty(global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
                && global::VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == new __Usual(oCB))
            {
                if ((bool)oCB.Checked)
                {
                    ShowOptions(true);
                }
                else
                {
                    ShowOptions(false);
                }

                if (!global::VulcanRTFuncs.Functions.Empty(new __Usual(oReportViewWindow)))
                {
                    // The new checked state is copied to the report view window's ShowOption
                    // whenever that window is set.
                    oReportViewWindow.ShowOption = (bool)oCB.Checked;
                }
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseArticleSpesefication(params __Usual[] args)
        {
            ArticleReportSearchViewWindow oSearchWindow;

            SearchViewWindowResult oTempResult;
            string cWherePartAsText = "";

            oSearchWindow = new ArticleReportSearchViewWindow(new __Usual(this), new __Usual(oProject));
            // The selection is used only when the search window's Result is 1; any other result
            // leaves the stored method result unchanged.
            oSearchWindow.Show((__Usual)3);

            if (oSearchWindow.Result == (__Usual)1)
            {
                oTempResult = oSearchWindow.SearchBuilderResult;

                if (!global::VulcanRTFuncs.Functions.Empty(new __Usual(oTempResult)))
                {
                    cWherePartAsText = oTempResult.WherePartAsText;
                    // Every "&" in the where-part is turned into "%26" so that the appended "&" is
                    // the only raw separator. For example, "a=1 & b=2" with description D becomes
                    // "a=1 %26 b=2&art-spec-spec-selection-text=D".
                    cWherePartAsText = cWherePartAsText.Replace("&", "%26");
                    cWherePartAsText += "&art-spec-spec-selection-text=" + oTempResult.WhereConditionDescription;

                    // Stores three things under the method's symbol: a display text (the result's
                    // Name, or the LANG_SET text when Name is empty) and the encoded where string.
                    this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty((__Usual)oTempResult.Name) ? oTempResult.Name : Language.Language.GetLang("LANG_SET"), cWherePartAsText);
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowDropDownButtonMenu(params __Usual[] args)
        {
            oSB.ShowDropDownButtonMenu();
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseRFPSpesefication(params __Usual[] args)
        {
            RfpReportSearchViewWindow oSearchWindow;

            SearchViewWindowResult oTempResult;
            string cWherePartAsText = "";

            oSearchWindow = new RfpReportSearchViewWindow(new __Usual(this), new __Usual(oProject));
            oSearchWindow.Show((__Usual)3);

            if (oSearchWindow.Result == (__Usual)1)
            {
                oTempResult = oSearchWindow.SearchBuilderResult;

                if (!global::VulcanRTFuncs.Functions.Empty(new __Usual(oTempResult)))
                {
                    cWherePartAsText = oTempResult.WherePartAsText;
                    cWherePartAsText = cWherePartAsText.Replace("&", "%26");
                    // This follows the same encoding as the article search, but the description is
                    // appended under the rds-spec-selection-text key.
                    cWherePartAsText += "&rds-spec-selection-text=" + oTempResult.WhereConditionDescription;

                    this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty((__Usual)oTempResult.Name) ? oTempResult.Name : Language.Language.GetLang("LANG_SET"), cWherePartAsText);
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseRoomSurfaceTreatmentSpesefication(params __Usual[] args)
        {
            RoomSurfaceTreatmentReportSearchViewWindow oSearchWindow;
            SearchViewWindowResult oTempResult;
            string cWherePartAsText = "";
            // Users whose RoomSurfaceTreatmentRights is above 3 get nothing: for a value of 4, the
            // method returns before any window opens and leaves the stored result as it was.
            if (oProject.User.RoomSurfaceTreatmentRights > 3)
            {
                return;
            }
            oSearchWindow = new RoomSurfaceTreatmentReportSearchViewWindow(new __Usual(this), new __Usual(oProject));
            oSearchWindow.Show((__Usual)3);

            if (oSearchWindow.Result == (__Usual)1)
            {
                oTempResult = oSearchWindow.SearchBuilderResult;

                if (!global::VulcanRTFuncs.Functions.Empty(new __Usual(oTempResult)))
                {
                    cWherePartAsText = oTempResult.WherePartAsText;
                    cWherePartAsText = cWherePartAsText.Replace("&", "%26");
                    // The description is appended under the covering-spec-selection-text key,
                    // after the same "&" to "%26" replacement.
                    cWherePartAsText += "&covering-spec-selection-text=" + oTempResult.WhereConditionDescription;

                    this.SetMethodResult(new __Symbol("CHOOSEROOMSURFACETREATMENTSPESEFICATION"), !global::VulcanRTFuncs.Functions.Empty((__Usual)oTempResult.Name) ? oTempResult.Name : Language.Language.GetLang("LANG_SET"), cWherePartAsText);
                }
            }
        }

        public virtual void SaveDesignFile()
        {
            // Pointer 5 is set before the dialog and pointer 6 after it, so the second setting
            // also runs when the dialog is cancelled.
            this.Pointer = new __Usual(new Pointer((__Usual)5));

            SaveAsDialog oSaveAsDlg;
            oSaveAsDlg = new SaveAsDialog(new __Usual(this), (__Usual)"*.xfd");
            // The design file is saved only when the dialog returns true and the chosen file name
            // is not empty.
            if ((bool)oSaveAsDlg.Show() && !global::VulcanRTFuncs.Functions.Empty(oSaveAsDlg.FileName))
            {
                oCurrentReport.SaveDesignFile((string)oSaveAsDlg.FileName);
            }

            this.Pointer = new __Usual(new Pointer((__Usual)6));

            return;
        }

        public virtual void SaveXslFile()
        {
            this.Pointer = new __Usual(new Pointer((__Usual)5));

            SaveAsDialog oSaveAsDlg;
            oSaveAsDlg = new SaveAsDialog(new __Usual(this), (__Usual)"*.xsl");
            // The same flow as SaveDesignFile, filtered to "*.xsl" and calling the report's
            // SaveXslFile.
            if ((bool)oSaveAsDlg.Show() && !global::VulcanRTFuncs.Functions.Empty(oSaveAsDlg.FileName))
            {
                oCurrentReport.SaveXslFile((string)oSaveAsDlg.FileName);
            }

            this.Pointer = new __Usual(new Pointer((__Usual)6));

            return;
        }

        public virtual void New()
        {
            // Hands the editor a new report made from the current one through NewBasedOnThis, so
            // the current report object itself is not the one opened.
            oReportViewWindow.EditReport(oCurrentReport.NewBasedOnThis());
        }

        public virtual void Delete()
        {
            // Deletion is left entirely to the report view window.
            oReportViewWindow.DeleteReport(oCurrentReport);
        }

        public virtual void ShowOptions(bool lShow)
        {
            // Returns without doing anything when AddOptions has not yet stored any option
            // elements.
            if (global::VulcanRTFuncs.Functions.Empty((__Usual)aMoreOptionsControls))
            {
                return;
            }

            uint i, j;
            GUIElement oTempControl;

            uint nRows = global::VulcanRTFuncs.Functions.ALen(aMoreOptionsControls);
            // The counters are 1-based to match ALen and are shifted to 0-based indexes for
            // __GetElement. For example, i = 2 and j = 1 reads element [1,0], the first element of
            // the second row.
            for (i = 1; i <= nRows; i++)
            {
                // Each row can have its own width; the landscape row has four elements while the
                // others have two.
                uint nColumns = global::VulcanRTFuncs.Functions.ALen((__Array)aMoreOptionsControls.__GetElement((int)i - 1));
                for (j = 1; j <= nColumns; j++)
                {
                    oTempControl = (GUIElement)__Usual.ToObject(aMoreOptionsControls.__GetElement(new int[] { (int)i - 1, (int)j - 1 }));
                    if (lShow)
                    {
                        oTempControl.Show();
                    }
                    else
                    {
                        oTempControl.Hide();
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
