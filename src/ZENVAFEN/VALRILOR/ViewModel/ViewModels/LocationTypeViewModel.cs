/*
 * Wraps one location type for display. Its selection flag raises a change notification using a
 * property name read once in the static constructor.
 */
using System.Linq.Expressions;

using ZENVAFEN.VALRILOR.Model;
using ZENVAFEN.Core;
namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels {
    public class LocationTypeViewModel : ViewModel {

        /// <summary>
        /// Cached name of IsSelected, used for every change notification from this class.
        /// </summary>
        static private readonly string _isSelectedName;

        private bool _isSelected;

        static public string IsSelectedName { get { return _isSelectedName; } }

        static LocationTypeViewModel() {
            _isSelectedName = Utility.GetName<LocationTypeViewModel, bool>(locationTypeViewModel => locationTypeViewModel.IsSelected);
        }

        /// <summary>
        /// Gets the LocationType object associated with this instance.
        /// </summary>
        public Model.Objects.LocationType LocationType { get; private set; }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                bool oldValue = _isSelected;
                // Notifies only when the value actually changes, so setting the same value again
                // stays silent.
                if (oldValue != value) {
                    _isSelected = value;
                    this.RaisePropertyChanged<bool>(IsSelectedName, oldValue, value, true);
                }
            }
        }

        public LocationTypeViewModel(Model.Objects.LocationType locationType) {
            this.LocationType = locationType;
        }
    }
}
