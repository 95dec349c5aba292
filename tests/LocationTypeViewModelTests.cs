/*
 * Tests the select-all row and the sorter on a mixed list of location types. The constructor
 * builds a list like the location selector's: the location types from the sample database, a
 * select-all row that holds that same list, and a variable as a sibling of another kind.
 * Broadcasts are caught on the process-wide messenger. The registration is removed in finally so
 * it cannot reach later tests.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.VALRILOR.ViewModel.CustomSorters;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class LocationTypeViewModelTests : IClassFixture<SampleDatabase>
    {
        /// <summary>
        /// The list is typed to the common base class so that location types, the select-all row
        /// and a variable can sit side by side.
        /// </summary>
        private readonly ObservableCollection<ViewModel.ViewModels.ViewModel> _locationTypes = new ObservableCollection<ViewModel.ViewModels.ViewModel>();
        private readonly SelectAllDeselectAllLocationTypeViewModel _selectAll;
        private readonly VariableViewModel _otherSibling;

        /// <summary>
        /// The location types list as LocationSelectorControlViewModel builds it, with a sibling of
        /// another kind.
        /// </summary>
        public LocationTypeViewModelTests(SampleDatabase sampleDatabase)
        {
            TestConfiguration.Initialize(sampleDatabase);
            using (IDatabase database = sampleDatabase.Open())
            {
                // The types are added in descending SortOrder, so the sorter test starts from the
                // reverse of the order it expects.
                foreach (LocationType locationType in LocationType.Get(database).OrderByDescending(locationType => locationType.SortOrder))
                {
                    _locationTypes.Add(new LocationTypeViewModel(locationType));
                }
                // The variable is a sibling that the select-all row must leave alone.
                _otherSibling = new VariableViewModel(Variable.GetByID(1001, database));
            }
            // The select-all row is given the list before it is added to it, so the row's siblings
            // include itself and the variable.
            _selectAll = new SelectAllDeselectAllLocationTypeViewModel(_locationTypes);
            _locationTypes.Add(_selectAll);
            _locationTypes.Add(_otherSibling);
        }

        [Fact]
        public void TheSelectAllRowSelectsAndDeselectsEveryLocationTypeAndBroadcastsEachChange()
        {
            List<PropertyChangedMessage<bool>> messages = new List<PropertyChangedMessage<bool>>();
            // Messenger.Default is shared by the whole process, which is why test parallelization
            // is off.
            Messenger.Default.Register<PropertyChangedMessage<bool>>(this, messages.Add);
            try
            {
                // OfType is lazy, so each Assert.All below reads the list again at the time it
                // runs.
                IEnumerable<LocationTypeViewModel> locationTypeViewModels = _locationTypes.OfType<LocationTypeViewModel>();

                _selectAll.SelectAllSiblingsExecute();
                Assert.All(locationTypeViewModels, locationTypeViewModel => Assert.True(locationTypeViewModel.IsSelected));
                // Selecting all leaves a sibling that is not a location type unselected.
                Assert.False(_otherSibling.IsSelected);

                _selectAll.DeselectAllSiblingsExecute();
                Assert.All(locationTypeViewModels, locationTypeViewModel => Assert.False(locationTypeViewModel.IsSelected));

                // The sample database has five location types, each selected and then deselected,
                // which gives 5 × 2 = 10 broadcasts. The total of 10 means nothing else, neither
                // the select-all row nor the variable, broadcast a bool change.
                Assert.Equal(10, messages.Count(message => message.Sender is LocationTypeViewModel && message.PropertyName == LocationTypeViewModel.IsSelectedName));
                Assert.Equal(10, messages.Count);
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }

        [Fact]
        public void TheSorterPutsTheSelectAllRowFirstAndOrdersTypesBySortOrder()
        {
            // The variable is taken out because the sorter and the cast below expect only location
            // type rows and the select-all row.
            List<ViewModel.ViewModels.ViewModel> sorted = _locationTypes.Where(viewModel => viewModel != _otherSibling).ToList();
            LocationTypeViewModelCustomSorter sorter = new LocationTypeViewModelCustomSorter();
            sorted.Sort(sorter.Compare);

            Assert.Same(_selectAll, sorted[0]);
            // After the select-all row come the types in ascending SortOrder, 1 to 5, the reverse
            // of the order they were added in.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, sorted.Skip(1).Cast<LocationTypeViewModel>().Select(locationTypeViewModel => locationTypeViewModel.LocationType.SortOrder));
        }
    }
}
