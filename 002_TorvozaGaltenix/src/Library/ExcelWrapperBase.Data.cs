using System;
using Torvoza.Galtenix.Language;
using Excel = Microsoft.Office.Interop.Excel;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Writing the data block of an export.
    /// </summary>
    public partial class ExcelWrapperBase
    {
        /// <summary>
        /// Writes the rows of data from startRow (relative to the row offset) in the data columns,
        /// in one range assignment. Texts longer than the cell limit of the running Excel version
        /// are cut. Columns formatted as "Color" get their cell fill from the colour text.
        /// </summary>
        public void FillData(object[,] data, int startRow)
        {
            if ((data == null) || (data.Length == 0))
            {
                return;
            }

            this.UseDefaultCulture();

            try
            {
                this.worksheet = (Excel._Worksheet) this.excelApp.ActiveSheet;

                int rows = data.GetLength(0);
                int cols = data.GetLength(1);
                int maxLength = this.currentExcelVersion < ExcelVersion11 ? CellDataMaxLengthVersion10 : CellDataMaxLengthVersion11;

                var values = new object[rows, cols];
                for (int row = 0; row < rows; row++)
                {
                    for (int col = 0; col < cols; col++)
                    {
                        object value = data[data.GetLowerBound(0) + row, data.GetLowerBound(1) + col];
                        if (value is string text && text.Length > maxLength)
                        {
                            value = text.Substring(0, maxLength);
                        }
                        values[row, col] = value;
                    }
                }

                Excel.Range rData = this.worksheet.Range[
                    ColumnAddressFromNumber(this.offsetColumnStart + 1) + (this.offsetRowStart + startRow),
                    ColumnAddressFromNumber(this.offsetColumnStart + cols) + (this.offsetRowStart + startRow + rows - 1)];
                rData.Value = values;

                if (this.columnFormat != null)
                {
                    for (int col = 0; col < Math.Min(cols, this.columnFormat.Length); col++)
                    {
                        if (this.columnFormat[col] == "Color")
                        {
                            this.FormatColorColumn(values, col + 1, startRow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ExcelWrapperException(Language.Language.GetLang("LANG_ERROR_EXCEL_BUSY"), ex);
            }
            finally
            {
                this.UseUserCulture();
            }
        }
    }
}
