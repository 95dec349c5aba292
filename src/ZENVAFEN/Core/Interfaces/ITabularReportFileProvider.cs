using System.Data;

namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Writes tables to a report file: Open, AddTable for each table, Save, then Close.
    /// </summary>
    public interface ITabularReportFileProvider
    {
        void Open();

        void AddTable(DataTable table);

        void Save();

        void Close();
    }
}
