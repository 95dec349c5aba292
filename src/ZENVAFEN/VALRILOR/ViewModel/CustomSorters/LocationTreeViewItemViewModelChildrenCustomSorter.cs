/*
 * Orders the children of a location tree node in its ChildrenView. The select-all item goes before
 * every location item, and two location items are ordered by SortOrder or by Name depending on
 * where each one sits in the tree.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.ViewModel.CustomSorters {
    public class LocationTreeViewItemViewModelChildrenCustomSorter : IComparer {
        #region IComparer members
        /// <summary>
        /// Method to perform comparison.
        /// </summary>
        public int Compare(object x, object y) {
            TreeViewItemViewModel vm1 = x as TreeViewItemViewModel;
            TreeViewItemViewModel vm2 = y as TreeViewItemViewModel;

            // The select-all item against a location returns -1, which puts it first; the next
            // branch is the mirror case.
            if (vm1 is SelectAllDeselectAllTreeViewItemViewModel && vm2 is LocationTreeViewItemViewModel) {
                return -1;
            } else if ((vm1 is LocationTreeViewItemViewModel) && (vm2 is SelectAllDeselectAllTreeViewItemViewModel)) {
                return 1;
            } else if (vm1 is LocationTreeViewItemViewModel && vm2 is LocationTreeViewItemViewModel) {
                LocationTreeViewItemViewModel locationTreeViewItemViewModel1 = vm1 as LocationTreeViewItemViewModel;
                LocationTreeViewItemViewModel locationTreeViewItemViewModel2 = vm2 as LocationTreeViewItemViewModel;

                // A location counts as placed under its own parent in two cases: its tree parent
                // is a location node whose Location.ID equals its non-null ParentLocationID, or it
                // has no ParentLocationID at all.
                if (
                    (locationTreeViewItemViewModel1.Parent is LocationTreeViewItemViewModel && locationTreeViewItemViewModel1.Location.ParentLocationID == (locationTreeViewItemViewModel1.Parent as LocationTreeViewItemViewModel).Location.ID && locationTreeViewItemViewModel1.Location.ParentLocationID != null) ||
                    (locationTreeViewItemViewModel1.Location.ParentLocationID == null)
                    ) {
                    if ((locationTreeViewItemViewModel2.Parent is LocationTreeViewItemViewModel && locationTreeViewItemViewModel2.Location.ParentLocationID == (locationTreeViewItemViewModel2.Parent as LocationTreeViewItemViewModel).Location.ID && locationTreeViewItemViewModel2.Location.ParentLocationID != null) ||
                    (locationTreeViewItemViewModel2.Location.ParentLocationID == null)
                    ) {
                        // When both sides are placed this way, they sort by SortOrder: SortOrder 2
                        // against 5 gives a negative result, so the first item comes first.
                        return locationTreeViewItemViewModel1.Location.SortOrder.CompareTo(locationTreeViewItemViewModel2.Location.SortOrder);
                    } else {
                        return locationTreeViewItemViewModel1.Location.Name.CompareTo(locationTreeViewItemViewModel2.Location.Name);
                    }
                } else {
                    // If either side is not placed that way, the two are compared by Name.
                    return locationTreeViewItemViewModel1.Location.Name.CompareTo(locationTreeViewItemViewModel2.Location.Name);
                }
            } else {
                // Any other pair counts as equal, including arguments that are not tree items and
                // so became null.
                return 0;
            }
        }

        #endregion
    }
}
