/*
 * Wraps one category variable for display. It has a selection flag that raises a change
 * notification and a command that opens the help topic for its variable.
 */
using System.Linq.Expressions;

using ZENVAFEN.VALRILOR.Model;
using ZENVAFEN.VALRILOR.Model.Objects;

using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels {
    public class CategoryVariableViewModel : ViewModel {

        static private readonly string _isSelectedName;

        private bool _isSelected;


        static public string IsSelectedName { get { return _isSelectedName; } }

        /// <summary>
        /// Reads the IsSelected property name once from an expression, so notifications use a name
        /// taken from the property itself rather than a typed string.
        /// </summary>
        static CategoryVariableViewModel() {
            _isSelectedName = Utility.GetName<CategoryVariableViewModel, bool>(categoryVariableViewModel => categoryVariableViewModel.IsSelected);
        }

        /// <summary>
        /// Model object associated with this view model.
        /// </summary>
        public CategoryVariable CategoryVariable { get; private set; }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                bool oldValue = _isSelected;
                // Notifies only on an actual change; setting the same value again does nothing.
                if (oldValue != value) {
                    _isSelected = value;
                    this.RaisePropertyChanged<bool>(CategoryVariableViewModel.IsSelectedName, oldValue, value, true);
                }
            }
        }

        public bool ShowVariableHelpButton {
            get {
                // True only when the variable has a HelpID.
                return this.CategoryVariable.Variable.HelpID != null;
            }
        }

        public CategoryVariableViewModel(CategoryVariable categoryVariable) {
            this.CategoryVariable = categoryVariable;
        }

        #region ShowVariableHelp
        public ICommand ShowVariableHelp {
            get {
                // Each read creates a new RelayCommand, and that command can always execute.
                return new RelayCommand(() => this.ShowVariableHelpExecute(), () => { return this.ShowVariableHelpCanExecute(); });
            }
        }

        public void ShowVariableHelpExecute() {
            // Opens the configured help file at the topic given by HelpID as text. Nothing here
            // checks that HelpID is set; ShowVariableHelpButton is the member that reports it.
            ConfigurationManager.Instance.Configuration.HelpProvider.Show(ConfigurationManager.Instance.Configuration.HelpFileName, HelpNavigator.TopicId, this.CategoryVariable.Variable.HelpID.ToString());
        }

        public bool ShowVariableHelpCanExecute() {
            return true;
        }
        #endregion
    }
}
