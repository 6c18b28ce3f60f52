// Stand-in for Microsoft.Office.Interop.Excel (host program Excel): an in-process "Excel" whose
// workbooks are ClosedXML workbooks, so .xlsx files are really read and written. Only the members
// the program calls. Cell addresses are A1 style; Range.Value of a multi-cell range is a one-based
// object[,] like Excel's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetVisibility
    {
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2,
        xlSheetVisible = -1
    }

    public enum XlAutoFilterOperator
    {
        xlAnd = 1,
        xlOr = 2
    }

    public class Application
    {
        private readonly Workbooks workbooks;

        public Application()
        {
            workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get { return workbooks; } }

        internal _Workbook ActiveWorkbook { get; set; }

        public Sheets Sheets { get { return ActiveWorkbook?.Sheets; } }

        public object ActiveSheet { get { return ActiveWorkbook?.ActiveSheetObject; } }

        /// <summary>
        /// Always "16.0" here, whatever is installed, while Excel reports the version of the
        /// running instance.
        /// </summary>
        public string Version { get { return "16.0"; } }

        /// <summary>
        /// Stored only and read by nothing here, while in Excel false suppresses its prompts and
        /// alerts.
        /// </summary>
        public bool DisplayAlerts { get; set; }

        public bool UserControl { get; set; }

        /// <summary>Showing Excel: each workbook is written to its file (a new one to a temporary .xlsx).</summary>
        public bool Visible
        {
            get { return visible; }
            // Setting true here also saves every workbook through _Workbook.Save, so a new one is
            // written to a temporary .xlsx, while Excel only shows its window and writes no file.
            set
            {
                visible = value;
                if (value)
                {
                    foreach (_Workbook workbook in workbooks.Items)
                        workbook.Save();
                }
            }
        }

        private bool visible;

        public void Quit()
        {
            // Drops the workbooks without writing them; Excel would ask about unsaved changes
            // unless DisplayAlerts is false.
            workbooks.Items.Clear();
            ActiveWorkbook = null;
        }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        internal List<_Workbook> Items { get; } = new List<_Workbook>();

        public int Count { get { return Items.Count; } }

        /// <summary>A blank workbook (Missing.Value) or a new one based on the template file.</summary>
        public _Workbook Add(object template)
        {
            string path = template as string;
            // A blank workbook has a null FullName here, while Excel gives a new workbook a
            // default name.
            var workbook = string.IsNullOrEmpty(path)
                ? new _Workbook(new XLWorkbook(), null)
                : new _Workbook(new XLWorkbook(path), null);
            if (!workbook.Book.Worksheets.Any())
                workbook.Book.AddWorksheet("Sheet1");
            return Activate(workbook);
        }

        public _Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
            object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
            object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            // Only Filename and ReadOnly are used here; Password, Format, Delimiter and the other
            // arguments are ignored, though Excel honours them. A read-only workbook also gets a
            // null FullName, so a later Save writes a temporary file, while Excel keeps the path
            // as FullName.
            bool readOnly = ReadOnly is bool b && b;
            return Activate(new _Workbook(new XLWorkbook(Filename), readOnly ? null : Filename));
        }

        private _Workbook Activate(_Workbook workbook)
        {
            Items.Add(workbook);
            application.ActiveWorkbook = workbook;
            return workbook;
        }
    }

    public class _Workbook
    {
        private readonly Dictionary<IXLWorksheet, _Worksheet> sheets = new Dictionary<IXLWorksheet, _Worksheet>();

        internal _Workbook(XLWorkbook book, string path)
        {
            Book = book;
            FullName = path;
            Sheets = new Sheets(this);
        }

        internal XLWorkbook Book { get; private set; }

        public string FullName { get; private set; }

        public Sheets Sheets { get; private set; }

        internal _Worksheet ActiveSheetObject
        {
            get
            {
                IXLWorksheet active = Book.Worksheets.FirstOrDefault(w => w.TabActive) ?? Book.Worksheets.First();
                return Wrap(active);
            }
        }

        internal _Worksheet Wrap(IXLWorksheet sheet)
        {
            _Worksheet wrapper;
            if (!sheets.TryGetValue(sheet, out wrapper))
            {
                wrapper = new _Worksheet(this, sheet);
                sheets.Add(sheet, wrapper);
            }
            return wrapper;
        }

        /// <summary>Writes the workbook to its file; a workbook without one gets a temporary .xlsx.</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(FullName))
                FullName = Path.Combine(Path.GetTempPath(), "Book" + Guid.NewGuid().ToString("N") + ".xlsx");
            Book.SaveAs(FullName);
        }

        public void SaveAs(string filename)
        {
            FullName = filename;
            Book.SaveAs(filename);
        }
    }

    public class Sheets
    {
        private readonly _Workbook workbook;

        internal Sheets(_Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count { get { return workbook.Book.Worksheets.Count; } }

        /// <summary>One-based position or sheet name.</summary>
        public object this[object index]
        {
            get
            {
                IXLWorksheet sheet = index is string name ? workbook.Book.Worksheet(name) : workbook.Book.Worksheet(Convert.ToInt32(index));
                return workbook.Wrap(sheet);
            }
        }
    }

    public class _Worksheet
    {
        private readonly _Workbook workbook;

        internal _Worksheet(_Workbook workbook, IXLWorksheet sheet)
        {
            this.workbook = workbook;
            Sheet = sheet;
        }

        internal IXLWorksheet Sheet { get; private set; }

        public string Name
        {
            get { return Sheet.Name; }
            set { Sheet.Name = value; }
        }

        public XlSheetVisibility Visible
        {
            get
            {
                switch (Sheet.Visibility)
                {
                    case XLWorksheetVisibility.Hidden: return XlSheetVisibility.xlSheetHidden;
                    case XLWorksheetVisibility.VeryHidden: return XlSheetVisibility.xlSheetVeryHidden;
                    default: return XlSheetVisibility.xlSheetVisible;
                }
            }
            set
            {
                Sheet.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                    : value == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
            }
        }

        public void Activate()
        {
            foreach (IXLWorksheet other in workbook.Book.Worksheets)
                other.TabActive = false;
            Sheet.SetTabActive();
        }

        /// <summary>Range between two cells, e.g. Range["A1", "C3"].</summary>
        public RangeIndexer Range { get { return new RangeIndexer(this); } }

        public bool AutoFilterMode
        {
            get { return Sheet.AutoFilter != null && Sheet.AutoFilter.IsEnabled; }
            set
            {
                if (!value && Sheet.AutoFilter != null && Sheet.AutoFilter.IsEnabled)
                    Sheet.AutoFilter.Clear();
            }
        }

        /// <summary>The rectangle from the first to the last used cell.</summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = Sheet.RangeUsed();
                return used == null ? new Range(this, Sheet.Range(1, 1, 1, 1)) : new Range(this, used);
            }
        }
    }

    public class RangeIndexer
    {
        private readonly _Worksheet sheet;

        internal RangeIndexer(_Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                string first = Convert.ToString(cell1);
                string last = cell2 == null ? first : Convert.ToString(cell2);
                return new Range(sheet, sheet.Sheet.Range(first + ":" + last));
            }
        }
    }

    public class Range
    {
        private readonly _Worksheet sheet;

        internal Range(_Worksheet sheet, IXLRange range)
        {
            this.sheet = sheet;
            XlRange = range;
        }

        internal IXLRange XlRange { get; private set; }

        public int Row { get { return XlRange.FirstRow().RowNumber(); } }

        public int Column { get { return XlRange.FirstColumn().ColumnNumber(); } }

        /// <summary>0: the range counts cells, 1: it stands for its rows, 2: for its columns.</summary>
        private int countMode;

        public Range Rows { get { return new Range(sheet, XlRange) { countMode = 1 }; } }

        public Range Columns { get { return new Range(sheet, XlRange) { countMode = 2 }; } }

        /// <summary>Cells, or rows of Rows, or columns of Columns.</summary>
        public int Count
        {
            get
            {
                return countMode == 1 ? XlRange.RowCount() : countMode == 2 ? XlRange.ColumnCount() : XlRange.RowCount() * XlRange.ColumnCount();
            }
        }

        public Font Font { get { return new Font(XlRange.Style.Font); } }

        public Borders Borders { get { return new Borders(XlRange); } }

        public Interior Interior { get { return new Interior(XlRange); } }

        public double RowHeight
        {
            // Reads only the first row here, while Excel returns null when the rows' heights
            // differ.
            get { return XlRange.FirstRow().WorksheetRow().Height; }
            set { foreach (var row in XlRange.Rows()) row.WorksheetRow().Height = value; }
        }

        public double ColumnWidth
        {
            // Reads only the first column here, while Excel returns null when the columns' widths
            // differ.
            get { return XlRange.FirstColumn().WorksheetColumn().Width; }
            set { foreach (var column in XlRange.Columns()) column.WorksheetColumn().Width = value; }
        }

        public bool WrapText
        {
            get { return XlRange.Style.Alignment.WrapText; }
            set { XlRange.Style.Alignment.WrapText = value; }
        }

        /// <summary>Excel codes: 1 = top (xlTop is -4160 too), -4108 = center, -4107 = bottom.</summary>
        public object VerticalAlignment
        {
            // Anything other than top reads as -4107 here, so a centred range reads as bottom, and
            // top reads as 1. Excel returns the range's own constant, such as -4108 for centred.
            get { return XlRange.Style.Alignment.Vertical == XLAlignmentVerticalValues.Top ? 1 : -4107; }
            set
            {
                int code = Convert.ToInt32(value);
                XlRange.Style.Alignment.Vertical = code == 1 || code == -4160 ? XLAlignmentVerticalValues.Top
                    : code == -4108 || code == 2 ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
            }
        }

        /// <summary>Excel codes: -4152 = right, -4108 = center, -4131 = left.</summary>
        public object HorizontalAlignment
        {
            // Only right reads as -4152 here; all else reads as -4131, so centred text reads as
            // left, while Excel returns -4108 for it.
            get { return XlRange.Style.Alignment.Horizontal == XLAlignmentHorizontalValues.Right ? -4152 : -4131; }
            set
            {
                int code = Convert.ToInt32(value);
                XlRange.Style.Alignment.Horizontal = code == -4152 ? XLAlignmentHorizontalValues.Right
                    : code == -4108 ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left;
            }
        }

        public object NumberFormat
        {
            get { return XlRange.Style.NumberFormat.Format; }
            set { XlRange.Style.NumberFormat.Format = Convert.ToString(value); }
        }

        /// <summary>True when all cells are in one merged area, false when none are, DBNull when mixed.</summary>
        public object MergeCells
        {
            get
            {
                var merged = XlRange.Cells().Select(c => c.IsMerged()).Distinct().ToList();
                return merged.Count == 1 ? (object)merged[0] : DBNull.Value;
            }
            set
            {
                if (Convert.ToBoolean(value))
                    XlRange.Merge();
                else
                    XlRange.Unmerge();
            }
        }

        /// <summary>The merged area containing the first cell, or that cell.</summary>
        public Range MergeArea
        {
            get
            {
                IXLCell first = XlRange.FirstCell();
                IXLRange area = first.MergedRange() ?? first.AsRange();
                return new Range(sheet, area);
            }
        }

        /// <summary>
        /// A single cell gives its value; more cells a one-based object[rows, columns]. Setting a
        /// 2-D array fills the cells from it (zero- or one-based); a single value fills every cell.
        /// </summary>
        public object Value
        {
            get
            {
                if (XlRange.RowCount() == 1 && XlRange.ColumnCount() == 1)
                    return ToObject(XlRange.FirstCell());
                int rows = XlRange.RowCount();
                int cols = XlRange.ColumnCount();
                var data = (object[,])Array.CreateInstance(typeof(object), new[] { rows, cols }, new[] { 1, 1 });
                for (int r = 1; r <= rows; r++)
                    for (int c = 1; c <= cols; c++)
                        data[r, c] = ToObject(XlRange.Cell(r, c));
                return data;
            }
            set
            {
                // An array smaller than the range leaves the remaining cells unchanged here, while
                // Excel fills them with #N/A.
                if (value is Array array && array.Rank == 2)
                {
                    int r0 = array.GetLowerBound(0), c0 = array.GetLowerBound(1);
                    for (int r = 0; r < Math.Min(array.GetLength(0), XlRange.RowCount()); r++)
                        for (int c = 0; c < Math.Min(array.GetLength(1), XlRange.ColumnCount()); c++)
                            SetCell(XlRange.Cell(r + 1, c + 1), array.GetValue(r0 + r, c0 + c));
                }
                else
                {
                    foreach (IXLCell cell in XlRange.Cells())
                        SetCell(cell, value);
                }
            }
        }

        /// <summary>Copies the first row (values and formulas) into the other rows of the range.</summary>
        public void FillDown()
        {
            // Copies only values and formulas here, while Excel's FillDown copies the first row's
            // formatting too.
            IXLRangeRow first = XlRange.FirstRow();
            for (int r = 2; r <= XlRange.RowCount(); r++)
            {
                for (int c = 1; c <= XlRange.ColumnCount(); c++)
                {
                    IXLCell source = first.Cell(c);
                    IXLCell target = XlRange.Cell(r, c);
                    if (source.HasFormula)
                        target.FormulaR1C1 = source.FormulaR1C1;
                    else
                        target.Value = source.Value;
                }
            }
        }

        /// <summary>Puts the filter buttons on this range (no criteria filtering).</summary>
        public object AutoFilter(object Field, object Criteria1, XlAutoFilterOperator Operator, object Criteria2, object VisibleDropDown)
        {
            // Field, Criteria1, Operator, Criteria2 and VisibleDropDown are ignored here and no
            // rows are hidden, while Excel filters by them.
            XlRange.SetAutoFilter();
            return true;
        }

        public object Select()
        {
            XlRange.Select();
            return true;
        }

        private static object ToObject(IXLCell cell)
        {
            XLCellValue value = cell.Value;
            switch (value.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return value.GetBoolean();
                case XLDataType.Number: return value.GetNumber();
                case XLDataType.DateTime: return value.GetDateTime();
                case XLDataType.TimeSpan: return value.GetTimeSpan().TotalDays;
                // Error cells read as null here, while Excel returns the error as an Int32 code.
                case XLDataType.Error: return null;
                default: return value.GetText();
            }
        }

        private static void SetCell(IXLCell cell, object value)
        {
            if (value == null || value is DBNull)
            {
                cell.Value = Blank.Value;
                return;
            }
            string text = value as string;
            if (text != null && text.StartsWith("'"))
            {
                // As in Excel: a text after an apostrophe stays text, the apostrophe only marks it.
                cell.Value = text.Substring(1);
                cell.Style.IncludeQuotePrefix = true;
                return;
            }
            if (text != null && text.StartsWith("=") && text.Length > 1)
            {
                cell.FormulaA1 = text.Substring(1);
                return;
            }
            if (text != null && cell.Style.NumberFormat.Format != "@")
            {
                double number;
                if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out number))
                {
                    cell.Value = number;
                    return;
                }
            }
            switch (value)
            {
                case bool b: cell.Value = b; break;
                case DateTime d: cell.Value = d; break;
                case string s: cell.Value = s; break;
                default:
                    if (value is IConvertible && !(value is char))
                        cell.Value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    else
                        cell.Value = Convert.ToString(value);
                    break;
            }
        }
    }

    public class Font
    {
        private readonly IXLFont font;

        internal Font(IXLFont font)
        {
            this.font = font;
        }

        public object Bold { get { return font.Bold; } set { font.Bold = Convert.ToBoolean(value); } }

        public object Italic { get { return font.Italic; } set { font.Italic = Convert.ToBoolean(value); } }

        public object Size { get { return font.FontSize; } set { font.FontSize = Convert.ToDouble(value); } }
    }

    public class Borders
    {
        private readonly IXLRange range;

        internal Borders(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>Thin borders around every cell in the palette colour.</summary>
        public object ColorIndex
        {
            // Always null here, while Excel returns the borders' palette index.
            get { return null; }
            set
            {
                range.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                range.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
                XLColor color = XLColor.FromIndex(Convert.ToInt32(value));
                range.Style.Border.OutsideBorderColor = color;
                range.Style.Border.InsideBorderColor = color;
            }
        }
    }

    public class Interior
    {
        private readonly IXLRange range;

        internal Interior(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>Fill from Excel's colour palette.</summary>
        public object ColorIndex
        {
            // Always null here, while Excel returns the current fill's palette index.
            get { return null; }
            set { range.Style.Fill.BackgroundColor = XLColor.FromIndex(Convert.ToInt32(value)); }
        }

        /// <summary>Fill colour as OLE colour (0x00BBGGRR).</summary>
        public object Color
        {
            // Always null here, while Excel returns the current fill colour.
            get { return null; }
            set { range.Style.Fill.BackgroundColor = XLColor.FromColor(System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(value))); }
        }
    }
}
