using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;

using ZENVAFEN.VALRILOR.Model;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using System.Data;
using MessageBoxButton = ZENVAFEN.Core.Interfaces.MessageBoxButton;
using MessageBoxImage = ZENVAFEN.Core.Interfaces.MessageBoxImage;
using MessageBoxResult = ZENVAFEN.Core.Interfaces.MessageBoxResult;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    /// <summary>
    /// Represents a view model that manages a table name
    /// </summary>
    public class DatabaseNewTableNameChooserViewModel : ViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Represents the title for an invalid table name error
        /// </summary>
        private const string INVALID_TABLE_NAME_TITLE = "Invalid Table Name";
        /// <summary>
        /// Represents the format for an invalid table name error
        /// </summary>
        private const string ERROR_INVALID_TABLE_NAME = "Not a valid table name.";
        /// <summary>
        /// Represents the format for a missing table name error
        /// </summary>
        private const string ERROR_TABLE_NAME_REQUIRED = "Table name is required.";
        /// <summary>
        /// Represents the format for a duplicate database object name error
        /// </summary>
        private const string ERROR_OBJECT_NAME_EXISTS = "A database object with the specified name already exists.";        
        /// <summary>
        /// Represents the message returned when at least one property holds invalid data
        /// </summary>
        private const string ERROR_DATAERROR_MESSAGE = "Data is invalid.";

        /// <summary>
        /// Represents a regular expression to use to determine whether a table name is valid
        /// </summary>
        /// <remarks>
        /// Attempts to conform to non-quoted table naming conventions:
        /// - must start with a non-space character
        /// - must not contain spaces, periods or quotations
        /// - must not be more than 64 characters long (verify with SysInformation.SQL_MODULE_COLUMN_LENGTHS_TABLE)
        /// </remarks>
        private const string TABLE_NAME_REGEX = @"^[^ .!`\[\]\""][^.!`\[\]\""]{0,63}$";
        /// <summary>
        /// Represents an SQL query that can be used to determine whether a database object with the specified name already exists
        /// </summary>
        private const string SQL_OBJECT_NAME_EXISTS = "\r\nSELECT TOP 1 1\r\nFROM MSysObjects\r\nWHERE Name = ?";

        /// <summary>
        /// Represents the name of the <see cref="TableName" /> parameter
        /// </summary>
        private static readonly string _tableNameName;
        /// <summary>
        /// Represents the name of the <see cref="DialogResult" /> parameter
        /// </summary>
        private static readonly string _dialogResultName;
        
        /// <summary>
        /// Represents the backing field for the <see cref="TableName" /> property
        /// </summary>
        private string _tableName;
        /// <summary>
        /// Represents the backing field for the <see cref="DialogResult" /> property
        /// </summary>
        private bool? _dialogResult;

        #endregion

        /// <summary>
        /// Holds the property name computed once in the static constructor, so change notifications
        /// and the error dictionary use one shared key instead of repeated string literals.
        /// </summary>
        public static string TableNameName { get { return _tableNameName; } }
        public static string DialogResultName { get { return _dialogResultName; } }

        #region Properties
                
        /// <summary>
        /// Gets or sets the table name to manage
        /// </summary>
        [RegularExpression(TABLE_NAME_REGEX, ErrorMessage = ERROR_INVALID_TABLE_NAME)]
        [Required(ErrorMessage = ERROR_TABLE_NAME_REQUIRED)]
        public string TableName
        {
            get { return _tableName; }
            set
            {
                
                // The old value is captured before the field changes so that both old and new
                // values can go with the change notification.
                string oldValue = _tableName;
                
                if (oldValue != value)
                {
                    _tableName = value;

                    // Validation runs before the change notification so that a binding which
                    // re-reads the indexer on notification already sees the updated error entry.
                    SetValidationMessage(TableNameName, value);

                    RaisePropertyChanged(TableNameName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the form containing this view model was accepted or rejected
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                bool? oldValue = _dialogResult;

                if (oldValue != value)
                {
                    _dialogResult = value;

                    RaisePropertyChanged(DialogResultName, oldValue, value, true);
                }
            }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Represents the underlying data store for validation error messages
        /// </summary>
        private Dictionary<string, string> _dataErrors = new Dictionary<string, string>();

        /// <summary>
        /// The table name starts out null, which fails [Required]; the error entry is seeded here
        /// because the setter is the only other place validation runs, and without this entry an
        /// untouched dialog would report no errors.
        /// </summary>
        public DatabaseNewTableNameChooserViewModel()
        {
            // Since table name is mandatory, its initial state must therefore be invalid
            _dataErrors[TableNameName] = ERROR_TABLE_NAME_REQUIRED;
        }

        /// <summary>
        /// Gets a command that verifies the chosen table name and accepts it when it can be used
        /// </summary>
        public ICommand ChooseNewDatabaseTableName { get { return new RelayCommand(() => ChooseNewDatabaseTableNameExecute(), () => ChooseNewDatabaseTableNameCanExecute()); } }

        /// <summary>
        /// Verifies that the specified table name is both valid and not a duplicate, then records a successful DialogResult
        /// </summary>
        public void ChooseNewDatabaseTableNameExecute()
        {
            // Ensure that the specified table name is valid
            if (_dataErrors.ContainsKey(TableNameName))
            {
                // The message box only reports the error: DialogResult is left unchanged, so the
                // dialog stays open for another attempt.
                ConfigurationManager.Instance
                    .Configuration.MessageBox.Show(INVALID_TABLE_NAME_TITLE, _dataErrors[TableNameName], MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
            }
            else
            {
                // The Database instance is disposed when this block ends, so each execution
                // obtains and releases its own instance.
                using (IDatabase database = Database)
                {
                    // Ensure that the specified table name is not a duplicate
                    using (IDataReader dataReader = database.ExecuteReader(SQL_OBJECT_NAME_EXISTS, TableName))
                    {
                        // The query returns at most one row (TOP 1), so a single successful Read
                        // means some object in MSysObjects already has this name, whatever its
                        // type. The check runs only on execution, not in IDataErrorInfo, so the
                        // field never shows this error.
                        if (dataReader.Read())
                        {
                            ConfigurationManager.Instance
                                .Configuration.MessageBox.Show(INVALID_TABLE_NAME_TITLE, ERROR_OBJECT_NAME_EXISTS, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                        }
                        else
                        {
                            // Let any listeners know that the new table name can be used
                            DialogResult = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether <see cref="ChooseNewDatabaseTableNameExecute" /> can be executed at the present moment
        /// </summary>
        /// <returns>Whether <see cref="ChooseNewDatabaseTableNameExecute" /> can currently be executed</returns>
        public bool ChooseNewDatabaseTableNameCanExecute() { return true; }

        /// <summary>
        /// Gets a command that closes the form containing this view model
        /// </summary>
        public ICommand Cancel { get { return new RelayCommand(() => CancelExecute(), () => CancelCanExecute()); } }

        /// <summary>
        /// Records an unsuccessful DialogResult
        /// </summary>
        public void CancelExecute() { DialogResult = false; }

        /// <summary>
        /// Gets whether <see cref="CancelExecute" /> can be executed at the present moment
        /// </summary>
        /// <returns>Whether <see cref="CancelExecute" /> can currently be executed</returns>
        public bool CancelCanExecute() { return true; }

        #region IDataErrorInfo members

        /// <summary>
        /// Causes <see cref="ValidateProperty" /> to execute and either record the returned errors or clear out previous errors
        /// </summary>
        /// <param name="propertyName">The name of the property being changed (the property after it has been changed)</param>
        /// <param name="value">The new value of the property being changed</param>
        private void SetValidationMessage(string propertyName, object value)
        {
            // Ensure that the value is valid for this property
            string errorMessage = ValidateProperty(propertyName, value);

            // An error message replaces any earlier one for the property. An empty result removes
            // the entry, so a key exists only while the property is invalid, and Error and the
            // indexer depend on that.
            if (!string.IsNullOrEmpty(errorMessage)) { _dataErrors[propertyName] = errorMessage; }
            else if (_dataErrors.ContainsKey(propertyName)) { _dataErrors.Remove(propertyName); }
        }

        /// <summary>
        /// Returns either an empty string or an error message based on whether the new value complies with <see cref="DatabaseNewTableNameChooserViewModel" />
        /// </summary>
        /// <param name="propertyName">The name of the property being changed (the property after it has been changed)</param>
        /// <param name="value">The new value of the property being changed</param>
        /// <returns>Indication whether the new value complies with <see cref="DatabaseNewTableNameChooserViewModel" /></returns>
        private string ValidateProperty(string propertyName, object value)
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();
            string errorMessage = string.Empty;

            // Runs the DataAnnotations attributes on the named property against the proposed value
            // rather than the stored field. RegularExpression counts null or empty as valid and
            // leaves them to Required, so an empty name still gives the "required" message.
            bool isValidProperty = Validator.TryValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName }, validationResults);

            if (!isValidProperty)
            {
                // When several attributes fail, only the first result is kept, so the indexer
                // shows one message at a time.
                ValidationResult issue = validationResults.First();
                errorMessage = issue.ErrorMessage;
            }

            return errorMessage;
        }

        /// <summary>
        /// Gets a message that indicates whether <see cref="ViewModel" /> has any errors
        /// </summary>
        public string Error
        {
            // Returns null, not an empty string, when nothing is invalid; the message never names
            // the failing property, so callers that need detail must use the indexer.
            get
            {
                // Because <see cref="ViewModel" /> only has one column name and changes to it are verified once the user tabs to 
                // another field, we'll just return a hard-coded message when there is at least one column that has invalid data
                return _dataErrors.Count > 0 ? ERROR_DATAERROR_MESSAGE : null;
            }
        }

        /// <summary>
        /// Gets a property's validation message, if it has one
        /// </summary>
        /// <param name="columnName">The name of the property that needs to be verified</param>
        public string this[string columnName]
        {
            // Returns null for any property that has no error entry, including names the class
            // does not have, which WPF treats as valid.
            get
            {
                return _dataErrors.ContainsKey(columnName) ? _dataErrors[columnName] : null;
            }
        }

        #endregion

        /// <summary>
        /// Derives the property names before any instance exists. The constructor depends on this,
        /// since it uses TableNameName as a dictionary key.
        /// </summary>
        static DatabaseNewTableNameChooserViewModel()
        {
            _tableNameName = Utility.GetName<DatabaseNewTableNameChooserViewModel, string>(databaseNewTableNameChooserViewModel => databaseNewTableNameChooserViewModel.TableName);
            _dialogResultName = Utility.GetName<DatabaseNewTableNameChooserViewModel, bool?>(databaseNewTableNameChooserViewModel => databaseNewTableNameChooserViewModel.DialogResult);
        }

        #endregion
    }
}
