/*
 * Tests how the table name chooser validates the name and sets DialogResult. Each test works on
 * its own view model, because xUnit makes a new instance of the class for each test. The sample
 * database supplies the existing tables.
 */
using Xunit;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class DatabaseNewTableNameChooserViewModelTests : IClassFixture<SampleDatabase>
    {
        private const string TABLE_NAME_REQUIRED = "Table name is required.";

        private readonly TestConfiguration _configuration;
        /// <summary>
        /// Every new view model starts with no name, which the first test relies on.
        /// </summary>
        private readonly DatabaseNewTableNameChooserViewModel _viewModel = new DatabaseNewTableNameChooserViewModel();

        public DatabaseNewTableNameChooserViewModelTests(SampleDatabase sampleDatabase)
        {
            _configuration = TestConfiguration.Initialize(sampleDatabase);
        }

        /// <summary>
        /// A refusal shows exactly the given message and leaves DialogResult null, so the window
        /// neither accepts nor cancels.
        /// </summary>
        private void AssertRefused(string message)
        {
            _viewModel.ChooseNewDatabaseTableNameExecute();
            Assert.Equal(new[] { message }, _configuration.Messages);
            Assert.Null(_viewModel.DialogResult);
        }

        [Fact]
        public void AnUntouchedNameIsRequired()
        {
            // An untouched name already counts as an error, before the user has typed anything.
            Assert.Equal("Data is invalid.", _viewModel.Error);
            Assert.Equal(TABLE_NAME_REQUIRED, _viewModel[DatabaseNewTableNameChooserViewModel.TableNameName]);
            AssertRefused(TABLE_NAME_REQUIRED);
        }

        [Fact]
        public void AnEmptiedNameIsRequired()
        {
            _viewModel.TableName = "Report";
            // Going from a valid name back to empty gives the same message as a name that was
            // never set.
            _viewModel.TableName = string.Empty;
            AssertRefused(TABLE_NAME_REQUIRED);
        }

        [Fact]
        public void ANameWithAPeriodIsNotValid()
        {
            _viewModel.TableName = "Report.2010";
            Assert.Equal("Not a valid table name.", _viewModel[DatabaseNewTableNameChooserViewModel.TableNameName]);
            AssertRefused("Not a valid table name.");
        }

        [Fact]
        public void TheNameOfAnExistingTableIsRefused()
        {
            // Population is a table in the sample database. The name passes validation, since
            // Error is null, so the check for an existing table happens only when the command
            // runs.
            _viewModel.TableName = "Population";
            Assert.Null(_viewModel.Error);
            AssertRefused("A database object with the specified name already exists.");
        }

        [Fact]
        public void ANewValidNameIsAccepted()
        {
            // A name with a space is accepted.
            _viewModel.TableName = "Report 2010";
            _viewModel.ChooseNewDatabaseTableNameExecute();
            Assert.Empty(_configuration.Messages);
            Assert.Null(_viewModel[DatabaseNewTableNameChooserViewModel.TableNameName]);
            Assert.True(_viewModel.DialogResult);
        }

        [Fact]
        public void CancelRejects()
        {
            // Cancel sets false, unlike a refused name, which leaves DialogResult null.
            _viewModel.CancelExecute();
            Assert.False(_viewModel.DialogResult);
        }
    }
}
