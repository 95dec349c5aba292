/*
 * Checks how spreadsheet columns and cells are named from their numbers.
 */
using Xunit;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class ExcelCellNameTests
    {
        [Theory]
        [InlineData(1, "A")]
        [InlineData(26, "Z")]
        [InlineData(27, "AA")]
        [InlineData(28, "AB")]
        public void ColumnsAreNamedInLetters(int columnNumber, string columnName)
        {
            Assert.Equal(columnName, DataReportWindowViewModel.GetExcelColumnName(columnNumber));
        }

        [Fact]
        public void CellsAreNamedByColumnAndOneBasedRow()
        {
            // Column 28 is AB (26 + 2), and the zero-based row 4 is written as 5.
            Assert.Equal("AB5", DataReportWindowViewModel.GetExcelCellName(28, 4));
        }
    }
}
