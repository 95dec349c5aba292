namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// The buttons of a message box, numbered as System.Windows.MessageBoxButton.
    /// </summary>
    public enum MessageBoxButton
    {
        OK = 0,
        YesNoCancel = 3,
    }

    /// <summary>
    /// The icon of a message box, numbered as System.Windows.MessageBoxImage.
    /// </summary>
    public enum MessageBoxImage
    {
        Error = 16,
        Warning = 48,
        Information = 64,
    }

    /// <summary>
    /// The button a message box was closed with, numbered as System.Windows.MessageBoxResult.
    /// </summary>
    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    /// <summary>
    /// Shows a message to the user and returns the button chosen.
    /// </summary>
    public interface IMessageBox
    {
        MessageBoxResult Show(string title, string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult);
    }
}
