/*
 * Orders variable nodes by their CategoryVariable's SortOrder, lowest first; both arguments must
 * be CategoryVariableViewModel instances. For example, SortOrder 1 sorts before 3 because
 * 1.CompareTo(3) is negative.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.ViewModel.CustomSorters
{
    public class CategoryVariableCollectionTreeViewItemViewModelVariablesCustomSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            CategoryVariableViewModel xCategoryVariableViewModel = x as CategoryVariableViewModel;
            CategoryVariableViewModel yCategoryVariableViewModel = y as CategoryVariableViewModel;

            return (xCategoryVariableViewModel.CategoryVariable.SortOrder).CompareTo(yCategoryVariableViewModel.CategoryVariable.SortOrder);
        }
    }
}
