namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Asks the user for a file to open; true when a file was chosen.
    /// </summary>
    public interface IOpenFileDialog
    {
        bool? Show(string filter, string fileName, out string newFileName);
    }
}
