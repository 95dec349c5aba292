using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Opens the help file with Windows Forms' help; the Core navigator is numbered as its own.
    /// </summary>
    public class HelpProvider : IHelpProvider
    {
        public void Show(string helpFileName)
        {
            System.Windows.Forms.Help.ShowHelp(null, helpFileName);
        }

        public void Show(string helpFileName, HelpNavigator navigator, object parameter)
        {
            System.Windows.Forms.Help.ShowHelp(null, helpFileName, (System.Windows.Forms.HelpNavigator)navigator, parameter);
        }
    }
}
