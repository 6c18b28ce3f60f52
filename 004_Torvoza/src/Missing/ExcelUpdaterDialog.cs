using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The Excel import dialogs (rooms, standard rooms, equipment, articles, finishes; importers and
/// updaters): the user chooses an Excel file and sheet, the header row and the first data row,
/// the kind's extra settings (AddExtraSettings) and, per import attribute, whether it is imported
/// and from which column (with lEnableMatchedFields a column whose header is the attribute's label
/// is chosen when the sheet is read). The attributes are the kind's (InitializeAttributes fills
/// aCustomAttributes, BuildImportAttributes gives the list and sets oWindowCache/oFieldDataManager
/// for the dynamic data) followed by one DynamicImportAttribute per field of the window cache
/// (aDynDataAttributes, HandleDynDataAttributesCreated may thin them out).
/// Start (DoActions) checks the chosen attributes (_ValidateImportAttributes), then runs BeforeImport,
/// ImportRow for every data row of the sheet and AfterImport; a false answer stops the import. With
/// lUseTransaction the whole run is one transaction, committed when it went through and rolled back
/// otherwise. NotifyImportDone tells the kind, and the logger (CreateMsgLogger) shows the messages
/// and the number of rows affected (cNumberOfRowsAffected). (oOwner, oProject, lUseTransaction)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExcelUpdaterDialog : DialogWithProgressWindow
{
    protected Project oProject;
    protected MsgLoggerShowsMessagesBase oLogger;
    protected FieldDataManager oFieldDataManager;
    protected WindowCache oWindowCache;
    protected __Array aCustomAttributes = new __Array();
    protected __Array aImportAttributes = new __Array();
    protected __Array aDynDataAttributes = new __Array();
    protected string cDynDataName = "";
    protected bool lEnableMatchedFields;
    protected __Usual cNumberOfRowsAffected = "";
    protected bool lUseTransaction;
    protected string cFileName = "";
    protected string[] aSheetNames = new string[0];
    protected GUIElementButton oGEFileButton;
    protected GUIElementComboBox oGESheet;
    protected GUIElementText oGEHeaderRow;
    protected GUIElementText oGEFirstRow;
    protected List<ExcelImportAttribute> aExcelAttributes = new List<ExcelImportAttribute>();

    public ExcelUpdaterDialog(Window oOwner, Project oProject, bool lUseTransaction) : base(new __Usual[] { oOwner })
    {
        this.oProject = oProject;
        this.lUseTransaction = lUseTransaction;
        this.oLogger = this.CreateMsgLogger();
        this.InitializeAttributes();
        this.aImportAttributes = this.BuildImportAttributes() ?? new __Array();
        if (oWindowCache != null && oFieldDataManager != null)
        {
            this.aDynDataAttributes = DynamicImportAttributeBuilder.Build(oWindowCache, oFieldDataManager, oProject);
            this.HandleDynDataAttributesCreated();
        }
        // presetting the boxes while the dialog is built is no choice of the user's
        this.SuppressSelectEvents = true;
        try
        {
            this._DrawControls();
        }
        finally
        {
            this.SuppressSelectEvents = false;
        }
    }

    /// <summary>The logger of the run (a MsgLogger counting the affected rows); the kinds give their own.</summary>
    protected virtual MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new MsgLogger();
    }

    /// <summary>The kinds fill aCustomAttributes (columns they read themselves) here.</summary>
    [ClipperCallingConvention(new string[] { })]
    protected virtual void InitializeAttributes(params __Usual[] a)
    {
    }

    /// <summary>The attributes of the import (the kinds merge aCustomAttributes with their manager's).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Array BuildImportAttributes(params __Usual[] a)
    {
        return aCustomAttributes;
    }

    /// <summary>Called once aDynDataAttributes were made from the window cache.</summary>
    protected virtual void HandleDynDataAttributesCreated()
    {
    }

    /// <summary>Called after a sheet was read and the columns were matched.</summary>
    protected virtual void HandleSheetWasRead()
    {
    }

    /// <summary>The kinds add their own settings (identification options …) to the settings group.</summary>
    public virtual void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool BeforeImport(params __Usual[] a)
    {
        return true;
    }

    /// <summary>Imports one row (its cells from column A); false stops the import.</summary>
    public virtual bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool AfterImport(params __Usual[] a)
    {
        return true;
    }

    /// <summary>Told after the run whether it was committed (the kinds refresh their windows).</summary>
    public virtual void NotifyImportDone(bool lCommitted)
    {
    }

    /// <summary>
    /// Every chosen attribute needs a valid column and every mandatory attribute must be chosen;
    /// the faults are logged. True when there were none.
    /// </summary>
    public virtual bool _ValidateImportAttributes(__Array aAttribs)
    {
        bool lValid = true;
        foreach (ExcelImportAttribute oRow in aExcelAttributes)
        {
            ImportAttribute oAttrib = oRow.Attribute;
            oAttrib.ClearError();
            if (oAttrib.IsMandatory && !oRow.CheckBox.Value.IsNil && !(bool)oRow.CheckBox.Value && oRow.CheckBox.Enabled)
            {
                oLogger.LogErrNoRow(oAttrib.Label + ": " + Lang.GetLang("LANG_MANDATORY_FIELD"));
                oAttrib.MarkError();
                lValid = false;
            }
        }
        foreach (__Usual uAttrib in aAttribs)
        {
            ImportAttribute oAttrib = (ImportAttribute)__Usual.ToObject(uAttrib);
            if (!oAttrib.CheckIfDataColumnIsValid())
            {
                oLogger.LogErrNoRow(oAttrib.Label + ": " + Lang.GetLang("LANG_INVALID_COLUMN") + " '" + oAttrib.DataCol + "'");
                lValid = false;
            }
        }
        return lValid;
    }

    /// <summary>True when a dynamic data attribute is part of the import.</summary>
    public virtual bool IncludeDynamicAttributeInImport()
    {
        foreach (__Usual uAttrib in aDynDataAttributes)
        {
            if (((ImportAttribute)__Usual.ToObject(uAttrib)).IncludeInImport)
                return true;
        }
        return false;
    }

    /// <summary>The row of the attribute named cName (its label); null when there is none.</summary>
    public virtual ExcelImportAttribute GetExcelImportAttribute(string cName)
    {
        foreach (ExcelImportAttribute oRow in aExcelAttributes)
        {
            if (string.Equals(oRow.Attribute.Name, cName, StringComparison.CurrentCultureIgnoreCase) || string.Equals(oRow.Attribute.Label, cName, StringComparison.CurrentCultureIgnoreCase))
                return oRow;
        }
        return null;
    }

    public virtual ImportAttribute GetImportAttribute(string cName)
    {
        ExcelImportAttribute oRow = GetExcelImportAttribute(cName);
        return oRow == null ? null : oRow.Attribute;
    }

    public virtual GUIElementLogical GetImportAttributeCheckBox(string cName)
    {
        ExcelImportAttribute oRow = GetExcelImportAttribute(cName);
        return oRow == null ? null : oRow.CheckBox;
    }

    /// <summary>
    /// Makes the attribute cName mandatory or not; with lSetInclude its check box follows (a
    /// mandatory attribute is checked and cannot be unchecked; one no longer mandatory is unchecked).
    /// </summary>
    public virtual void SetMandatoryAttributeStatus(string cName, bool lMandatory, bool lSetInclude = false)
    {
        ExcelImportAttribute oRow = GetExcelImportAttribute(cName);
        if (oRow == null)
            return;
        oRow.Attribute.IsMandatory = lMandatory;
        if (lSetInclude)
        {
            oRow.CheckBox.Value = lMandatory;
            if (lMandatory)
                oRow.CheckBox.Disable();
            else
                oRow.CheckBox.Enable();
        }
    }

    /// <summary>Lets the user change the attribute's check box and column, or not.</summary>
    public virtual void SetAttributeControlsReadOnly(string cName, bool lReadOnly)
    {
        ExcelImportAttribute oRow = GetExcelImportAttribute(cName);
        if (oRow == null)
            return;
        oRow.CheckBox.SetReadOnly(lReadOnly || oRow.Attribute.IsMandatory);
        oRow.TextField.SetReadOnly(lReadOnly);
    }

    protected virtual void _DrawControls()
    {
        int nRows = (int)Functions.ALen(aImportAttributes) + (int)Functions.ALen(aDynDataAttributes);
        this.Form.AutoScroll = true;
        this.Form.ClientSize = new System.Drawing.Size(640, Math.Min(900, 330 + 26 * nRows));
        int nTop = (int)this.CanvasArea.Height - 10;

        DrawerProperties oProperties = new DrawerProperties();
        oProperties.ColumnWidth = new __Array(new __Usual[] { 200 });
        oProperties.DrawBorder = true;
        oProperties.BorderLabel = Lang.GetLang("LANG_EXCEL_FILE");
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(oProperties);
        oDrawer.Add(Lang.GetLang("LANG_FILE") + ":", oGEFileButton = new GUIElementButton(new __Usual[] { "ChooseFile", 2, "", "", new Dimension(380, 20) }));
        oDrawer.Add(Lang.GetLang("LANG_SHEET") + ":", oGESheet = new GUIElementComboBox(new __Usual[] { new __Array(), 4, new Dimension(210, 20), "", false }));
        oDrawer.Add(Lang.GetLang("LANG_HEADER_ROW") + ":", oGEHeaderRow = new GUIElementText(new __Usual[] { new Dimension(40, 20) }));
        oDrawer.Add(Lang.GetLang("LANG_FIRST_DATA_ROW") + ":", oGEFirstRow = new GUIElementText(new __Usual[] { new Dimension(40, 20) }));
        oGEHeaderRow.DefaultVal = "1";
        oGEFirstRow.DefaultVal = "2";
        BoundingBox oBox = oDrawer.Draw(this, new Point(5, nTop));

        oProperties = new DrawerProperties();
        oProperties.ColumnWidth = new __Array(new __Usual[] { 200 });
        oProperties.DrawBorder = true;
        oProperties.BorderLabel = Lang.GetLang("LANG_SETTINGS");
        oDrawer = new DynamicGUIDrawer(oProperties);
        this.AddExtraSettings(oDrawer);
        if (Functions.ALen(oDrawer.GUIElements) > 0)
            oBox = oDrawer.Draw(this, new Point(5, (int)oBox.Bottom - 10));

        // one row per attribute: its label with the "import" check box, and its column beside it
        oProperties = new DrawerProperties();
        oProperties.ColumnWidth = new __Array(new __Usual[] { 300 });
        oProperties.DrawBorder = true;
        oProperties.BorderLabel = Lang.GetLang("LANG_COLUMNS");
        DynamicGUIDrawer oLabels = new DynamicGUIDrawer(oProperties);
        DrawerProperties oColumnProperties = new DrawerProperties();
        oColumnProperties.ColumnWidth = new __Array(new __Usual[] { 0 });
        oColumnProperties.DrawBorder = true;
        oColumnProperties.BorderLabel = " ";
        DynamicGUIDrawer oColumns = new DynamicGUIDrawer(oColumnProperties);
        aExcelAttributes = new List<ExcelImportAttribute>();
        foreach (__Array aList in new __Array[] { aImportAttributes, aDynDataAttributes })
        {
            foreach (__Usual uAttrib in aList)
            {
                ImportAttribute oAttrib = (ImportAttribute)__Usual.ToObject(uAttrib);
                string cLabel = oAttrib.Label;
                if (aList == aDynDataAttributes && !Functions.Empty(cDynDataName))
                    cLabel = cDynDataName + ": " + cLabel;
                GUIElementLogical oCheck = new GUIElementLogical();
                GUIElementText oText = new GUIElementText(new __Usual[] { new Dimension(50, 20) });
                oLabels.Add(cLabel, oCheck);
                oColumns.Add("", oText);
                oAttrib.ColGuiElement = oText;
                aExcelAttributes.Add(new ExcelImportAttribute(oAttrib, oCheck, oText));
            }
        }
        int nBottom = (int)oBox.Bottom - 10;
        oLabels.Draw(this, new Point(5, nBottom));
        oColumns.Draw(this, new Point(340, nBottom));
        AddButtons(false);
    }

    /// <summary>The file chooser's method: asks for an Excel file and reads it (LoadFile).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseFile(params __Usual[] a)
    {
        using (System.Windows.Forms.OpenFileDialog oDialog = new System.Windows.Forms.OpenFileDialog())
        {
            oDialog.Filter = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls";
            if (oDialog.ShowDialog(this.Form) != System.Windows.Forms.DialogResult.OK)
                return;
            LoadFile(oDialog.FileName);
        }
    }

    /// <summary>
    /// Takes cFile as the file to import: lists its sheets, reads the first one (ReadSheet) and
    /// enables Start. False, after telling the user, when the file cannot be opened.
    /// </summary>
    public virtual bool LoadFile(string cFile)
    {
        ExcelWrapperVO oExcel = new ExcelWrapperVO();
        if (!oExcel.SetFilePathToOpen(cFile, true))
        {
            new ErrorBox(this, Lang.GetLang("LANG_UNABLE_TO_OPEN_FILE") + ": '" + cFile + "'").Show();
            return false;
        }
        try
        {
            oExcel.StartExcel();
            aSheetNames = oExcel.SheetNames ?? new string[0];
        }
        catch (Torvoza.Galtenix.Library.ExcelWrapperException oException)
        {
            new ErrorBox(this, oException.Message).Show();
            return false;
        }
        finally
        {
            _QuitExcel(oExcel);
        }
        cFileName = cFile;
        oGEFileButton.SetMethodResult(cFile, cFile);
        __Array aSheets = new __Array();
        foreach (string cSheet in aSheetNames)
            Functions.AAdd(aSheets, new __Array(new __Usual[] { cSheet, cSheet }));
        this.SuppressSelectEvents = true;
        ((ComboBox)oGESheet.Control).FillUsing(aSheets);
        if (aSheetNames.Length > 0)
            oGESheet.Value = aSheetNames[0];
        this.SuppressSelectEvents = false;
        ReadSheet();
        oStartStopButton.Enable();
        return true;
    }

    /// <summary>
    /// Closes the file read. Excel has quit once Quit gets to releasing its references, so a
    /// failure there (an Excel whose objects are no COM objects) leaves nothing open.
    /// </summary>
    protected static void _QuitExcel(ExcelWrapperVO oExcel)
    {
        try
        {
            oExcel.Quit();
        }
        catch (Torvoza.Galtenix.Library.ExcelWrapperException)
        {
        }
    }

    /// <summary>A new sheet chosen: its header row is read again.</summary>
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual uResult = base.ListBoxSelect(a);
        ControlEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ControlEvent : null;
        if (oEvent != null && oGESheet != null && oEvent.Control == oGESheet.Control && !Functions.Empty(cFileName))
            ReadSheet();
        return uResult;
    }

    /// <summary>
    /// Reads the header row of the chosen sheet; with lEnableMatchedFields every attribute whose
    /// label is a header gets that column and is included. Then HandleSheetWasRead.
    /// </summary>
    public virtual void ReadSheet()
    {
        __Array aHeaders = _ReadRows(_NumberOf(oGEHeaderRow, 1), _NumberOf(oGEHeaderRow, 1), null);
        if (lEnableMatchedFields && Functions.ALen(aHeaders) > 0)
        {
            __Array aHeader = (__Array)aHeaders[0];
            for (int nCol = 1; nCol <= (int)Functions.ALen(aHeader); nCol++)
            {
                string cHeader = Functions.AllTrim(global::Library.Functions.FromExcelToString(aHeader[nCol - 1]));
                if (Functions.Empty(cHeader))
                    continue;
                foreach (ExcelImportAttribute oRow in aExcelAttributes)
                {
                    if (string.Equals(Functions.AllTrim(oRow.Attribute.Label), cHeader, StringComparison.CurrentCultureIgnoreCase) || string.Equals(Functions.AllTrim(oRow.Attribute.Name), cHeader, StringComparison.CurrentCultureIgnoreCase))
                    {
                        oRow.TextField.Value = Torvoza.Galtenix.Library.ExcelWrapperBase.ColumnAddressFromNumber(nCol);
                        oRow.CheckBox.Value = true;
                    }
                }
            }
        }
        this.HandleSheetWasRead();
    }

    protected static int _NumberOf(GUIElement oElement, int nDefault)
    {
        int nValue;
        return int.TryParse(Functions.AllTrim(Functions.AsString(oElement.Value)), out nValue) && nValue > 0 ? nValue : nDefault;
    }

    /// <summary>
    /// The rows nFromRow..nToRow (0: to the last used row) of the chosen sheet, each an array of
    /// its cells from column A; oProgress (if given) is set up for them.
    /// </summary>
    protected virtual __Array _ReadRows(int nFromRow, int nToRow, ProgressBarDialog oProgress)
    {
        __Array aRows = new __Array();
        ExcelWrapperVO oExcel = new ExcelWrapperVO();
        if (Functions.Empty(cFileName) || !oExcel.SetFilePathToOpen(cFileName, true))
            return aRows;
        try
        {
            oExcel.StartExcel();
            string cSheet = Functions.AsString(oGESheet.Value);
            if (!Functions.Empty(cSheet))
                oExcel.SetActiveSheet(cSheet);
            int nLastRow = nToRow > 0 ? nToRow : oExcel.GetUsedRows();
            // a range of one cell is no row array for the reader: at least two columns are read
            int nLastCol = Math.Max(2, oExcel.GetUsedCols());
            for (int nRow = nFromRow; nRow <= nLastRow; nRow++)
            {
                __Array aRow = new __Array();
                foreach (object oCell in oExcel.ReadOneRow(nRow, 1, nLastCol))
                    Functions.AAdd(aRow, oCell == null ? __Usual._NIL : new __Usual(oCell));
                Functions.AAdd(aRows, aRow);
            }
        }
        catch (Torvoza.Galtenix.Library.ExcelWrapperException oException)
        {
            oLogger.LogErrNoRow(oException.Message);
        }
        finally
        {
            _QuitExcel(oExcel);
        }
        return aRows;
    }

    /// <summary>The attributes the user chose, with their columns (checked and with a column given).</summary>
    protected virtual __Array _ChosenAttributes()
    {
        __Array aChosen = new __Array();
        foreach (ExcelImportAttribute oRow in aExcelAttributes)
        {
            ImportAttribute oAttrib = oRow.Attribute;
            oAttrib.DataCol = Functions.AsString(oRow.TextField.Value);
            oAttrib.ColOffset = 0;
            oAttrib.IncludeInImport = !oRow.CheckBox.Value.IsNil && (bool)oRow.CheckBox.Value;
            oAttrib.Logger = oLogger;
            if (oAttrib.IncludeInImport)
                Functions.AAdd(aChosen, new __Usual(oAttrib));
        }
        return aChosen;
    }

    /// <summary>Start: the import run (see the class); true when it was committed.</summary>
    public virtual bool DoActions()
    {
        oLogger = this.CreateMsgLogger();
        __Array aAttribs = _ChosenAttributes();
        if (Functions.Empty(cFileName) || !this._ValidateImportAttributes(aAttribs))
        {
            oLogger.ShowMessages(this, (string)this.Caption, Lang.GetLang("LANG_IMPORT_NOT_STARTED"));
            return false;
        }
        this.Pointer = new Pointer(5);
        bool lWasInProgress = lInProgress;
        lInProgress = true;
        Torvoza.Galtenix.Library.cSQLConnection oConnection = oProject.Connection;
        bool lOk = !lUseTransaction || oConnection.BeginTransaction();
        bool lCommitted = false;
        try
        {
            lOk = lOk && this.BeforeImport();
            if (lOk)
            {
                int nFirstRow = _NumberOf(oGEFirstRow, 2);
                __Array aRows = _ReadRows(nFirstRow, 0, null);
                ProgressBarDialog oProgress = ShowProgress(true, (int)Functions.ALen(aRows));
                oLogger.RowNo = nFirstRow - 1;
                foreach (__Usual uRow in aRows)
                {
                    if (!lInProgress)
                    {
                        // stopped by the user: nothing of the run is kept
                        oLogger.LogErrNoRow(Lang.GetLang("LANG_IMPORT_STOPPED"));
                        lOk = false;
                        break;
                    }
                    oLogger.NextRow();
                    oProgress.AdvanceAndProgress(Lang.GetLang("LANG_ROW") + " " + (nFirstRow + (int)oProgress.Position - 1).ToString());
                    __Array aRow = (__Array)uRow;
                    bool lEmpty = true;
                    foreach (__Usual uCell in aRow)
                    {
                        if (!Functions.Empty(global::Library.Functions.FromExcelToString(uCell)))
                        {
                            lEmpty = false;
                            break;
                        }
                    }
                    if (lEmpty)
                        continue;
                    if (!this.ImportRow(aRow, aAttribs))
                    {
                        lOk = false;
                        break;
                    }
                }
                HideProgress();
            }
            lOk = lOk && this.AfterImport();
        }
        catch (Exception oException)
        {
            oLogger.LogErrNoRow(oException.Message);
            lOk = false;
        }
        finally
        {
            if (lUseTransaction)
            {
                if (lOk)
                    lCommitted = oConnection.Commit();
                else
                    oConnection.Rollback();
            }
            else
            {
                lCommitted = lOk;
            }
            this.Pointer = new Pointer(6);
            lInProgress = lWasInProgress;
        }
        this.NotifyImportDone(lCommitted);
        oLogger.ShowMessages(this, (string)this.Caption, Functions.AsString(cNumberOfRowsAffected) + " " + oLogger.AffectedRows.ToString());
        return lCommitted;
    }
}
