/*
 * Orders location type view models so the select-all item comes before every location type, and
 * orders location types among themselves by their LocationType.SortOrder.
 */
using System;

using System.Collections;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.ViewModel.CustomSorters {
    /// <summary>
    /// Sorts two LocationTypeViewModel objects.
    /// </summary>
    public class LocationTypeViewModelCustomSorter : IComparer {
        #region IComparer members
        /// <summary>
        /// Method to perform comparison.
        /// </summary>
        public int Compare(object x, object y) {
            ViewModels.ViewModel vm1 = x as ViewModels.ViewModel;
            ViewModels.ViewModel vm2 = y as ViewModels.ViewModel;

            if (vm1 is SelectAllDeselectAllLocationTypeViewModel && vm2 is LocationTypeViewModel) {
                return -1;
            } else if ((vm1 is LocationTypeViewModel) && (vm2 is SelectAllDeselectAllLocationTypeViewModel)) {
                return 1;
            } else if (vm1 is LocationTypeViewModel && vm2 is LocationTypeViewModel) {
                // For two location types, SortOrder 1 against 3 gives a negative result, which
                // places the first one earlier.
                return (vm1 as LocationTypeViewModel).LocationType.SortOrder.CompareTo((vm2 as LocationTypeViewModel).LocationType.SortOrder);
            } else {
                // Any other pair counts as equal, including arguments that are not view models and
                // so became null.
                return 0;
            }
        }
        #endregion
    }
}
