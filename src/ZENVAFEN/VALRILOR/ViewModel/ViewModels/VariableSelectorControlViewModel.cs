/*
 * Backs a two-pane picker in which variables are moved from a category tree of available variables
 * into an ordered list of chosen variables, and back again. The outer view model owns the chosen
 * list and a matching set of chosen IDs, and it tells each tree node holding variables to hide or
 * restore an ID so that a variable never shows in both panes. Commands always report they can run;
 * the checks happen when they run, and a failed check shows an error box and changes nothing.
 * Serialization writes the chosen IDs in list order and reads them back in that order, dropping
 * any that are no longer in the database. The constructor builds the top-level categories, chooses
 * the FIPS variable first, and only then starts sending a modification message on each change to
 * the chosen list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.Core.Serialization;

using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.VALRILOR.ViewModel.CustomSorters;
using ZENVAFEN.VALRILOR.ViewModel.Messages;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    public class VariableSelectorControlViewModel : ViewModel, ISerializableObject
    {
        /// <summary>
        /// Written by SerializeVersion ahead of the ID list on both read and write.
        /// </summary>
        public const ushort VERSION = 1;

        private const string NO_AVAILABLE_VARIABLES_HIGHLIGHTED_TO_SELECT_TITLE = "No Available Variables Highlighted";
        private const string NO_AVAILABLE_VARIABLES_HIGHLIGHTED_TO_SELECT_MESSAGE = "At least one available variable must be highlighted to select variables.";
        private const string CANNOT_SELECT_MORE_THAN_MAX_VARIABLES_VARIABLES_TITLE = "Cannot Select More Than {0} Variables";
        private const string CANNOT_SELECT_MORE_THAN_MAX_VARIABLES_VARIABLES_MESSAGE = "Available variables cannot be selected if it would cause the total number of selected variables to exceed {0}.";

        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_DESELECT_TITLE = "No Selected Variables Highlighted";
        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_DESELECT_MESSAGE = "At least one selected variable must be highlighted to de-select variables.";
        private const string FIPS_CANNOT_BE_DESELECTED_TITLE = "FIPS Variable Cannot Be De-Selected";
        private const string FIPS_CANNOT_BE_DESELECTED_MESSAGE = "The FIPS variable cannot be de-selected.";

        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_UP_TITLE = "No Selected Variables Highlighted";
        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_UP_MESSAGE = "At least one selected variable must be highlighted to move selected variables up.";
        private const string FIRST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_UP_TITLE = "First Selected Variable Cannot Be Highlighted";
        private const string FIRST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_UP_MESSAGE = "The first selected variable cannot be highlighted when moving selected variables up.";

        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_DOWN_TITLE = "No Selected Variables Highlighted";
        private const string NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_DOWN_MESSAGE = "At least one selected variable must be highlighted to move selected variables down.";
        private const string LAST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_DOWN_TITLE = "Last Selected Variable Cannot Be Highlighted";
        private const string LAST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_DOWN_MESSAGE = "The last selected variable cannot be highlighted when moving selected variables down.";


        /// <summary>
        /// The variable chosen at construction and by reset; it cannot be removed by the unchoose
        /// command, but it can be cleared by a reset or a read.
        /// </summary>
        private const int FIPS_VARIABLE_ID = 1001;
        /// <summary>
        /// Checked against the union of the IDs already chosen and those highlighted, so
        /// highlighting a variable that is already chosen does not count twice.
        /// </summary>
        private const int MAX_CHOSEN_VARIABLES = 255;


        /// <summary>
        /// Mirrors the IDs in ChosenVariables so duplicates can be found without a scan; every add
        /// to or remove from that list is paired with an update here.
        /// </summary>
        private HashSet<int> _chosenVariableIDs;


        public ListCollectionView RootCategories { get; private set; }
        public ObservableCollection<VariableViewModel> ChosenVariables { get; private set; }               

        /// <summary>
        /// Built fresh on each read as a list in chosen-list order, so callers can change
        /// ChosenVariables while going through it.
        /// </summary>
        private IList<VariableViewModel> SelectedChosenVariables
        {
            get
            {
                return ChosenVariables.Where(variable => variable.IsSelected).ToList();
            }
        }

        /// <summary>
        /// Rebuilt on every read by asking each root category for its SelectedItems, so it reflects
        /// highlight changes made since the last read.
        /// </summary>
        public ReadOnlyCollection<CategoryVariableViewModel> SelectedUnchosenVariables
        {
            get
            {
                var selectedUnchosenVariables = new Collection<CategoryVariableViewModel>();
                foreach (object rootCategory in RootCategories)
                {
                    foreach (object category in (rootCategory as TreeViewItemViewModel).SelectedItems)
                    {
                        selectedUnchosenVariables.Add(category as CategoryVariableViewModel);
                    }
                }

                return new ReadOnlyCollection<CategoryVariableViewModel>(selectedUnchosenVariables);
            }    
        }

        /// <summary>
        /// The FIPS variable is added before CollectionChanged is hooked, so building the view
        /// model sends no modification message.
        /// </summary>
        public VariableSelectorControlViewModel()
        {
            ChosenVariables = new ObservableCollection<VariableViewModel>();
            _chosenVariableIDs = new HashSet<int>();

            // ChooseFIPS opens its own database handle while this one is still open.
            using (IDatabase database = Database)
            {
                // Root Categories

                var rootCategories = new ObservableCollection<CategoryTreeViewItemViewModel>();

                // Each root category is given the live chosen list, so it can hide variables that
                // are already chosen.
                foreach (CategoryTreeViewItemViewModel categoryTreeViewItemViewModel in
                    Model.Objects.Category.GetByParentCategoryID(null, database)
                    .Select(category => new CategoryTreeViewItemViewModel(category, ChosenVariables, rootCategories)))
                {
                    rootCategories.Add(categoryTreeViewItemViewModel);
                }

                // The default view is what the view binds to; the custom sort is set on it, not on
                // the underlying collection.
                RootCategories = CollectionViewSource.GetDefaultView(rootCategories) as ListCollectionView;
                RootCategories.CustomSort = new CategoryTreeViewItemViewModelChildrenCustomSorter();



                // Choose the FIPS variable initially

                ChooseFIPS();             
            }

            // Send a ModificationMadeMessage whenever a chosen variable is changed.

            ChosenVariables.CollectionChanged +=
                delegate(object sender, NotifyCollectionChangedEventArgs e)
                {
                    // Raised for each change to the list, so a multi-item choose, unchoose or
                    // clear sends one message per item added, removed or swapped.
                    Messenger.Default.Send(new ModificationMadeMessage());
                };
        }




        /// <summary>
        /// Adds without checking the ID set; every caller first either starts empty or clears the
        /// list.
        /// </summary>
        private void ChooseFIPS()
        {
            using (IDatabase database = Database)
            {
                ChosenVariables.Add(new VariableViewModel(Model.Objects.Variable.GetByID(FIPS_VARIABLE_ID, database)));
                _chosenVariableIDs.Add(FIPS_VARIABLE_ID);
            }
        }

        #region Serialization
        
        /// <summary>
        /// The version goes first in both modes; any mode other than Read or Write does nothing
        /// after it.
        /// </summary>
        public void Serialize(ISerializer serializer)
        {
            serializer.SerializeVersion(VERSION);

            switch(serializer.SerializerMode)
            {
                case SerializerMode.Read:
                    Read(serializer);
                    break;

                case SerializerMode.Write:
                    Write(serializer);
                    break;
            }
        }

        /// <summary>
        /// Clears the current choice first, so the FIPS variable comes back only if its ID was
        /// among those saved.
        /// </summary>
        private void Read(ISerializer serializer)
        {
            ClearChosenVariables();
            CollapseAllCategories();

            ICollection<int> variableIDs = new Collection<int>();                                   // ids of the chosen variables from the serialized picksheet
            serializer.Serialize(ref variableIDs);
            // De-duplicated only to build the query; the list itself is still walked in saved
            // order.
            var databaseVariableIDs = new HashSet<int>(variableIDs);

            Dictionary<int, Variable> variables;                                                    // variables from the serialized picksheet (that still exist in the database)

            using (IDatabase database = Database)
            {
                Collection<Variable> databaseVariables = Variable.GetByIDSet(databaseVariableIDs, database);
                variables = databaseVariables.ToDictionary(variable => variable.ID, variable => variable);
            }

            // Iterates the saved list rather than the set, so the saved order is restored. For
            // example, saved IDs 1001, 7, 3 come back in that order even though the query used an
            // unordered set. A saved ID no longer in the database is skipped.
            foreach (int variableID in variableIDs)
            {
                Variable variable;
                if (variables.TryGetValue(variableID, out variable))
                {
                    LoadVariable(variable);
                }
            }
        }

        private void CollapseAllCategories()
        {
            CollapseCategories(RootCategories);
        }

        private void CollapseCategories(ListCollectionView categories)
        {
            foreach (TreeViewItemViewModel category in categories)
            {
                // Collapse the subcategories first (so that any potential
                // auto-sorting occurs after the subcategories are collapsed.)

                CollapseCategories(category.ChildrenView);

                // Now collapse the current category

                category.IsExpanded = false;
            }
        }
        
        
        /// <summary>
        /// Updates only the chosen list and the ID set.
        /// </summary>
        private void LoadVariable(Variable variable)
        {
            var chosenVariable = new VariableViewModel(variable);
            ChosenVariables.Add(chosenVariable);

            _chosenVariableIDs.Add(variable.ID);
        }

        /// <summary>
        /// IDs are written in the current list order, which is what Read restores.
        /// </summary>
        private void Write(ISerializer serializer)
        {
            ICollection<int> variableIDs = ChosenVariables.Select(variableViewModel =>
                variableViewModel.Variable.ID).ToArray();

            serializer.Serialize(ref variableIDs);
        }

        #endregion

        #region Commands

        #region TryChooseVariables Command
        /// <summary>
        /// A new RelayCommand is made on every get, and its CanExecute always returns true.
        /// </summary>
        public ICommand TryChooseVariables
        {
            get
            {
                return new RelayCommand(
                    delegate 
                    {
                        TryChooseVariablesExecute();
                    },
                    delegate
                    {
                        return TryChooseVariablesCanExecute();
                    }
                );
            }
        }

        public void TryChooseVariablesExecute()
        {
            ChooseAllSelectedUnchosenVariables();
        }

        public bool TryChooseVariablesCanExecute()
        {
            return true;
        }
        #endregion

        #region TryUnchooseVariables Command
        public ICommand TryUnchooseVariables
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        TryUnchooseVariablesExecute();
                    },
                    delegate
                    {
                        return TryUnchooseVariablesCanExecute();
                    }
                );
            }
        }

        public void TryUnchooseVariablesExecute()
        {
            UnchooseAllSelectedChosenVariables();
        }

        public bool TryUnchooseVariablesCanExecute()
        {
            return true;
        }
        #endregion

        #region TryMoveSelectedChosenVariablesUp Command
        public ICommand TryMoveSelectedChosenVariablesUp
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        TryMoveSelectedChosenVariablesUpExecute();
                    },
                    delegate
                    {
                        return TryMoveSelectedChosenVariablesUpCanExecute();
                    }
                );
            }
        }

        /// <summary>
        /// Works on a snapshot in list order, so the swaps below do not change what is being
        /// walked.
        /// </summary>
        public void TryMoveSelectedChosenVariablesUpExecute()
        {
            var selectedChosenVariables = new Collection<VariableViewModel>(SelectedChosenVariables);
            
            if (!selectedChosenVariables.Any())
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(
                   NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_UP_TITLE, NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_UP_MESSAGE, 
                   MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // Stops when the top item is highlighted, since index - 1 would then be -1.
            if (ChosenVariables.First().IsSelected)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(
                    FIRST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_UP_TITLE, FIRST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_UP_MESSAGE, 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // Top-down order moves a block of adjacent highlighted items up together. For example,
            // A,B,C,D with B and C highlighted: B swaps with A to give B,A,C,D, then C at index 2
            // swaps with index 1 to give B,C,A,D.
            foreach (VariableViewModel variable in selectedChosenVariables)
            {
                int index = ChosenVariables.IndexOf(variable);

                Utility.Swap(ChosenVariables, index - 1, index);

                // Set again after the swap so the item stays highlighted for a repeated move.
                variable.IsSelected = true;
            }
        }

        public bool TryMoveSelectedChosenVariablesUpCanExecute()
        {
            return true;
        }
        #endregion

        #region TryMoveSelectedChosenVariablesDown Command
        public ICommand TryMoveSelectedChosenVariablesDown
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        TryMoveSelectedChosenVariablesDownExecute();
                    },
                    delegate
                    {
                        return TryMoveSelectedChosenVariablesDownCanExecute();
                    }
                );
            }
        }

        public void TryMoveSelectedChosenVariablesDownExecute()
        {
            var selectedChosenVariables = new Collection<VariableViewModel>(SelectedChosenVariables);

            if (!selectedChosenVariables.Any())
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(
                    NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_DOWN_TITLE, NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_MOVE_DOWN_MESSAGE, 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // Stops when the bottom item is highlighted, since index + 1 would run past the end.
            if (ChosenVariables.Last().IsSelected)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(
                    LAST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_DOWN_TITLE, LAST_SELECTED_VARIABLE_CANNOT_BE_HIGHLIGHTED_WHEN_MOVING_DOWN_MESSAGE, 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // Bottom-up order is needed for the same reason as in moving up. For example, A,B,C,D
            // with B and C highlighted: C swaps with D to give A,B,D,C, then B at index 1 swaps
            // with index 2 to give A,D,B,C.
            foreach (VariableViewModel variable in selectedChosenVariables.Reverse())
            {
                int index = ChosenVariables.IndexOf(variable);

                Utility.Swap(ChosenVariables, index + 1, index);

                variable.IsSelected = true;
            }
        }

        public bool TryMoveSelectedChosenVariablesDownCanExecute()
        {
            return true;
        }
        #endregion

        #region ResetChosenVariables Command
        public ICommand ResetChosenVariables
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        ResetChosenVariablesExecute();
                    },
                    delegate
                    {
                        return ResetChosenVariablesCanExecute();
                    }
                );
            }
        }

        /// <summary>
        /// Clears everything, including FIPS, then chooses FIPS again and collapses the tree.
        /// </summary>
        public void ResetChosenVariablesExecute()
        {
            ClearChosenVariables();

            ChooseFIPS();

            CollapseAllCategories();
        }

        public bool ResetChosenVariablesCanExecute()
        {
            return true;
        }
        #endregion


        /// <summary>
        /// Returns every chosen variable to the tree, FIPS included, and then clears any highlights
        /// left in the available tree.
        /// </summary>
        public void ClearChosenVariables()
        {
            UnchooseAllChosenVariables();

            foreach (CategoryVariableViewModel categoryVariable in SelectedUnchosenVariables)
            {
                categoryVariable.IsSelected = false;
            }
        }



        /// <summary>
        /// Checks that something is highlighted and that the cap holds before making any change, so
        /// a rejected request leaves both panes as they were.
        /// </summary>
        private void ChooseAllSelectedUnchosenVariables()
        {
            if (!SelectedUnchosenVariables.Any())
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(NO_AVAILABLE_VARIABLES_HIGHLIGHTED_TO_SELECT_TITLE, NO_AVAILABLE_VARIABLES_HIGHLIGHTED_TO_SELECT_MESSAGE,
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // A copy is used so the cap check does not alter the real set. For example, with 250
            // chosen and 6 highlighted, one of them already chosen, the union is 255 and is
            // allowed; 7 new would make 257 and is rejected.
            var chosenVariableIDs = new HashSet<int>(_chosenVariableIDs);
            foreach (CategoryVariableViewModel categoryVariable in SelectedUnchosenVariables)
            {
                chosenVariableIDs.Add(categoryVariable.CategoryVariable.VariableID);
            }

            if (chosenVariableIDs.Count > MAX_CHOSEN_VARIABLES)
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(String.Format(CANNOT_SELECT_MORE_THAN_MAX_VARIABLES_VARIABLES_TITLE, MAX_CHOSEN_VARIABLES),
                    String.Format(CANNOT_SELECT_MORE_THAN_MAX_VARIABLES_VARIABLES_MESSAGE, MAX_CHOSEN_VARIABLES),
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;            
            }

            // Clears the old highlights so that afterwards only the variables just added are
            // highlighted.
            foreach (VariableViewModel chosenVariable in ChosenVariables)
            {
                chosenVariable.IsSelected = false;
            }

            foreach (CategoryVariableViewModel categoryVariable in SelectedUnchosenVariables)
            {
                Model.Objects.CategoryVariable categoryVariableModelObject = categoryVariable.CategoryVariable;

                // Skips IDs already chosen, including a variable highlighted in two categories:
                // its ID is added to the set on the first pass, so the second pass skips it.
                if (!_chosenVariableIDs.Contains(categoryVariableModelObject.VariableID))
                {
                    // The chosen entry wraps a copy of the category's Variable rather than the
                    // same object.
                    var chosenVariable = new VariableViewModel(Model.Objects.Variable.Copy(categoryVariableModelObject.Variable)){ IsSelected = true };

                    ChosenVariables.Add(chosenVariable);
                    _chosenVariableIDs.Add(categoryVariableModelObject.VariableID);
                }
            }

            // Snapshot taken before the tree walk, because ChooseVariable clears IsSelected and
            // would empty SelectedUnchosenVariables partway through.
            var selectedUnchosenVariables = new Collection<CategoryVariableViewModel>();
            
            foreach (CategoryVariableViewModel selectedUnchosenVariable in SelectedUnchosenVariables)
            {
                selectedUnchosenVariables.Add(selectedUnchosenVariable);
            }
            
            foreach (object rootCategory in RootCategories)
            {                
                ChooseSelectedUnchosenVariables(rootCategory as TreeViewItemViewModel, selectedUnchosenVariables);
            }
        }

        /// <summary>
        /// Visits children before the node itself and sends every highlighted ID to every node that
        /// holds variables; ChooseVariable ignores IDs a node does not show, so a variable listed
        /// in several categories is hidden from all of them.
        /// </summary>
        private void ChooseSelectedUnchosenVariables(TreeViewItemViewModel treeViewItemViewModel, Collection<CategoryVariableViewModel> selectedUnchosenVariables)
        {
            foreach (TreeViewItemViewModel childTreeViewItemViewModel in treeViewItemViewModel.ChildrenView)
            {
                ChooseSelectedUnchosenVariables(childTreeViewItemViewModel, selectedUnchosenVariables);
            }

            var categoryVariableCollectionTreeViewItemViewModel = treeViewItemViewModel as CategoryVariableCollectionTreeViewItemViewModel;
            if (categoryVariableCollectionTreeViewItemViewModel != null)
            {
                foreach(CategoryVariableViewModel selectedUnchosenVariable in selectedUnchosenVariables)
                {
                    categoryVariableCollectionTreeViewItemViewModel.ChooseVariable(selectedUnchosenVariable.CategoryVariable.VariableID);
                }
            }
        }

        /// <summary>
        /// Adds all selected chosen variables back to their respective categories in the available variables list.
        /// </summary>
        private void UnchooseAllSelectedChosenVariables()
        {
            // Snapshot used for the checks and the tree walk; the removal loop below reads the
            // selection again.
            var selectedChosenVariables = new Collection<VariableViewModel>(SelectedChosenVariables);

            if (!selectedChosenVariables.Any())
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(
                    NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_DESELECT_TITLE, NO_SELECTED_VARIABLES_HIGHLIGHTED_TO_DESELECT_MESSAGE, 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // If any highlighted item is FIPS, the whole request is refused and nothing is
            // removed.
            if (selectedChosenVariables.Any(variable => variable.Variable.ID == FIPS_VARIABLE_ID))
            {
                ConfigurationManager.Instance.Configuration.MessageBox.Show(FIPS_CANNOT_BE_DESELECTED_TITLE, FIPS_CANNOT_BE_DESELECTED_MESSAGE, 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }


            // The variables are restored in the tree before they are removed from the chosen list.
            foreach (object rootCategory in RootCategories)
            {
                UnchooseSelectedChosenVariables(rootCategory as TreeViewItemViewModel, selectedChosenVariables);
            }

            // Safe to remove while looping, because the property returns a list built before the
            // loop starts.
            foreach (VariableViewModel selectedChosenVariable in SelectedChosenVariables)
            {
                int selectedChosenVariableID = selectedChosenVariable.Variable.ID;
                // Removes the first entry with a matching ID by a linear scan.
                for (int i = 0; i < ChosenVariables.Count; i++)
                {
                    VariableViewModel chosenVariable = ChosenVariables[i];
                    if (chosenVariable.Variable.ID == selectedChosenVariableID)
                    {
                        ChosenVariables.RemoveAt(i);
                        break;
                    }
                }

                _chosenVariableIDs.Remove(selectedChosenVariable.Variable.ID);
            }
        }

        /// <summary>
        /// Children first, then the node itself; UnchooseVariable ignores IDs the node has not
        /// hidden.
        /// </summary>
        private void UnchooseSelectedChosenVariables(TreeViewItemViewModel treeViewItemViewModel, Collection<VariableViewModel> selectedChosenVariables)
        {
            foreach (TreeViewItemViewModel childTreeViewItemViewModel in treeViewItemViewModel.ChildrenView)
            {
                UnchooseSelectedChosenVariables(childTreeViewItemViewModel, selectedChosenVariables);
            }

            var categoryVariableCollectionTreeViewItemViewModel = treeViewItemViewModel as CategoryVariableCollectionTreeViewItemViewModel;
            if (categoryVariableCollectionTreeViewItemViewModel != null)
            {
                foreach (VariableViewModel selectedChosenVariable in selectedChosenVariables)
                {
                    categoryVariableCollectionTreeViewItemViewModel.UnchooseVariable(selectedChosenVariable.Variable.ID);
                }
            }
        }

        /// <summary>
        /// Adds all chosen variables back to their respective categories in the available variables list.
        /// </summary>
        private void UnchooseAllChosenVariables()
        {
            // A copy is needed because the loop below removes from ChosenVariables, and changing
            // an ObservableCollection while looping over it throws.
            var chosenVariables = new Collection<VariableViewModel>(ChosenVariables.ToList());

            foreach (object rootCategory in RootCategories)
            {
                UnchooseChosenVariables(rootCategory as TreeViewItemViewModel, chosenVariables);
            }

            foreach (VariableViewModel chosenVariable in chosenVariables)
            {
                int chosenVariableID = chosenVariable.Variable.ID;
                for (int i = 0; i < ChosenVariables.Count; i++)
                {
                    VariableViewModel currentChosenVariable = ChosenVariables[i];
                    if (currentChosenVariable.Variable.ID == chosenVariableID)
                    {
                        ChosenVariables.RemoveAt(i);
                        break;
                    }
                }

                _chosenVariableIDs.Remove(chosenVariable.Variable.ID);
            }
        }

        /// <summary>
        /// Same walk as UnchooseSelectedChosenVariables, but used with the whole chosen list.
        /// </summary>
        private void UnchooseChosenVariables(TreeViewItemViewModel treeViewItemViewModel, Collection<VariableViewModel> selectedChosenVariables)
        {
            foreach (TreeViewItemViewModel childTreeViewItemViewModel in treeViewItemViewModel.ChildrenView)
            {
                UnchooseChosenVariables(childTreeViewItemViewModel, selectedChosenVariables);
            }

            var categoryVariableCollectionTreeViewItemViewModel = treeViewItemViewModel as CategoryVariableCollectionTreeViewItemViewModel;
            if (categoryVariableCollectionTreeViewItemViewModel != null)
            {
                foreach (VariableViewModel selectedChosenVariable in selectedChosenVariables)
                {
                    categoryVariableCollectionTreeViewItemViewModel.UnchooseVariable(selectedChosenVariable.Variable.ID);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A tree node that holds the variables of one category. Each variable is in exactly one of two
    /// dictionaries keyed by variable ID: unchosen ones are also in the bound collection and are
    /// shown, while chosen ones are hidden but kept, so the same instance can be restored.
    /// </summary>
    public class CategoryVariableCollectionTreeViewItemViewModel : TreeViewItemViewModel
    {
        public ListCollectionView CategoryVariablesView { get; private set; }

        /* Store these as a dictionary so they can be looked up quickly. */

        private Dictionary<int, CategoryVariableViewModel> _unchosenCategoryVariables = new Dictionary<int, CategoryVariableViewModel>();
        /// <summary>
        /// Holds the hidden view models so UnchooseVariable can put back the same instance, with
        /// its data, into the bound collection.
        /// </summary>
        private Dictionary<int, CategoryVariableViewModel> _chosenCategoryVariables = new Dictionary<int, CategoryVariableViewModel>();

        /* This is the collection that is ultimately bound to the view. 
         * Only _unchosenCategoryVariables are in this collection.
         * Keep this updated so that _unchosenCategoryVariables and _categoryVariablesCollection are kept in sync. */

        private ObservableCollection<CategoryVariableViewModel> _categoryVariablesCollection = new ObservableCollection<CategoryVariableViewModel>();

        /// <summary>
        /// Fills the unchosen dictionary from the given variables, and a null list gives an empty
        /// node. It then hides any that are already in the chosen list, so a node built after
        /// choices were made starts out consistent. If two entries share a VariableID, the
        /// dictionary keeps the later one.
        /// </summary>
        public CategoryVariableCollectionTreeViewItemViewModel(Collection<CategoryVariableViewModel> categoryVariables, Collection<VariableViewModel> currentlyChosenVariables, 
            object parent) : base(parent, true, new CategoryTreeViewItemViewModelChildrenCustomSorter())
        {
            if (categoryVariables != null)
            {
                _categoryVariablesCollection = new ObservableCollection<CategoryVariableViewModel>(categoryVariables);
            }
            else
            {
                _categoryVariablesCollection = new ObservableCollection<CategoryVariableViewModel>();
            }

            foreach (CategoryVariableViewModel categoryVariable in _categoryVariablesCollection)
            {
                _unchosenCategoryVariables[categoryVariable.CategoryVariable.VariableID] = categoryVariable;
            }

            // The sort is set on the view, so restored variables land in sorted place even though
            // UnchooseVariable appends them.
            CategoryVariablesView = CollectionViewSource.GetDefaultView(_categoryVariablesCollection) as ListCollectionView;
            CategoryVariablesView.CustomSort = new CategoryVariableCollectionTreeViewItemViewModelVariablesCustomSorter();

            if (currentlyChosenVariables != null)
            {
                foreach(VariableViewModel currentlyChosenVariable in currentlyChosenVariables)
                {
                    ChooseVariable(currentlyChosenVariable.Variable.ID);
                }
            }
        }

        /// <summary>
        /// Reads through the sorted view, so only shown (unchosen) variables count, and they come
        /// back in display order.
        /// </summary>
        protected override Collection<object> GetSelectedItems()
        {
            var selectedCategoryVariables = new Collection<object>();

            foreach (CategoryVariableViewModel categoryVariable in CategoryVariablesView.Cast<CategoryVariableViewModel>().Where(categoryVariable =>
                categoryVariable.IsSelected))
            {
                selectedCategoryVariables.Add(categoryVariable);
            }

            return selectedCategoryVariables;
        }

        /// <summary>
        /// Does nothing if the ID is not shown here, whether it is already chosen or not in this
        /// category.
        /// </summary>
        public void ChooseVariable(int variableID)
        {
            if (_unchosenCategoryVariables.ContainsKey(variableID))
            {
                for (int i = 0; i < _categoryVariablesCollection.Count; i++)
                {
                    CategoryVariableViewModel currentCategoryVariable = _categoryVariablesCollection[i];
                    if (currentCategoryVariable.CategoryVariable.VariableID == variableID)
                    {
                        // Removes the first item with a matching ID from the bound collection,
                        // which hides it in the view.
                        _categoryVariablesCollection.RemoveAt(i);
                        break;
                    }
                }

                CategoryVariableViewModel unchosenCategoryVariable = _unchosenCategoryVariables[variableID];
                // Cleared so a hidden variable is not counted as highlighted when it is later
                // restored.
                unchosenCategoryVariable.IsSelected = false;

                _chosenCategoryVariables[variableID] = unchosenCategoryVariable;
                _unchosenCategoryVariables.Remove(variableID);
            }
        }

      

        /// <summary>
        /// Does nothing unless this node hid the ID; the item is appended to the collection, its
        /// highlight cleared, and it moves back to the unchosen dictionary.
        /// </summary>
        public void UnchooseVariable(int variableID)
        {
            if (_chosenCategoryVariables.ContainsKey(variableID))
            {
                CategoryVariableViewModel chosenCategoryVariable = _chosenCategoryVariables[variableID];
                chosenCategoryVariable.IsSelected = false;

                _categoryVariablesCollection.Add(chosenCategoryVariable);

                _unchosenCategoryVariables[variableID] = chosenCategoryVariable;
                _chosenCategoryVariables.Remove(variableID);
            }
        }
    }
}
