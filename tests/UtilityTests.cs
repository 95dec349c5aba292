/*
 * Checks that Utility.Swap exchanges two items of an ObservableCollection in place.
 */
using System.Collections.ObjectModel;
using Xunit;
using ZENVAFEN.Core;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void SwapExchangesTwoItemsOfAnObservableCollection()
        {
            ObservableCollection<string> list = new ObservableCollection<string> { "A", "B", "C" };
            // Indices 2 and 0 swap the ends, so A,B,C becomes C,B,A.
            Utility.Swap(list, 2, 0);
            Assert.Equal(new[] { "C", "B", "A" }, list);
        }
    }
}
