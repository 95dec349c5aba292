using System.Windows;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// The window in which the user names a new Access table, on a
    /// <see cref="DatabaseNewTableNameChooserViewModel" />; its DialogResult follows the view model's.
    /// </summary>
    public partial class DatabaseNewTableNameChooserWindow : Window, IDatabaseNewTableNameChooserWindow
    {
        private readonly DatabaseNewTableNameChooserViewModel _viewModel = new DatabaseNewTableNameChooserViewModel();

        public DatabaseNewTableNameChooserWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            _viewModel.PropertyChanged += (viewModel, e) =>
            {
                if (e.PropertyName == DatabaseNewTableNameChooserViewModel.DialogResultName)
                {
                    DialogResult = _viewModel.DialogResult;
                }
            };
        }

        public string TableName
        {
            get { return _viewModel.TableName; }
        }
    }
}
