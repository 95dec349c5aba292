namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Creates a new window.
    /// </summary>
    public interface IWindowProvider
    {
        IWindow Create();
    }
}
