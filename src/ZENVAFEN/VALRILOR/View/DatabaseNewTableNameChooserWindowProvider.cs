using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Creates the window in which the user names a new Access table.
    /// </summary>
    public class DatabaseNewTableNameChooserWindowProvider : IDatabaseNewTableNameChooserWindowProvider
    {
        public IWindow Create()
        {
            return new DatabaseNewTableNameChooserWindow();
        }
    }
}
