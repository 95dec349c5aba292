/*
 * A test double that serves as the program's configuration and also as its message box, help
 * provider and save dialog, recording calls instead of showing anything. Initialize builds one
 * from a sample database's DataSource and passes it to ConfigurationManager, so tests call it
 * before building view models. Message box and help calls append to Messages and HelpTopics, which
 * tests then compare against expected values. Interface properties for roles this class implements
 * return the instance itself; OpenFileDialog, DataReportWindowProvider and
 * DatabaseNewTableNameChooserWindowProvider return null.
 */
using System;
using System.Collections.Generic;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;

namespace ZENVAFEN.VALRILOR.Tests
{
    /// <summary>
    /// The program's configuration for the tests: its DataSource is a sample database, and its
    /// message box and help provider record what they are asked to show, and its save dialog
    /// chooses SaveFileName, if it is set.
    /// </summary>
    public class TestConfiguration : IConfiguration, IMessageBox, IHelpProvider, ISaveFileDialog
    {
        /// <summary>
        /// Public so tests can build expected help tuples with the same file name that HelpFileName
        /// reports.
        /// </summary>
        public const string HELP_FILE_NAME = "VALRILOR.chm";

        /// <summary>
        /// Holds only the message text; title, buttons and image are dropped.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        public readonly List<Tuple<string, HelpNavigator, object>> HelpTopics = new List<Tuple<string, HelpNavigator, object>>();
        /// <summary>
        /// Null makes the save dialog report a cancel.
        /// </summary>
        public string SaveFileName;

        private TestConfiguration(string dataSource)
        {
            DataSource = dataSource;
        }

        /// <summary>
        /// Makes the program's configuration a new test configuration on the sample database.
        /// </summary>
        public static TestConfiguration Initialize(SampleDatabase sampleDatabase)
        {
            TestConfiguration configuration = new TestConfiguration(sampleDatabase.DataSource);
            // Registers the same instance that is returned, so callers inspect the object the
            // program was given.
            ConfigurationManager.Initialize(configuration);
            return configuration;
        }

        public string ProductName { get { return "VALRILOR"; } }
        public Version ProductVersion { get { return new Version(1, 0); } }
        public string CommandLineArgument { get { return null; } }
        public string DataSource { get; private set; }
        public string HelpFileName { get { return HELP_FILE_NAME; } }
        public IMessageBox MessageBox { get { return this; } }
        public IOpenFileDialog OpenFileDialog { get { return null; } }
        public ISaveFileDialog SaveFileDialog { get { return this; } }
        public IDataReportWindowProvider DataReportWindowProvider { get { return null; } }
        public IHelpProvider HelpProvider { get { return this; } }
        public IDatabaseNewTableNameChooserWindowProvider DatabaseNewTableNameChooserWindowProvider { get { return null; } }

        public MessageBoxResult Show(string title, string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            Messages.Add(message);
            // Every prompt answers with its default, e.g. a Yes/No box whose default is No returns
            // No.
            return defaultResult;
        }

        public bool? Show(string filter, string fileName, out string newFileName)
        {
            // The filter and the suggested fileName are ignored; when SaveFileName is null, the
            // out name is null and the result is false.
            newFileName = SaveFileName;
            return SaveFileName != null;
        }

        public void Show(string helpFileName)
        {
            // Filling navigator 0 and a null parameter gives this overload's entries the same
            // tuple shape as the three-argument overload.
            HelpTopics.Add(Tuple.Create(helpFileName, (HelpNavigator)0, (object)null));
        }

        public void Show(string helpFileName, HelpNavigator navigator, object parameter)
        {
            HelpTopics.Add(Tuple.Create(helpFileName, navigator, parameter));
        }
    }
}
