using System.Windows;
using System.Windows.Controls;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// A report's window, on a DataReportWindowViewModel; Window's own Show, ShowDialog and Close
    /// serve <see cref="IWindow" />.
    /// </summary>
    public partial class DataReportWindow : Window, IWindow
    {
        public DataReportWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Heads each column with its DataColumn's Caption, the database column name; the column
        /// binds on its ColumnName, in which commas stand as '|'.
        /// </summary>
        private void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            e.Column.Header = ((DataReportWindowViewModel)DataContext).DataTable.Columns[e.PropertyName].Caption;
        }
    }
}
