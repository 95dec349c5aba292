/*
 * Provides the base for lazily loaded tree nodes, plus a placeholder child node. A node created
 * for lazy loading starts with one placeholder child. Setting IsExpanded to true first expands
 * every ancestor; then, if the node is not loaded and no load is running, it runs GetChildren on a
 * BackgroundWorker. On completion it swaps the placeholder for the fetched children, sets IsLoaded
 * and raises AfterLoad. Derived classes supply children through GetChildren and their own
 * selection through GetSelectedItems, Select and Deselect. SelectedItems gathers selections
 * through the loaded subtree, and the sibling commands call Select or Deselect on each sibling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using System.Collections.ObjectModel;
using System.Windows.Data;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels {
    #region TreeViewItemViewModel *****************************************************
    /// <summary>
    /// Base class for all ViewModel classes representing nodes in a TreeView.
    /// </summary>
    public abstract class TreeViewItemViewModel : ViewModel {
        private const string ERROR_OCCURRED_WHILE_LOADING_CHILDREN_TITLE = "Error While Loading";
        /// <summary>
        /// In the format, {0} is the newline, placed twice to leave a blank line, and {1} is the
        /// error message.
        /// </summary>
        private const string ERROR_OCCURRED_WHILE_LOADING_CHILDREN_MESSAGE = "An error occurred while loading the items of this branch:{0}{0}{1}";

        #region Fields and properties
        #region IsExpanded
        static private readonly string _isExpandedName;
        static public string IsExpandedName { get { return _isExpandedName; } }
        #endregion

        #region IsLoaded
        static private readonly string _isLoadedName;
        static public string IsLoadedName { get { return _isLoadedName; } }
        #endregion

        #region Static constructor
        /// <summary>
        /// Reads both property names once from expressions; they are used for every IsExpanded and
        /// IsLoaded notification.
        /// </summary>
        static TreeViewItemViewModel() {
            _isExpandedName = Utility.GetName<TreeViewItemViewModel, bool>(treeViewItem => treeViewItem.IsExpanded);
            _isLoadedName = Utility.GetName<TreeViewItemViewModel, bool>(treeViewItem => treeViewItem.IsLoaded);
        }
        #endregion

        #region Parent
        /// <summary>
        /// The parent can be a tree node, a collection holding top-level nodes, or anything else;
        /// expand propagation and the sibling commands treat each case differently.
        /// </summary>
        public object Parent { get; private set; }
        #endregion

        #region AfterLoad
        private event EventHandler<EventArgs> _afterLoad;
        /// <summary>
        /// Raised only after children have loaded successfully. It is not raised after a failed
        /// load, or for a node that started out loaded.
        /// </summary>
        public event EventHandler<EventArgs> AfterLoad { add { _afterLoad += value; } remove { _afterLoad -= value; } }
        #endregion

        #region Children
        /// <summary>
        /// Returns a read-only collection containing the ViewModel objects of child rows of this row,
        /// i.e. a collection of ViewModel objects of the branches of this node.
        /// (Each tree view item may represent a branch or a leaf; if it represents a leaf, this
        /// collection will be empty.)
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Children { get; private set; }
        #endregion

        #region ChildrenView
        /// <summary>
        /// The default view of Children, which applies the sorter given to the constructor.
        /// SelectedItems walks this view, so its results follow the sorted order.
        /// </summary>
        public ListCollectionView ChildrenView { get; private set; }
        #endregion

        #region SelectedItems
        public ReadOnlyCollection<object> SelectedItems {
            get {
                Collection<object> selectedItems = new Collection<object>();
                foreach (object child in ChildrenView) {
                    // Descendants' selections come first, then this node's own: for a selected
                    // node with one selected child, the result is child, then node. A placeholder
                    // child adds nothing, because it has no children and uses the base
                    // GetSelectedItems.
                    foreach (object selectedItem in (child as TreeViewItemViewModel).SelectedItems) {
                        selectedItems.Add(selectedItem);
                    }
                }
                foreach (object selectedItem in GetSelectedItems()) {
                    selectedItems.Add(selectedItem);
                }

                return new ReadOnlyCollection<object>(selectedItems);
            }
        }
        #endregion

        #region IsExpanded
        /// <summary>
        /// Gets/sets whether this tree view item is expanded.
        /// </summary>
        public bool IsExpanded {
            get {
                return _isExpanded;
            }
            set {
                bool oldValue = _isExpanded;
                _isExpanded = value;

                // Expand all the way up to the root.
                if (_isExpanded) {
                    // Setting the parent's IsExpanded runs this same setter on it, so the chain
                    // climbs to the root and each unloaded ancestor starts its own load.
                    if (this.Parent != null && this.Parent is TreeViewItemViewModel) {
                        (this.Parent as TreeViewItemViewModel).IsExpanded = true;
                    }
                    // Checked on every expand; a second expand before the first load finishes
                    // starts no other worker.
                    if (!this.IsLoaded && !_isLoadingChildren) {
                        _isLoadingChildren = true;
                        // DoWork calls GetChildren on a pool thread. The completion handler runs
                        // back on the thread that started the worker when that thread has a
                        // synchronization context, such as the UI thread.
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += new DoWorkEventHandler(this.GetChildren);
                        worker.RunWorkerCompleted += (sender, e) => {
                            // Cleared first so that both the error path and the success path allow
                            // a later load.
                            _isLoadingChildren = false;
                            // A failed fetch leaves the placeholder and the node not loaded, so a
                            // later expand fetches again.
                            if (e.Error != null) {
                                ConfigurationManager.Instance.Configuration.MessageBox.Show(ERROR_OCCURRED_WHILE_LOADING_CHILDREN_TITLE, string.Format(ERROR_OCCURRED_WHILE_LOADING_CHILDREN_MESSAGE, Environment.NewLine, e.Error.Message), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                                return;
                            }
                            // GetChildren must put a Collection of TreeViewItemViewModel in
                            // e.Result.
                            Collection<TreeViewItemViewModel> children = e.Result as Collection<TreeViewItemViewModel>;

                            // Clear removes the placeholder added by the constructor before the
                            // fetched children go in.
                            this.Children.Clear();
                            foreach (var treeViewItemViewModel in children)
                            {
                                this.Children.Add(treeViewItemViewModel);
                            }

                            // Once this is set, later expands skip loading.
                            this.IsLoaded = true;

                            // Copied to a local so that a handler removed between the null check
                            // and the call cannot cause a call through null.
                            EventHandler<EventArgs> afterLoad = this._afterLoad;
                            if (afterLoad != null) {
                                afterLoad(this, new EventArgs());
                            }
                        };
                        worker.RunWorkerAsync();
                    }
                }

                // The loading check above runs on every set to true, but the notification fires
                // only on a change.
                if (value != oldValue) {
                    this.RaisePropertyChanged<bool>(IsExpandedName, oldValue, value, true);
                }
            }
        }

        private bool _isExpanded;
        private bool _isLoadingChildren;
        #endregion

        #region IsLoaded
        /// <summary>
        /// Gets/sets whether the child rows of this view model has been loaded.
        /// </summary>
        public bool IsLoaded {
            get {
                return _isLoaded;
            }
            set {
                bool oldValue = _isLoaded;
                if (oldValue != value) {
                    _isLoaded = value;
                    this.RaisePropertyChanged<bool>(IsLoadedName, oldValue, value, true);
                }
            }
        }

        private bool _isLoaded;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// With lazy loading, the node gets one placeholder child, so the tree can show it as
        /// expandable before any fetch. Without lazy loading, the node counts as loaded from the
        /// start.
        /// </summary>
        protected TreeViewItemViewModel(object parent, bool lazyLoadChildren, IComparer childrenViewCustomSorter = null) {
            this.Parent = parent;

            this.Children = new ObservableCollection<TreeViewItemViewModel>();
            // The same default view is returned for the same collection, so every binding to
            // Children shares this view and its sort.
            this.ChildrenView = (CollectionViewSource.GetDefaultView(this.Children) as ListCollectionView);
            if (lazyLoadChildren) {
                this.Children.Add(new DummyTreeViewItemViewModel(this));
            } else {
                this.IsLoaded = true;
            }

            // With no sorter, the view keeps the order in which children were added.
            if (childrenViewCustomSorter != null) {
                this.ChildrenView.CustomSort = childrenViewCustomSorter;
            }
        }
        #endregion

        #region GetChildren
        /// <summary>
        /// Method to be invoked on a background thread to get the child items under this one.
        /// </summary>
        protected virtual void GetChildren(object sender, DoWorkEventArgs e) {
            // By default there are no children, so expanding a lazily loaded node that doesn't
            // override this just removes its placeholder.
            e.Result = new Collection<TreeViewItemViewModel>();
        }
        #endregion

        #region GetSelectedItems
        /// <summary>
        /// By default, the node itself reports nothing selected.
        /// </summary>
        protected virtual Collection<object> GetSelectedItems() {
            return new Collection<object>();
        }
        #endregion

        #region Select
        /// <summary>
        /// Empty by default, so siblings that don't override it ignore select-all.
        /// </summary>
        protected virtual void Select() {
        }
        #endregion

        #region Deselect
        protected virtual void Deselect() {
        }
        #endregion

        #region SelectAllSiblings
        public ICommand SelectAllSiblings {
            get {
                return new RelayCommand(() => this.SelectAllSiblingsExecute(), () => { return this.SelectAllSiblingsCanExecute(); });
            }
        }

        public void SelectAllSiblingsExecute() {
            IEnumerable<TreeViewItemViewModel> siblings;
            // Siblings are the parent's Children, or the parent itself when it is a collection of
            // nodes; either way they include this node. Any other parent makes the command do
            // nothing.
            if (this.Parent is TreeViewItemViewModel) {
                siblings = (this.Parent as TreeViewItemViewModel).Children;
            } else if (this.Parent is IEnumerable<TreeViewItemViewModel>) {
                siblings = this.Parent as IEnumerable<TreeViewItemViewModel>;
            } else {
                return;
            }

            foreach (TreeViewItemViewModel treeViewItem in siblings) {
                treeViewItem.Select();
            }
        }

        /// <summary>
        /// Always enabled, even when the parent yields no siblings.
        /// </summary>
        public bool SelectAllSiblingsCanExecute() {
            return true;
        }
        #endregion

        #region DeselectAllSiblings
        public ICommand DeselectAllSiblings {
            get {
                return new RelayCommand(() => this.DeselectAllSiblingsExecute(), () => { return this.DeselectAllSiblingsCanExecute(); });
            }
        }

        public void DeselectAllSiblingsExecute() {
            IEnumerable<TreeViewItemViewModel> siblings;
            // Uses the same sibling lookup as SelectAllSiblingsExecute, but calls Deselect
            // instead.
            if (this.Parent is TreeViewItemViewModel) {
                siblings = (this.Parent as TreeViewItemViewModel).Children;
            } else if (this.Parent is IEnumerable<TreeViewItemViewModel>) {
                siblings = this.Parent as IEnumerable<TreeViewItemViewModel>;
            } else {
                return;
            }

            foreach (TreeViewItemViewModel treeViewItem in siblings) {
                treeViewItem.Deselect();
            }
        }

        public bool DeselectAllSiblingsCanExecute() {
            return true;
        }
        #endregion
    }
    #endregion

    #region DummyTreeViewItemViewModel ************************************************
    /// <summary>
	/// Dummy TreeViewItemViewModel child to populate the children of a tree view item.
	/// </summary>
	public class DummyTreeViewItemViewModel : TreeViewItemViewModel {
		/// <summary>
		/// Built with lazy loading off, so it is marked loaded and gets no placeholder of its own;
		/// this keeps construction from recursing.
		/// </summary>
		public DummyTreeViewItemViewModel(object parent) : base(parent, false) { }
	}
    #endregion
}
