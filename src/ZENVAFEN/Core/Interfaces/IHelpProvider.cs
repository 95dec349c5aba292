namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// How a help topic is found, numbered as System.Windows.Forms.HelpNavigator.
    /// </summary>
    public enum HelpNavigator
    {
        TopicId = -2147483641,
    }

    /// <summary>
    /// Opens a help file, or a topic in it.
    /// </summary>
    public interface IHelpProvider
    {
        void Show(string helpFileName);

        void Show(string helpFileName, HelpNavigator navigator, object parameter);
    }
}
