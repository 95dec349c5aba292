/*
 * Builds a tabular report for a chosen set of locations and variables and exports it to Excel, CSV
 * or a new Access table. Load runs a background worker that queries one SELECT per variable table,
 * merges the results into one DataTable keyed by FIPS, orders its columns and publishes a
 * DataGridCollectionView through the UI dispatcher. Each export command first asks for a target,
 * then runs its own background worker over the table that Load built, so Load must have finished
 * before an export has data to write. Every worker sets BusyText and the busy flags before it
 * starts and clears them as its last step. A worker that throws is reported by ShowWorkerError,
 * which then clears the flags.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Office.Interop.Access.Dao;
using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Xceed.Wpf.DataGrid;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    /// <summary>
    /// DataReportWindowViewModel class.
    /// </summary>
    public class DataReportWindowViewModel : ViewModel
    {
        #region Private Constants

        /// <summary>
        /// EXCEL_FILE_FILTER constant.
        /// </summary>
        private const string EXCEL_FILE_FILTER = "Excel files (*.xlsx)|*.xlsx";

        /// <summary>
        /// CSV_FILE_FILTER constant.
        /// </summary>
        private const string CSV_FILE_FILTER = "CSV files (*.csv)|*.csv";

        /// <summary>
        /// EXCEPTION_UNHANDLED_DATA_TYPE constant.
        /// </summary>
        private const string EXCEPTION_UNHANDLED_DATA_TYPE = "Data type is unhandled.";

        /// <summary>
        /// EXCEL_PROGRAM_ID constant.
        /// </summary>
        private const string EXCEL_PROGRAM_ID = "Excel.Application";

        /// <summary>
        /// ACCESS_PROGRAM_ID constant.
        /// </summary>
        private const string ACCESS_PROGRAM_ID = "Access.Application";

        /// <summary>
        /// BUSY_TEXT_GENERATING_REPORT constant.
        /// </summary>
        private const string BUSY_TEXT_GENERATING_REPORT = "Generating report...";

        /// <summary>
        /// BUSY_TEXT_EXPORTING_TO_EXCEL constant.
        /// </summary>
        private const string BUSY_TEXT_EXPORTING_TO_EXCEL = "Exporting to Excel...";

        /// <summary>
        /// BUSY_TEXT_EXPORTING_TO_CSV constant.
        /// </summary>
        private const string BUSY_TEXT_EXPORTING_TO_CSV = "Exporting to CSV...";

        /// <summary>
        /// BUSY_TEXT_EXPORTING_TO_ACCESS constant.
        /// </summary>
        private const string BUSY_TEXT_EXPORTING_TO_ACCESS = "Exporting to Access...";

        /// <summary>
        /// EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_TITLE constant.
        /// </summary>
        private const string EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_TITLE = "Excel Not Installed";

        /// <summary>
        /// EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_MESSAGE constant.
        /// </summary>
        private const string EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_MESSAGE = "Excel must be installed to export to Excel.";

        /// <summary>
        /// ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_TITLE constant.
        /// </summary>
        private const string ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_TITLE = "Access Not Installed";

        /// <summary>
        /// ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_MESSAGE constant.
        /// </summary>
        private const string ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_MESSAGE = "Access must be installed to export to Access.";

        /// <summary>
        /// ERROR_OCCURRED_WHILE_GENERATING_REPORT_TITLE constant.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_GENERATING_REPORT_TITLE = "Error While Generating Report";

        /// <summary>
        /// ERROR_OCCURRED_WHILE_GENERATING_REPORT_MESSAGE constant.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_GENERATING_REPORT_MESSAGE = "An error occurred while generating the report:{0}{0}{1}";

        /// <summary>
        /// ERROR_OCCURRED_WHILE_EXPORTING_REPORT_TITLE constant.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_EXPORTING_REPORT_TITLE = "Error While Exporting";

        /// <summary>
        /// ERROR_OCCURRED_WHILE_EXPORTING_REPORT_MESSAGE constant.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_EXPORTING_REPORT_MESSAGE = "An error occurred while exporting the report:{0}{0}{1}";

        #endregion Private Constants

        #region Private Static Readonly Fields

        /// <summary>
        /// _dataViewName field.
        /// </summary>
        private static readonly string _dataViewName;

        /// <summary>
        /// _isLoadingName field.
        /// </summary>
        private static readonly string _isLoadingName;

        /// <summary>
        /// _isLoadingOrExportingName field.
        /// </summary>
        private static readonly string _isLoadingOrExportingName;

        /// <summary>
        /// _busyTextName field.
        /// </summary>
        private static readonly string _busyTextName;

        #endregion Private Static Readonly Fields

        #region Private Fields

        /// <summary>
        /// _variables field.
        /// </summary>
        private IList<VariableViewModel> _variables;

        /// <summary>
        /// _locations field.
        /// </summary>
        private ICollection<LocationTreeViewItemViewModel> _locations;

        /// <summary>
        /// _locationTypes field.
        /// </summary>
        private ICollection<LocationTypeViewModel> _locationTypes;

        /// <summary>
        /// _dataTable field.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// _dataView field.
        /// </summary>
        private DataGridCollectionView _dataView;

        /// <summary>
        /// _isLoading field.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// _isLoadingOrExporting field.
        /// </summary>
        private bool _isLoadingOrExporting;

        /// <summary>
        /// _busyText field.
        /// </summary>
        private string _busyText;

        #endregion Private Fields

        #region Public Static Properties

        /// <summary>
        /// Gets the DataViewName.
        /// </summary>
        public static string DataViewName
        {
            // The four name properties return strings that the static constructor resolves once;
            // the private setters below pass them to RaisePropertyChanged.
            get { return _dataViewName; }
        }

        /// <summary>
        /// Gets the IsLoadingName.
        /// </summary>
        public static string IsLoadingName
        {
            get { return _isLoadingName; }
        }

        /// <summary>
        /// Gets the IsLoadingOrExportingName.
        /// </summary>
        public static string IsLoadingOrExportingName
        {
            get { return _isLoadingOrExportingName; }
        }

        /// <summary>
        /// Gets the BusyTextName.
        /// </summary>
        public static string BusyTextName
        {
            get { return _busyTextName; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the DataTable.
        /// </summary>
        public DataTable DataTable
        {
            get { return _dataTable; }
        }

        /// <summary>
        /// Gets the DataView.
        /// </summary>
        public DataGridCollectionView DataView
        {
            get { return _dataView; }
            // Like the other private setters in this class, this raises a change notification only
            // when the new value differs from the stored one, passing both old and new values;
            // assigning the same value again raises nothing.
            private set
            {
                DataGridCollectionView oldValue = _dataView;
                if (oldValue != value)
                {
                    _dataView = value;
                    RaisePropertyChanged(DataViewName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the IsLoading.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                bool oldValue = _isLoading;
                if (oldValue != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged(IsLoadingName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the IsLoadingOrExporting.
        /// </summary>
        public bool IsLoadingOrExporting
        {
            get { return _isLoadingOrExporting; }
            private set
            {
                bool oldValue = _isLoadingOrExporting;
                if (oldValue != value)
                {
                    _isLoadingOrExporting = value;
                    RaisePropertyChanged(IsLoadingOrExportingName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the BusyText.
        /// </summary>
        public string BusyText
        {
            get { return _busyText; }
            private set
            {
                string oldValue = _busyText;
                if (oldValue != value)
                {
                    _busyText = value;
                    RaisePropertyChanged(BusyTextName, oldValue, value, true);
                }
            }
        }
        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// DataReportWindowViewModel constructor.
        /// </summary>
        /// <param name="variables">Variables.</param>
        /// <param name="locations">Locations.</param>
        /// <param name="locationTypes">LocationTypes.</param>
        public DataReportWindowViewModel(IList<VariableViewModel> variables, ICollection<LocationTreeViewItemViewModel> locations, ICollection<LocationTypeViewModel> locationTypes)
        {
            // The collections are only stored here and are held by reference; nothing is queried
            // until Load reads them on its worker thread.
            _variables = variables;
            _locations = locations;
            _locationTypes = locationTypes;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Load method.
        /// </summary>
        public void Load()
        {
            // The busy text and both flags are set on the calling thread before the worker starts,
            // so the view can show the busy state at once; they are cleared at the end of DoWork
            // or by ShowWorkerError.
            BusyText = BUSY_TEXT_GENERATING_REPORT;
            IsLoading = true;
            IsLoadingOrExporting = true;
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
            {
                // Location IDs and location type IDs are deduplicated before they become HashSets
                // for the two lookups below.
                IEnumerable<int> locationIDs = _locations.Select((LocationTreeViewItemViewModel location) => location.Location.ID).Distinct();
                IEnumerable<int> locationTypeIDs = _locationTypes.Select((LocationTypeViewModel locationType) => locationType.LocationType.ID).Distinct();
                // Variables are grouped by their VariableTable, so each table is queried once,
                // with all of its chosen columns in a single SELECT.
                Dictionary<VariableTable, List<Variable>> variablesDictionary = _variables.Select((VariableViewModel variable) => variable.Variable).GroupBy((Variable variable) => variable.VariableTable).ToDictionary((IGrouping<VariableTable, Variable> group) => group.Key, (IGrouping<VariableTable, Variable> group) => group.ToList());
                // Each Load replaces the whole report table; its first column is a five-character
                // FIPS string.
                _dataTable = new DataTable();
                _dataTable.Columns.Add(new DataColumn
                {
                    ColumnName = "FIPS",
                    DataType = typeof(string),
                    MaxLength = 5
                });
                // The FIPS primary key lets Merge below match each query's rows to the report rows
                // that already exist.
                _dataTable.PrimaryKey = new DataColumn[1]
                {
                    _dataTable.Columns["FIPS"]
                };
                // The Database property is read once, so every query uses the same instance, and
                // that instance is the one disposed in the finally block.
                IDatabase database = Database;
                try
                {
                    // The report covers locations chosen directly together with the locations of
                    // the chosen types, combined through Union.
                    IEnumerable<Location> reportLocations = Location.GetByIDSet(new HashSet<int>(locationIDs), database).Union<Location>(Location.GetByLocationTypeIDSet(new HashSet<int>(locationTypeIDs), database));
                    // Each FIPS becomes a quoted SQL literal with embedded single quotes doubled,
                    // for example O'X becomes 'O''X'. A null FIPS becomes ''. The joined list
                    // feeds every table's IN clause; with no locations it is NULL, which matches
                    // no row, as an empty list is not valid SQL.
                    string locationFIPSString = string.Join(", ", from location in reportLocations
                                                                  select string.Format("'{0}'", (location.FIPS ?? string.Empty).Replace("'", "''")));
                    if (locationFIPSString.Length == 0)
                    {
                        locationFIPSString = "NULL";
                    }
                    // Rows are added sorted by FIPS, so the grid and both file exports start in
                    // that order; two locations with the same FIPS would make Rows.Add throw on
                    // the primary key, and the error would reach ShowWorkerError.
                    foreach (Location orderedLocation in reportLocations.OrderBy((Location location) => location.FIPS))
                    {
                        DataRow dataRow = _dataTable.NewRow();
                        dataRow["FIPS"] = orderedLocation.FIPS;
                        _dataTable.Rows.Add(dataRow);
                    }
                    // After AcceptChanges the seeded rows count as unchanged, and merged values
                    // land on them as ordinary values.
                    _dataTable.AcceptChanges();
                    string newLine = Environment.NewLine;
                    foreach (KeyValuePair<VariableTable, List<Variable>> pair in variablesDictionary)
                    {
                        // FIPS is left out of the value columns because the SELECT always lists it
                        // first, and listing it twice would produce a duplicate column.
                        List<Variable> valueVariables = (from variable in pair.Value
                                                         where variable.ColumnName != "FIPS"
                                                         select variable).ToList<Variable>();
                        VariableTable variableTable = pair.Key;
                        StringBuilder stringBuilder = new StringBuilder();
                        // For a table T with columns a and b the text becomes SELECT [T].[FIPS],
                        // then [T].[a] and [T].[b] each on its own tab-indented line, then FROM
                        // [T] and WHERE [T].[FIPS] IN (the quoted list).
                        stringBuilder.AppendFormat("SELECT [{0}].[{1}]", variableTable.Name, "FIPS");
                        if (valueVariables.Count > 0)
                        {
                            stringBuilder.Append(string.Format(",{0}\t{1}", newLine, string.Join(string.Format(",{0}\t", newLine), from variable in valueVariables
                                                                                                                                   select string.Format("[{0}].[{1}]", variableTable.Name, variable.ColumnName))));
                        }
                        stringBuilder.AppendFormat("{0}FROM [{1}]{0}WHERE [{1}].[{2}] IN ({3})", new object[]
                        {
                            newLine,
                            variableTable.Name,
                            "FIPS",
                            locationFIPSString
                        });
                        // One reader is opened per variable table, and the finally block below
                        // disposes it even when loading or merging fails.
                        IDataReader dataReader = database.ExecuteReader(stringBuilder.ToString());
                        try
                        {
                            DataTable dataTable = new DataTable();
                            dataTable.Load(dataReader);
                            // The result table needs its own FIPS key so that Merge can pair its
                            // rows with report rows by key rather than appending them.
                            dataTable.PrimaryKey = new DataColumn[1]
                            {
                                dataTable.Columns["FIPS"]
                            };
                            foreach (DataColumn dataColumn in dataTable.Columns)
                            {
                                // Caption keeps the name as queried, and ColumnName has every
                                // comma replaced by a pipe. The CSV header and the Access columns
                                // use Caption, and the ordering loop below applies the same
                                // replacement to find each column.
                                dataColumn.Caption = dataColumn.ColumnName;
                                dataColumn.ColumnName = dataColumn.ColumnName.Replace(",", "|");
                            }
                            dataTable.AcceptChanges();
                            // Merge matches rows on FIPS, adds any column the report lacks because
                            // of MissingSchemaAction.Add, and lets incoming values overwrite
                            // because preserveChanges is false. A result row whose FIPS is not
                            // already in the report is added as a new row.
                            _dataTable.Merge(dataTable, false, MissingSchemaAction.Add);
                            _dataTable.AcceptChanges();
                        }
                        finally
                        {
                            if (dataReader != null)
                            {
                                dataReader.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    // The database is disposed even when a query throws. The exception still
                    // leaves DoWork, so the ordering step and the busy-flag reset below do not
                    // run; ShowWorkerError shows the error and then clears the flags.
                    if (database != null)
                    {
                        database.Dispose();
                    }
                }
                int i;
                Variable orderedVariable;
                // Each variable's column is moved to the ordinal of its index in _variables. With
                // variables a then b, a moves to 0 and b to 1, which pushes FIPS to 2, so FIPS
                // ends after the listed columns unless one of the variables is itself the FIPS
                // column.
                for (i = 0; i < _variables.Count; i++)
                {
                    orderedVariable = _variables[i].Variable;
                    _dataTable.Columns[orderedVariable.ColumnName.Replace(",", "|")].SetOrdinal(i);
                }
                // The DataGridCollectionView is built inside a synchronous Invoke on the UI
                // dispatcher, so it is created on the UI thread and exists before the flags are
                // cleared.
                DispatcherHelper.UIDispatcher.Invoke(new Action(() =>
                {
                    DataView = new DataGridCollectionView(_dataTable.DefaultView);
                }));
                // These lines run only when every step above succeeded; a thrown exception leaves
                // the flags for ShowWorkerError to clear.
                IsLoading = false;
                IsLoadingOrExporting = false;
            };
            // RunWorkerCompleted always runs after DoWork; ShowWorkerError does something only
            // when DoWork threw.
            backgroundWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) => ShowWorkerError(e, ERROR_OCCURRED_WHILE_GENERATING_REPORT_TITLE, ERROR_OCCURRED_WHILE_GENERATING_REPORT_MESSAGE);
            backgroundWorker.RunWorkerAsync();
        }

        #endregion Public Methods

        #region Commands

        /// <summary>
        /// Gets the TryExportToExcel.
        /// </summary>
        public ICommand TryExportToExcel
        {
            // Each read of this property builds a new RelayCommand around the execute and
            // can-execute methods below.
            get { return new RelayCommand(() => TryExportToExcelExecute(), () => TryExportToExcelCanExecute()); }
        }

        /// <summary>
        /// TryExportToExcelExecute method.
        /// </summary>
        public void TryExportToExcelExecute()
        {
            // Type.GetTypeFromProgID returns null when the Excel ProgID is not registered, so the
            // method shows an error and returns before opening any dialog.
            if (Type.GetTypeFromProgID(EXCEL_PROGRAM_ID) == null)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_TITLE, EXCEL_MUST_BE_INSTALLED_TO_EXPORT_TO_EXCEL_MESSAGE, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }
            string fileName;
            // The dialog returns a nullable bool; only an explicit true starts the export, and
            // false or null leave the state untouched.
            bool? dialogResult = ConfigurationManager.Instance.Configuration.SaveFileDialog.Show(EXCEL_FILE_FILTER, string.Empty, out fileName);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                BusyText = BUSY_TEXT_EXPORTING_TO_EXCEL;
                IsLoadingOrExporting = true;
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
                {
                    // The provider comes from the virtual factory method, and Close runs in the
                    // finally block even when AddTable or Save throws.
                    ITabularReportFileProvider tabularReportFileProvider = GetTabularReportFileProvider(fileName);
                    tabularReportFileProvider.Open();
                    try
                    {
                        // The export writes the DataTable as Load left it, with its column order
                        // and pipe-substituted names.
                        tabularReportFileProvider.AddTable(DataTable);
                        tabularReportFileProvider.Save();
                    }
                    finally
                    {
                        tabularReportFileProvider.Close();
                    }
                    IsLoadingOrExporting = false;
                };
                backgroundWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) => ShowWorkerError(e, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_TITLE, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_MESSAGE);
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// TryExportToExcelCanExecute method.
        /// </summary>
        /// <returns>Can execute.</returns>
        public bool TryExportToExcelCanExecute()
        {
            // The command is always enabled, because this check is always true.
            return true;
        }

        #endregion

        #region Public Static Methods

        public static string GetExcelCellName(int columnNumber, int rowNumber)
        {
            // The column number is converted as given, and the row number is zero-based and
            // shifted by one, so (28, 0) gives AB1.
            return string.Format("{0}{1}", GetExcelColumnName(columnNumber), rowNumber + 1);
        }

        public static string GetExcelColumnName(int columnNumber)
        {
            // Converts a one-based column number to letters in base 26, where A stands for 1 and Z
            // for 26 and there is no zero digit. For 28, the remainder (27 % 26) is 1, giving B,
            // and the dividend becomes (28 - 1) / 26 = 1; then the remainder is 0, giving A, and
            // the dividend becomes 0. The result is AB.
            int dividend = columnNumber;
            string columnName = string.Empty;
            // A column number of zero or less never enters the loop and yields an empty string.
            while (dividend > 0)
            {
                int remainder = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + remainder).ToString() + columnName;
                dividend = (dividend - remainder) / 26;
            }
            return columnName;
        }

        /// <summary>
        /// Gets the TryExportToCSV.
        /// </summary>
        public ICommand TryExportToCSV
        {
            // A new RelayCommand is built on every read, as with the Excel command.
            get { return new RelayCommand(() => TryExportToCSVExecute(), () => TryExportToCSVCanExecute()); }
        }

        /// <summary>
        /// TryExportToCSVExecute method.
        /// </summary>
        public void TryExportToCSVExecute()
        {
            string fileName;
            bool? dialogResult = ConfigurationManager.Instance.Configuration.SaveFileDialog.Show(CSV_FILE_FILTER, string.Empty, out fileName);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                BusyText = BUSY_TEXT_EXPORTING_TO_CSV;
                IsLoadingOrExporting = true;
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
                {
                    // The writer comes from a virtual factory method, and the using block disposes
                    // it even when a row fails to write.
                    ITextWriterProvider textWriterProvider = GetTextWriterProvider(fileName);
                    using (TextWriter textWriter = textWriterProvider.TextWriter)
                    {
                        // The header uses Captions, so the original column names appear rather
                        // than the '|' forms. Every header and value is wrapped in double quotes,
                        // with its own double quotes doubled, and a null value is written as "".
                        textWriter.WriteLine(string.Join(",", from DataColumn dataColumn in _dataTable.Columns
                                                              select string.Format("\"{0}\"", dataColumn.Caption.Replace("\"", "\"\""))));
                        // Rows are written in the table's row order and each row's values in
                        // column ordinal order, which matches the header written above.
                        foreach (DataRow dataRow in _dataTable.Rows)
                        {
                            textWriter.WriteLine(string.Join(",", from o in dataRow.ItemArray
                                                                   select string.Format("\"{0}\"", Convert.ToString(o).Replace("\"", "\"\""))));
                        }
                    }
                    // Reached only when every row was written; otherwise ShowWorkerError clears
                    // the flag.
                    IsLoadingOrExporting = false;
                };
                backgroundWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) => ShowWorkerError(e, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_TITLE, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_MESSAGE);
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// TryExportToCSVCanExecute method.
        /// </summary>
        /// <returns>Can execute.</returns>
        public bool TryExportToCSVCanExecute()
        {
            return true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the TryExportToAccessTable.
        /// </summary>
        public ICommand TryExportToAccessTable
        {
            // A new RelayCommand is built on every read, as with the other export commands.
            get { return new RelayCommand(() => TryExportToAccessTableExecute(), () => TryExportToAccessTableCanExecute()); }
        }

        /// <summary>
        /// TryExportToAccessTableExecute method.
        /// </summary>
        public void TryExportToAccessTableExecute()
        {
            // The same ProgID check as the Excel export, here for the Access ProgID, made before
            // any window is shown.
            if (Type.GetTypeFromProgID(ACCESS_PROGRAM_ID) == null)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_TITLE, ACCESS_MUST_BE_INSTALLED_TO_EXPORT_TO_ACCESS_MESSAGE, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }
            IDatabaseNewTableNameChooserWindowProvider databaseNewTableNameChooserWindowProvider = ConfigurationManager.Instance.Configuration.DatabaseNewTableNameChooserWindowProvider;
            // The provider's window is cast with as, and its TableName is read later on the worker
            // thread, after the dialog has closed.
            IDatabaseNewTableNameChooserWindow databaseNewTableNameChooserWindow = databaseNewTableNameChooserWindowProvider.Create() as IDatabaseNewTableNameChooserWindow;
            bool? dialogResult = databaseNewTableNameChooserWindow.ShowDialog();
            // Only an explicit true result from the table-name dialog starts the export.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                BusyText = BUSY_TEXT_EXPORTING_TO_ACCESS;
                IsLoadingOrExporting = true;
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
                {
                    // The using statement reads the Database property once and disposes that
                    // instance when the block ends; the DAO connection below is opened separately
                    // on the configured DataSource.
                    using (Database)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        // A null name becomes empty, and every ] is removed so that the name
                        // cannot close the bracketed identifier early.
                        string tableName = (databaseNewTableNameChooserWindow.TableName ?? string.Empty).Replace("]", string.Empty);
                        string newLine = Environment.NewLine;
                        stringBuilder.AppendFormat("CREATE TABLE [{0}] (", tableName);
                        int i;
                        DataColumn dataColumn;
                        for (i = 0; i < _dataTable.Columns.Count; i++)
                        {
                            dataColumn = _dataTable.Columns[i];
                            // Each column becomes a tab-indented line of its Caption and SQL type,
                            // with every line but the last ending in a comma. For FIPS as
                            // VARCHAR(5) and a as INT this gives CREATE TABLE [N] ( then [FIPS]
                            // VARCHAR(5) PRIMARY KEY, then [a] INT, then the closing parenthesis.
                            stringBuilder.AppendFormat("{0}\t[{1}] {2}{3}{4}", new object[]
                            {
                                newLine,
                                dataColumn.Caption,
                                GetSQLDataType(dataColumn),
                                (dataColumn.ColumnName == "FIPS") ? " PRIMARY KEY" : string.Empty,
                                (i == _dataTable.Columns.Count - 1) ? string.Empty : ","
                            });
                        }
                        stringBuilder.AppendFormat("{0})", newLine);
                        // A new DBEngine opens the configured data source through DAO, and the
                        // CREATE TABLE statement and the row inserts all go through that
                        // connection.
                        DBEngine dBEngine = new DBEngine();
                        Microsoft.Office.Interop.Access.Dao.Database database = dBEngine.OpenDatabase(ConfigurationManager.Instance.Configuration.DataSource, Missing.Value, Missing.Value, Missing.Value);
                        // The recordset and the database are closed even when a statement or a row
                        // fails.
                        try
                        {
                            database.Execute(stringBuilder.ToString(), Missing.Value);
                            // The recordset is opened by table name on the table that the
                            // statement above has just created.
                            Recordset recordset = database.OpenRecordset(tableName, Missing.Value, Missing.Value, Missing.Value);
                            try
                            {
                                // Fields are looked up once by Caption, which matches the names
                                // used in CREATE TABLE, and they are stored by column index so
                                // that fields[k] pairs with dataRow[k].
                                Field[] fields = new Field[_dataTable.Columns.Count];
                                for (int j = 0; j < _dataTable.Columns.Count; j++)
                                {
                                    fields[j] = recordset.Fields[_dataTable.Columns[j].Caption];
                                }
                                foreach (DataRow dataRow in _dataTable.Rows)
                                {
                                    recordset.AddNew();
                                    for (int k = 0; k < fields.Length; k++)
                                    {
                                        fields[k].Value = dataRow[k];
                                    }
                                    recordset.Update(1, false);
                                }
                            }
                            finally
                            {
                                recordset.Close();
                            }
                        }
                        finally
                        {
                            database.Close();
                        }
                    }
                    // Reached only when the table was created and every row was saved; otherwise
                    // ShowWorkerError clears the flag.
                    IsLoadingOrExporting = false;
                };
                backgroundWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) => ShowWorkerError(e, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_TITLE, ERROR_OCCURRED_WHILE_EXPORTING_REPORT_MESSAGE);
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// TryExportToAccessTableCanExecute method.
        /// </summary>
        /// <returns>Can execute.</returns>
        public bool TryExportToAccessTableCanExecute()
        {
            // Always enabled, as with the other export commands.
            return true;
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Gets the SQL data type for the specified data column.
        /// </summary>
        /// <param name="dataColumn">Data column.</param>
        /// <returns>SQL data type.</returns>
        private string GetSQLDataType(DataColumn dataColumn)
        {
            // The type must match exactly, so any type not listed, such as long, decimal or
            // DateTime, falls through to the exception.
            Type dataType = dataColumn.DataType;
            if (dataType == typeof(bool))
            {
                return "BIT";
            }
            if (dataType == typeof(byte))
            {
                return "BYTE";
            }
            if (dataType == typeof(short))
            {
                return "SHORT";
            }
            if (dataType == typeof(int))
            {
                return "INT";
            }
            if (dataType == typeof(float))
            {
                return "SINGLE";
            }
            if (dataType == typeof(double))
            {
                return "DOUBLE";
            }
            if (dataType == typeof(string))
            {
                // The length comes from the column's MaxLength, so the FIPS column set up in Load
                // gives VARCHAR(5).
                return string.Format("VARCHAR({0})", dataColumn.MaxLength);
            }
            // Thrown inside the Access export worker, so the message reaches the user through
            // ShowWorkerError before any table is created.
            throw new ArgumentException(EXCEPTION_UNHANDLED_DATA_TYPE);
        }

        /// <summary>
        /// Ends a load or an export worker: one that threw left its busy flags set, so its error is
        /// shown and then the flags are cleared.
        /// </summary>
        /// <param name="e">Completion of the worker.</param>
        /// <param name="title">Title of the error message.</param>
        /// <param name="message">Format of the error message, of a new line and the error's message.</param>
        private void ShowWorkerError(RunWorkerCompletedEventArgs e, string title, string message)
        {
            // On success nothing happens here, because DoWork has already cleared its own flags.
            if (e.Error != null)
            {
                // The format uses {0} twice, so the text has a blank line between the heading
                // sentence and the exception's message.
                ConfigurationManager.Instance.Configuration.MessageBox.Show(title, string.Format(message, Environment.NewLine, e.Error.Message), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                // IsLoading is cleared too, even after an export, which is harmless because an
                // export never sets it.
                IsLoading = false;
                IsLoadingOrExporting = false;
            }
        }

        /// <summary>
        /// Gets the text writer provider for the specified file name.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Text writer provider.</returns>
        protected virtual ITextWriterProvider GetTextWriterProvider(string fileName)
        {
            // The method is virtual, so a subclass can return another ITextWriterProvider for the
            // same file name.
            return new StreamWriterProvider
            {
                FileName = fileName
            };
        }

        /// <summary>
        /// Gets the tabular report file provider for the specified file name.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Tabular report file provider.</returns>
        protected virtual ITabularReportFileProvider GetTabularReportFileProvider(string fileName)
        {
            // The provider receives GetExcelCellName as its GetCellName delegate and so gets
            // addresses in the AB1 form that method builds.
            return new ExcelReportFileProvider
            {
                FileName = fileName,
                GetCellName = GetExcelCellName
            };
        }

        #endregion Private and Protected Methods

        #region Static Constructors

        /// <summary>
        /// Static DataReportWindowViewModel constructor.
        /// </summary>
        static DataReportWindowViewModel()
        {
            // Each name is resolved by Utility.GetName from a lambda that reads the property; the
            // setters then pass these strings to RaisePropertyChanged.
            _dataViewName = Utility.GetName((DataReportWindowViewModel dataReportWindowViewModel) => dataReportWindowViewModel.DataView);
            _isLoadingName = Utility.GetName((DataReportWindowViewModel dataReportWindowViewModel) => dataReportWindowViewModel.IsLoading);
            _isLoadingOrExportingName = Utility.GetName((DataReportWindowViewModel dataReportWindowViewModel) => dataReportWindowViewModel.IsLoadingOrExporting);
            _busyTextName = Utility.GetName((DataReportWindowViewModel dataReportWindowViewModel) => dataReportWindowViewModel.BusyText);
        }

        #endregion
    }
}
