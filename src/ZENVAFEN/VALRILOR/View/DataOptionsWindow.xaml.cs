using System.ComponentModel;
using System.Windows;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// The main window, on a <see cref="DataOptionsWindowViewModel" />.
    /// </summary>
    public partial class DataOptionsWindow : Window
    {
        public DataOptionsWindow()
        {
            InitializeComponent();
        }

        private DataOptionsWindowViewModel ViewModel
        {
            get { return (DataOptionsWindowViewModel)DataContext; }
        }

        /// <summary>
        /// Opens the query file named on the command line, and closes the window when the view
        /// model asks for it.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged += (viewModel, propertyChangedEventArgs) =>
            {
                if (propertyChangedEventArgs.PropertyName == DataOptionsWindowViewModel.CloseWindowName && ViewModel.CloseWindow)
                {
                    Close();
                }
            };
            ViewModel.TryAutoLoad();
        }

        /// <summary>
        /// A close the view model asked for is confirmed already; any other asks the view model,
        /// which may cancel it.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!ViewModel.CloseWindow)
            {
                e.Cancel = !ViewModel.TryCloseExecute(false);
            }
        }
    }
}
