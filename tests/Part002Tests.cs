using System;
using System.IO;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests
{
    public class Part002Tests
    {
        [Fact]
        public void ExcelHelperWritesHeaderAndDataAndReadsThemBack()
        {
            // Excel export helper: header at the header row, data below it, read back by row.
            var excel = new ExcelWrapperBase();
            excel.StartExcel();
            int dataRow = excel.FillHeader(new[,] { { "No", "Name" } });
            excel.FormatColumns(new[] { "C", "S" }, 0, dataRow, 2);
            excel.FillData(new object[,] { { "001", "Room A" }, { "002", "Room B" } }, dataRow);

            object[] header = excel.ReadOneRow(dataRow - 1, 1, 2);
            Assert.Equal(new object[] { "No", "Name" }, header);
            object[,] data = excel.ReadMultipleRows(1, dataRow, 2, dataRow + 1);
            Assert.Equal("001", data[1, 1]);   // text format keeps the leading zeros
            Assert.Equal("Room B", data[2, 2]);
            Assert.Equal(dataRow + 1, excel.GetUsedRows());
            Assert.Equal(2, excel.GetUsedCols());
        }

        [Fact]
        public void ExcelHelperOpensOnlyExistingExcelFiles()
        {
            var excel = new ExcelWrapperBase();
            string text = Path.GetTempFileName();
            try
            {
                Assert.False(excel.SetFilePathToOpen(text, true));
                Assert.False(excel.SetFilePathToOpen(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx"), true));
                Assert.True(excel.SetFilePathToOpen(null, false));
            }
            finally
            {
                File.Delete(text);
            }
        }

        [Fact]
        public void ExcelColumnAddressesRoundTrip()
        {
            Assert.Equal("AA", ExcelWrapperBase.ColumnAddressFromNumber(27));
            Assert.Equal(703, ExcelWrapperBase.ColumnNumberFromAddress("aaa"));
            Assert.False(ExcelWrapperBase.IsValidColumnId("1A"));
        }
    }
}
