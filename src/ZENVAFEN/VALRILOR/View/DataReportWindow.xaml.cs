using System.Windows;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// A report's window, on a DataReportWindowViewModel; Window's own Show, ShowDialog and Close
    /// serve <see cref="IWindow" />.
    /// </summary>
    public partial class DataReportWindow : Window, IWindow
    {
        public DataReportWindow()
        {
            InitializeComponent();
        }
    }
}
