namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// A window the view models can show and close.
    /// </summary>
    public interface IWindow
    {
        void Show();

        bool? ShowDialog();

        void Close();
    }
}
