/*
 * Represents one location as a selectable tree node. Locations whose type is not bottom-level load
 * their children on first expand: a select-all item, followed by a node for each child location,
 * ordered by the location children sorter. Selection reaches the base class through
 * GetSelectedItems, Select and Deselect.
 */
using System;
using System.Linq.Expressions;

using ZENVAFEN.VALRILOR.Model.Objects;

using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Threading;
using ZENVAFEN.VALRILOR.Model;

using GalaSoft.MvvmLight.Command;

using System.Windows;

using ZENVAFEN.VALRILOR.ViewModel.CustomSorters;
using ZENVAFEN.Core;

using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels {
    public class LocationTreeViewItemViewModel : TreeViewItemViewModel {

        static private readonly string _isSelectedName;

        private bool _isSelected;


        static public string IsSelectedName { get { return _isSelectedName; } }

        static LocationTreeViewItemViewModel() {
            _isSelectedName = Utility.GetName<LocationTreeViewItemViewModel, bool>(locationTreeViewItemViewModel => locationTreeViewItemViewModel.IsSelected);
        }

        /// <summary>
        /// Gets the Location object associated with this instance.
        /// </summary>
        public Location Location { get; private set; }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                bool oldValue = _isSelected;
                if (oldValue != value) {
                    _isSelected = value;
                    this.RaisePropertyChanged<bool>(IsSelectedName, oldValue, value, true);
                }
            }
        }

        /// <summary>
        /// Only locations whose type is not bottom-level get a placeholder child and lazy loading;
        /// bottom-level ones start loaded with no children.
        /// </summary>
        public LocationTreeViewItemViewModel(Location location, object parent) : base(parent, !location.LocationType.IsBottomLevel, new LocationTreeViewItemViewModelChildrenCustomSorter()) {
            this.Location = location;
        }

        protected override void GetChildren(object sender, DoWorkEventArgs e) {
            Collection<TreeViewItemViewModel> children = new Collection<TreeViewItemViewModel>();
            // The select-all item is added first, and the sorter also keeps it ahead of the
            // locations.
            children.Add(new SelectAllDeselectAllTreeViewItemViewModel(this));

            using (IDatabase database = this.Database) {
                if (!this.Location.LocationType.IsBottomLevel) {
                    foreach (Location childLocation in Model.Objects.Location.GetByParentLocationID(this.Location.ID, database)) {
                        // GetChildren runs on a background worker, so each location node is built
                        // through the UI dispatcher while the query stays on the worker thread.
                        children.Add(DispatcherHelper.UIDispatcher.Invoke(new Func<LocationTreeViewItemViewModel>(() => new LocationTreeViewItemViewModel(childLocation, this))));
                    }
                }
            }

            e.Result = children;
        }

        protected override Collection<object> GetSelectedItems() {
            Collection<object> selectedLocationTreeViewItemViewModels = new Collection<object>();

            // Reports only this node; the base SelectedItems adds the selections from the
            // children.
            if (this.IsSelected) {
                selectedLocationTreeViewItemViewModels.Add(this);
            }

            return selectedLocationTreeViewItemViewModels;
        }

        /// <summary>
        /// Called on every sibling by the base select-all and deselect-all commands.
        /// </summary>
        protected override void Select() {
            this.IsSelected = true;
        }

        protected override void Deselect() {
            this.IsSelected = false;
        }
    }
}
