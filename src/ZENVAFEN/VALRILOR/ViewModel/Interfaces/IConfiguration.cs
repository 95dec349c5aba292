/*
 * Gathers what the view models need from the host application: product identity, the command-line
 * argument, data source and help file name, and providers for message boxes, file dialogs, help
 * and windows. VariableViewModel reads it through ConfigurationManager.Instance.Configuration.
 */
using System;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.Interfaces
{
    public interface IConfiguration
    {
        string ProductName { get; }
        Version ProductVersion { get; }

        string CommandLineArgument { get; }
        string DataSource { get; }
        string HelpFileName { get; }

        IMessageBox MessageBox { get; }
        IOpenFileDialog OpenFileDialog { get; }
        ISaveFileDialog SaveFileDialog { get; }
        IDataReportWindowProvider DataReportWindowProvider { get; }
        IHelpProvider HelpProvider { get; }
        IDatabaseNewTableNameChooserWindowProvider DatabaseNewTableNameChooserWindowProvider { get; }
    }
}
