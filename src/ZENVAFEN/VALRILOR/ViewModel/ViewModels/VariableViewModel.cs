/*
 * Wraps a Variable for display with a selection flag and a help button. A change to IsSelected
 * raises a broadcast property-changed notification carrying the old and new values. The help
 * command opens the configured help file at the topic named by the variable's HelpID.
 */
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.Core;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    public class VariableViewModel : ViewModel
    {
        #region Static fields

        /// <summary>
        /// The IsSelected name is worked out once from an expression rather than written as a
        /// string literal.
        /// </summary>
        static readonly string _isSelectedName = Utility.GetName<VariableViewModel, bool>(variableViewModel => variableViewModel.IsSelected);

        #endregion

        #region Public Properties

        public static string IsSelectedName
        {
            get { return _isSelectedName; }
        }

        /// <summary>
        /// Variable
        /// </summary>
        public Variable Variable { get; private set; }

        /// <summary>
        /// IsSelected
        /// </summary>
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                var old = _isSelected;

                // Assigning the value the property already holds raises nothing, so listeners are
                // notified only on a real change.
                if (old != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged<bool>(VariableViewModel.IsSelectedName,
                                              old,
                                              value,
                                              broadcast: true
                                              );
                }
            }
        }

        public bool ShowVariableHelpButton
        {
            get
            {
                // True only when HelpID holds a value, so views can hide the help button for
                // variables without a topic.
                return this.Variable.HelpID.HasValue;
            }
        }
        #endregion

        #region Public Constructors

        public VariableViewModel(Variable variable)
        {
            this.Variable = variable;
        }

        #endregion

        #region Commands

        #region ShowVariableHelp

        public ICommand ShowVariableHelp
        {
            get
            {
                // Each read builds a new RelayCommand that forwards to the methods below.
                return new RelayCommand(
                    () => this.ShowVariableHelpExecute(),
                    () => this.ShowVariableHelpCanExecute()
                );
            }
        }

        public void ShowVariableHelpExecute()
        {
            // The help file and provider come from the shared configuration. The topic is looked
            // up by id, with HelpID passed as text along with HelpNavigator.TopicId; for example,
            // HelpID 42 becomes "42".
            ConfigurationManager.Instance.Configuration.HelpProvider.Show(ConfigurationManager.Instance.Configuration.HelpFileName, Core.Interfaces.HelpNavigator.TopicId, this.Variable.HelpID.ToString());
        }

        public bool ShowVariableHelpCanExecute()
        {
            return true;
        }
        #endregion
        #endregion
    }
}
