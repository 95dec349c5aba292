using System;
using System.Data;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Writes tables to an Excel workbook saved as <see cref="FileName" />, driving Excel by
    /// automation, late-bound through its ProgID.
    /// </summary>
    public class ExcelReportFileProvider : ITabularReportFileProvider
    {
        /// <summary>
        /// Represents the ProgID of Excel's automation object
        /// </summary>
        private const string EXCEL_PROGRAM_ID = "Excel.Application";

        /// <summary>
        /// Represents the Excel number format that keeps a cell's value as text
        /// </summary>
        private const string TEXT_NUMBER_FORMAT = "@";

        private dynamic _application;
        private dynamic _workbook;
        private int _tableCount;

        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets what names a cell from its 1-based column number and 0-based row number,
        /// such as "A1" for (1, 0).
        /// </summary>
        public Func<int, int, string> GetCellName { get; set; }

        /// <summary>
        /// Starts Excel and adds a workbook.
        /// </summary>
        public void Open()
        {
            _application = Activator.CreateInstance(Type.GetTypeFromProgID(EXCEL_PROGRAM_ID));
            // The user has already chosen the file, so saving over it asks nothing more.
            _application.DisplayAlerts = false;
            _workbook = _application.Workbooks.Add();
        }

        /// <summary>
        /// Writes the table's column captions, then its rows, to the next worksheet of the workbook.
        /// </summary>
        public void AddTable(DataTable table)
        {
            dynamic worksheets = _workbook.Worksheets;
            _tableCount++;
            dynamic worksheet = _tableCount <= worksheets.Count ? worksheets[_tableCount] : worksheets.Add(After: worksheets[worksheets.Count]);

            object[,] values = new object[table.Rows.Count + 1, table.Columns.Count];
            for (int column = 0; column < table.Columns.Count; column++)
            {
                values[0, column] = table.Columns[column].Caption;
                for (int row = 0; row < table.Rows.Count; row++)
                {
                    object value = table.Rows[row][column];
                    values[row + 1, column] = value == DBNull.Value ? null : value;
                }
                // Text such as the county code 01001 stays text instead of becoming the number 1001.
                if (table.Columns[column].DataType == typeof(string))
                {
                    worksheet.Range[GetCellName(column + 1, 0), GetCellName(column + 1, table.Rows.Count)].NumberFormat = TEXT_NUMBER_FORMAT;
                }
            }
            worksheet.Range[GetCellName(1, 0), GetCellName(table.Columns.Count, table.Rows.Count)].Value2 = values;
        }

        public void Save()
        {
            _workbook.SaveAs(FileName);
        }

        /// <summary>
        /// Closes the workbook without saving it again, and quits Excel.
        /// </summary>
        public void Close()
        {
            _workbook.Close(false);
            _application.Quit();
        }
    }
}
