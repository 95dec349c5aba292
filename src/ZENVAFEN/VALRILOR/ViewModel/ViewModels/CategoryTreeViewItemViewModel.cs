/*
 * Builds a category tree node whose children are loaded on first expand. The children are one node
 * for each child category, followed by one node holding the category's variables. All of them
 * share the same collection of chosen variables.
 */
using System;
using System.Linq;

using ZENVAFEN.VALRILOR.Model.Objects;

using System.Collections.ObjectModel;
using System.ComponentModel;
using GalaSoft.MvvmLight.Threading;

using ZENVAFEN.VALRILOR.Model;

using ZENVAFEN.VALRILOR.ViewModel.CustomSorters;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels {
     public class CategoryTreeViewItemViewModel : TreeViewItemViewModel {

        /// <summary>
        /// The same collection instance is handed to every descendant node, so all of them read and
        /// change one shared set of chosen variables.
        /// </summary>
        private Collection<VariableViewModel> _currentlyChosenVariables;

        /// <summary>
        /// Gets the Category object associated with this instance.
        /// </summary>
        public Category Category { get; private set; }

        /// <summary>
        /// Passes true for lazy loading, so the node starts with a placeholder child until
        /// GetChildren has run.
        /// </summary>
        public CategoryTreeViewItemViewModel(Category category, Collection<VariableViewModel> currentlySelectedVariables, object parent) : base(parent, true, new CategoryTreeViewItemViewModelChildrenCustomSorter()) {
            this.Category = category;

            _currentlyChosenVariables = currentlySelectedVariables;
        }

        protected override void GetChildren(object sender, DoWorkEventArgs e) {
            Collection<TreeViewItemViewModel> children = new Collection<TreeViewItemViewModel>();

            using (IDatabase database = this.Database) {
                foreach (Category childCategory in Model.Objects.Category.GetByParentCategoryID(this.Category.ID, database)) {
                    // GetChildren runs on a background worker, so each child node is built through
                    // the UI dispatcher while the database queries stay on the worker thread.
                    children.Add(DispatcherHelper.UIDispatcher.Invoke(new Func<CategoryTreeViewItemViewModel>(() => new CategoryTreeViewItemViewModel(childCategory, this._currentlyChosenVariables, this))));
                }

                Collection<CategoryVariable> categoryVariables = Model.Objects.CategoryVariable.GetByCategoryID(this.Category.ID, database);
                // The variables node is added even when the category has no variables.
                children.Add(DispatcherHelper.UIDispatcher.Invoke(new Func<CategoryVariableCollectionTreeViewItemViewModel>(() => new CategoryVariableCollectionTreeViewItemViewModel(new Collection<CategoryVariableViewModel>(categoryVariables.Select(categoryVariable => new CategoryVariableViewModel(categoryVariable)).ToList()), this._currentlyChosenVariables, this))));
            }

            e.Result = children;
        }
    }
}
