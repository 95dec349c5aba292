using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Shows WPF's message box; the Core enums are numbered as WPF's.
    /// </summary>
    public class MessageBox : IMessageBox
    {
        public MessageBoxResult Show(string title, string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return (MessageBoxResult)System.Windows.MessageBox.Show(message, title, (System.Windows.MessageBoxButton)button, (System.Windows.MessageBoxImage)image, (System.Windows.MessageBoxResult)defaultResult);
        }
    }
}
