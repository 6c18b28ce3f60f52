using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using Media = System.Windows.Media;

///<summary>
/// Excel Wrapper part of Torvoza.Galtenix.Library namespace
///</summary>
namespace Torvoza.Galtenix.Library
{
    using Language = Torvoza.Galtenix.Language.Language;

    public partial class ExcelWrapperBase
    {
        #region Constants

        /// <summary>
        /// The max string length of a cell in Excel 2000/2002/2003
        /// </summary>
        public const int CellDataMaxLengthVersion10 = 890;

        /// <summary>
        /// The max string length of a cell in Excel 2007 - 32767 characters
        /// </summary>
        public const int CellDataMaxLengthVersion11 = 32767;

        /// <summary>
        /// The default column start of data
        /// </summary>
        public const int DefaultColumnStartData = 1;

        /// <summary>
        /// Numeric equivalent to Excel.XlHAlign.xlHAlignRight
        /// </summary>
        public const int ExcelRight = -4152;

        public const double ExcelVersion11 = 11.0;

        /// <summary>
        /// Regular expression to apply to determine is a string is a valid Excel cell address/id (i.e. "A5", "B2", "ZZ4"
        /// ). 
        /// <example>
        /// <code>
        /// System.Text.RegularExpressions.Regex cellIdRE = new System.Text.RegularExpressions.Regex(ExcelWrapperBase.CellIdRegularExpression);
        /// bool isValidCellId = cellIdRE.Match(cellId).Success; 
        /// </code>
        /// </example>
        /// </summary>
        public const string CellIdRegularExpression = "^([a-zA-z]+)([0-9]+)$";

        /// <summary>
        /// Regular expression to apply to determine is a string is a valid Excel column address/id (i.e. "A", "BB",
        /// "ZZ"). 
        /// <example>
        /// <code>
        /// System.Text.RegularExpressions.Regex columnIdRE = new System.Text.RegularExpressions.Regex(ExcelWrapperBase.ColumnIdRegularExpression);
        /// bool isValidCollIdId = columnIdRE.Match(columnId).Success; 
        /// </code>
        /// </example>
        /// </summary>
        public const string ColumnIdRegularExpression = "^([a-zA-z]+)";

        /// <summary>
        /// String used when replacing illegal characters
        /// </summary>
        public const string IllegalCharacterReplacement = "-";

        #endregion

        #region Private Fields

        /// <summary>
        /// COM references owned by this instance. CleanUpExcel releases them, and they must not be
        /// used after that.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application excelApp;

        private Microsoft.Office.Interop.Excel.Workbooks workbooks;

        private Microsoft.Office.Interop.Excel._Worksheet worksheet;

        /// <summary>
        /// The sheet that was active before StartExcel switched to sheetNumber. ShowExcel
        /// re-activates it once and then clears it.
        /// </summary>
        private Microsoft.Office.Interop.Excel._Worksheet defaultWorksheet;
        /// <summary>
        /// Culture pair swapped onto the thread around every Excel call. Both are null until
        /// StartExcel runs.
        /// </summary>
        private System.Globalization.CultureInfo defaultCulture;
        private System.Globalization.CultureInfo userCulture;

        #endregion

        #region Private/Protected Fields

        /// <summary>
        /// Sheet row (before offsetRowStart) where headers start. It leaves rows 2 to 4 free for
        /// the title lines written by ExportToExcel.
        /// </summary>
        private int headerRowStart = 6;
        /// <summary>
        /// Column (before offsetColumnStart) for the next header block. Each FillHeader call
        /// advances it, so consecutive blocks sit side by side.
        /// </summary>
        private int currentHeaderPos = 1;

        private int offsetColumnStart;
        private int offsetRowStart;
        private bool openReadOnly = false;
        /// <summary>
        /// The formats last passed to FormatColumns. FillHeader resets it to null.
        /// </summary>
        private string[] columnFormat;
        private double currentExcelVersion;
        #endregion

        #region Properties

        /// <summary>
        /// Write-only. It decides whether the user gets control of Excel and whether Quit closes
        /// it.
        /// </summary>
        public bool AllowUserControl
        {
            set { this.allowUserControl = value; }
        }

        /// <summary>
        /// Gets or sets the Excel cell address/id (i.e. "A1", "ZZ5") to use as the starting 
        /// location for filling data
        /// </summary>
        public virtual string DataStartCell
        {
            // A null or empty value is ignored and leaves the offsets unchanged. An invalid
            // address shows a message box instead of throwing.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var cellIdRE = new Regex(CellIdRegularExpression);
                    Match cellIdMatch = cellIdRE.Match(value);

                    if (!cellIdMatch.Success)
                    {
                        MessageBox.Show(
                            string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value),
                            Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    var groups = cellIdMatch.Groups;

                    if (groups.Count != 3)
                    {
                        MessageBox.Show(
                            string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value),
                            Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // Both offsets are zero-based. For example, "C5" gives OffsetColumnStart 2 and
                    // OffsetRowStart 4.
                    this.OffsetColumnStart = ExcelWrapperBase.ColumnNumberFromAddress(groups[1].Value) - 1;
                    this.OffsetRowStart = int.Parse(groups[2].Value) - 1;
                }
            }
        }

        /// <summary>
        /// One-based view of OffsetColumnStart. Setting 3 stores 2.
        /// </summary>
        public int DataStartColumn
        {
            get { return this.OffsetColumnStart + 1; }

            set { this.OffsetColumnStart = value - 1; }
        }

        public virtual int HeaderRowStart
        {
            set { this.headerRowStart = value; }
        }

        public int OffsetColumnStart
        {
            get { return this.offsetColumnStart; }

            set { this.offsetColumnStart = value; }
        }

        public virtual int OffsetRowStart
        {
            set { this.offsetRowStart = value; }
        }

        /// <summary>
        /// Gets an array of strings with all the available/visible worksheet names in "SheetNames" property
        /// </summary>
        public string[] SheetNames
        {
            get
            {
                var returnValue = new List<string>();

                // Sheet collections are one-based, so index i + 1 is used below. Hidden sheets are
                // left out of the result.
                int numberOfSheets = this.excelApp.Sheets.Count;

                for (int i = 0; i < numberOfSheets; i++)
                {
                    var worksheet = (Excel._Worksheet) this.excelApp.Sheets[i + 1];

                    if (worksheet.Visible == Excel.XlSheetVisibility.xlSheetVisible)
                    {
                        returnValue.Add(worksheet.Name);
                    }
                }

                return returnValue.ToArray();
            }
        }

        public virtual int SheetNumber
        {
            set { this.sheetNumber = value; }
        }

        /// <summary>
        /// Gets the invariant culture of the current system culture
        /// </summary>
        public virtual System.Globalization.CultureInfo UserCulture
        {
            get { return this.userCulture; }
        }

        /// <summary>
        /// Gets the version of Excel currently being wrapped. 
        /// </summary>
        public virtual int Version
        {
            // Only the major part is returned. For example, "16.0" gives 16. The culture switch
            // brackets the COM read.
            get
            {
                this.UseDefaultCulture();
                string excelVersion = this.excelApp.Version;
                int indexOfDot = excelVersion.IndexOf('.');
                excelVersion = excelVersion.Substring(0, indexOfDot);
                this.UseUserCulture();
                return int.Parse(excelVersion);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Converts a one-based column number to bijective base-26 letters. For example, 28 gives
        /// modulo 1 ("B") and dividend 1, then modulo 0 ("A"), so the result is "AB". Zero or a
        /// negative number gives an empty string.
        /// </summary>
        public static string ColumnAddressFromNumber(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = string.Empty;

            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString(CultureInfo.InvariantCulture) + columnName;
                dividend = ((dividend - modulo) / 26);
            }

            return columnName;
        }

        /// <summary>
        /// The inverse of ColumnAddressFromNumber. For example, "AB" gives 2 + 1*26 = 28. An empty
        /// string gives 0. Characters other than letters produce meaningless numbers.
        /// </summary>
        public static int ColumnNumberFromAddress(string colAdress)
        {
            int columnNumber = 0;
            int iMul = 1;
            colAdress = colAdress.ToUpper();
            for (int i = colAdress.Length - 1; i >= 0; i--)
            {
                columnNumber += ((int) colAdress[i] - 65 + 1)*iMul;
                iMul = iMul*26;
            }
            return columnNumber;
        }

        /// <summary>
        /// Exports the data from the 2-dimensional datagrid into the Excel file in the predetermined format
        /// </summary>
        /// <param name="header">
        /// The string[0,0] to serve as the header row of the file. 
        /// </param>
        /// <param name="values">
        /// The object[x,y]  of data to be exported.
        /// </param>
        /// <param name="title">
        /// The string used as the file title printed on the first line of the file.
        /// </param>
        /// <param name="formats">
        /// Optional the string[,] of enotations used to format data and headers.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> indicating success or failure of the export.
        /// </returns>
        public static bool ExportToExcel(
            string[,] header,
            object[,] values,
            string title,
            string[] formats = null)
        {
            // A fresh instance with no file path, so StartExcel creates a blank workbook.
            var excelWrapperBase = new ExcelWrapperBase();
            try
            {
                excelWrapperBase.StartExcel();
            }
            catch (ExcelWrapperException ex)
            {
                MessageBox.Show(ex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                // Releases whatever COM references StartExcel managed to obtain before it failed.
                excelWrapperBase.CleanUpExcel();
                return false;
            }

            try
            {
                // The title goes on row 2, the note on row 3 and the timestamp on row 4, all in
                // the first data column above the headers at headerRowStart.
                excelWrapperBase.FillText(title, 2, 14, true);

                excelWrapperBase.FillText(Language.GetLang("LANG_GENERATED_BY_GALTENIX"), 3, 8);
                excelWrapperBase.FillText(
                    DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    4,
                    8);

                // endRow is the row just below the headers, which is where the formats and the
                // data start.
                int endRow = excelWrapperBase.FillHeader(header);

                if (formats != null)
                {
                    // Formats have to be applied before FillData. A text format set after the
                    // values are written would not stop Excel from converting strings to numbers
                    // or dates.
                    excelWrapperBase.FormatColumns(formats, 0, endRow, values.GetUpperBound(0) + 1);
                }

                excelWrapperBase.FillData(values, endRow);

                // Excel is made visible before the finally block runs. The cleanup below only
                // releases this process's references, so the shown workbook stays open for the
                // user.
                excelWrapperBase.ShowExcel();

                return true;
            }
            catch (ExcelWrapperException ex)
            {
                var errorMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    errorMsg += string.Format("\n\n{0}", ex.InnerException.Message);
                }
                MessageBox.Show(
                    errorMsg,
                    Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }
            finally
            {
                excelWrapperBase.CleanUpExcel();
            }
        }

        /// <summary>
        /// Determines whether or not a value is a valid Excel column id.
        /// </summary>
        /// <param name="columnId">
        /// The column id.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> indicating whether or not the value is a valid Excel column.
        /// </returns>
        public static bool IsValidColumnId(string columnId)
        {
            if (string.IsNullOrEmpty(columnId))
            {
                return false;
            }

            var columnIdRE = new Regex(ColumnIdRegularExpression);
            return columnIdRE.Match(columnId).Success;
        }

        public virtual void CleanUpExcel()
        {
            // Only the reference is dropped here. The same COM object may also be held in
            // worksheet, which is released below.
            this.defaultWorksheet = null;

            if (this.worksheet != null)
            {
                // References are released from the innermost object outward: sheet, then
                // workbooks, then the application. Only a COM object has references to release;
                // any other object is only dropped.
                if (Marshal.IsComObject(this.worksheet)) Marshal.ReleaseComObject(this.worksheet);
                this.worksheet = null;
            }

            if (this.workbooks != null)
            {
                if (Marshal.IsComObject(this.workbooks)) Marshal.ReleaseComObject(this.workbooks);
                this.workbooks = null;
            }

            if (this.excelApp != null)
            {
                if (Marshal.IsComObject(this.excelApp)) Marshal.ReleaseComObject(this.excelApp);
                this.excelApp = null;
            }
        }

        public void FillDown(int startRow, int noRows, int noCols)
        {
            // Excel calls are made under en-US, because culture-dependent COM calls can fail or
            // misparse under other locales. The user culture is restored in finally.
            UseDefaultCulture();

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                // The range spans noRows rows from startRow across noCols columns, starting at the
                // data column offset. FillDown copies the top row of that range into the rows
                // below it.
                Excel.Range rData = this.worksheet.Range[
                    ColumnAddressFromNumber(this.offsetColumnStart + 1) + (this.offsetRowStart + startRow),
                    ColumnAddressFromNumber(this.offsetColumnStart + noCols) +
                    (this.offsetRowStart + startRow + noRows - 1)];

                // This copies and pastes (i.e. "drags down") only formulas/data.  Keeps all formatting
                rData.FillDown();
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// (wrapper function) Takes the passed datagrid data and enters it into the Excel file.
        /// </summary>
        /// <param name="headers">
        /// The headers to place at the top of each column.
        /// </param>
        /// <returns>
        /// The <see cref="int"/> number of the row of headers.
        /// </returns>
        public int FillHeader(string[,] headers)
        {
            // The defaults are bold, italic and wrapped text, row height 15, border colour index 1
            // and grey fill index 15, at the current header position with an AutoFilter.
            return this.FillHeader(headers, true, true, true, 15, 1, 15);
        }

        /// <summary>
        /// (original function) Used when exporting a datagrid to Excel - enters the specified headers - and adjusts
        /// formatting of the headers via the passed-in parameters
        /// </summary>
        /// <param name="headers">
        /// The headers to place at the top of each column.
        /// </param>
        /// <param name="bold">
        /// Cell bold?
        /// </param>
        /// <param name="italic">
        /// Cell italics?
        /// </param>
        /// <param name="wrapText">
        /// Wrap text in cell?
        /// </param>
        /// <param name="rowHeight">
        /// Height of row?
        /// </param>
        /// <param name="borderColorIndex">
        /// Edits color of boarders around cell?
        /// </param>
        /// <param name="interiorColorIndex">
        /// Edits the color of the interior of the cell?
        /// </param>
        /// <returns>
        /// The <see cref="int"/> number of the row of headers.
        /// </returns>
        public int FillHeader(
            string[,] headers,
            bool bold,
            bool italic,
            bool wrapText,
            int rowHeight,
            int borderColorIndex,
            int interiorColorIndex)
        {
            return this.FillHeader(
                headers,
                bold,
                italic,
                wrapText,
                rowHeight,
                borderColorIndex,
                interiorColorIndex,
                this.headerRowStart,
                this.currentHeaderPos,
                true);
        }

        /// <summary>
        /// Writes a rows x columns block of headers at (startRow, startColumn), both relative to
        /// the offsets. It returns the first row below the block, relative to offsetRowStart. For
        /// example, with offsets 0 and startRow 6, two header rows occupy rows 6 and 7 and the
        /// return value is 8.
        /// </summary>
        public int FillHeader(
            string[,] headers,
            bool bold,
            bool italic,
            bool wrapText,
            int rowHeight,
            int borderColorIndex,
            int interiorColorIndex,
            int startRow,
            int startColumn,
            bool addAutoFilter)
        {
            this.UseDefaultCulture();
            // A new header invalidates formats from an earlier table.
            this.columnFormat = null;

            startColumn = this.offsetColumnStart + startColumn;
            startRow = this.offsetRowStart + startRow;

            int noCols;
            int lastRow;

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                int noRows = headers.GetLength(0);
                lastRow = startRow + (noRows - 1);

                noCols = headers.GetLength(1);

                string topLeft = ColumnAddressFromNumber(startColumn) + startRow;
                string topRight = ColumnAddressFromNumber(startColumn + noCols - 1) + startRow;
                string bottomLeft = ColumnAddressFromNumber(startColumn) + lastRow;
                string bottomRight = ColumnAddressFromNumber(startColumn + noCols - 1) + lastRow;

                Excel.Range rHeader = this.worksheet.Range[topLeft, bottomRight];
                rHeader.Font.Bold = bold;
                rHeader.Font.Italic = italic;
                rHeader.Borders.ColorIndex = borderColorIndex;
                rHeader.Interior.ColorIndex = interiorColorIndex;
                rHeader.RowHeight = rowHeight;
                rHeader.WrapText = wrapText;
                rHeader.VerticalAlignment = 1;

                // Assigning the whole 2-D array writes every header in one COM call.
                rHeader.Value = headers;
                this.worksheet.Range[topLeft, topRight].Font.Bold = true; //Bold for first row

                // Sets a uniform starting width of 12 for each header column.
                this.worksheet.Range[topLeft, bottomRight].Columns.ColumnWidth = 12; //Width (for header)

                // Merge cells (if there is a multi-line header - with first row always being a "header" and last row always being "separator"
                if (startRow != lastRow)
                {
                    // Turns off the Excel prompt that merging would discard values from the
                    // non-leading cells. It is turned back on after the loop.
                    this.excelApp.DisplayAlerts = false;
                    // The last header row is never merged, because it carries the AutoFilter. Each
                    // row merges runs of adjacent equal texts.
                    for (int row = 0; row < noRows - 1; row++)
                    {
                        int rowIndex = startRow + row;
                        string currentHeader = string.Empty;
                        string lastHeader = string.Empty;
                        int mergeStart = startColumn;
                        for (int col = 0; col < noCols; col++)
                        {
                            currentHeader = headers[row, col];
                            if (col > 0)
                            {
                                lastHeader = headers[row, col - 1];
                            }
                            bool merged = true;
                            // Only merged if the cell above is merged (if the row is not the first header row)
                            if (string.Compare(lastHeader, currentHeader) != 0)
                            {
                                merged = false;
                            }
                            else if (row > 0 && col > 0)
                            {
                                for (int upRow = 0; upRow < row; upRow++)
                                {
                                    if (string.Compare(headers[upRow, col], headers[upRow, col - 1]) != 0)
                                    {
                                        merged = false;
                                        break;
                                    }
                                }
                            }

                            if (!merged)
                            {
                                if (col > 0)
                                {
                                    // Merges the finished run from mergeStart to the previous
                                    // column when the run is more than one cell wide.
                                    if (startColumn - mergeStart + col > 0)
                                    {
                                        var mergeCols = ColumnAddressFromNumber(mergeStart) + rowIndex;

                                        var mergeRangeRow = ColumnAddressFromNumber(startColumn + col - 1) +
                                                            rowIndex;

                                        this.worksheet.Range[mergeCols, mergeRangeRow].MergeCells = true;
                                    }
                                }

                                mergeStart = startColumn + col;
                            }
                        }

                        // Closes the run that is still open at the right edge of the row.
                        if (startColumn + noCols - 1 - mergeStart > 0)
                        {
                            var currentRow = ColumnAddressFromNumber(mergeStart) + rowIndex;
                            var newRow = ColumnAddressFromNumber(startColumn + noCols - 1) + rowIndex;

                            this.worksheet.Range[currentRow, newRow].MergeCells = true;
                        }
                    }

                    this.excelApp.DisplayAlerts = true;
                }

                if (addAutoFilter)
                {
                    object missing = Type.Missing;
                    // A sheet can hold only one AutoFilter, so any existing one is removed first.
                    if (this.worksheet.AutoFilterMode)
                    {
                        this.worksheet.AutoFilterMode = false;
                    }

                    // Filter buttons are placed on the bottom header row only. Field 1 with no
                    // criteria shows the buttons without filtering any rows.
                    this.worksheet.Range[bottomLeft, bottomRight].AutoFilter(
                        1,
                        missing,
                        Excel.XlAutoFilterOperator.xlAnd,
                        missing,
                        true);
                }
            }
            catch (Exception ex)
            {
                // The finally block restores the user culture as well, so this call is redundant
                // but harmless.
                this.UseUserCulture();
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            // Stored relative to the column offset. For example, start 1 with 3 columns makes the
            // next block start at column 4.
            this.currentHeaderPos = startColumn - this.offsetColumnStart + noCols;
            return lastRow - this.offsetRowStart + 1;
        }

        /// <summary>
        /// Takes the passed string data and enters it into the Excel file.
        /// </summary>
        /// <param name="text">
        /// The text of the datagrid.
        /// </param>
        public void FillText(string text)
        {
            this.FillText(text, 2, 12, false);
        }

        /// <summary>
        /// Takes the passed string data and enters it into the Excel file.
        /// </summary>
        /// <param name="text">
        /// Text to fill
        /// </param>
        /// <param name="row">
        /// Row to fill
        /// </param>
        public void FillText(string text, int row)
        {
            this.FillText(text, row, 12, false);
        }

        /// <summary>
        /// Fills the text to the Excel file
        /// </summary>
        /// <param name="text">
        /// Text to fill
        /// </param>
        /// <param name="row">
        /// Row to fill
        /// </param>
        /// <param name="fontSize">
        /// Font size of SpreadSheet
        /// </param>
        public virtual void FillText(string text, int row, int fontSize)
        {
            this.FillText(text, row, fontSize, false);
        }

        /// <summary>
        /// Writes text into the first data column at the given row, relative to offsetRowStart.
        /// </summary>
        public virtual void FillText(string text, int row, int fontSize, bool bold)
        {
            this.UseDefaultCulture();
            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                string cell = ColumnAddressFromNumber(this.offsetColumnStart + 1) + (this.offsetRowStart + row);

                Excel.Range r = this.worksheet.Range[cell, cell];
                Excel.Font fnt = r.Font;
                fnt.Size = fontSize;
                fnt.Bold = bold;
                r.Value = text;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Applies the passed formats to the argument rows
        /// </summary>
        /// <param name="formats">
        /// notation of formatting
        /// </param>
        /// <param name="columnOffset">
        /// offset of column
        /// </param>
        /// <param name="startRow">
        /// starting row
        /// </param>
        /// <param name="numberOfRows">
        /// number of rows
        /// </param>
        public void FormatColumns(string[] formats, int columnOffset, int startRow, int numberOfRows)
        {
            // A null or empty array does nothing and leaves columnFormat unchanged.
            if ((formats == null) || (formats.Length == 0))
            {
                return;
            }

            this.UseDefaultCulture();

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                // The range covers numberOfRows rows beginning at startRow. Column col of formats
                // maps to sheet column offsetColumnStart + columnOffset + col + 1.
                int lastRow = startRow + numberOfRows - 1;

                for (int col = 0; col < formats.Length; col++)
                {
                    Excel.Range rCol = this.worksheet.Range[
                        ColumnAddressFromNumber(
                            this.offsetColumnStart + columnOffset + col + 1) + (this.offsetRowStart + startRow),
                        ColumnAddressFromNumber(
                            this.offsetColumnStart + columnOffset + col + 1) +
                        (this.offsetRowStart + lastRow)];

                    switch (formats[col])
                    {
                        case "C":
                        case "Color":
                        case "CP":
                        case "S":
                        case "SO":
                        case "D":
                        case "DT":
                        case "L":
                            // The text format "@" keeps codes, dates and similar values exactly as
                            // given instead of letting Excel convert them. Codes that are not
                            // listed leave the column unchanged.
                            rCol.NumberFormat = "@";
                            break;

                        case "Price":
                            rCol.NumberFormat = "#,##0";
                            break;

                        case "R":
                            rCol.NumberFormat = "@";
                            // Text that is also right-aligned.
                            rCol.HorizontalAlignment = ExcelRight;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                // Stored even when applying the formats failed partway through.
                this.columnFormat = formats;

                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Styles four rows of one column starting at the header row. This uses the last assigned
        /// worksheet without re-reading the active sheet and without switching culture.
        /// </summary>
        public virtual void FormatDynDataHeader(int column)
        {
            string columnName = ColumnAddressFromNumber(this.offsetColumnStart + column);
            int rowIndex = this.offsetRowStart + this.headerRowStart;

            string topLeft = columnName + rowIndex;
            string bottomRight = columnName + (rowIndex + 3);
            Excel.Range rHeader = this.worksheet.Range[topLeft, bottomRight];
            rHeader.Font.Bold = true;
            rHeader.Font.Italic = true;
            rHeader.WrapText = false;
            rHeader.Borders.ColorIndex = 1;
            rHeader.Interior.ColorIndex = 15;
            rHeader.VerticalAlignment = 1;
        }

        /// <summary>
        /// Caches the active sheet only when none is stored yet, so it returns the last sheet this
        /// instance touched, which may no longer be the active one.
        /// </summary>
        public string GetActiveSheet()
        {
            if (this.worksheet == null)
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
            }

            return this.worksheet.Name;
        }

        public int GetUsedCols()
        {
            this.UseDefaultCulture();

            int usedCols;

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
                Excel.Range usedRange = this.worksheet.UsedRange;

                // UsedRange may not start at column A. For example, Column 3 with 4 columns gives
                // 6 as the last used column.
                usedCols = usedRange.Column + usedRange.Columns.Count - 1;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            return usedCols;
        }

        /// <summary>
        /// Get Rows that are used in Excel spreadsheet
        /// </summary>
        /// <returns>Maximum number of Rows that are in use</returns>
        public int GetUsedRows()
        {
            this.UseDefaultCulture();

            int usedRows;

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
                Excel.Range usedRange = this.worksheet.UsedRange;

                // The last used row, not a count. For example, Row 3 with 5 rows gives 7.
                usedRows = usedRange.Row + usedRange.Rows.Count - 1;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            return usedRows;
        }

        /// <summary>
        /// Returns true when both end cells of the row are merged and their merge areas start in
        /// the same column. Any zero argument returns false.
        /// </summary>
        public virtual bool IsCellsInRangeMerged(int row, int fromCol, int toCol)
        {
            if ((row == 0) || (fromCol == 0) || (toCol == 0))
            {
                return false;
            }

            this.UseDefaultCulture();

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                var firstCellName = ColumnAddressFromNumber(fromCol) + row;
                var lastCellName = ColumnAddressFromNumber(toCol) + row;

                var firstCell = this.worksheet.Range[firstCellName, firstCellName];
                // MergeCells returns DBNull when a range is only partly merged, so that case is
                // checked before casting to bool.
                if (!(firstCell.MergeCells is DBNull) && (bool) firstCell.MergeCells)
                {
                    var lastCell = this.worksheet.Range[lastCellName, lastCellName];
                    if (!(lastCell.MergeCells is DBNull) && (bool) lastCell.MergeCells)
                    {
                        // Then check if mergeArea of all columns are the same
                        if (firstCell.MergeArea.Column != lastCell.MergeArea.Column)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            return true;
        }

        public virtual void Quit()
        {
            try
            {
                // While the user keeps control, Excel is left running for them and only the
                // references are released.
                if ((!this.allowUserControl) && (this.excelApp != null))
                {
                    this.excelApp.Quit();
                }

                this.CleanUpExcel();
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
        }

        /// <summary>
        /// Method to Read One Row
        /// wrapper function
        /// </summary>
        /// <param name="row">
        /// The row of cells to read.
        /// </param>
        /// <param name="fromCol">
        /// The first column to read.
        /// </param>
        /// <param name="toCol">
        /// The last column to read.
        /// </param>
        /// <returns>
        /// An <see cref="Array"/>
        /// </returns>
        public object[] ReadOneRow(int row, int fromCol, int toCol)
        {
            // Zero marks "no position" and yields an empty array. Arguments are absolute sheet
            // coordinates, not offset-relative.
            if ((row == 0) || (fromCol == 0) || (toCol == 0))
            {
                return new object[0];
            }

            this.UseDefaultCulture();

            object[] dataArray;

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                var firstCellName = ColumnAddressFromNumber(fromCol) + row;
                var lastCellName = ColumnAddressFromNumber(toCol) + row;

                // For more than one cell, Range.Value returns a one-based 2-D array, which is why
                // the copy reads data[1, i + 1]. A single cell returns the value itself.
                object rangeValue = this.worksheet.Range[firstCellName, lastCellName].Value;
                if (!(rangeValue is object[,]))
                {
                    return new object[] { rangeValue };
                }

                object[,] data = (object[,]) rangeValue;
                dataArray = new object[data.GetLength(1)];

                for (int i = 0; i < dataArray.Length; i++)
                {
                    dataArray[i] = data[1, i + 1];
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            return dataArray;
        }

        /// <summary>
        /// Method to Read Mulitpl Rows
        /// wrapper function
        /// </summary>
        /// <param name="fromCol">
        /// The first column to read.
        /// </param>
        /// <param name="fromRow">
        /// The first row to read.
        /// </param>
        /// <param name="toCol">
        /// The last column to read.
        /// </param>
        /// <param name="toRow">
        /// The last row to read.
        /// </param>
        /// <returns>
        /// An <see cref="Array"/>
        /// </returns>
        public object[,] ReadMultipleRows(int fromCol, int fromRow, int toCol, int toRow)
        {
            // Any zero argument yields an empty array. The result is one-based in both dimensions.
            if ((fromCol == 0) || (fromRow == 0) || (toCol == 0) || (toRow == 0))
            {
                return new object[0, 0];
            }

            this.UseDefaultCulture();

            object[,] data;
            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
                var firstCellName = ColumnAddressFromNumber(fromCol) + fromRow;
                var lastCellName = ColumnAddressFromNumber(toCol) + toRow;
                object rangeValue = this.worksheet.Range[firstCellName, lastCellName].Value;
                data = rangeValue as object[,];
                if (data == null)
                {
                    // A single cell returns the value itself; it is given back as a one-based 1x1 array.
                    data = (object[,]) Array.CreateInstance(typeof(object), new[] { 1, 1 }, new[] { 1, 1 });
                    data[1, 1] = rangeValue;
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }

            return data;
        }

        /// <summary>
        /// Sets the active worksheet.
        /// </summary>
        /// <param name="name">
        /// The name of the worksheet to work with.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> indicating whether a worksheet with the name could be found in the workbook.
        /// </returns>
        /// <exception cref="COMException">
        /// Thrown when a COM error is encountered.
        /// </exception>
        /// <exception cref="TargetInvocationException">
        /// Thrown when the referenced method throws an exception.
        /// </exception>
        public bool SetActiveSheet(string name)
        {
            this.UseDefaultCulture();

            try
            {
                Excel.Sheets sheets = this.excelApp.Sheets;

                int numberOfSheets = sheets.Count;

                for (int i = 0; i < numberOfSheets; i++)
                {
                    var worksheet = (Excel._Worksheet) sheets[i + 1];

                    // The match ignores case, the first match wins, and hidden sheets are
                    // included.
                    if (string.Compare(worksheet.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        worksheet.Activate();
                        return true;
                    }
                }
            }
            catch (COMException)
            {
                return false;
            }
            catch (TargetInvocationException) //pro jistotu pokud by sheet list byl prazdny
            {
                return false;
            }
            finally
            {
                this.UseUserCulture();
            }

            return false;
        }

        /// <summary>
        /// Sets the file path for the file to open from the filesystem
        /// </summary>
        /// <param name="newFilePath">
        /// The new file path for the file to open
        /// </param>
        /// <param name="readOnly">
        /// Indicates if the file should opened as read-only
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> indicating whether the SetFilePath was called successfully.
        /// </returns>
        public virtual bool SetFilePathToOpen(string newFilePath, bool readOnly)
        {
            // The readOnly flag is stored even when the path is then rejected.
            this.openReadOnly = readOnly;
            // A null or empty path is accepted and clears filePath, which makes StartExcel create
            // a blank workbook.
            if (!string.IsNullOrEmpty(newFilePath))
            {
                if (!File.Exists(newFilePath))
                {
                    return false;
                }

                string extension = Path.GetExtension(newFilePath);
                if (string.IsNullOrEmpty(extension))
                {
                    return false;
                }

                extension = extension.ToLower();
                // Only these extensions are accepted, and the comparison ignores case.
                if (extension != ".xls" && extension != ".xlt" && extension != ".xlsx" && extension != ".xltx")
                {
                    return false;
                }
            }

            this.filePath = newFilePath;
            return true;
        }

        public virtual void ShowExcel()
        {
            if (this.excelApp == null)
            {
                return;
            }

            this.UseDefaultCulture();

            try
            {
                // Restores the sheet that was active before StartExcel switched to sheetNumber.
                if (this.defaultWorksheet != null)
                {
                    this.worksheet = this.defaultWorksheet;
                    this.worksheet.Activate();
                    this.defaultWorksheet = null;
                }
                else
                {
                    this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
                }

                // Leaves the user's selection at the top-left corner.
                this.worksheet.Range["A1", "A1"].Select();

                this.excelApp.UserControl = this.allowUserControl;
                this.excelApp.Visible = true;
                this.worksheet.Visible = Excel.XlSheetVisibility.xlSheetVisible;
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Opens the Excel application and readies for data sent to this object (i.e. data will not actually be loaded
        /// to the Excel sheet untill FillData() is called).
        /// <exception cref="ExcelWrapperException">An exception occurs while trying to start Excel.  Could be due to Excel
        /// not being installed, permission problems, or you don't have a license to run Excel</exception>
        /// </summary>
        public void StartExcel()
        {
            // The user culture must be captured before the first switch, because UseUserCulture
            // restores whatever value is stored here.
            this.SetUserCultureProperties(Thread.CurrentThread.CurrentCulture);

            this.UseDefaultCulture();

            try
            {
                // The null checks guard against a COM object that cannot be created. The generic
                // exception is then wrapped with the localized start error.
                this.excelApp = new Excel.Application();
                if (this.excelApp == null)
                {
                    throw new Exception("Unable to start Excel");
                }

                this.excelApp.UserControl = this.allowUserControl;
                this.workbooks = this.excelApp.Workbooks;
                if (this.workbooks == null)
                {
                    throw new Exception("Unable to get Excel Workbooks");
                }

                Excel._Workbook workbook;
                if (string.IsNullOrEmpty(this.filePath))
                {
                    // Missing.Value adds a blank workbook.
                    workbook = this.workbooks.Add(Missing.Value);
                }
                else if (this.openReadOnly)
                {
                    object missing = Type.Missing;
                    // The third argument opens the file itself as read-only.
                    workbook = this.workbooks.Open(
                        this.filePath,
                        missing,
                        true,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing);
                }
                else
                {
                    // Add with a path creates a new workbook based on that file, so the file on
                    // disk is not written to.
                    workbook = this.workbooks.Add(this.filePath);
                }

                if (workbook == null)
                {
                    throw new Exception("Unable to create an Excel Workbook");
                }

                //aktivace defaulniho listu (0) pokud byl ukazatel nastavan
                if (this.sheetNumber >= 0)
                {
                    this.SetActiveSheet(this.sheetNumber);
                }

                // Parsed with en-US, so a version such as "16.0" reads the same under any user
                // culture.
                this.currentExcelVersion = double.Parse(this.excelApp.Version, this.defaultCulture.NumberFormat);
            }
            catch (COMException COMex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), COMex);
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_STARTING_EXCEL"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        /// <summary>
        /// Method to comply with the max length restriction of the excel sheet
        /// </summary>
        /// <param name="originalName">
        /// The excel sheet name.
        /// </param>
        ///
        /// <returns>
        /// A <see cref="string"/> that is the passed name or a legal excel sheet name if the passed name is null or
        /// too long.
        /// </returns>
        public string ValidateSheetName(string originalName)
        {
            // A null or empty name gets the localized default sheet name.
            if (string.IsNullOrEmpty(originalName))
            {
                return Language.GetLang("LANG_SHEET");
            }

            // Each character Excel forbids in sheet names is replaced with "-".
            originalName = originalName.Replace(":", "-");
            originalName = originalName.Replace("\\", "-");
            originalName = originalName.Replace("/", "-");
            originalName = originalName.Replace("?", "-");
            originalName = originalName.Replace("*", "-");
            originalName = originalName.Replace("[", "-");
            originalName = originalName.Replace("]", "-");

            const int MaxSheetNameLength = 31;

            if (originalName.Length > MaxSheetNameLength)
            {
                // Excel allows at most 31 characters. For example, a 40-character name becomes 27
                // characters plus "...", which is 30 characters.
                originalName = originalName.Substring(0, 27) + "...";
            }

            return originalName;
        }

        #endregion

        #region Protected Virtual Methods

        protected virtual void SetUserCultureProperties(System.Globalization.CultureInfo culture)
        {
            this.userCulture = culture;
            this.defaultCulture = new System.Globalization.CultureInfo("en-US");
        }

        protected virtual void UseDefaultCulture()
        {
            Thread.CurrentThread.CurrentCulture = this.defaultCulture;
        }

        protected virtual void UseUserCulture()
        {
            Thread.CurrentThread.CurrentCulture = this.userCulture;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// column is one-based on the sheet but addresses data[row, column - 1]. Each cell holds a
        /// WPF colour string such as "#FF0000" or "Red", applied as an OLE fill colour. Text that
        /// cannot be converted throws and is wrapped.
        /// </summary>
        private void FormatColorColumn(object[,] data, int column, int startRow)
        {
            try
            {
                this.worksheet = (Excel._Worksheet)this.excelApp.ActiveSheet;
                int numberOfRows = data.GetLength(0);

                for (int row = 0; row < numberOfRows; row++)
                {
                    string cellName = ColumnAddressFromNumber(this.offsetColumnStart + column)
                            + (this.offsetRowStart + startRow + row);

                    Excel.Range rCol = this.worksheet.Range[cellName, cellName];

                    object convertedColor = Media.ColorConverter.ConvertFromString((string)data[row, column - 1]);

                    if (convertedColor != null)
                    {
                        Media.Color color = (Media.Color)convertedColor;

                        Color netColor = Color.FromArgb(color.A, color.R, color.G, color.B);

                        rCol.Interior.Color = ColorTranslator.ToOle(netColor);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
        }

        private void SetActiveSheet(int sheetIndex)
        {
            this.UseDefaultCulture();

            try
            {
                Excel.Sheets sheets = this.excelApp.Sheets;
                // sheetIndex is zero-based, and sheets are addressed at sheetIndex + 1.
                if ((sheetIndex >= 0) && (sheetIndex < sheets.Count))
                {
                    // Remembers the previously active sheet so ShowExcel can bring it back.
                    this.defaultWorksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;
                    ((Excel._Worksheet) sheets[sheetIndex + 1]).Activate();
                }
            }
            finally
            {
                this.UseUserCulture();
            }
        }

        #endregion

        #region Fields

        private bool allowUserControl = true;

        private string filePath = string.Empty;

        /// <summary>
        /// -1 means no sheet switch at startup.
        /// </summary>
        private int sheetNumber = -1;

        #endregion
    }
}
