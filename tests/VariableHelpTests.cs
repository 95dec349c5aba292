/*
 * Checks that variable view models offer a help button only for variables with a help topic, and
 * that running it shows that topic. Each test opens the shared sample database, asserts that one
 * record shows no button, then executes help on another and compares what TestConfiguration
 * recorded.
 */
using System;
using System.Linq;
using Xunit;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class VariableHelpTests : IClassFixture<SampleDatabase>
    {
        private readonly TestConfiguration _configuration;
        private readonly SampleDatabase _sampleDatabase;

        public VariableHelpTests(SampleDatabase sampleDatabase)
        {
            _sampleDatabase = sampleDatabase;
            // xUnit builds a new instance per test, so each test starts with a fresh
            // TestConfiguration and an empty HelpTopics list.
            _configuration = TestConfiguration.Initialize(sampleDatabase);
        }

        private void AssertHelpTopicShown(string topic)
        {
            // Compares the whole list, so a second recorded topic, a different navigator or a
            // different file name all fail the test.
            Assert.Equal(new[] { Tuple.Create(TestConfiguration.HELP_FILE_NAME, HelpNavigator.TopicId, (object)topic) }, _configuration.HelpTopics);
        }

        [Fact]
        public void AChosenVariableShowsItsHelpTopic()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                Assert.False(new VariableViewModel(Variable.GetByID(1001, database)).ShowVariableHelpButton);

                VariableViewModel variableViewModel = new VariableViewModel(Variable.GetByID(1002, database));
                Assert.True(variableViewModel.ShowVariableHelpButton);
                variableViewModel.ShowVariableHelpExecute();
                AssertHelpTopicShown("10");
            }
        }

        [Fact]
        public void AnAvailableVariableShowsItsHelpTopic()
        {
            using (IDatabase database = _sampleDatabase.Open())
            {
                // Single throws unless category 1 has exactly one variable, which guards the
                // sample data's shape.
                Assert.False(new CategoryVariableViewModel(CategoryVariable.GetByCategoryID(1, database).Single()).ShowVariableHelpButton);

                CategoryVariableViewModel categoryVariableViewModel = new CategoryVariableViewModel(CategoryVariable.GetByCategoryID(6, database).Single());
                Assert.True(categoryVariableViewModel.ShowVariableHelpButton);
                categoryVariableViewModel.ShowVariableHelpExecute();
                // The topic is recorded as the string parameter, so "21" must match as a string.
                AssertHelpTopicShown("21");
            }
        }
    }
}
