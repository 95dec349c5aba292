using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ZENVAFEN.VALRILOR.Model;
using ZENVAFEN.VALRILOR.ViewModel.Messages;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    /// <summary>
    /// View model which serves as the data context for the main window.
    /// </summary>
    public class DataOptionsWindowViewModel : ViewModel, ISerializableObject
    {
        //
        // Constants
        //

        /// <summary>
        /// Version of this data options window view model.
        /// </summary>
        public const ushort VERSION = 1;

        /// <summary>
        /// Text to display on the busy indicator while the VALRILOR query data is being loaded.
        /// </summary>
        private const string BUSY_TEXT_LOADING = "Loading...";

        /// <summary>
        /// Text to display on the busy indicator while the VALRILOR query data is being saved.
        /// </summary>
        private const string BUSY_TEXT_SAVING = "Saving...";

        /// <summary>
        /// COM object identifier for Microsoft Access.
        /// </summary>
        private const string ACCESS_PROGRAM_ID = "Access.Application";

        /// <summary>
        /// Title text for the message box to display when a data report window is unable to be generated because no locations or location
        /// types are selected.
        /// </summary>
        private const string NO_LOCATIONS_OR_LOCATION_TYPES_SELECTED_TITLE = "No Locations or Location Types Selected";

        /// <summary>
        /// Message text for the message box to display when a data report window is unable to be generated because no locations or location
        /// types are selected.
        /// </summary>
        private const string NO_LOCATIONS_OR_LOCATION_TYPES_SELECTED_MESSAGE = "At least one location or location type must be selected on the \"Select Geographies\" tab before generating a report.";

        /// <summary>
        /// Title text for the message box to display when database is unable to be opened in Access because it is not installed.
        /// </summary>
        private const string ACCESS_MUST_BE_INSTALLED_TO_OPEN_DATABASE_IN_ACCESS_TITLE = "Access Not Installed";

        /// <summary>
        /// Message text for the message box to display when database is unable to be opened in Access because it is not installed.
        /// </summary>
        private const string ACCESS_MUST_BE_INSTALLED_TO_OPEN_DATABASE_IN_ACCESS_MESSAGE = "Access must be installed to open the database in Access.";

        /// <summary>
        /// Title text for the message box to display when an exception occurs while trying to load the VALRILOR query file.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_TITLE = "Error While Opening";

        /// <summary>
        /// Message text for the message box to display when an exception occurs while trying to load the VALRILOR query file.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_MESSAGE = "An error occurred while opening the VALRILOR query file:{0}{0}{1}";

        /// <summary>
        /// Title text for the message box to display when the loaded VALRILOR query file was saved by a different version of the VALRILOR Query System.
        /// </summary>
        private const string QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_TITLE = "Different VALRILOR Query File Version";

        /// <summary>
        /// Message text for the message box to display when the loaded VALRILOR query file was saved by a different version of the VALRILOR Query System.
        /// </summary>
        private const string QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_MESSAGE = "The VALRILOR query file was saved by a different version of the VALRILOR Query System and cannot be opened.";

        /// <summary>
        /// Title text for the message box to display when the "About VALRILOR Access System" menu item is selected.
        /// </summary>
        private const string ABOUT_VALRILOR_ACCESS_SYSTEM_TITLE = "About {0}";

        /// <summary>
        /// Message text for the message box to display when the "About VALRILOR Access System" menu item is selected.
        /// </summary>
        private const string ABOUT_VALRILOR_ACCESS_SYSTEM_MESSAGE = "{0}{1}Version {2}";

        /// <summary>
        /// Format for the window title, consisting of a marker for whether or not the instance has unsaved changes, the name of the file loaded
        /// into the application, and the product name of the application separated with hyphens.
        /// </summary>
        private const string WINDOWTITLE_FORMAT = "{0}{1} - {2}";

        /// <summary>
        /// Marks that the current instance has unsaved changes.
        /// </summary>
        private const string ISDIRTY_MARKER = "*";

        /// <summary>
        /// File name to use for new VALRILOR query files that have not been saved yet.
        /// </summary>
        private const string NEW_FILENAME = "new query file";

        /// <summary>
        /// Title text for the message box to display when attempting to perform a reset action with unsaved changes.
        /// </summary>
        private const string UNSAVED_CHANGES_TITLE = "Unsaved Changes";

        /// <summary>
        /// Message text for the message box to display when attempting to perform a reset action with unsaved changes.
        /// </summary>
        private const string UNSAVED_CHANGES_MESSAGE = "You have unsaved changes.  Would you like to save?";

        /// <summary>
        /// File filter to use for save and open file dialogs; filters for only VALRILOR query files.
        /// </summary>
        private const string FILE_FILTER = "VALRILOR query files (*.ahrfq)|*.ahrfq";

        //
        // Static Data Members (PropertyInfo Names)
        //

        /// <summary>
        /// Testable name for the IsLoadingOrSaving property.
        /// </summary>
        private static readonly string _isLoadingOrSavingName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.IsLoadingOrSaving);

        /// <summary>
        /// Testable name for the BusyText property.
        /// </summary>
        private static readonly string _busyTextName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.BusyText);

        /// <summary>
        /// Testable name for the WindowTitle property.
        /// </summary>
        private static readonly string _windowTitleName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.WindowTitle);

        /// <summary>
        /// Testable name for the TabsSelectedIndex property.
        /// </summary>
        private static readonly string _tabsSelectedIndexName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.TabsSelectedIndex);

        /// <summary>
        /// Testable name for the IsDirty property.
        /// </summary>
        private static readonly string _isDirtyName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.IsDirty);

        /// <summary>
        /// Testable name for the CloseWindow property.
        /// </summary>
        private static readonly string _closeWindowName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.CloseWindow);

        /// <summary>
        /// Testable name for the FileName property.
        /// </summary>
        private static readonly string _fileNameName = Utility.GetName((DataOptionsWindowViewModel dataOptionsWindowViewModel) => dataOptionsWindowViewModel.FileName);

        //
        // Data members (fields) to support properties
        //

        /// <summary>
        /// Indicates whether the window is still loading components and restoring data.
        /// </summary>
        private bool _isLoadingOrSaving = false;

        /// <summary>
        /// Text to display on the busy indicator while loading or saving a VALRILOR query file.
        /// </summary>
        private string _busyText;

        /// <summary>
        /// Title to display at the top of the window.  Typically shows the name of the currently loaded VALRILOR query file and file version of this
        /// application.
        /// </summary>
        private string _windowTitle = ConfigurationManager.Instance.Configuration.ProductName;

        /// <summary>
        /// Index of which tab is currently selected; used when loading an VALRILOR query file as a way to move control focus back to whichever tab
        /// was last selected.
        /// </summary>
        private int _tabsSelectedIndex;

        /// <summary>
        /// Indicates whether any properties have changed since this data options window was instantiated or last saved or loaded.
        /// </summary>
        private bool _isDirty = false;

        /// <summary>
        /// Name of the currently-loaded VALRILOR query file.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Stream for the currently-loaded VALRILOR query file.
        /// </summary>
        private Stream _fileStream;

        /// <summary>
        /// Indicates whether the window is currently performing a bulk operation, such as being reset or restoring defaults; used to delay the
        /// detecting of changes and operations that have not yet completed to prevent the window title from being updated at intermediate
        /// stages.
        /// </summary>
        private bool _isPerformingBulkChanges = false;

        /// <summary>
        /// List of data report windows that have been opened.
        /// </summary>
        private Collection<IWindow> _openedDataReportWindows = new Collection<IWindow>();

        /// <summary>
        /// Indicates whether the window for the current instance should be closed.  Bound to the window for the
        /// current instance whenever this property changes.
        /// </summary>
        private bool _closeWindow;

        //
        // Constructor(s)
        //

        /// <summary>
        /// Initializes a new data options window view model, which is attached to the main window and serves as its data context.
        /// </summary>
        public DataOptionsWindowViewModel()
        {
            VariableSelectorControlViewModel = new VariableSelectorControlViewModel();
            LocationSelectorControlViewModel = new LocationSelectorControlViewModel();

            Messenger.Default.Register<ModificationMadeMessage>(this,
                                                                (message) =>
                                                                {
                                                                    // Modification messages that arrive while a file is
                                                                    // loading or saving come from the load or save
                                                                    // itself, not from the user, so they must not mark
                                                                    // the instance dirty.
                                                                    if (!IsLoadingOrSaving)
                                                                    {
                                                                        IsDirty = true;
                                                                        TryInitializeWindowTitle();
                                                                    }
                                                                });
            // Loading is asynchronous on the location side. Load sets IsLoadingOrSaving to true
            // and never clears it itself; it stays true until the location selector reports that
            // its IsLoading property has turned false.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.PropertyChangedMessage<bool>>(this, (message) =>
            {
                // All three conditions are needed because every PropertyChangedMessage<bool>
                // broadcast on the default messenger reaches this handler. Without the sender and
                // name checks, any unrelated boolean change would end the busy state early.
                if (message.Sender is LocationSelectorControlViewModel
                    && message.PropertyName == LocationSelectorControlViewModel.IsLoadingName
                    && !message.NewValue)
                {
                    IsLoadingOrSaving = false;
                    TryInitializeWindowTitle();
                }
            });

            // The title is built once here so that a fresh window shows "new query file -
            // <product>" before anything is loaded.
            TryInitializeWindowTitle();
        }

        //
        // Properties
        //

        /// <summary>
        /// Gets the name of the IsLoadingOrSaving property.
        /// </summary>
        public static string IsLoadingOrSavingName
        {
            get
            {
                return _isLoadingOrSavingName;
            }
        }

        /// <summary>
        /// Gets the name of the BusyText property.
        /// </summary>
        public static string BusyTextName
        {
            get
            {
                return _busyTextName;
            }
        }

        /// <summary>
        /// Gets the name of the WindowTitle property.
        /// </summary>
        public static string WindowTitleName
        {
            get
            {
                return _windowTitleName;
            }
        }

        /// <summary>
        /// Gets the name of the TabSelectedIndex property.
        /// </summary>
        public static string TabsSelectedIndexName
        {
            get
            {
                return _tabsSelectedIndexName;
            }
        }

        /// <summary>
        /// Gets the name of the IsDirty property.
        /// </summary>
        public static string IsDirtyName
        {
            get
            {
                return _isDirtyName;
            }
        }

        /// <summary>
        /// Gets the name of the CloseWindow property.
        /// </summary>
        public static string CloseWindowName
        {
            get
            {
                return _closeWindowName;
            }
        }

        /// <summary>
        /// Gets the name of the FileName property.
        /// </summary>
        public static string FileNameName
        {
            get
            {
                return _fileNameName;
            }
        }

        /// <summary>
        /// Gets the title to display at the top of the window.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }

            private set
            {
                var oldValue = _windowTitle;
                if (oldValue != value)
                {
                    _windowTitle = value;
                    RaisePropertyChanged(WindowTitleName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the header for the "About VALRILOR Access System" menu item.
        /// </summary>
        public string AboutAccessMenuItemHeader
        {
            get
            {
                return string.Format("_About {0}", ConfigurationManager.Instance.Configuration.ProductName);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the VALRILOR query file is currently loading or saving.
        /// </summary>
        public bool IsLoadingOrSaving
        {
            get
            {
                return _isLoadingOrSaving;
            }

            private set
            {
                var oldValue = _isLoadingOrSaving;
                if (oldValue != value)
                {
                    _isLoadingOrSaving = value;
                    RaisePropertyChanged(IsLoadingOrSavingName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window for the current instance should be closed.  Bound to the window for the
        /// current instance whenever this property changes.
        /// </summary>
        public bool CloseWindow
        {
            get
            {
                return _closeWindow;
            }

            private set
            {
                var oldValue = _closeWindow;
                if (oldValue != value)
                {
                    _closeWindow = value;
                    RaisePropertyChanged(CloseWindowName, (bool?)oldValue, (bool?)value, true);
                }
            }
        }

        /// <summary>
        /// Gets the text to display on the busy indicator while loading or saving a VALRILOR query file.
        /// </summary>
        public string BusyText
        {
            get
            {
                return _busyText;
            }

            private set
            {
                var oldValue = _busyText;
                if (oldValue != value)
                {
                    _busyText = value;
                    RaisePropertyChanged(BusyTextName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of which tab is currently selected; used when loading an VALRILOR query file as a way to move control focus back to
        /// whichever tab was last selected.
        /// </summary>
        public int TabsSelectedIndex
        {
            get
            {
                return _tabsSelectedIndex;
            }

            set
            {
                var oldValue = _tabsSelectedIndex;
                if (oldValue != value)
                {
                    _tabsSelectedIndex = value;
                    RaisePropertyChanged(TabsSelectedIndexName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether any properties have changed since this data options window was instantiated or last saved or loaded.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }

            private set
            {
                var oldValue = _isDirty;
                if (oldValue != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(IsDirtyName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the name of the currently-loaded VALRILOR query file.
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }

            private set
            {
                var oldValue = _fileName;
                if (oldValue != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(FileNameName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the stream provider for the currently-loaded VALRILOR query file.
        /// </summary>
        protected virtual IStreamProvider StreamProvider
        {
            get
            {
                // A new provider is built on every access from the current FileName. OpenOrCreate
                // lets a save to a new name create the file. FileShare.None keeps the open file
                // locked to this process for as long as _fileStream stays alive.
                return new FileStreamProvider
                {
                    FileName = FileName,
                    FileMode = System.IO.FileMode.OpenOrCreate,
                    FileAccess = System.IO.FileAccess.ReadWrite,
                    FileShare = System.IO.FileShare.None,
                };
            }
        }

        /// <summary>
        /// Gets the view model of the variable selector control.
        /// </summary>
        public VariableSelectorControlViewModel VariableSelectorControlViewModel { get; private set; }

        /// <summary>
        /// Gets the view model of the location selector control.
        /// </summary>
        public LocationSelectorControlViewModel LocationSelectorControlViewModel { get; private set; }

        //
        // Implemented Members
        //

        /// <summary>
        /// Attempts to load an VALRILOR query file if one was specified through command-line arguments.  Does nothing
        /// if an VALRILOR query file was not specified through command-line arguments.
        /// </summary>
        /// <remarks>
        /// Because of the MVVM Light architecture, the view's main window will bind its "Loaded" behavior event to this
        /// method when the view model becomes available.
        /// </remarks>
        public void TryAutoLoad()
        {
            // A whitespace-only argument counts as no argument, so the window opens as a new query
            // file.
            if (!string.IsNullOrWhiteSpace(ConfigurationManager.Instance.Configuration.CommandLineArgument))
            {
                FileName = ConfigurationManager.Instance.Configuration.CommandLineArgument;

                try
                {
                    // This opens, and creates if missing, the file named on the command line. The
                    // stream stays open and is reused by Load and later by Save.
                    SyncFileStreamWithFileName();
                    // CanLoad reads the version header and so moves the stream position. Load
                    // seeks back to the start before reading the full contents.
                    if (!CanLoad(new ReaderSerializer(_fileStream)))
                    {
                        // With no name, this disposes the stream and releases the file's lock.
                        FileName = null;
                        SyncFileStreamWithFileName();
                        ConfigurationManager.Instance.Configuration.MessageBox.Show(QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_TITLE,
                                                                                    QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_MESSAGE,
                                                                                    MessageBoxButton.OK,
                                                                                    MessageBoxImage.Error,
                                                                                    MessageBoxResult.OK);
                        return;
                    }

                    Load(_fileStream);
                }
                catch (Exception exception)
                {
                    // Any failure, whether opening, reading the version or loading, leaves the
                    // instance as a new, unnamed query file, with its stream disposed.
                    FileName = null;
                    SyncFileStreamWithFileName();
                    ConfigurationManager.Instance.Configuration.MessageBox.Show(ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_TITLE,
                                                                                string.Format(ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_MESSAGE,
                                                                                              Environment.NewLine,
                                                                                              exception.Message),
                                                                                MessageBoxButton.OK,
                                                                                MessageBoxImage.Error,
                                                                                MessageBoxResult.OK);
                }

                // This runs after success and after both failure paths. While a load is still in
                // progress, TryInitializeWindowTitle does nothing because IsLoadingOrSaving is
                // true; the title is refreshed when the location selector reports that it has
                // finished loading.
                IsDirty = false;
                TryInitializeWindowTitle();
            }
        }

        /// <summary>
        /// Serializes properties in this data options window using the provided serializer.
        /// </summary>
        /// <param name="serializer">Serializer for serializing properties in this data options window.</param>
        public void Serialize(ISerializer serializer)
        {
            // The version is read or written first, and then each child in a fixed order. Reading
            // and writing share this one method, so the file layout is: version, variables,
            // locations. Changing this order breaks existing files unless VERSION changes too.
            serializer.SerializeVersion(VERSION);
            VariableSelectorControlViewModel.Serialize(serializer);
            LocationSelectorControlViewModel.Serialize(serializer);

            // After either a load or a save, the state in memory matches the file, so it is no
            // longer dirty.
            IsDirty = false;
        }

        //
        // Command Implementations
        //

        /// <summary>
        /// Gets the command view data report for for the main window.
        /// </summary>
        public ICommand TryOpenDataReportWindow
        {
            get
            {
                return new RelayCommand(() => TryOpenDataReportWindowExecute(), () => TryOpenDataReportWindowCanExecute());
            }
        }

        /// <summary>
        /// Reads the state of this data options window and generates the data report window, which contains a datagrid of the results pulled from
        /// the database.
        /// </summary>
        public void TryOpenDataReportWindowExecute()
        {
            // At least one location or one location type is required. Selected variables are not
            // checked, so a report can be opened with no variables.
            if (!LocationSelectorControlViewModel.SelectedLocations.Any()
                && !LocationSelectorControlViewModel.SelectedLocationTypes.Any())
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(NO_LOCATIONS_OR_LOCATION_TYPES_SELECTED_TITLE,
                                                                            NO_LOCATIONS_OR_LOCATION_TYPES_SELECTED_MESSAGE,
                                                                            MessageBoxButton.OK,
                                                                            MessageBoxImage.Error,
                                                                            MessageBoxResult.OK);
                return;
            }

            // The provider is shared configuration state. Its inputs are overwritten right before
            // each Create, so every window gets the current selections.
            var dataReportWindowProvider = ConfigurationManager.Instance.Configuration.DataReportWindowProvider;
            dataReportWindowProvider.Variables = VariableSelectorControlViewModel.ChosenVariables;
            dataReportWindowProvider.Locations = LocationSelectorControlViewModel.SelectedLocations;
            dataReportWindowProvider.LocationTypes = LocationSelectorControlViewModel.SelectedLocationTypes;
            var newDataReportWindow = dataReportWindowProvider.Create();
            // Windows are tracked so that closing the main window can close every report it
            // opened.
            _openedDataReportWindows.Add(newDataReportWindow);
            newDataReportWindow.Show();
        }

        /// <summary>
        /// Checks whether the "Open Data Report" button can be executed.  If it can be opened, then there is no need to check if any locations
        /// or location types have been selected yet (the display of the window can wait until the invokation of "Open Data Report" occurs).
        /// </summary>
        public bool TryOpenDataReportWindowCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to perform a reset of the data options window.
        /// </summary>
        public ICommand TryReset
        {
            get
            {
                return new RelayCommand(() => TryResetExecute(), () => TryResetCanExecute());
            }
        }

        /// <summary>
        /// Resets the data options window, however, checks first if any unsaved changes have been made (resetting without saving first will lose
        /// all unsaved changes).
        /// </summary>
        public void TryResetExecute()
        {
            // Reset runs only if the user saved, chose not to save, or had nothing unsaved.
            // Cancel, or a save dialog the user abandons, leaves everything unchanged.
            if (CompleteSaveOrDoNotSaveOrNotDirty())
            {
                Reset();
                SelectFirstTabs();
            }
        }

        /// <summary>
        /// Checks whether or not the reset process can be executed.  This currently just performs a stub method for the internal implementation
        /// to check if this process can be performed.
        /// </summary>
        /// <returns>True if the reset can be performed; false otherwise.</returns>
        public bool TryResetCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to load a VALRILOR query file.
        /// </summary>
        public ICommand TryLoad
        {
            get
            {
                return new RelayCommand(() => TryLoadExecute(), () => TryLoadCanExecute());
            }
        }

        /// <summary>
        /// Loads the VALRILOR query file with the supplied file name into the application, however, checks first if any unsaved changes have been
        /// made (loading without saving first will lose all unsaved changes).
        /// </summary>
        public void TryLoadExecute()
        {
            if (CompleteSaveOrDoNotSaveOrNotDirty())
            {
                string newFileName;
                // The current FileName is passed as the dialog's starting name. A null result,
                // meaning the dialog was closed, is treated the same as a cancel.
                var showDialogResult = ConfigurationManager.Instance.Configuration.OpenFileDialog.Show(FILE_FILTER, FileName, out newFileName);
                if (showDialogResult != null && showDialogResult.Value)
                {
                    // The old name is kept so the current file can be reopened if the chosen file
                    // turns out to have a different version.
                    var oldFileName = FileName;

                    FileName = newFileName;
                    try
                    {
                        // This disposes the stream of the current file, which releases its lock, and
                        // opens the chosen one.
                        SyncFileStreamWithFileName();
                        if (!CanLoad(new ReaderSerializer(_fileStream)))
                        {
                            FileName = oldFileName;
                            // This reopens the previous file so that later saves still have a stream
                            // to write to. With no previous name, the stream stays null.
                            SyncFileStreamWithFileName();
                            ConfigurationManager.Instance.Configuration.MessageBox.Show(QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_TITLE,
                                                                                        QUERY_FILE_SAVED_BY_DIFFERENT_VERSION_OF_VALRILOR_QUERY_SYSTEM_MESSAGE,
                                                                                        MessageBoxButton.OK,
                                                                                        MessageBoxImage.Error,
                                                                                        MessageBoxResult.OK);
                            return;
                        }

                        // Dirty is cleared and the title is set before Load begins. Once Load raises
                        // IsLoadingOrSaving, title updates are suppressed until loading ends.
                        IsDirty = false;
                        TryInitializeWindowTitle();
                        Load(_fileStream);
                        SelectFirstTabs();
                    }
                    catch (Exception exception)
                    {
                        // As in TryAutoLoad, a file that cannot be opened, read or loaded leaves
                        // the instance as a new, unnamed query file, with its stream disposed.
                        FileName = null;
                        SyncFileStreamWithFileName();
                        ConfigurationManager.Instance.Configuration.MessageBox.Show(ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_TITLE,
                                                                                    string.Format(ERROR_OCCURRED_WHILE_OPENING_QUERY_FILE_MESSAGE,
                                                                                                  Environment.NewLine,
                                                                                                  exception.Message),
                                                                                    MessageBoxButton.OK,
                                                                                    MessageBoxImage.Error,
                                                                                    MessageBoxResult.OK);
                        TryInitializeWindowTitle();
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the load process can be invoked; just stubs the method invoked from the command binding by WPF.
        /// </summary>
        /// <returns>True if the load process can be invoked; false otherwise.</returns>
        public bool TryLoadCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Selects the first tab on the tab control and inner tab control (both tab controls must contain at least one tab item).
        /// </summary>
        private void SelectFirstTabs()
        {
            // Index 0 assumes the outer tab control always has at least one tab.
            TabsSelectedIndex = 0;
            LocationSelectorControlViewModel.SelectFirstTab();
        }

        /// <summary>
        /// Checks if the current instance is dirty.  If it is, the user will be presented with a prompt asking if they would like to save
        /// their unsaved changes.
        /// </summary>
        /// <returns>True if the user is not dirty or if the user has saved; false if they decide to cancel.</returns>
        private bool CompleteSaveOrDoNotSaveOrNotDirty(bool tryInitializeWindowTitle = false)
        {
            // When the instance is not dirty, the user is never prompted and the caller may go
            // ahead.
            if (IsDirty)
            {
                var showDialogResult = ConfigurationManager.Instance.Configuration.MessageBox.Show(UNSAVED_CHANGES_TITLE,
                                                                                                   UNSAVED_CHANGES_MESSAGE,
                                                                                                   MessageBoxButton.YesNoCancel,
                                                                                                   MessageBoxImage.Warning,
                                                                                                   MessageBoxResult.Yes);
                switch (showDialogResult)
                {
                    case MessageBoxResult.Yes:
                        // The result depends on the save. If no file is named and the user cancels
                        // the save dialog, this returns false and the caller's action is
                        // abandoned.
                        return SaveOrShowSaveDialogExecute(tryInitializeWindowTitle);
                    case MessageBoxResult.No:
                        return true;
                    case MessageBoxResult.Cancel:
                    // Any result other than Yes or No, including the dialog being closed, counts
                    // as a cancel.
                    default:
                        return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Updates the window title with the name of the currently selected file and whether or not it has been modified since being opened.
        /// </summary>
        private void TryInitializeWindowTitle()
        {
            // During bulk changes or while loading or saving, the title would show intermediate
            // states. Callers re-invoke this method once those flags are cleared.
            if (!_isPerformingBulkChanges
                && !IsLoadingOrSaving)
            {
                WindowTitle = string.Format(WINDOWTITLE_FORMAT,
                                            _isDirty ? ISDIRTY_MARKER : string.Empty,
                                            string.IsNullOrEmpty(_fileName) ? NEW_FILENAME : _fileName,
                                            ConfigurationManager.Instance.Configuration.ProductName);
            }
        }

        /// <summary>
        /// Resets each user control contained in this data options window view model and treats the action as if it were a new instance.
        /// </summary>
        private void Reset()
        {
            // The child resets send modification messages. With this flag set, the title is not
            // rebuilt after each one. IsDirty is still set to true by those messages, which is why
            // IsDirty is cleared again below.
            _isPerformingBulkChanges = true;

            VariableSelectorControlViewModel.ResetChosenVariablesExecute();
            LocationSelectorControlViewModel.ResetSelectedLocationsExecute();

            // Clearing the name disposes the open stream and releases its file lock.
            FileName = null;
            SyncFileStreamWithFileName();
            IsDirty = false;

            _isPerformingBulkChanges = false;
            // The title is rebuilt only once, after the flag is cleared and the state is final.
            TryInitializeWindowTitle();
        }

        /// <summary>
        /// Checks if the VALRILOR query file denoted by the stream wrapped by the supplied serializer reader was saved by the same version of the
        /// VALRILOR Query System that is currently running.
        /// </summary>
        /// <param name="serializerReader">Serializer reader wrapping the VALRILOR query file that is available to be loaded into the system.</param>
        /// <returns>True if the saved file can be loaded into the system; false otherwise.</returns>
        private bool CanLoad(ReaderSerializer serializerReader)
        {
            // The reader returns the version stored in the file; the VERSION argument does not
            // decide the result. Only an exact match is accepted, so files from both older and
            // newer versions are rejected.
            return serializerReader.SerializeVersion(VERSION) == VERSION;
        }

        /// <summary>
        /// Loads each property in this data options window view model using the supplied stream as the data source.
        /// </summary>
        /// <param name="stream">Stream for which to read the file associated with this data options window view model and load the property values into
        /// each of its properties.</param>
        private void Load(Stream stream)
        {
            _isPerformingBulkChanges = true;
            // IsLoadingOrSaving is deliberately left true here. It is cleared by the location
            // selector's IsLoading message once that control finishes, and not at the end of this
            // method, unless the load throws.
            BusyText = BUSY_TEXT_LOADING;
            IsLoadingOrSaving = true;

            try
            {
                // Before loading each property, reset the stream position to its beginning to prepare for the first version read.
                stream.Seek(0, SeekOrigin.Begin);
                // If the stream is null, for example when no file is named, the Seek above throws
                // before anything is read.
                Serialize(new ReaderSerializer(stream));
            }
            catch
            {
                // A load that throws gets no IsLoading message from the location selector, so its
                // busy state ends here.
                IsLoadingOrSaving = false;
                throw;
            }
            finally
            {
                _isPerformingBulkChanges = false;
            }
        }

        /// <summary>
        /// Saves each property in this data options window view model using the supplied stream as the data destination.
        /// </summary>
        /// <param name="stream">Stream for which to write the property values of each property in the associated VALRILOR query file.</param>
        private void Save(Stream stream)
        {
            _isPerformingBulkChanges = true;
            // Unlike Load, saving is fully synchronous, so this method clears IsLoadingOrSaving
            // itself when it finishes.
            BusyText = BUSY_TEXT_SAVING;
            IsLoadingOrSaving = true;

            // Before saving each property, reset the stream position to its beginning to prepare for the first version write.
            stream.Seek(0, SeekOrigin.Begin);
            Serialize(new WriterSerializer(stream));

            // The busy state is cleared before the bulk flag, so the caller's
            // TryInitializeWindowTitle, which runs afterwards, sees both flags false.
            IsLoadingOrSaving = false;
            _isPerformingBulkChanges = false;
        }

        /// <summary>
        /// Gets the command to save the currently loaded VALRILOR query file.
        /// </summary>
        public ICommand SaveOrShowSaveDialog
        {
            get
            {
                return new RelayCommand(() => SaveOrShowSaveDialogExecute(), () => SaveOrShowSaveDialogCanExecute());
            }
        }

        /// <summary>
        /// Saves the currently-loaded VALRILOR query file, however, calls the save file dialog instead if no file is currently loaded (in other words,
        /// the user is saving a new VALRILOR query file).
        /// </summary>
        /// <param name="tryInitializeWindowTitle">Indicates whether or not to call <see cref="TryInitializeWindowTitle"/>.</param>
        /// <returns>True if the save was able to be performed or the save file dialog was opened; false if the save was unable to be performed
        /// and the save file dialog was not opened.</returns>
        public bool SaveOrShowSaveDialogExecute(bool tryInitializeWindowTitle = true)
        {
            // When no file is named, ShowSaveDialogExecute already saves to the chosen file. The
            // Save that follows then writes the same contents a second time.
            if (!string.IsNullOrEmpty(FileName)
                || ShowSaveDialogExecute(false))
            {
                // This reuses the stream opened when the file was loaded or first saved. No new
                // file is opened here.
                Save(_fileStream);
                if (tryInitializeWindowTitle)
                {
                    TryInitializeWindowTitle();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Just stubs a call to the internal check for whether or not the save command can be executed.
        /// </summary>
        /// <returns>True if the save command can be executed; false otherwise.</returns>
        public bool SaveOrShowSaveDialogCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to close the window for the data options window view model.
        /// </summary>
        public ICommand TryClose
        {
            get
            {
                return new RelayCommand(() => TryCloseExecute(), () => TryCloseCanExecute());
            }
        }

        /// <summary>
        /// Attempts to close the window that this data options window view model is the data context for.
        /// </summary>
        /// <param name="signalWindowToClose">Indicates whether this call should close the window itself or leave that to the caller.</param>
        /// <returns>True if the window was able to close; false otherwise.</returns>
        public bool TryCloseExecute(bool signalWindowToClose = true)
        {
            // Passing true makes a save triggered by the prompt rebuild the title, so the title is
            // correct if the close is later refused by the caller.
            var completeSaveOrDoNotSaveOrNotDirty = CompleteSaveOrDoNotSaveOrNotDirty(true);
            if (completeSaveOrDoNotSaveOrNotDirty)
            {
                // Report windows are closed only after the user has confirmed. If the user
                // cancels, both the main window and every report window stay open.
                CloseAllDataReportWindows();

                if (signalWindowToClose)
                {
                    // Callers handling the window's own Closing event pass false, because the
                    // window is already closing and setting CloseWindow would close it a second
                    // time.
                    CloseWindow = true;
                }
            }
            return completeSaveOrDoNotSaveOrNotDirty;
        }

        /// <summary>
        /// Just stubs a call to the internal check for whether or not this window can be closed.
        /// </summary>
        /// <returns>True if the close command can be executed; false otherwise.</returns>
        public bool TryCloseCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Closes all data report windows that were opened by this instance.
        /// </summary>
        private void CloseAllDataReportWindows()
        {
            foreach (var dataReportWindow in _openedDataReportWindows)
            {
                dataReportWindow.Close();
            }
            // The list is cleared so a later close does not call Close again on windows that are
            // already closed.
            _openedDataReportWindows.Clear();
        }

        /// <summary>
        /// Gets the command to open the save file dialog.
        /// </summary>
        public ICommand ShowSaveDialog
        {
            get
            {
                return new RelayCommand(() => ShowSaveDialogExecute(), () => ShowSaveDialogCanExecute());
            }
        }

        /// <summary>
        /// Shows the save file dialog.
        /// </summary>
        /// <param name="tryInitializeWindowTitle">Indicates whether or not to call <see cref="TryInitializeWindowTitle"/>.</param>
        /// <returns>True if the save file dialog was opened; false if the user cancelled or the save file dialog could not be opened.</returns>
        public bool ShowSaveDialogExecute(bool tryInitializeWindowTitle = true)
        {
            string newFileName;
            // A null dialog result is treated as a cancel, the same as false.
            var showDialogResult = ConfigurationManager.Instance.Configuration.SaveFileDialog.Show(FILE_FILTER, FileName, out newFileName);
            if (showDialogResult != null && showDialogResult.Value)
            {
                FileName = newFileName;
                // This closes the previous file's stream and opens or creates the new file. The
                // stream holds the file locked until the name changes again.
                SyncFileStreamWithFileName();
                Save(_fileStream);

                if (tryInitializeWindowTitle)
                {
                    TryInitializeWindowTitle();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Just stubs a call to the internal check for whether or not the save file dialog command can be executed.
        /// </summary>
        /// <returns>True if the save file dialog command can be executed; false otherwise.</returns>
        public bool ShowSaveDialogCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to try opening the database in Access.
        /// </summary>
        public ICommand TryOpenDatabaseInAccess
        {
            get
            {
                return new RelayCommand(() => TryOpenDatabaseInAccessExecute(), () => TryOpenDatabaseInAccessCanExecute());
            }
        }

        /// <summary>
        /// Attempts to open the database defined in this instance in Microsoft Access.
        /// </summary>
        public void TryOpenDatabaseInAccessExecute()
        {
            // The lookup only confirms that the Access COM class is registered. The database
            // itself is opened through its shell file association.
            if (Type.GetTypeFromProgID(ACCESS_PROGRAM_ID) == null)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(ACCESS_MUST_BE_INSTALLED_TO_OPEN_DATABASE_IN_ACCESS_TITLE,
                                                                            ACCESS_MUST_BE_INSTALLED_TO_OPEN_DATABASE_IN_ACCESS_MESSAGE,
                                                                            MessageBoxButton.OK,
                                                                            MessageBoxImage.Error,
                                                                            MessageBoxResult.OK);
                return;
            }
            // Process.Start opens DataSource with whichever program the shell associates with it,
            // which may not be Access.
            Process.Start(ConfigurationManager.Instance.Configuration.DataSource);
        }

        /// <summary>
        /// Stubs a call to check whether the try open database in access command can be executed.
        /// </summary>
        /// <returns>True if the try open database in access command can be executed; false otherwise.</returns>
        public bool TryOpenDatabaseInAccessCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to try open the "About VALRILOR Access System" dialog.
        /// </summary>
        public ICommand ShowAboutVALRILORAccessSystemDialog
        {
            get
            {
                return new RelayCommand(() => ShowAboutVALRILORAccessSystemDialogExecute(),
                                        () => ShowAboutVALRILORAccessSystemDialogCanExecute());
            }
        }

        /// <summary>
        /// Shows the "About VALRILOR Access System" dialog.
        /// </summary>
        public void ShowAboutVALRILORAccessSystemDialogExecute()
        {
            ConfigurationManager.Instance.Configuration.MessageBox.Show(string.Format(ABOUT_VALRILOR_ACCESS_SYSTEM_TITLE,
                                                                                       ConfigurationManager.Instance.Configuration.ProductName),
                                                                        string.Format(ABOUT_VALRILOR_ACCESS_SYSTEM_MESSAGE,
                                                                                      ConfigurationManager.Instance.Configuration.ProductName,
                                                                                      Environment.NewLine,
                                                                                      ConfigurationManager.Instance.Configuration.ProductVersion),
                                                                        MessageBoxButton.OK,
                                                                        MessageBoxImage.Information,
                                                                        MessageBoxResult.OK);
        }

        /// <summary>
        /// Stubs a call to check whether or not the "About VALRILOR Access System" dialog can be executed. 
        /// </summary>
        /// <returns>True if the "About VALRILOR Access System" dialog can be executed; false otherwise.</returns>
        public bool ShowAboutVALRILORAccessSystemDialogCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Gets the command to show help on the usefulness of the program.
        /// </summary>
        public ICommand ShowVALRILORAccessSystemHelp
        {
            get
            {
                return new RelayCommand(() => ShowVALRILORAccessSystemHelpExecute(),
                                        () => ShowVALRILORAccessSystemHelpCanExecute());
            }
        }

        /// <summary>
        /// Shows help on the usefulness of the program.
        /// </summary>
        public void ShowVALRILORAccessSystemHelpExecute()
        {
            ConfigurationManager.Instance.Configuration.HelpProvider.Show(ConfigurationManager.Instance.Configuration.HelpFileName);
        }

        /// <summary>
        /// Stubs a call to check whether or not the show valrilor query system help command can be executed.
        /// </summary>
        /// <returns>True if the show valrilor query system help command can be executed; false otherwise.</returns>
        public bool ShowVALRILORAccessSystemHelpCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Syncs file stream provider wrapping the currently loaded file name.
        /// </summary>
        private void SyncFileStreamWithFileName()
        {
            // Disposing the old stream first releases its FileShare.None lock. This matters when
            // the same path is opened again.
            if (_fileStream != null)
            {
                _fileStream.Dispose();
            }
            // A whitespace-only or null name leaves no stream open. Save and Load would then fail
            // if they were called with no file named.
            _fileStream = !string.IsNullOrWhiteSpace(FileName)
                            ? StreamProvider.Stream
                            : null;
        }
    }
}
