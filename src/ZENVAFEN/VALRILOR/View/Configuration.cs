using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// The program's settings, from its assembly, its command line and App.config, and the
    /// services it hands to the view models.
    /// </summary>
    public class Configuration : IConfiguration
    {
        private readonly IMessageBox _messageBox = new MessageBox();
        private readonly IOpenFileDialog _openFileDialog = new OpenFileDialog();
        private readonly ISaveFileDialog _saveFileDialog = new SaveFileDialog();
        private readonly IDataReportWindowProvider _dataReportWindowProvider = new DataReportWindowProvider();
        private readonly IHelpProvider _helpProvider = new HelpProvider();
        private readonly IDatabaseNewTableNameChooserWindowProvider _databaseNewTableNameChooserWindowProvider = new DatabaseNewTableNameChooserWindowProvider();

        public string ProductName
        {
            get { return typeof(Configuration).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }

        public Version ProductVersion
        {
            get { return typeof(Configuration).Assembly.GetName().Version; }
        }

        /// <summary>
        /// Gets the first command-line argument, a query file to open, or null.
        /// </summary>
        public string CommandLineArgument
        {
            get { return Environment.GetCommandLineArgs().Skip(1).FirstOrDefault(); }
        }

        public string DataSource
        {
            get { return GetPathSetting("DataSource"); }
        }

        public string HelpFileName
        {
            get { return GetPathSetting("HelpFileName"); }
        }

        public IMessageBox MessageBox { get { return _messageBox; } }
        public IOpenFileDialog OpenFileDialog { get { return _openFileDialog; } }
        public ISaveFileDialog SaveFileDialog { get { return _saveFileDialog; } }
        public IDataReportWindowProvider DataReportWindowProvider { get { return _dataReportWindowProvider; } }
        public IHelpProvider HelpProvider { get { return _helpProvider; } }
        public IDatabaseNewTableNameChooserWindowProvider DatabaseNewTableNameChooserWindowProvider { get { return _databaseNewTableNameChooserWindowProvider; } }

        /// <summary>
        /// Gets the path that an appSettings entry names, from the program's folder when relative.
        /// </summary>
        private static string GetPathSetting(string key)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, System.Configuration.ConfigurationManager.AppSettings[key]);
        }
    }
}
