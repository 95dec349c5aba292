using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.Interfaces
{
    /// <summary>
    /// Creates the window in which the user names a new database table; what Create returns is an
    /// <see cref="IDatabaseNewTableNameChooserWindow" />.
    /// </summary>
    public interface IDatabaseNewTableNameChooserWindowProvider : IWindowProvider
    {
    }
}
