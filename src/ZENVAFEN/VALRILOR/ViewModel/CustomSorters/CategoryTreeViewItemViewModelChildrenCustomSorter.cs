/*
 * Orders the children of a category tree node: subcategory nodes come before variable-collection
 * nodes, and subcategories are ranked by their Category's SortOrder. As a non-generic IComparer it
 * receives plain objects and casts them with as.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.ViewModel.CustomSorters
{
    public class CategoryTreeViewItemViewModelChildrenCustomSorter : IComparer
    {

        public int Compare(object x, object y)
        {
            TreeViewItemViewModel xTreeViewItemViewModel = x as TreeViewItemViewModel;
            TreeViewItemViewModel yTreeViewItemViewModel = y as TreeViewItemViewModel;

            if (xTreeViewItemViewModel is CategoryTreeViewItemViewModel && yTreeViewItemViewModel is CategoryVariableCollectionTreeViewItemViewModel)
                return -1;
            else if (xTreeViewItemViewModel is CategoryVariableCollectionTreeViewItemViewModel && yTreeViewItemViewModel is CategoryTreeViewItemViewModel)
                return 1;
            else if (xTreeViewItemViewModel is CategoryTreeViewItemViewModel && yTreeViewItemViewModel is CategoryTreeViewItemViewModel)
                return (xTreeViewItemViewModel as CategoryTreeViewItemViewModel).Category.SortOrder.CompareTo((yTreeViewItemViewModel as CategoryTreeViewItemViewModel).Category.SortOrder);

            // Any other pairing, such as two variable-collection nodes or items of other types,
            // counts as equal.
            return 0;
        }
    }
}
