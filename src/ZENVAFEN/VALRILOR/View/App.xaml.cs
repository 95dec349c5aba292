using System.Windows;
using GalaSoft.MvvmLight.Threading;
using ZENVAFEN.VALRILOR.ViewModel;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Starts the program: the dispatcher helper, the configuration, then the main window.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            DispatcherHelper.Initialize();
            ConfigurationManager.Initialize(new Configuration());

            MainWindow = new DataOptionsWindow { DataContext = new DataOptionsWindowViewModel() };
            MainWindow.Show();
        }
    }
}
