/*
 * Checks that a failed CSV export reports its error and clears the busy flag. The test sets the
 * file name the save dialog is to return, starts the export, and waits for the PropertyChanged
 * event that turns IsLoadingOrExporting off before it reads the messages the configuration
 * collected.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class DataReportWindowViewModelTests : IClassFixture<SampleDatabase>
    {
        private readonly TestConfiguration _configuration;

        public DataReportWindowViewModelTests(SampleDatabase sampleDatabase)
        {
            _configuration = TestConfiguration.Initialize(sampleDatabase);
        }

        [Fact]
        public void ACSVExportThatCannotWriteItsFileShowsTheErrorAndIsNoLongerBusy()
        {
            // The folder is named by a new GUID and the test never creates it, so the export
            // cannot write the file.
            _configuration.SaveFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "report.csv");
            DataReportWindowViewModel viewModel = new DataReportWindowViewModel(null, null, null);
            // The event is set from the PropertyChanged handler, so the test can wait for an
            // export that may end after TryExportToCSVExecute returns.
            ManualResetEventSlim notBusy = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == DataReportWindowViewModel.IsLoadingOrExportingName && !viewModel.IsLoadingOrExporting)
                {
                    notBusy.Set();
                }
            };

            viewModel.TryExportToCSVExecute();
            Assert.True(notBusy.Wait(TimeSpan.FromSeconds(10)));
            // Exactly one message may have been shown, and it must be the export error.
            string message = Assert.Single(_configuration.Messages);
            Assert.StartsWith("An error occurred while exporting the report:", message);
        }
    }
}
