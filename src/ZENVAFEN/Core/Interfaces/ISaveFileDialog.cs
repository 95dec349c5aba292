namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Asks the user for a file to save to; true when a file was chosen.
    /// </summary>
    public interface ISaveFileDialog
    {
        bool? Show(string filter, string fileName, out string newFileName);
    }
}
